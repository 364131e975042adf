using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.Graphics;

namespace renvaRia.World
{
    /// <summary>
    /// A value type, so copies of the scene's Camera do not write back to it.
    /// </summary>
    public struct ViewCamera
    {
        /// <summary>
        /// The camera's position.
        /// </summary>
        public Vector2 Position;
        /// <summary>
        /// The camera's rotation.
        /// </summary>
        public float Rotation;
        /// <summary>
        /// The camera's zoom level.
        /// </summary>
        public float Zoom;
        /// <summary>
        /// The camera's width of target.
        /// </summary>
        public int Width;
        /// <summary>
        /// The camera's height of target.
        /// </summary>
        public int Height;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pDevice">GraphicsDevice instance.</param>
        /// <param name="pManager">GraphicsDeviceManager instance.</param>
        public ViewCamera(GraphicsDevice pDevice, GraphicsDeviceManager pManager)
        {
            Position = new Vector2();
            Rotation = 0;
            Zoom = 1.0f;
            Width = pManager.PreferredBackBufferWidth;
            Height = pManager.PreferredBackBufferHeight;
            // Starts centred on the back buffer. For 800x600 the position is (400,300), which
            // GetTransform maps to the origin of the view.
            Position += new Vector2(Width / 2, Height / 2);
        }
    }
}
