namespace renvaRia
{
   /// <summary>
   /// Font indices the engine itself draws with; games load their fonts under these indices.
   /// </summary>
   public static class SpriteFonts
   {
      /// <summary>
      /// The debug overlay's font, at int.MinValue to stay clear of the gameplay fonts.
      /// </summary>
      public const int Small = int.MinValue;
   }
}
