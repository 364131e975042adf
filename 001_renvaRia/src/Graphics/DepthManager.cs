/*
 * Declares an empty DepthManager with only a parameterless constructor.
 */
using Microsoft.Xna.Framework;

namespace renvaRia.Graphics
{
   public class DepthManager
   {
      public DepthManager() { }
   }
}
