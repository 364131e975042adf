/*
 * Declares a View with a visibility flag, protected fields for a view rectangle, angle and zoom,
 * and a port rectangle and angle; it has no behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.World;

namespace renvaRia.Graphics
{
   public class View
   {
      public bool Visible;
      
      protected Vector2 mViewPosition, mViewDimensions;
      protected float mViewAngle, mViewZoom;
      
      protected Vector2 mPortPosition, mPortDimensions;
      protected float mPortAngle;

      public View() { }
   }
}
