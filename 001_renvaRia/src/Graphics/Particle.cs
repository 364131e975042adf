/*
 * Holds one particle's state as a value type that a ParticleSystem keeps in an array and updates
 * in place. SetType rolls the per-particle random values from a ParticleType. Each Update then
 * advances a frame counter whose ratio to the rolled lifetime, Life, runs from 0 to 1. Life drives
 * the interpolated scale, angle, alpha, color and frame that Draw reads. While moving and when
 * Life reaches 1, a particle can spawn further particles into its owning system.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia.World;

namespace renvaRia.Graphics
{
	public struct Particle
	{
		#region Constructors
		/// <summary>
		/// mLifeMax starts at 1 so that Life starts at 0. A default array slot has mLifeMax 0, so
		/// Life would be 0/0 until SetType runs.
		/// </summary>
		public Particle( ParticleType type )
		{
			mScale = 1.0f;
			mAngle = 0f;
			mAlpha = 1.0f;
			mColor = Color.White;
			Position = new Vector2();
			Velocity = new Vector2();
			mType = type;
			mFrame = 0;
			mLife = 0;
			mLifeMax = 1;
		}
		#endregion

		#region Methods
		public void SetType( ParticleType pType )
		{
			mType = pType;
			mScale = RandomHelper.Random( Type.ScaleModifier.X, Type.ScaleModifier.Y );
			mAngle = RandomHelper.Random( Type.AngleModifier.X, Type.AngleModifier.Y );
			mAlpha = RandomHelper.Random( Type.AlphaModifier.X, Type.AlphaModifier.Y );
			// This is the lifetime counted in Update calls, drawn between Life.X and Life.Y + 1
			// and truncated to a whole count. Life reaches exactly 1.0 when mLife equals it.
			mLifeMax = (uint)RandomHelper.Random( Type.Life.X, Type.Life.Y + 1 );
			mLife = 0;
			
			if ( Type.RandomFrame )
			{
				mFrame = (int)RandomHelper.Random( 0, Image.Frames );
			}
			else
			{
				mFrame = 0;
			}
			
			// With BlendTime the color is computed from Life across Blend, so the stored color
			// matters only otherwise, where one entry is picked at random.
			if ( Type.BlendTime )
			{
				mColor = Type.Blend[0];
			}
			else
			{
				mColor = Type.Blend[(uint)RandomHelper.Random( 0, Type.Blend.Length )];
			}

			Velocity = Vector2Helper.Create( RandomHelper.Random( Type.Speed.X, Type.Speed.Y ), RandomHelper.Random( Type.Direction.X, Type.Direction.Y ) );
		}

		public void Update( ParticleSystem pSystem )
		{
			mLife++;

			// Position moves by the old velocity before acceleration is added, so acceleration
			// first shows in the next update.
			Position += Velocity;
			Velocity += Type.Acceleration;

			if ( RandomHelper.PercentChance( Type.StepParticleChance ) )
			{
				for ( uint i = 0; i < Type.StepParticleNumber; ++i )
				{
					pSystem.AddParticle( Position.X, Position.Y, Type.StepParticle, 1 );
				}
			}

			// Life equals 1.0 only on the update where mLife reaches mLifeMax, because both are
			// whole counts. Death particles therefore spawn at most once.
			if ( Life == 1.0f && RandomHelper.PercentChance( Type.DeathParticleChance ) )
			{
				for ( uint i = 0; i < Type.DeathParticleNumber; ++i )
				{
					pSystem.AddParticle( Position.X, Position.Y, Type.DeathParticle, 1 );
				}
			}
		}

		public Rectangle GetRectanglePerspective( Scene pScene, Vector2 pPosition, float pShift )
		{
			ViewPerspective lViewPerspective = pScene.Perspective;

			pPosition += Position;
			Vector2 lScaling = new Vector2( ScaleX, ScaleY );

			// -1 is the no-perspective value from Entity.PerspectiveShift. Otherwise the position
			// is taken relative to the camera, scaled by the layer's parallax, and added back to
			// the camera position.
			if ( pShift != -1.0f )
			{
				Vector2 lPerspectiveOffset = new Vector2( pPosition.X, pPosition.Y + lViewPerspective.YOffset( pShift ) );
				lPerspectiveOffset -= pScene.Camera.Position;
				lPerspectiveOffset.X *= lViewPerspective.XParallax( pShift );
				lPerspectiveOffset.Y *= lViewPerspective.YParallax( pShift );
				pPosition = pScene.Camera.Position + lPerspectiveOffset;
				lScaling *= lViewPerspective.Scale( pShift );
			}

			pPosition.X = (int)pPosition.X;
			pPosition.Y = (int)pPosition.Y;

			return new Rectangle( (int)( -Origin.X * lScaling.X + pPosition.X ), (int)( -Origin.Y * lScaling.Y + pPosition.Y ), (int)(Image.Width * lScaling.X), (int)(Image.Height * lScaling.Y) );
		}

		public void Draw( SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision, float pPerspectiveShift = -1 )
		{
			if ( mType == null || mScale == 0 || mAlpha <= 0 )
			{
				return;
			}

			pPosition += Position;

			ViewPerspective lViewPerspective = pScene.Perspective;
			Vector2 lScaling = new Vector2( ScaleX, ScaleY );
			Color lColor = Blend;

			if ( pPerspectiveShift != -1.0f )
			{
				Vector2 lPerspectiveOffset = new Vector2( pPosition.X, pPosition.Y + lViewPerspective.YOffset( pPerspectiveShift ) );
				lPerspectiveOffset -= pScene.Camera.Position;
				lPerspectiveOffset.X *= lViewPerspective.XParallax( pPerspectiveShift );
				lPerspectiveOffset.Y *= lViewPerspective.YParallax( pPerspectiveShift );
				pPosition = pScene.Camera.Position + lPerspectiveOffset;
				lScaling *= lViewPerspective.Scale( pPerspectiveShift );
				lColor = Color.Lerp( lColor, lViewPerspective.Blend( pPerspectiveShift ), lViewPerspective.BlendAmount( pPerspectiveShift ) );
			}

			pPosition.X = (int)pPosition.X;
			pPosition.Y = (int)pPosition.Y;

			// Angle is in degrees, so it is converted to radians and wrapped below 2π. Depth is
			// clamped to the 0..1 range that SpriteBatch accepts.
			pSpriteBatch.Draw( Image.Sheet.Texture, pPosition, Image.GetRectangle( Frame ), lColor * Alpha, (float)( AngleHelper.Rad( Angle ) % ( Math.PI * 2.0 ) ), Origin, lScaling, SpriteEffects.None, MathHelper.Clamp( pBaseDepth, 0, 1 ) );
		}
		#endregion

		#region Properties
		public float ScaleX
		{
			// Multiplies the width curve, the random scale and the size curve. For example, Size 1
			// to 0 at Life 0.5, with the other factors at 1, gives 0.5.
			get { return MathHelper.Lerp( Type.ScaleX.X, Type.ScaleX.Y, Life ) * mScale * MathHelper.Lerp( Type.Size.X, Type.Size.Y, Life ); }
		}

		public float ScaleY
		{
			get { return MathHelper.Lerp( Type.ScaleY.X, Type.ScaleY.Y, Life ) * mScale * MathHelper.Lerp( Type.Size.X, Type.Size.Y, Life ); }
		}

		public float Angle
		{
			get { return MathHelper.Lerp( Type.Angle.X, Type.Angle.Y, Life ) + mAngle; }
		}

		public float Alpha
		{
			// For example, the default Alpha of 1 to 0 at Life 0.25 with mAlpha 1.2 gives 0.75 ×
			// 1.2 = 0.9. The result is clamped to 0..1.
			get { return MathHelper.Clamp( MathHelper.Lerp( Type.Alpha.X, Type.Alpha.Y, Life ) * mAlpha, 0f, 1f ); }
		}

		public Color Blend
		{
			get
			{
				if ( Type.BlendTime )
				{
					// Spreads the colors evenly over the lifetime. With three colors at Life 0.75,
					// lBlendTime is 1.5, so colors 1 and 2 are mixed half and half.
					float lBlendTime = Life * ( Type.Blend.Length - 1 );
					int lBlendIndex = MathHelper.Clamp( (int)lBlendTime, 0, Type.Blend.Length - 1 );
					float lBlendLerp = lBlendTime - (int)lBlendTime;
					Color lColorA = Type.Blend[lBlendIndex];
					Color lColorB = Type.Blend[lBlendIndex + 1];
					return Color.Lerp( lColorA, lColorB, lBlendLerp );
				}
				return mColor;
			}
		}

		public Vector2 Origin
		{
			get { return Type.Origin; }
		}

		public Sprite Image
		{
			get { return Type.Image; }
		}

		public int Frame
		{
			get
			{
				if ( Type.SyncFrame )
				{
					// With SyncFrame the animation plays once over the lifetime. For example, 8
					// frames at Life 0.5 gives frame 4.
					return (int)( Type.Image.Frames * Life );
				}
				return mFrame;
			}
		}

		public ParticleType Type
		{
			get { return mType; }
		}
		#endregion

		#region Fields
		public Vector2		Position;
		private float		mScale;
		private float		mAngle;
		private float		mAlpha;
		private Color		mColor;
		private int			mFrame;
		private ParticleType mType;
		public Vector2		Velocity;
		private uint		mLife;
		private uint		mLifeMax;
		#endregion

		public float Life
		{
			get { return (float)mLife / mLifeMax; }
		}
	}
}
