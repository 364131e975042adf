/*
 * Places a green sprite with a 16-pixel circular collision mask at a given position. The sprite is
 * drawn in a 3 by 3 grid of screen-sized offsets, so a copy appears across the opposite edge when
 * it sits near one.
 */
using System;
using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceSpheres.Content
{
	public class PlayerTarget : EntityPositional
	{
		#region Data
		private float mRadius = 16f;
		#endregion

		#region Methods
		#region Default
		public PlayerTarget()
			: base()
		{
			Image = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "playerShip"),
				Vector2.Zero);
			Image.Origin = Image.OriginCenter;
			Image.Blend = Color.Green;
			Image.Visible = false;
			Image.ScaleX = 2;
			Image.ScaleY = 2;
		}
		#endregion

		#region Constructors
		public static PlayerTarget Create(Scene pScene, Vector2 pPosition)
		{
			PlayerTarget lPlayer = fCreate<PlayerTarget>(pScene, 8);
			lPlayer.Position = pPosition;

			// The mask is added after the position is set, using mRadius.
			lPlayer.fInitializeMask();

			return lPlayer;
		}
		#endregion

		#region Object Specific
		private void fInitializeMask()
		{
			CollisionMaskCircle lObject = new CollisionMaskCircle(mRadius);
			AddCollide(lObject);
		}
		#endregion

		#region Inherits
		public override void Update(Scene pScene)
		{
			base.Update(pScene);
		}

		public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth,
			float pLayerDivision)
		{
			base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

			// Multiplies whatever depth divisor the base draw left in place, rather than replacing
			// it.
			DrawManager.DepthDivisor *= 15;
			for (int i = -1; i <= 1; i++)
			{
				for (int j = -1; j <= 1; j++)
				{
					// Offsets i and j of -1, 0 and 1 draw the sprite one screen width or height to
					// either side of its own position.
					DrawManager.X = (int)X + i * GameBase.Width;
					DrawManager.Y = (int)Y + j * GameBase.Height;
					DrawManager.Blend = Image.Blend;
					DrawManager.Alpha = Image.Alpha;
					DrawManager.DrawSprite(Image);
				}
			}
		}
		#endregion

		#endregion
	}
}
