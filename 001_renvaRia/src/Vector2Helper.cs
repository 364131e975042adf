using System;
using Microsoft.Xna.Framework;

namespace renvaRia
{
   /// <summary>
   /// Angles are in degrees on screen axes, y downward: 0 points right, 90 points down, the same
   /// way a SpriteBatch rotation turns.
   /// </summary>
   public static class Vector2Helper
   {
      /// <summary>
      /// The vector of the given length pointing along pDirection.
      /// </summary>
      public static Vector2 Create(float pLength, float pDirection)
      {
         double lRadians = AngleHelper.Rad(pDirection);
         return new Vector2((float)(Math.Cos(lRadians) * pLength), (float)(Math.Sin(lRadians) * pLength));
      }

      /// <summary>
      /// The heading from pFrom to pTo, 0 to 360; 0 when both are the same point.
      /// </summary>
      public static float Direction(Vector2 pFrom, Vector2 pTo)
      {
         return Direction(pTo - pFrom);
      }
      public static float Direction(Vector2 pVector)
      {
         float lDegrees = MathHelper.ToDegrees((float)Math.Atan2(pVector.Y, pVector.X));
         return (lDegrees < 0) ? lDegrees + 360f : lDegrees;
      }

      public static float Distance(Vector2 pA, Vector2 pB)
      {
         return Vector2.Distance(pA, pB);
      }

      /// <summary>
      /// pVector turned to point along the absolute heading pDirection, keeping its length.
      /// </summary>
      public static Vector2 Rotate(Vector2 pVector, float pDirection)
      {
         return Create(pVector.Length(), pDirection);
      }

      /// <summary>
      /// pVector rotated by pAngle about the origin.
      /// </summary>
      public static Vector2 RotateRelative(Vector2 pVector, float pAngle)
      {
         double lRadians = AngleHelper.Rad(pAngle);
         float lCos = (float)Math.Cos(lRadians);
         float lSin = (float)Math.Sin(lRadians);
         return new Vector2(pVector.X * lCos - pVector.Y * lSin, pVector.X * lSin + pVector.Y * lCos);
      }

      /// <summary>
      /// The projection of pVector on pOnto; pOnto need not have length 1.
      /// </summary>
      public static Vector2 Project(Vector2 pVector, Vector2 pOnto)
      {
         return pOnto * (Vector2.Dot(pVector, pOnto) / pOnto.LengthSquared());
      }

      /// <summary>
      /// True when pPoint lies inside pRectangle grown by pPad on every side.
      /// </summary>
      public static bool InRectangle(Vector2 pPoint, Rectangle pRectangle, float pPad = 0)
      {
         return pPoint.X >= pRectangle.Left - pPad && pPoint.X < pRectangle.Right + pPad
            && pPoint.Y >= pRectangle.Top - pPad && pPoint.Y < pRectangle.Bottom + pPad;
      }
      /// <summary>
      /// True when pPoint lies inside the square of side pSize whose top left corner is pCorner.
      /// </summary>
      public static bool InRectangle(Vector2 pPoint, Vector2 pCorner, float pSize)
      {
         return pPoint.X >= pCorner.X && pPoint.X < pCorner.X + pSize
            && pPoint.Y >= pCorner.Y && pPoint.Y < pCorner.Y + pSize;
      }
   }
}
