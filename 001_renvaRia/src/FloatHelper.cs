namespace renvaRia
{
   public static class FloatHelper
   {
      /// <summary>
      /// True when pValue lies between pMin and pMax, both ends included.
      /// </summary>
      public static bool InBounds(float pValue, float pMin, float pMax)
      {
         return pValue >= pMin && pValue <= pMax;
      }

      /// <summary>
      /// Moves pValue toward pTarget by pStep, never past it.
      /// </summary>
      public static float Approach(this float pValue, float pTarget, float pStep)
      {
         if (pValue < pTarget)
            return (pValue + pStep < pTarget) ? pValue + pStep : pTarget;
         return (pValue - pStep > pTarget) ? pValue - pStep : pTarget;
      }

      /// <summary>
      /// Moves pValue toward 0 by pStep, never below 0.
      /// </summary>
      public static float Reduce(this float pValue, float pStep)
      {
         return (pValue - pStep > 0) ? pValue - pStep : 0;
      }
   }
}
