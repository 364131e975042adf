/*
 * Abstract base for anything drawn in a Scene: it stores the transform, tint, visibility and depth
 * its subclasses share, and leaves size, animation and drawing to them. The rectangle helpers give
 * on-screen bounds. GetRectanglePerspective repeats the perspective transform that the subclasses
 * apply in Draw, so culling matches what is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.Graphics
{
   public abstract class DrawableBase
   {
      protected Vector2 mPosition = new Vector2(0, 0);
      protected Vector2 mOrigin = new Vector2();
      protected float mScaleX = 1.0f, mScaleY = 1.0f;
      protected float mAngle;
      protected float mAlpha = 1.0f;

      protected SpriteEffects mSpriteEffect;
      protected Color mColor = Color.White;

      protected bool mVisible = true;
      protected float mDepth;

      public abstract int Width
      {
         get;
      }
      public abstract int Height
      {
         get;
      }

      //Methods
      public abstract void Update();
      /// <summary>
      /// pPosition is an offset added to Position, and a pPerspectiveShift of -1 means no
      /// perspective. Subclasses turn Depth into a layer depth of pBaseDepth - Depth /
      /// pLayerDivision, clamped to 0..1; for example, 0.5 - 10 / 100 = 0.4.
      /// </summary>
      public abstract void Draw(SpriteBatch pSpriteBatch, World.Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision, float pPerspectiveShift = -1f);

      //Properties
      public Vector2 Position
      {
         get { return mPosition; }
         set { mPosition = value; }
      }
      public float X
      {
         get { return mPosition.X; }
         set { mPosition.X = value; }
      }
      public float Y
      {
         get { return mPosition.Y; }
         set { mPosition.Y = value; }
      }

      public Vector2 Origin
      {
         get { return mOrigin; }
         set { mOrigin = value; }
      }
      public float OriginX
      {
         get { return mOrigin.X; }
         set { mOrigin.X = value; }
      }
      public float OriginY
      {
         get { return mOrigin.Y; }
         set { mOrigin.Y = value; }
      }

      public float ScaleX
      {
         get { return mScaleX; }
         set { mScaleX = value; }
      }
      public float ScaleY
      {
         get { return mScaleY; }
         set { mScaleY = value; }
      }

      public float Angle
      {
         get { return mAngle; }
         set { mAngle = value; }
      }

      public SpriteEffects SpriteEffect
      {
         get { return mSpriteEffect; }
         set { mSpriteEffect = value; }
      }

      public float Alpha
      {
         get { return mAlpha; }
         set { mAlpha = value; }
      }
      public Color Blend
      {
         get { return mColor; }
         set { mColor = value; }
      }

      public bool Visible
      {
         get { return mVisible; }
         set { mVisible = value; }
      }
      public float Depth
      {
         get { return mDepth; }
         set { mDepth = value; }
      }

      /// <summary>
      /// Centre of the pixel grid rather than half the size: a 32-pixel-wide sprite gives 15.5.
      /// </summary>
      public Vector2 OriginCenter
      {
         get { return new Vector2((Width - 1) / 2f, (Height - 1) / 2f); }
      }

      /// <summary>
      /// Absolute scales keep the width and height positive for flipped sprites. The origin is
      /// scaled the same way, so the box starts that far left of and above Position.
      /// </summary>
      public virtual Rectangle GetRectangle()
      {
         return new Rectangle((int)(-mOrigin.X * Math.Abs(mScaleX) + mPosition.X), (int)(-mOrigin.Y * Math.Abs(mScaleY) + mPosition.Y), (int)(Width * Math.Abs(mScaleX)), (int)(Height * Math.Abs(mScaleY)));
      }
      public virtual Rectangle GetRectangleShifted(Vector2 pPosition)
      {
         return RectangleHelper.Shift(GetRectangle(), pPosition);
      }

      /// <summary>
      /// A shift of -1 skips perspective. Otherwise the point is offset by YOffset, moved relative
      /// to the camera, scaled per axis by parallax and moved back. With the camera at x 100, a
      /// point at 300 and XParallax 0.5, the result is x 200; the size is also scaled by
      /// Scale(pShift).
      /// </summary>
      public virtual Rectangle GetRectanglePerspective(World.Scene pScene, Vector2 pPosition, float pShift)
      {
         World.ViewPerspective perspective = pScene.Perspective;
         pPosition += mPosition;

         Vector2 localScale = new Vector2(mScaleX, mScaleY);

         if (pShift != -1f)
         {
            Vector2 localPosition = new Vector2(pPosition.X, pPosition.Y + perspective.YOffset(pShift));
            localPosition -= pScene.Camera.Position;
            localPosition.X *= perspective.XParallax(pShift);
            localPosition.Y *= perspective.YParallax(pShift);

            pPosition = pScene.Camera.Position + localPosition;

            localScale *= perspective.Scale(pShift);
         }

         // Truncated the same way DrawableSprite.Draw truncates its draw position, so the bounds
         // line up with the drawn pixels.
         pPosition.X = (int)(pPosition.X);
         pPosition.Y = (int)(pPosition.Y);

         return new Rectangle((int)(-mOrigin.X * Math.Abs(localScale.X) + pPosition.X), (int)(-mOrigin.Y * Math.Abs(localScale.Y) + pPosition.Y), (int)(Width * Math.Abs(localScale.X)), (int)(Height * Math.Abs(localScale.Y)));
      }
   }
}
