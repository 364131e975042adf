/*
 * Wraps an XNA Game as a singleton that owns the managers, the current Scene and the render
 * pipeline, and exposes them through static accessors on Instance. The host constructs it first,
 * which registers Instance, initializes Global and defines the developer input bindings. It then
 * calls InitGraphics once the graphics device exists, because the Width, Height, Fullscreen and
 * Device accessors and Draw all read fields set there. Each frame, Update advances audio, timers
 * and input before the scene. Draw renders the scene and effects to off-screen targets, then
 * scales the result onto the window with one uniform factor, which keeps its aspect ratio.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using renvaRia.Managers;
using renvaRia.Input;
using renvaRia.Graphics;
using renvaRia.World;

namespace renvaRia
{
   /// <summary>
   /// Base class for the game
   /// </summary>
   public class GameBase : IDisposable
   {
      /// <summary>
      /// Set by the constructor. Every static accessor below reads through it, so they throw until
      /// a GameBase has been constructed.
      /// </summary>
      public static GameBase Instance = null;

      private Game mGameBase;

      public ResourceManager ResourceManager;
      public TimerManager TimerManager;
      public EffectManager EffectManager;
      public MusicManager MusicManager;
      public SoundManager SoundManager;
      public Scene CurrentScene;

      private GraphicsDeviceManager mGraphicsManager;
      private GraphicsDevice mGraphicsDevice;
      private SpriteBatch mSpriteBatch;

      /// <summary>
      /// mRenderData carries the saved render targets and the texture handed between passes in
      /// Draw. The two temp entries hold the off-screen targets that the scene and the post-effect
      /// composite are drawn into.
      /// </summary>
      private RenderData mRenderData;
      private RenderData mTempRenderData;
      private RenderData mTempRenderData2;

      /// <summary>
      /// When true, the scene stops updating while the window is inactive; see Update.
      /// </summary>
      public bool FreezeOnUnfocus = true;

      public InputManager DevInput;
      public Debugger DevDebugger;

      public GameBase(Game pBaseGame)
      {
         mGameBase = pBaseGame;

         // Assigned before Global and the managers are set up, so the static accessors are usable
         // from here on.
         Instance = this;

         Global.Init(false, mGameBase);

         DevDebugger = new Debugger();

         ResourceManager = new ResourceManager(mGameBase.Content);
         TimerManager = new TimerManager();
         EffectManager = new EffectManager();
         MusicManager = new MusicManager();
         SoundManager = new SoundManager();

         // Bindings are looked up later by name through GetStateNamed, as Update does for "exit"
         // and "toggleDev".
         DevInput = InputManager.AddTracker(PlayerIndex.One);
         DevInput.Define("exit", Keys.F4, Buttons.Back);
         DevInput.Define("toggleDev", Keys.OemTilde, Buttons.RightStick);
         //Led directions
         DevInput.Define("up", Keys.Up, Keys.W, Buttons.LeftThumbstickUp);
         DevInput.Define("down", Keys.Down, Keys.S, Buttons.LeftThumbstickDown);
         DevInput.Define("left", Keys.Left, Keys.A, Buttons.LeftThumbstickLeft);
         DevInput.Define("right", Keys.Right, Keys.D, Buttons.LeftThumbstickRight);
         // The Continuous variants bind only keys, with no gamepad button.
         DevInput.Define("upContinuous", Keys.Up, Keys.W);
         DevInput.Define("downContinuous", Keys.Down, Keys.S);
         DevInput.Define("leftContinuous", Keys.Left, Keys.A);
         DevInput.Define("rightContinuous", Keys.Right, Keys.D);
         //Led actions
         DevInput.Define("action", Keys.Enter, Buttons.A);
         DevInput.Define("back", Keys.Escape, Buttons.B);
         DevInput.Define("setDirection", MouseButton.Left, Buttons.A);

         DevInput.Define("pause", Keys.Escape, Buttons.Start);
      }

      public void InitGraphics(GraphicsDeviceManager pManager)
      {
         mGraphicsManager = pManager;
         mGraphicsDevice = mGameBase.GraphicsDevice;

         Debugger.AddDebug(new DebugMessage(mGraphicsManager, "Graphics Manager set.", Color.White), DebugTarget.Rendering);
         Debugger.AddDebug(new DebugMessage(mGraphicsDevice, "Graphics Device set.", Color.White), DebugTarget.Rendering);

         mSpriteBatch = new SpriteBatch(mGraphicsDevice);

         Debugger.AddDebug(new DebugMessage(mSpriteBatch, "Sprite Batch initialized.", Color.White), DebugTarget.Allocation);
         
         //Init Current Scene
         CurrentScene = new Scene(mGraphicsDevice, mGraphicsManager, 32);

         Debugger.AddDebug(new DebugMessage(CurrentScene, "Current Scene initialized.", Color.White), DebugTarget.Allocation);
         
         Debugger.AddDebug(new DebugMessage(mRenderData, "Render targets set to Graphics Device", Color.White), DebugTarget.Rendering);
         
         DrawManager.Init(mGraphicsDevice);
         
         // The targets are created only once the device and manager are known. Draw redirects
         // output to mTempRenderData and mTempRenderData2, so InitGraphics must run before the
         // first Draw.
         EffectManager.SetRenderTargets(mGraphicsDevice, mGraphicsManager);
         mTempRenderData.SetRenderTarget(mGraphicsDevice, mGraphicsManager);
         mTempRenderData2.SetRenderTarget(mGraphicsDevice, mGraphicsManager);
      }

      /// <summary>
      /// Destroys the old scene before replacing it with a fresh one built with the same arguments
      /// as in InitGraphics.
      /// </summary>
      public void ResetStage()
      {
         if (CurrentScene != null)
            CurrentScene.Destroy();
         
         CurrentScene = null;

         CurrentScene = new Scene(mGraphicsDevice, mGraphicsManager, 32);
      }

      public static Scene Stage
      {
         get { return Instance.CurrentScene; }
         set { Instance.CurrentScene = value; }
      }
      public static ResourceManager Resources
      {
         get { return Instance.ResourceManager; }
      }
      public static MusicManager Music
      {
         get { return Instance.MusicManager; }
      }
      public static SoundManager Sound
      {
         get { return Instance.SoundManager; }
      }
      public static GraphicsDevice Device
      {
         get { return Instance.mGraphicsDevice; }
      }

      public static bool Focused
      {
         get { return Instance.mGameBase.IsActive; }
      }

      /// <summary>
      /// Forwards to ResourceManager.GetString and passes the format objects through unchanged.
      /// </summary>
      public static string Text(int pStringIndex, int pDataIndex, int pPosition = 0, params object[] pFormatObjects)
      {
         return Instance.ResourceManager.GetString(pStringIndex, pDataIndex, pPosition, pFormatObjects);
      }

      //Window widths
      public static int Width
      {
         get { return Instance.mGraphicsManager.PreferredBackBufferWidth; }
         // ApplyChanges resizes the back buffer at once, and the camera is kept the same size as
         // the back buffer whenever a scene exists; Height does the same.
         set
         {
            Instance.mGraphicsManager.PreferredBackBufferWidth = value;
            Instance.mGraphicsManager.ApplyChanges();

            if (Instance.CurrentScene != null)
               Instance.CurrentScene.Camera.Width = value;
         }
      }
      public static int Height
      {
         get { return Instance.mGraphicsManager.PreferredBackBufferHeight; }
         set
         {
            Instance.mGraphicsManager.PreferredBackBufferHeight = value;
            Instance.mGraphicsManager.ApplyChanges();

            if (Instance.CurrentScene != null)
               Instance.CurrentScene.Camera.Height = value;
         }
      }

      public static bool Fullscreen
      {
         get { return Instance.mGraphicsManager.IsFullScreen; }
         set
         {
            Instance.mGraphicsManager.IsFullScreen = value;
            Instance.mGraphicsManager.ApplyChanges();
         }
      }

      public ulong TotalFrames
      {
         get { return TimerManager.TotalFrames; }
      }

      /// <summary>
      /// Audio and timers advance first, and input is polled before any check, so GetStateNamed
      /// sees this frame's state. Holding "exit" ends the frame early and skips the scene and the
      /// debugger.
      /// </summary>
      public void Update(GameTime pGameTime)
      {
         MusicManager.Update();
         SoundManager.Update();
         TimerManager.Update(pGameTime.ElapsedGameTime);
         
         InputManager.UpdateAll();

         if(DevInput.GetStateNamed("exit", InputType.Down))
         {
            Exit();
            return;
         }
         if (DevInput.GetStateNamed("toggleDev", InputType.Pressed))
            Debugger.Instance.Visible = !Debugger.Instance.Visible;

         bool update = false;
         
         if (CurrentScene != null)
            if (!FreezeOnUnfocus || (Focused && FreezeOnUnfocus))
            {
               update = CurrentScene.Update();
               CurrentScene.MousePosition = TransformMousePositionScreen(DevInput.GetMouse());
            }
         
         // Effects advance only on frames where the scene reported an update, so they pause along
         // with it.
         if (update)
            EffectManager.Update();
         
         Debugger.Instance.Update();

         // Resources are refreshed only on frames where the timer reports a reset.
         if (TimerManager.HasReset)
            ResourceManager.Update();
      }

      public void Exit()
      {
         Debugger.Instance.Close();

         mGameBase.Exit();
      }

      /// <summary>
      /// Maps a window point to back-buffer space by undoing Draw's final pass: subtract the
      /// image's top-left corner, then divide by the scale. Example: an 800x600 buffer shown
      /// fullscreen on 1920x1080 has scale 1.5 and corner (360, 90), so a click at (960, 540) maps
      /// to (400, 300).
      /// </summary>
      public Vector2 TransformMousePositionScreen(Vector2 pVector)
      {
         pVector -= fScreenCorner();
         pVector /= fScreenStretch();
         return pVector;
      }
      
      /// <summary>
      /// Uniform scale from back buffer to viewport, which is 1 when windowed. The integer math
      /// rounds each axis ratio down to a multiple of 0.5 before the smaller one is taken: 1920/800
      /// gives 4/2 = 2.0 and 1080/600 gives 3/2 = 1.5, so the scale is 1.5.
      /// </summary>
      private Vector2 fScreenStretch()
      {
         int width = Width, height = Height;

         if (Fullscreen)
         {
            width = Device.Viewport.Width;
            height = Device.Viewport.Height;
         }

         float scaleMin = Math.Min((2 * width / Width) / 2f, (2 * height / Height) / 2f);

         return new Vector2(scaleMin, scaleMin);
      }
      /// <summary>
      /// Centre of the viewport in fullscreen, or of the back buffer otherwise; Draw places the
      /// texture's centre here.
      /// </summary>
      private Vector2 fScreenPosition()
      {
         float width = Width, height = Height;
         if (Fullscreen)
         {
            width = Device.Viewport.Width;
            height = Device.Viewport.Height;
         }
         return new Vector2(width / 2f, height / 2f);
      }
      /// <summary>
      /// Top-left of the scaled image: the centre minus half the scaled back-buffer size, e.g.
      /// (960, 540) - (1200, 900) / 2 = (360, 90).
      /// </summary>
      private Vector2 fScreenCorner()
      {
         Vector2 center = fScreenPosition();
         Vector2 size = new Vector2(Width, Height);
         Vector2 stretch = fScreenStretch() * size;
         Vector2 origin = center - (stretch / 2f);
         
         return origin;
      }
      /// <summary>
      /// Texture-space origin for the final draw, which centres the image on fScreenPosition.
      /// Integer division drops the half pixel on odd sizes.
      /// </summary>
      private Vector2 fScreenTexturePosition()
      {
         return new Vector2(Width / 2, Height / 2);
      }

      /// <summary>
      /// Draws the scene into the first off-screen target and lets EffectManager process that
      /// texture through mRenderData. The result is copied into the second target, and static
      /// content is drawn on top there, so it is not passed through the effects. The saved targets
      /// are then restored, and the composite is drawn centred and scaled.
      /// </summary>
      public void Draw()
      {
         TimerManager.Draw();

         // Saved so that the final pass draws to whichever targets were active on entry.
         mRenderData.RenderTargetSave = mGraphicsDevice.GetRenderTargets();

         mGraphicsDevice.SetRenderTarget(mTempRenderData.RenderTarget);
         DrawManager.Blend = Color.White;
         DrawManager.Alpha = 1f;
         if (CurrentScene != null)
            CurrentScene.Draw(mSpriteBatch);
         else
            mGraphicsDevice.Clear(Color.Lerp(Color.Navy, Color.Black, 0.9f));

         mRenderData.RenderTexture = mTempRenderData.RenderTarget;

         // Passed by ref because EffectManager may replace RenderTexture; the copy below reads
         // whatever it leaves there.
         EffectManager.Draw(mSpriteBatch, mGraphicsDevice, ref mRenderData);

         mGraphicsDevice.SetRenderTarget(mTempRenderData2.RenderTarget);
         mSpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);
         mSpriteBatch.Draw(mRenderData.RenderTexture, Vector2.Zero, Color.White);
         mSpriteBatch.End();

         //Draw static things here

         if (CurrentScene != null)
            CurrentScene.DrawStatic(mSpriteBatch);

         mRenderData.RenderTexture = mTempRenderData2.RenderTarget;
         mGraphicsDevice.SetRenderTargets(mRenderData.RenderTargetSave);
         // Clears the margins left when the scaled image does not fill the window.
         mGraphicsDevice.Clear(Color.Black);
         //Draws current buffered
         mSpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);
         mSpriteBatch.Draw(mRenderData.RenderTexture, fScreenPosition(), mRenderData.RenderTexture.Bounds, Color.White, 0f, fScreenTexturePosition(), fScreenStretch(), SpriteEffects.None, 0);
         mSpriteBatch.End();
      }

      public void Dispose()
      {
         Dispose(true);
      }

      /// <summary>
      /// Only the sprite batch is released here.
      /// </summary>
      private void Dispose(bool pAllResources)
      {
         mSpriteBatch.Dispose();
         GC.SuppressFinalize(this);
      }
   }
}
