namespace renvaRia.Input
{
   /// <summary>
   /// Mouse buttons that can be bound or read like keys and gamepad buttons.
   /// </summary>
   public enum MouseButton
   {
      Left,
      Right
   }
}
