/*
 * Draws one frame of a Sprite sheet and advances a fractional frame counter by FrameSpeed on each
 * Update. Draw culls against the scene rectangle using the inherited perspective bounds. It then
 * applies the same perspective offset, scale and tint before drawing.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.Managers;

namespace renvaRia.Graphics
{
   /// <summary>
   /// Default drawable sprite on screen
   /// </summary>
   public class DrawableSprite : DrawableBase
   {
      private Sprite mSprite;

      private float mFrame = 0;
      private float mFrameSpeed = 1;

      public Sprite Image
      {
         get { return mSprite; }
         set { mSprite = value; }
      }

      public override int Width
      {
         get { return mSprite.Width; }
      }
      public override int Height
      {
         get { return mSprite.Height; }
      }

      public float Frame
      {
         get { return mFrame; }
         set { mFrame = value; }
      }

      public float FrameSpeed
      {
         get { return mFrameSpeed; }
         set { mFrameSpeed = value; }
      }

      private float mFramePrevious;

      public DrawableSprite() { }
      public DrawableSprite(Sprite pSource, Vector2 pOrigin)
      {
         mSprite = pSource;
         mOrigin = pOrigin;
      }

      /// <summary>
      /// Requires Image to be set. Frames is added before the modulo so a negative speed wraps
      /// backwards: with 4 frames, frame 0 and speed -1, the result is 3. The frame stays
      /// fractional and is truncated only when drawn.
      /// </summary>
      public override void Update()
      {
         mFramePrevious = mFrame;
         mFrame = (mFrame + mFrameSpeed + mSprite.Frames) % mSprite.Frames;
      }

      public override void Draw(SpriteBatch pSpriteBatch, World.Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision, float pPerspectiveShift = -1f)
      {
         // Zero scale, non-positive alpha or a hidden flag leaves nothing to see, so drawing stops
         // early.
         if (mSprite == null || mScaleX == 0 || mScaleY == 0 || mAlpha <= 0f || !mVisible)
            return;

         Rectangle cameraBounds = GetRectanglePerspective(pScene, pPosition, pPerspectiveShift);
         if (!cameraBounds.Intersects(pScene.GetRectangle()))
            return;
         
         pPosition += mPosition;

         World.ViewPerspective perspective = pScene.Perspective;

         Vector2 localScale = new Vector2(mScaleX, mScaleY);
         Color localColor = mColor;

         if (pPerspectiveShift != -1f)
         {
            Vector2 localPosition = new Vector2(pPosition.X, pPosition.Y + perspective.YOffset(pPerspectiveShift));
            localPosition -= pScene.Camera.Position;
            localPosition.X *= perspective.XParallax(pPerspectiveShift);
            localPosition.Y *= perspective.YParallax(pPerspectiveShift);

            pPosition = pScene.Camera.Position + localPosition;

            localScale *= perspective.Scale(pPerspectiveShift);
            // The tint moves toward the perspective's blend colour by BlendAmount for this shift.
            localColor = Color.Lerp(localColor, perspective.Blend(pPerspectiveShift), perspective.BlendAmount(pPerspectiveShift));
         }

         pPosition.X = (int)(pPosition.X);
         pPosition.Y = (int)(pPosition.Y);

         // Alpha above 1 is capped, and the angle is converted with AngleHelper.Rad and wrapped to
         // one turn. The layer depth follows the formula given on DrawableBase.Draw.
         pSpriteBatch.Draw(mSprite.Sheet.Texture, pPosition, mSprite.GetRectangle((int)mFrame), localColor * Math.Min(mAlpha, 1f), (float)(AngleHelper.Rad(mAngle) % (Math.PI * 2)), mOrigin, localScale, mSpriteEffect, MathHelper.Clamp(pBaseDepth - (mDepth / pLayerDivision), 0f, 1f));
      }
   }
}
