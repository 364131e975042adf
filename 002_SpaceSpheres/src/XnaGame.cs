using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using renvaRia;
using SpaceSpheres.Content;

namespace SpaceSpheres
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class XnaGame : Game
    {
        private GraphicsDeviceManager graphics;

        public GameBase gameBase;

        public XnaGame()
        {
            graphics = new GraphicsDeviceManager(this);

            gameBase = new GameBase(this);

            // Fixed time step: Update runs 60 times a second whatever the frame rate, as the
            // frame-counted timers and speeds expect.
            IsFixedTimeStep = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }


        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Graphics must be set up before content is loaded and the stage is built.
            gameBase.InitGraphics(graphics);

            CustomGame.Initialize();
            CustomGame.CreateStage();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Set before any update logic so this frame reads the current timing.
            Global.Time = gameTime;

            if (Global.DeveloperMode)
            {
                CustomGame.DebugUpdate();
            }

            gameBase.Update(gameTime);

            base.Update(gameTime);
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            gameBase.Draw();
            base.Draw(gameTime);
        }
    }
}
