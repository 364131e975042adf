/*
 * Declares an empty ViewManager with only a parameterless constructor.
 */
using Microsoft.Xna.Framework;
using renvaRia.World;

namespace renvaRia.Graphics
{
   public class ViewManager
   {
      public ViewManager() { }
   }
}
