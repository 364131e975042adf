using System;

namespace renvaRia
{
   /// <summary>
   /// One shared generator for all of the game's chance.
   /// </summary>
   public static class RandomHelper
   {
      private static Random sRandom = new Random();

      /// <summary>
      /// 0 &lt;= r &lt; 1.
      /// </summary>
      public static double RandomDouble { get { return sRandom.NextDouble(); } }

      /// <summary>
      /// A float with pMin &lt;= r &lt; pMax; pMin when both are equal.
      /// </summary>
      public static float Random(float pMin, float pMax)
      {
         float lValue = pMin + (float)sRandom.NextDouble() * (pMax - pMin);
         // Rounding to float can land on pMax itself, which the open end must never give.
         return (lValue < pMax) ? lValue : pMin;
      }

      /// <summary>
      /// An int with both ends included.
      /// </summary>
      public static int IRandom(int pMin, int pMax)
      {
         return sRandom.Next(pMin, pMax + 1);
      }

      public static T Choose<T>(params T[] pValues)
      {
         return pValues[sRandom.Next(pValues.Length)];
      }

      /// <summary>
      /// True with chance pNumerator in pDenominator.
      /// </summary>
      public static bool FractionalChance(int pNumerator, int pDenominator)
      {
         return sRandom.Next(pDenominator) < pNumerator;
      }

      /// <summary>
      /// True with chance pChance: 1 always, 0 never.
      /// </summary>
      public static bool PercentChance(float pChance)
      {
         return sRandom.NextDouble() < pChance;
      }

      public static float RandomAngle()
      {
         return Random(0, 360);
      }
   }
}
