using System;

namespace renvaRia
{
   /// <summary>
   /// All angles are in degrees.
   /// </summary>
   public static class AngleHelper
   {
      public static double Rad(double pDegrees)
      {
         return pDegrees * Math.PI / 180.0;
      }

      /// <summary>
      /// The smallest absolute difference between two headings, 0 to 180: 350 and 10 give 20.
      /// </summary>
      public static float Difference(float pAngleA, float pAngleB)
      {
         float lDifference = Math.Abs(pAngleA - pAngleB) % 360f;
         return (lDifference > 180f) ? 360f - lDifference : lDifference;
      }
   }
}
