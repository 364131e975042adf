namespace renvaRia
{
   public static class IntHelper
   {
      /// <summary>
      /// True when pValue lies between pMin and pMax, both ends included.
      /// </summary>
      public static bool InBounds(int pValue, int pMin, int pMax)
      {
         return pValue >= pMin && pValue <= pMax;
      }
   }
}
