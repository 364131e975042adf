/*
 * A text element for a scene that keeps its origin in step with its alignment by measuring the
 * text again whenever the text, AlignX or AlignY changes. Draw skips empty, zero-scaled,
 * transparent, hidden or off-scene text. It then applies an optional perspective shift, snaps the
 * position to whole pixels and draws at a depth derived from the layer base.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.World;

namespace renvaRia.Graphics
{
	public class DrawableText : DrawableBase
	{
		public string Text
		{
			get { return mText; }
			set
			{
				mText = value;
				fSetAlign();
			}
		}
		public TextAlign AlignX
		{
			get { return mAlignX; }
			set
			{
				mAlignX = value;
				fSetAlign();
			}
		}
		public TextAlign AlignY
		{
			get { return mAlignY; }
			set
			{
				mAlignY = value;
				fSetAlign();
			}
		}
		/// <summary>
		/// The text is measured again on each read, so the result follows the current text and
		/// font.
		/// </summary>
		public override int Width
		{
			get { return (int)mFont.MeasureString(mText).X; }
		}
		public override int Height
		{
			get { return (int)mFont.MeasureString(mText).Y; }
		}

		protected string mText = "";
		protected SpriteFont mFont;
		protected TextAlign mAlignX;
		protected TextAlign mAlignY = TextAlign.Top;

		/// <summary>
		/// Every instance needs a font, because fSetAlign, Width and Height all measure with mFont.
		/// </summary>
		public DrawableText()
		{
			throw new Exception("Cannot instantiate a blank DrawableText object.");
		}
		public DrawableText(SpriteFont pFont, string pText, TextAlign pHAlign = TextAlign.Left, TextAlign pVAlign = TextAlign.Top)
		{
			mFont = pFont;
			mText = pText;
			mAlignX = pHAlign;
			mAlignY = pVAlign;
			fSetAlign();
		}

		public override void Update() { }
		public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision, float pPerspectiveShift = -1)
		{
			if (mText == "" || mScaleX == 0 || mScaleY == 0 || mAlpha <= 0 || !mVisible)
				return;
			Rectangle DrawingArea = GetRectanglePerspective(pScene, pPosition, pPerspectiveShift);
			if (!DrawingArea.Intersects(pScene.GetRectangle()))
				return;
			pPosition += mPosition;
			ViewPerspective tPerspective = pScene.Perspective;
			Vector2 tScale = new Vector2(mScaleX, mScaleY);
			Color tColor = mColor;
			// -1 means no perspective. Otherwise the position is offset, its distance from the
			// camera is scaled by the parallax factors, and the colour is blended. Example: camera
			// x 100, text x 150 and XParallax 0.5 give 100 + 25 = 125.
			if (pPerspectiveShift != -1)
			{
				Vector2 tNewPosition = new Vector2(pPosition.X, pPosition.Y + tPerspective.YOffset(pPerspectiveShift));
				tNewPosition -= pScene.Camera.Position;
				tNewPosition.X *= tPerspective.XParallax(pPerspectiveShift);
				tNewPosition.Y *= tPerspective.YParallax(pPerspectiveShift);
				pPosition = pScene.Camera.Position + tNewPosition;
				tScale *= tPerspective.Scale(pPerspectiveShift);
				tColor = Color.Lerp(tColor, tPerspective.Blend(pPerspectiveShift), tPerspective.BlendAmount(pPerspectiveShift));
			}
			// Casting to int truncates the position to whole pixels before drawing.
			pPosition.X = (int)pPosition.X;
			pPosition.Y = (int)pPosition.Y;
			pSpriteBatch.DrawString
			(
				mFont,
				mText,
				pPosition,
				tColor * Math.Min(mAlpha, 1),
				(float)(AngleHelper.Rad(mAngle) % MathHelper.TwoPi),
				mOrigin,
				tScale,
				mSpriteEffect,
				MathHelper.Clamp(pBaseDepth - mDepth / pLayerDivision, 0, 1)
			);
		}

		/// <summary>
		/// Uses the same alignment rule as DrawManager's DrawText, but stores the result in the
		/// inherited mOrigin.
		/// </summary>
		private void fSetAlign()
		{
			Vector2 tTextSize = mFont.MeasureString(mText);
			if (mAlignX == TextAlign.Left)
				mOrigin.X = 0;
			else if (mAlignX == TextAlign.Center)
				mOrigin.X = (tTextSize.X - 1) / 2;
			else
				mOrigin.X = tTextSize.X - 1;

			if (mAlignY == TextAlign.Top)
				mOrigin.Y = 0;
			else if (mAlignY == TextAlign.Center)
				mOrigin.Y = (tTextSize.Y - 1) / 2;
			else
				mOrigin.Y = tTextSize.Y - 1;
		}
	}
}
