namespace renvaRia
{
   /// <summary>
   /// The kind of a debug message, which picks the log it is written to.
   /// </summary>
   public enum DebugTarget
   {
      Normal,
      Allocation,
      Collision,
      Content,
      Particles,
      Performance,
      Rendering
   }
}
