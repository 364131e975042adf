namespace renvaRia.Input
{
   /// <summary>
   /// The state an input is asked for.
   /// </summary>
   public enum InputType
   {
      /// <summary>Held now.</summary>
      Down,
      /// <summary>Went down this frame.</summary>
      Pressed,
      /// <summary>True on the press, then again at a steady interval while held, after a short delay.</summary>
      Repeat
   }
}
