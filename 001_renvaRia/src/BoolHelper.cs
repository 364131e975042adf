namespace renvaRia
{
   public static class BoolHelper
   {
      /// <summary>
      /// 1 for true and 0 for false, as the save file stores flags.
      /// </summary>
      public static int ToInt(this bool pValue)
      {
         return pValue ? 1 : 0;
      }
   }
}
