/*
 * Keeps an indexed list of entity layers, a camera and perspective settings, and drives the
 * per-frame update and the two draw passes. Update walks the layers from the highest index down to
 * 0 and skips frozen layers. Draw renders the layers above HUD_LAYERS through the camera
 * transform. DrawStatic renders layers HUD_LAYERS down to 0 without it, then the debugger overlay.
 * Entities are addressed by layer index, and -1 means every layer for lookups and removal. The
 * transformed-drawing flag is shared state set by each pass, and it changes what GetRectangle and
 * SetSpriteBatch produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.Graphics;

namespace renvaRia.World
{
    public class Scene
    {
        /// <summary>
        /// Layers 0 through 5, six in all, belong to the static pass; indices above 5 belong to the
        /// camera pass.
        /// </summary>
        public const Int32 HUD_LAYERS = 5;

        public Boolean Paused;
        protected GraphicsDevice mGraphics;
        protected GraphicsDeviceManager mGraphicsManager;
        protected List<SceneLayer> mLayers = new List<SceneLayer>();
        public Int32 LayerCount { get { return mLayers.Count; } }
        public ViewCamera Camera;
        public ViewPerspective Perspective;
        /// <summary>
        /// This creates pLayerMax layers numbered 0 to pLayerMax-1. The camera is sized to the
        /// preferred back buffer. The perspective is created disabled, spanning layers 18 to 28.
        /// </summary>
        public Scene(GraphicsDevice pDevice, GraphicsDeviceManager pManager, int pLayerMax)
        {
            mGraphics = pDevice;
            mGraphicsManager = pManager;
            for (int i = 0; i < pLayerMax; ++i)
            {
                Debugger.AddDebug(new DebugMessage(this,"Adding layer " + i + "", Color.White), DebugTarget.Allocation);
                mLayers.Add(new SceneLayer());
            }
            Camera = new ViewCamera(pDevice, pManager);
            Debugger.AddDebug(new DebugMessage(this, "Creating Camera.", Color.White), DebugTarget.Allocation);
            Perspective = new ViewPerspective(18, 28, 1.0f, 0.4f, new Vector2(1, 1), new Vector2(0.4f, 0.4f), Color.White, Color.Black, 0f, 0.7f, 0, -64);
            Debugger.AddDebug(new DebugMessage(this, "Creating Perspective.", Color.White), DebugTarget.Allocation);
        }
        public void Destroy()
        {
            // Update checks for this null after each layer, so a destroy triggered during a
            // layer's update stops the loop there.
            mLayers = null;
            Debugger.AddDebug(new DebugMessage(this, "Clearing all layers.", Color.White), DebugTarget.Allocation);
        }
        public Rectangle GetRectangle()
        {
            // During camera-drawn work the rectangle is centred on the camera position, so an
            // 800x600 camera at (400,300) gives (0,0,800,600). In the static pass it is centred on
            // the origin, giving (-400,-300,800,600). Zoom and rotation are not applied in either
            // case.
            if (mTransformedDrawingEnabled)
            {
                return (new Rectangle((int)(Camera.Position.X - Camera.Width / 2), (int)(Camera.Position.Y - Camera.Height / 2), Camera.Width, Camera.Height));
            }
            else
            {
                return (new Rectangle(-Camera.Width / 2, -Camera.Height / 2, Camera.Width, Camera.Height));
            }
        }
        public Vector2 PositionTransformToWorld(Vector2 pVector)
        {
            // Uses the camera size through Width and Height, so a screen point at the centre maps
            // to the camera position; only the offset from the centre is divided by zoom.
            pVector -= new Vector2(Width / 2, Height / 2);
            // For example, on an 800x600 camera at (400,300) with zoom 2, screen point (500,300)
            // becomes (100,0), then (50,0), then world point (450,300). Camera rotation is not
            // undone here.
            pVector /= Camera.Zoom;
            pVector += Camera.Position;
            return (pVector);
        }
        public void ResetView()
        {
            // This matches the ViewCamera constructor, putting the world origin at the top-left of
            // the view.
            Camera.Position = new Vector2(Camera.Width / 2, Camera.Height / 2);
        }
        public Vector2 MousePosition { 
            get { return (mMousePosition); } 
            // The world position is computed once, with the camera as it is at that moment. If the
            // camera then moves, MousePositionWorld keeps the old value until the mouse position
            // is set again.
            set { 
                mMousePosition = value; 
                mMousePositionWorld = PositionTransformToWorld(mMousePosition);}
        }
        public Vector2 MousePositionWorld { get { return (mMousePositionWorld); } }

        private Vector2 mMousePosition = Vector2.Zero;
        private Vector2 mMousePositionWorld = Vector2.Zero;

        public Boolean Update()
        {
            // Returns false when paused or when the scene was destroyed during this update, and
            // true otherwise.
            if (Paused)
            {
                return false;
            }
            // Cleared at the start of each update, so ChangedList only holds entities moved by
            // Change during the current frame.
            mChangedList.Clear();
            for (Int32 i = mLayers.Count - 1; i >= 0; --i)
            {
                if (mFrozenLayerList.IndexOf(i) < 0)
                {
                    mLayers[i].Update(this);
                    if (mLayers == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        Boolean mTransformedDrawingEnabled = true;
        public Color BackgroundColor = Color.DarkGray;
        public void Draw(SpriteBatch pSpriteBatch)
        {
            GameBase.Device.Clear(BackgroundColor);
            DrawManager.Surface = pSpriteBatch;
            // Set before SetSpriteBatch so the batch begins with the camera matrix.
            mTransformedDrawingEnabled = true;
            SetSpriteBatch(pSpriteBatch, BlendState.AlphaBlend);
            // Base depth is (i - HUD_LAYERS + 1) / (Count - HUD_LAYERS). With 10 layers, i runs
            // from 9 to 6, so layer 9 gets 5/5 = 1.0 and layer 6 gets 2/5 = 0.4.
            for (Int32 i = mLayers.Count - 1; i > HUD_LAYERS; --i)
            {
                if (mInvisibleLayerList.IndexOf(i) < 0)
                {
                    mLayers[i].Draw(pSpriteBatch, this, Vector2.Zero, (i - HUD_LAYERS + 1) / (Single)(mLayers.Count - HUD_LAYERS), mLayers.Count - HUD_LAYERS);
                }
            }
            pSpriteBatch.End();
        }
        public void DrawStatic(SpriteBatch pSpriteBatch)
        {
            DrawManager.Surface = pSpriteBatch;
            // With the flag off, the batch has no transform and GetRectangle is origin-centred for
            // this pass. The flag is set back to true at the end.
            mTransformedDrawingEnabled = false;
            SetSpriteBatch(pSpriteBatch, BlendState.AlphaBlend);
            for (Int32 i = HUD_LAYERS; i >= 0; --i)
            {
                if (mInvisibleLayerList.IndexOf(i) < 0)
                {
                    // Base depth is (i + 1) / 6, from 1.0 for layer 5 down to 1/6 for layer 0, and
                    // the layer division is fixed at 600.
                    mLayers[i].Draw(pSpriteBatch, this, Vector2.Zero, (i + 1) / (Single)(HUD_LAYERS + 1), 600);
                }
            }
            pSpriteBatch.End();
            // The debugger overlay gets its own untransformed batch, with its own DrawManager
            // depth settings.
            SetSpriteBatch(pSpriteBatch, BlendState.AlphaBlend);
            DrawManager.DepthDivisor = 20000;
            DrawManager.Depth = 0.5f;
            Debugger.Instance.Draw(pSpriteBatch);
            pSpriteBatch.End();
            mTransformedDrawingEnabled = true;
        }
        public Boolean Add(Entity pObject, int pLayerIndex = 0)
        {
            // The entity's Layer is recorded before insertion, because Change and callers later
            // use it to find the entity again.
            pObject.Layer = pLayerIndex;
            return (mLayers[pLayerIndex].Add(pObject));
        }
        List<Entity> mChangedList = new List<Entity>();
        List<int> mFrozenLayerList = new List<int>();
        List<int> mInvisibleLayerList = new List<int>();

        public List<Entity> ChangedList { get { return mChangedList; } }

        public Boolean Change(Entity pObject, int pLayerIndex = -1)
        {
            // The entity's recorded Layer is used for removal, so it must match the layer it
            // really sits in.
            mChangedList.Add(pObject);
            Remove(pObject, pObject.Layer);
            pObject.Layer = pLayerIndex;
            return (mLayers[pLayerIndex].Add(pObject));
        }
        public Boolean Remove(Entity pObject, int pLayerIndex = -1)
        {
            if (pLayerIndex == -1)
            {
                // With -1, the search runs from layer 0 upward and stops at the first layer that
                // removes the entity.
                for (Int32 i = 0; i < mLayers.Count; ++i)
                {
                    if (mLayers[i].Remove(pObject))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return (mLayers[pLayerIndex].Remove(pObject));
            }
        }
        public void RemoveAll<T>(int pLayerIndex = -1) where T : Entity
        {
            // The matches are collected first, so removals do not disturb the list being iterated.
            List<T> tRemoveList = List<T>(pLayerIndex);
            for (Int32 i = 0; i < tRemoveList.Count; ++i)
            {
                Remove(tRemoveList[i], pLayerIndex);
            }
        }
        public void ClearLayer(int pLayerIndex)
        {
            mLayers[pLayerIndex].Clear(this);
        }
        public List<T> List<T>(int pLayerIndex = -1) where T : Entity
        {
            if (pLayerIndex == -1)
            {
                // With -1, the result is a new list that joins every layer's matches in order from
                // layer 0 upward.
                List<T> tList = new List<T>();
                for (Int32 i = 0; i < mLayers.Count; ++i)
                {
                    tList.AddRange(mLayers[i].List<T>());
                }
                return (tList);
            }
            return (mLayers[pLayerIndex].List<T>());
        }
        public T Find<T>(int pLayerIndex = -1, int pObjectIndex = 0) where T : Entity
        {
            List<T> tList = List<T>(pLayerIndex);
            // pObjectIndex counts across the joined list when pLayerIndex is -1. Past the end,
            // this returns null.
            if (pObjectIndex < tList.Count)
            {
                return (tList[pObjectIndex]);
            }
            return (null);
        }
        public Boolean Exists<T>(int pLayerIndex = -1) where T : Entity
        {
            return (List<T>(pLayerIndex).Count > 0);
        }
        public Matrix GetTransform()
        {
            // The clamp is written back into the Camera field, so a zoom outside 0.0001 to 1000 is
            // corrected for later reads as well.
            Camera.Zoom = MathHelper.Clamp(Camera.Zoom, 0.0001f, 1000.0f);
            // The steps run in order: move the camera position to the origin (truncated to whole
            // pixels), rotate, zoom, then move to the screen centre. With the camera at (400,300)
            // on 800x600 and zoom 2, world point (450,300) goes to (50,0), then (100,0), then
            // screen point (500,300).
            Matrix tTransform = Matrix.CreateTranslation(new Vector3(-(int)Camera.Position.X, -(int)Camera.Position.Y, 0))
                    * Matrix.CreateRotationZ((float)(AngleHelper.Rad(Camera.Rotation) % (2 * Math.PI)))
                    * Matrix.CreateScale(new Vector3(Camera.Zoom, Camera.Zoom, 1))
                    * Matrix.CreateTranslation(new Vector3(Camera.Width * 0.5f, Camera.Height * 0.5f, 0));
            return (tTransform);
        }
        public void SetSpriteBatch(SpriteBatch pSpriteBatch, BlendState pBlendMode)
        {
            // The batch is begun here but not ended, so each caller must call End.
            if (mTransformedDrawingEnabled)
            {
                pSpriteBatch.Begin(SpriteSortMode.BackToFront, pBlendMode, SamplerState.PointClamp, null, RasterizerState.CullNone, null, GetTransform());
            }
            else
            {
                pSpriteBatch.Begin(SpriteSortMode.BackToFront, pBlendMode, SamplerState.PointClamp, null, RasterizerState.CullNone, null);
            }
        }
        public void Pause()
        {
            Paused = true;
        }
        public void UnPause()
        {
            Paused = false;
        }
        public void Freeze(int pLayer)
        {
            // Duplicates are allowed. UnFreeze removes one entry, so a layer frozen twice stays
            // frozen until UnFreezeMax runs or UnFreeze runs twice. Hide and Show work the same
            // way.
            mFrozenLayerList.Add(pLayer);
        }
        public void UnFreeze(int pLayer)
        {
            mFrozenLayerList.Remove(pLayer);
        }
        public void UnFreezeMax(int pLayer)
        {
            while (mFrozenLayerList.IndexOf(pLayer) >= 0)
            {
                mFrozenLayerList.Remove(pLayer);
            }
        }
        public void Hide(int pLayer)
        {
            mInvisibleLayerList.Add(pLayer);
        }
        public void Show(int pLayer)
        {
            mInvisibleLayerList.Remove(pLayer);
        }
        public void ShowMax(int pLayer)
        {
            while (mInvisibleLayerList.IndexOf(pLayer) >= 0)
            {
                mInvisibleLayerList.Remove(pLayer);
            }
        }
        public void Deactivate(int pLayer)
        {
            // Deactivate adds one entry to each list, but Activate removes every entry, so one
            // Activate undoes any number of Deactivate calls.
            Hide(pLayer);
            Freeze(pLayer);
        }
        public void Activate(int pLayer)
        {
            ShowMax(pLayer);
            UnFreezeMax(pLayer);
        }

        /// <summary>
        /// These report the camera's target size, not the extent of any layer.
        /// </summary>
        public int Width { get { return (Camera.Width); } }
        public int Height { get { return (Camera.Height); } }
    }
}
