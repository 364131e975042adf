/*
 * Tiles a Sprite frame across the scene's visible rectangle, on X by default and optionally on Y,
 * for backgrounds. It reuses DrawableSprite's frame animation and the same perspective transform.
 * Instead of culling, it aligns the first tile at or before the camera's left or top edge and
 * draws until past the far edge.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.Managers;



namespace renvaRia.Graphics
{
   /// <summary>
   /// Background drawable sprite
   /// </summary>
   public class DrawableSpriteRepeat : DrawableSprite
   {
      private bool mRepeatX = true, mRepeatY;
      public bool RepeatX
      {
         get { return mRepeatX; }
         set { mRepeatX = value; }
      }
      public bool RepeatY
      {
         get { return mRepeatY; }
         set { mRepeatY = value; }
      }
      
      /// <summary>
      /// Throws, so a repeat sprite can only be created with an image and an origin.
      /// </summary>
      public DrawableSpriteRepeat() { throw new Exception("Cannot instantiate a blank DrawableScrollRepeat object"); }
      public DrawableSpriteRepeat(Sprite pSource, Vector2 pOrigin)
      {
         Image = pSource;
         mOrigin = pOrigin;
      }
      
      public override void Draw(SpriteBatch pSpriteBatch, World.Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision, float pPerspectiveShift = -1f)
      {
         if (Image == null || mScaleX == 0 || mScaleY == 0 || mAlpha <= 0f || !mVisible)
            return;

         // The scene's visible area; tiling fills it instead of testing for intersection.
         Rectangle cameraBounds = pScene.GetRectangle();
         GetRectanglePerspective(pScene, pPosition, pPerspectiveShift);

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
            localColor = Color.Lerp(localColor, perspective.Blend(pPerspectiveShift), perspective.BlendAmount(pPerspectiveShift));
         }

         pPosition.X = (int)(pPosition.X);
         pPosition.Y = (int)(pPosition.Y);

         float localWidth = Width * localScale.X;
         float localHeight = Height * localScale.Y;

         // Position is folded into one tile width so it stays bounded however far it scrolls. The
         // draw start is then wrapped and stepped left until it is at or before the camera's left
         // edge. Example: tile width 64, start 200 and camera x 100 give 200 % 64 = 8, which is
         // already left of 100.
         if (RepeatX)
         {
            mPosition.X = mPosition.X % Width;
            pPosition.X = pPosition.X % localWidth;
            while (pPosition.X > cameraBounds.X)
               pPosition.X -= localWidth;
         }
         if (RepeatY)
         {
            mPosition.Y = mPosition.Y % Height;
            pPosition.Y = pPosition.Y % localHeight;
            while (pPosition.Y > cameraBounds.Y)
               pPosition.Y -= localHeight;
         }

         float renderToX = pPosition.X + localWidth;
         float renderToY = pPosition.Y + localHeight;
         
         // A repeating axis renders to one tile past the far camera edge so the last partial tile
         // is covered; a non-repeating axis draws a single tile.
         if(mRepeatX)
            renderToX = cameraBounds.X + cameraBounds.Width + localWidth;
         if (mRepeatY)
            renderToY = cameraBounds.Y + cameraBounds.Height + localHeight;
         
         // Every tile is drawn with the same frame, tint, rotation and depth.
         for (float i = pPosition.X; i < renderToX; i += localWidth)
            for (float j = pPosition.Y; j < renderToY; j += localHeight)
               pSpriteBatch.Draw(Image.Sheet.Texture, new Vector2(i, j), Image.GetRectangle((int)Frame), localColor * Math.Min(mAlpha, 1f), (float)(AngleHelper.Rad(mAngle) % (Math.PI * 2)), mOrigin, localScale, mSpriteEffect, MathHelper.Clamp(pBaseDepth - (mDepth / pLayerDivision), 0f, 1f));
      }
   }
}
