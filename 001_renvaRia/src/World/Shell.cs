/*
 * A positional entity that adds nothing of its own and is created into a chosen scene layer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia.Graphics;

namespace renvaRia.World
{
    public class Shell : EntityPositional
    {
        public static Shell Create(Scene pScene, int pLayer)
        {
            return (fCreate<Shell>(pScene, pLayer));
        }
    }
}
