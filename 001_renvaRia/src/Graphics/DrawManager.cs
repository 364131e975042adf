/*
 * Draws sprites, text and shapes into a shared SpriteBatch, using static pen state (X, Y, Blend,
 * Alpha, SpriteEffect, LineWidth, Font, alignment and depth) that callers set before each call.
 * Surface must be assigned and Init must run before any shape is drawn, because points, lines,
 * rectangles and filled shapes all stretch the 1x1 white pixel that Init creates. Each draw that
 * reaches the batch adds one to a shared depth counter, so later draws get slightly smaller
 * depths. Shapes reduce to lines, and lines to the pixel. StartPolygon, AddVertex and EndPolygon
 * share one vertex list, so only one polygon can be built at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia.Managers;

namespace renvaRia.Graphics
{
	public static class DrawManager
	{
		/// <summary>
		/// Pen position used by sprites, text, the width/height rectangle overloads and the
		/// radius-only circle overloads; point, line, triangle and polygon calls take their own
		/// coordinates instead.
		/// </summary>
		public static int X = 0;
		public static int Y = 0;

		public static SpriteEffects SpriteEffect = SpriteEffects.None;
		public static int LineWidth = 1;
		public static Color Blend = Color.White;
		/// <summary>
		/// Values above 1 are capped at 1 when drawn, and any value of 0 or less makes every draw
		/// call return without drawing.
		/// </summary>
		public static float Alpha = 1;

		private static float sBaseDepth = 1;
		private static int sDepthDivisor = 100;
		/// <summary>
		/// Starts at 1 and is never 0, so even the first draw after a depth change sits one step
		/// below the base depth.
		/// </summary>
		private static int sDepthObjectCount = 1;
		public static float Depth
		{
			get { return sBaseDepth; }
			set
			{
				// Setting the same value again keeps the counter, so repeated assignments inside a
				// loop do not reset the stacking order.
				if (sBaseDepth != value)
					sDepthObjectCount = 1;
				sBaseDepth = value;
			}
		}
		public static int DepthDivisor
		{
			get { return sDepthDivisor; }
			set
			{
				if (sDepthDivisor != value)
					sDepthObjectCount = 1;
				sDepthDivisor = value;
			}
		}
		/// <summary>
		/// Base depth minus one step per draw already made. Example: base 1, divisor 100, counter 1
		/// gives 0.99, and after three draws the counter is 4, giving 0.96. After 100 draws the
		/// result would be -0.01, which is clamped to 0, so all later draws share depth 0.
		/// </summary>
		public static float DepthAdjusted
		{
			get { return MathHelper.Clamp(sBaseDepth - ((float)sDepthObjectCount / sDepthDivisor), 0f, 1f); }
		}

		public static TextAlign AlignX = TextAlign.Left;
		public static TextAlign AlignY = TextAlign.Top;

		public static SpriteFont Font = null;

		private static List<Vector2> sVertexList = new List<Vector2>();
		private static PolygonMode sPolydrawMode = PolygonMode.PointList;
		private static Vector2 sPixelOrigin = new Vector2(0, 0.5f);
		private static Texture2D sPixel1x1;

		public static SpriteBatch Surface = null;
		public static Sprite StoredSprite = null;
		public static SpriteSheet StoredSheet = null;

		/// <summary>
		/// Must run before any shape call, because sPixel1x1 stays unset until then.
		/// </summary>
		public static void Init(GraphicsDevice pDevice)
		{
			sPixel1x1 = new Texture2D(pDevice, 1, 1);
			sPixel1x1.SetData(new Color[] { Color.White });
		}

		/// <summary>
		/// Screen box used for culling, built from the pen position, the origin and the absolute
		/// scale, so a negative (mirroring) scale still gives a positive size. Example: origin
		/// (8,8), scale 2 and X=100 give left edge 84. The box is axis-aligned and does not take
		/// the angle into account.
		/// </summary>
		private static Rectangle sGetSpriteRectangle(Sprite pImage, Vector2 pOrigin, float pScaleX, float pScaleY)
		{
			return new Rectangle(
				(int)((-pOrigin.X * Math.Abs(pScaleX)) + DrawManager.X),
				(int)((-pOrigin.Y * Math.Abs(pScaleY)) + DrawManager.Y),
				(int)(pImage.Width * Math.Abs(pScaleX)),
				(int)(pImage.Height * Math.Abs(pScaleY))
			);
		}

		public static void DrawSprite(Sprite pImage, float pFrame, Vector2 pOrigin, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			if (Surface == null)
				return;
			// Base depth outside 0..1 or an invisible alpha skips the draw, and the depth counter
			// is left unchanged.
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;
			
			// A sprite outside the stage rectangle is dropped without using up a depth step.
			if (!sGetSpriteRectangle(pImage, pOrigin, pScaleX, pScaleY).Intersects(GameBase.Stage.GetRectangle()))
				return;

			Surface.Draw
			(
				pImage.Sheet.Texture,
				new Vector2(DrawManager.X, DrawManager.Y),
				pImage.GetRectangle((int)pFrame),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(pAngle) % MathHelper.TwoPi),
				pOrigin,
				new Vector2(pScaleX, pScaleY),
				SpriteEffect,
				DepthAdjusted
			);
			// Only draws that reach the batch advance the counter, so the next draw gets the next
			// lower depth.
			sDepthObjectCount++;
		}
		/// <summary>
		/// Same as the overload above, but it reads the image, frame, origin, scale and angle from
		/// the DrawableSprite. The position, colour, effect and depth still come from the shared
		/// pen state.
		/// </summary>
		public static void DrawSprite(DrawableSprite pImage)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			if (!sGetSpriteRectangle(pImage.Image, pImage.Origin, pImage.ScaleX, pImage.ScaleY).Intersects(GameBase.Stage.GetRectangle()))
				return;

			Surface.Draw
			(
				pImage.Image.Sheet.Texture,
				new Vector2(DrawManager.X, DrawManager.Y),
				pImage.Image.GetRectangle((int)pImage.Frame),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(pImage.Angle) % MathHelper.TwoPi),
				pImage.Origin,
				new Vector2(pImage.ScaleX, pImage.ScaleY),
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}
		
		/// <summary>
		/// Font must be set before calling, because the text is measured to find the origin for the
		/// current AlignX and AlignY.
		/// </summary>
		public static void DrawText(String pText, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			Vector2 tOrigin = new Vector2();
			Vector2 tTextSize = Font.MeasureString(pText);
			// Center and right alignment use width minus 1. Example: a width of 41 gives an origin
			// of 20 for center and 40 for right.
			if (AlignX == TextAlign.Left)
				tOrigin.X = 0;
			else if (AlignX == TextAlign.Center)
				tOrigin.X = (tTextSize.X - 1) / 2;
			else
				tOrigin.X = tTextSize.X - 1;

			if (AlignY == TextAlign.Top)
				tOrigin.Y = 0;
			else if (AlignY == TextAlign.Center)
				tOrigin.Y = (tTextSize.Y - 1) / 2;
			else
				tOrigin.Y = tTextSize.Y - 1;

			Surface.DrawString
			(
				Font,
				pText,
				new Vector2(DrawManager.X, DrawManager.Y),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(pAngle) % MathHelper.TwoPi),
				tOrigin,
				new Vector2(pScaleX, pScaleY),
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}
		public static void DrawText(StringBuilder pText, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			Vector2 tOrigin = new Vector2();
			Vector2 tTextSize = Font.MeasureString(pText);
			if (AlignX == TextAlign.Left)
				tOrigin.X = 0;
			else if (AlignX == TextAlign.Center)
				tOrigin.X = (tTextSize.X - 1) / 2;
			else
				tOrigin.X = tTextSize.X - 1;

			if (AlignY == TextAlign.Top)
				tOrigin.Y = 0;
			else if (AlignY == TextAlign.Center)
				tOrigin.Y = (tTextSize.Y - 1) / 2;
			else
				tOrigin.Y = tTextSize.Y - 1;

			Surface.DrawString
			(
				Font,
				pText,
				new Vector2(DrawManager.X, DrawManager.Y),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(pAngle) % MathHelper.TwoPi),
				tOrigin,
				new Vector2(pScaleX, pScaleY),
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}
		/// <summary>
		/// Looks the text up through GameBase.Resources and then aligns and draws it the same way
		/// as the string overload.
		/// </summary>
		public static void DrawText(StringReference pReference, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			String tString = GameBase.Resources.GetString(pReference);
			Vector2 tOrigin = new Vector2();
			Vector2 tTextSize = Font.MeasureString(tString);
			if (AlignX == TextAlign.Left)
				tOrigin.X = 0;
			else if (AlignX == TextAlign.Center)
				tOrigin.X = (tTextSize.X - 1) / 2;
			else
				tOrigin.X = tTextSize.X - 1;

			if (AlignY == TextAlign.Top)
				tOrigin.Y = 0;
			else if (AlignY == TextAlign.Center)
				tOrigin.Y = (tTextSize.Y - 1) / 2;
			else
				tOrigin.Y = tTextSize.Y - 1;

			Surface.DrawString
			(
				Font,
				tString,
				new Vector2(DrawManager.X, DrawManager.Y),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(pAngle) % MathHelper.TwoPi),
				tOrigin,
				new Vector2(pScaleX, pScaleY),
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}

		/// <summary>
		/// Draws at pPoint itself, not at X and Y, and is not culled against the stage.
		/// </summary>
		public static void DrawPoint(Vector2 pPoint)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			Surface.Draw
			(
				sPixel1x1,
				pPoint,
				new Rectangle(0, 0, 1, 1),
				Blend * Math.Min(Alpha, 1),
				0,
				Vector2.Zero,
				Vector2.One,
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}
		/// <summary>
		/// The white pixel is stretched to the line's length and to LineWidth, then rotated by the
		/// direction from start to end. That direction is passed through AngleHelper.Rad like every
		/// other angle here.
		/// </summary>
		public static void DrawLine(Vector2 pStart, Vector2 pEnd)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			float tLength = Vector2Helper.Distance(pStart, pEnd);
			float tAngle = Vector2Helper.Direction(pStart, pEnd);

			Surface.Draw
			(
				sPixel1x1,
				pStart,
				new Rectangle(0, 0, 1, 1),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(tAngle) % MathHelper.TwoPi),
				sPixelOrigin,
				new Vector2(tLength, LineWidth),
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}
		public static void DrawLine(float pX0, float pY0, float pX1, float pY1)
		{
			DrawLine(new Vector2(pX0, pY0), new Vector2(pX1, pY1));
		}
		/// <summary>
		/// Draws at the rectangle's own position, ignoring X and Y, and rotates about pOrigin.
		/// </summary>
		public static void DrawRectangle(Rectangle pRectangle, Vector2 pOrigin, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			// Origin is given in rectangle pixels and rescaled to the 1x1 source texture.
			pOrigin.X = pOrigin.X / pRectangle.Width;
			pOrigin.Y = pOrigin.Y / pRectangle.Height;

			Surface.Draw
			(
				sPixel1x1,
				new Vector2(pRectangle.X, pRectangle.Y),
				new Rectangle(0, 0, 1, 1),
				Blend * Math.Min(Alpha, 1),
				(float)(AngleHelper.Rad(pAngle) % MathHelper.TwoPi),
				pOrigin,
				new Vector2(pRectangle.Width * pScaleX, pRectangle.Height * pScaleY),
				SpriteEffect,
				DepthAdjusted
			);
			sDepthObjectCount++;
		}
		public static void DrawRectangle(int pWidth, int pHeight, Vector2 pOrigin = default(Vector2), float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			DrawRectangle(new Rectangle(X, Y, pWidth, pHeight), pOrigin, pScaleX, pScaleY, pAngle);
		}
		/// <summary>
		/// Corners are placed relative to the origin, scaled, rotated, and then offset by the
		/// rectangle position. The top-left corner is added again at the end so the five-vertex
		/// line strip closes all four edges. This goes straight to DrawPolygon, so the shared
		/// vertex list is not touched.
		/// </summary>
		public static void DrawRectangleOutline(Rectangle pRectangle, Vector2 pOrigin, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			List<Vector2> tVertices = new List<Vector2>();
			Vector2 pointTL = new Vector2(-pOrigin.X * pScaleX, -pOrigin.Y * pScaleY);
			Vector2 pointTR = new Vector2((pRectangle.Width - pOrigin.X) * pScaleX, -pOrigin.Y * pScaleY);
			Vector2 pointBR = new Vector2((pRectangle.Width - pOrigin.X) * pScaleX, (pRectangle.Height - pOrigin.Y) * pScaleY);
			Vector2 pointBL = new Vector2(-pOrigin.X * pScaleX, (pRectangle.Height - pOrigin.Y) * pScaleY);
			Vector2 tRectStart = new Vector2(pRectangle.X, pRectangle.Y);
			tVertices.Add(tRectStart + Vector2Helper.RotateRelative(pointTL, pAngle));
			tVertices.Add(tRectStart + Vector2Helper.RotateRelative(pointTR, pAngle));
			tVertices.Add(tRectStart + Vector2Helper.RotateRelative(pointBR, pAngle));
			tVertices.Add(tRectStart + Vector2Helper.RotateRelative(pointBL, pAngle));
			tVertices.Add(tRectStart + Vector2Helper.RotateRelative(pointTL, pAngle));
			DrawPolygon(tVertices.ToArray(), PolygonMode.LineStrip);
		}
		/// <summary>
		/// Places the rectangle at the pen position X and Y.
		/// </summary>
		public static void DrawRectangleOutline(int pWidth, int pHeight, Vector2 pOrigin, float pScaleX = 1, float pScaleY = 1, float pAngle = 0)
		{
			DrawRectangleOutline(new Rectangle(X, Y, pWidth, pHeight), pOrigin, pScaleX, pScaleY, pAngle);
		}

		/// <summary>
		/// Each filling line is a separate DrawLine and uses up one depth step. Example: a shortest
		/// side of length 5 sweeps tLoop 0..5, which is six lines at fractions 0, 0.2 … 1.
		/// </summary>
		public static void DrawTriangle(Vector2 pPointA, Vector2 pPointB, Vector2 pPointC)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			//choose the shortest side and fill the
			//triangle by drawing lines from the opposite point
			float tLengthAB = Vector2Helper.Distance(pPointA, pPointB);
			float tLengthBC = Vector2Helper.Distance(pPointB, pPointC);
			float tLengthCA = Vector2Helper.Distance(pPointC, pPointA);

			// Sweeping across the shortest side needs the fewest lines. An edge shorter than 1 is
			// only swept at 0, so dividing by at least 1 keeps an edge of zero length from 0/0.
			float tShortest = Math.Min(Math.Min(tLengthAB, tLengthBC), tLengthCA);
			float tLoop = 0;
			float tIncrement = 1; // accuracy selector - 1 will draw every pixel on the line
			if (tShortest == tLengthAB)
			{
				for (tLoop = 0; tLoop <= tLengthAB; tLoop += tIncrement)
					DrawLine(pPointC, Vector2.Lerp(pPointA, pPointB, tLoop / Math.Max(tLengthAB, 1)));
			}
			else if (tShortest == tLengthBC)
			{
				for (tLoop = 0; tLoop <= tLengthBC; tLoop += tIncrement)
					DrawLine(pPointA, Vector2.Lerp(pPointB, pPointC, tLoop / Math.Max(tLengthBC, 1)));
			}
			else
			{
				for (tLoop = 0; tLoop <= tLengthCA; tLoop += tIncrement)
					DrawLine(pPointB, Vector2.Lerp(pPointC, pPointA, tLoop / Math.Max(tLengthCA, 1)));
			}
		}
		/// <summary>
		/// The guard is repeated here, although each DrawLine also checks Surface, depth and alpha
		/// itself.
		/// </summary>
		public static void DrawTriangleOutline(Vector2 pPointA, Vector2 pPointB, Vector2 pPointC)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			DrawLine(pPointA, pPointB);
			DrawLine(pPointB, pPointC);
			DrawLine(pPointC, pPointA);
		}


		/// <summary>
		/// Radii are (size - 1) / 2, so the shape fits inside the rectangle's pixels. Example: an
		/// 11x11 rectangle at (0,0) gives radii 5 and centre (5,5), which spans pixels 0..10.
		/// </summary>
		public static void DrawEllipse(Rectangle pRectangle, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			Vector2 tRadii = new Vector2(pRectangle.Width - 1, pRectangle.Height - 1) * 0.5f;
			Vector2 tPoint = new Vector2(pRectangle.X + tRadii.X, pRectangle.Y + tRadii.Y);
			DrawEllipse(tPoint, tRadii.X, tRadii.Y, pAngleStart, pAngleEnd, pQuality);
		}
		/// <summary>
		/// Builds a triangle fan through the shared vertex list, so it throws if another polygon is
		/// still being built.
		/// </summary>
		public static void DrawEllipse(Vector2 pPoint, float pRadiusX, float pRadiusY, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			StartPolygon(PolygonMode.TriangleFan);

			AddVertex(pPoint);

			float tAngle;
			// The loop runs pQuality + 1 times, so both the start and end angles get a rim vertex.
			// Rim points are truncated to whole pixels.
			for (int i = 0; i <= pQuality; i++)
			{
				tAngle = MathHelper.Lerp(pAngleStart, pAngleEnd, (float)i / pQuality);
				AddVertex
				(
					(int)(pPoint.X + Math.Cos(AngleHelper.Rad(tAngle)) * pRadiusX),
					(int)(pPoint.Y + Math.Sin(AngleHelper.Rad(tAngle)) * pRadiusY)
				);
			}

			EndPolygon();
		}
		public static void DrawEllipseOutline(Rectangle pRectangle, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			Vector2 tRadii = new Vector2(pRectangle.Width - 1, pRectangle.Height - 1) * 0.5f;
			Vector2 tPoint = new Vector2(pRectangle.X + tRadii.X, pRectangle.Y + tRadii.Y);
			DrawEllipseOutline(tPoint, tRadii.X, tRadii.Y, pAngleStart, pAngleEnd, pQuality);
		}
		public static void DrawEllipseOutline(Vector2 pCenter, float pRadiusX, float pRadiusY, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			StartPolygon(PolygonMode.LineStrip);

			float tAngle;
			// A partial arc is drawn as a pie slice: the centre is added before and after the rim,
			// so the strip also draws both radii. Example: 0 to 90 gives centre, rim points,
			// centre.
			bool tIncomplete = Math.Abs(pAngleEnd - pAngleStart) < 360f;
			if (tIncomplete)
				AddVertex(pCenter);
			for (int i = 0; i <= pQuality; i++)
			{
				tAngle = MathHelper.Lerp(pAngleStart, pAngleEnd, (float)i / pQuality);
				AddVertex
				(
					(int)(pCenter.X + Math.Cos(AngleHelper.Rad(tAngle)) * pRadiusX),
					(int)(pCenter.Y + Math.Sin(AngleHelper.Rad(tAngle)) * pRadiusY)
				);
			}
			if (tIncomplete)
				AddVertex(pCenter);

			EndPolygon();
		}

		public static void DrawCircle(Vector2 pCenter, float pRadius, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			DrawEllipse(pCenter, pRadius, pRadius, pAngleStart, pAngleEnd, pQuality);
		}
		/// <summary>
		/// Centres the circle on the pen position X and Y.
		/// </summary>
		public static void DrawCircle(float pRadius, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			DrawCircle(new Vector2(X, Y), pRadius, pAngleStart, pAngleEnd, pQuality);
		}
		public static void DrawCircleOutline(Vector2 pCenter, float pRadius, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			DrawEllipseOutline(pCenter, pRadius, pRadius, pAngleStart, pAngleEnd, pQuality);
		}
		public static void DrawCircleOutline(float pRadius, float pAngleStart = 0f, float pAngleEnd = 360f, int pQuality = 32)
		{
			DrawCircleOutline(new Vector2(X, Y), pRadius, pAngleStart, pAngleEnd, pQuality);
		}

		/// <summary>
		/// Throws if vertices are still pending, because a new mode would otherwise be applied to
		/// the vertices left over from the previous polygon.
		/// </summary>
		public static void StartPolygon(PolygonMode pType)
		{
			if (sVertexList.Count > 0)
				throw new Exception("Cannot start a new polygon without ending the current one.");
			sPolydrawMode = pType;
		}
		/// <summary>
		/// Appends to the pending polygon. If StartPolygon was not called, the vertex uses the mode
		/// that was set last, which starts as PointList.
		/// </summary>
		public static void AddVertex(Vector2 pPoint)
		{
			sVertexList.Add(pPoint);
		}
		public static void AddVertex(float pX, float pY)
		{
			sVertexList.Add(new Vector2(pX, pY));
		}
		/// <summary>
		/// Draws the pending vertices and then clears the list, which lets StartPolygon be called
		/// again.
		/// </summary>
		public static void EndPolygon()
		{
			DrawPolygon(sVertexList.ToArray(), sPolydrawMode);
			sVertexList.Clear();
		}
		/// <summary>
		/// Vertices left over after the last complete group are ignored. Example: LineList with 5
		/// points draws pairs (0,1) and (2,3), and TriangleFan with 5 points draws (0,1,2), (0,2,3)
		/// and (0,3,4).
		/// </summary>
		public static void DrawPolygon(Vector2[] pPoints, PolygonMode pType)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			int tPoints = pPoints.Length;
			switch (pType)
			{
				case PolygonMode.PointList:
					for (int i = 0; i < tPoints; i++)
						DrawPoint(pPoints[i]);
					break;

				case PolygonMode.LineList:
					for (int i = 0; i < tPoints - 1; i += 2)
						DrawLine(pPoints[i], pPoints[i + 1]);
					break;
				case PolygonMode.LineStrip:
					for (int i = 0; i < tPoints - 1; i++)
						DrawLine(pPoints[i], pPoints[i + 1]);
					break;

				case PolygonMode.TriangleList:
					for (int i = 0; i < tPoints - 2; i += 3)
						DrawTriangle(pPoints[i], pPoints[i + 1], pPoints[i + 2]);
					break;
				case PolygonMode.TriangleStrip:
					for (int i = 0; i < tPoints - 2; i++)
						DrawTriangle(pPoints[i], pPoints[i + 1], pPoints[i + 2]);
					break;
				case PolygonMode.TriangleFan:
					for (int i = 1; i < tPoints - 1; i++)
						DrawTriangle(pPoints[0], pPoints[i], pPoints[i + 1]);
					break;
			}
		}
		/// <summary>
		/// Point and line modes draw the same as in DrawPolygon. Triangle modes are drawn as
		/// outlines with three lines each, instead of being filled.
		/// </summary>
		public static void DrawPolygonOutline(Vector2[] pPoints, PolygonMode pType)
		{
			if (Surface == null)
				return;
			if (!FloatHelper.InBounds(sBaseDepth, 0f, 1f) || Alpha <= 0)
				return;

			int tPoints = pPoints.Length;
			switch (pType)
			{
				case PolygonMode.PointList:
					for (int i = 0; i < tPoints; i++)
						DrawPoint(pPoints[i]);
					break;

				case PolygonMode.LineList:
					for (int i = 0; i < tPoints - 1; i += 2)
						DrawLine(pPoints[i], pPoints[i + 1]);
					break;
				case PolygonMode.LineStrip:
					for (int i = 0; i < tPoints - 1; i++)
						DrawLine(pPoints[i], pPoints[i + 1]);
					break;

				case PolygonMode.TriangleList:
					for (int i = 0; i < tPoints - 2; i += 3)
						DrawTriangleOutline(pPoints[i], pPoints[i + 1], pPoints[i + 2]);
					break;
				case PolygonMode.TriangleStrip:
					for (int i = 0; i < tPoints - 2; i++)
						DrawTriangleOutline(pPoints[i], pPoints[i + 1], pPoints[i + 2]);
					break;
				case PolygonMode.TriangleFan:
					for (int i = 1; i < tPoints - 1; i++)
						DrawTriangleOutline(pPoints[0], pPoints[i], pPoints[i + 1]);
					break;
			}
		}
	}
}
