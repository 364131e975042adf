using Microsoft.Xna.Framework;

namespace renvaRia
{
   public static class RectangleHelper
   {
      /// <summary>
      /// The rectangle moved by pOffset; fractions of the offset are dropped.
      /// </summary>
      public static Rectangle Shift(Rectangle pRectangle, Vector2 pOffset)
      {
         pRectangle.Offset((int)pOffset.X, (int)pOffset.Y);
         return pRectangle;
      }
   }
}
