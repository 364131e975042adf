/*
 * Keeps a fixed-size pool of particles inside an entity on a scene layer; Create sets up the array
 * and the limit. The first NumParticles slots are live. Removal swaps a particle with the last
 * live one, so order is not kept, and freed slots are reused by AddParticle. Update advances every
 * particle and removes those whose Life reaches 1. Draw renders them with the system's blend
 * state.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia.World;


namespace renvaRia.Graphics
{
    public class ParticleSystem : Entity
    {
		public ParticleSystem()
			: base()
		{}

		#region Static Methods
		public static ParticleSystem Create( Scene pScene, int pLayer, int pMaxParticles, BlendState pBlendMode )
		{
			ParticleSystem lCreatedObject = fCreate<ParticleSystem>( pScene, pLayer );
			lCreatedObject.mParticleMax = (uint)pMaxParticles;
			lCreatedObject.mParticleList = new Particle[pMaxParticles];
			lCreatedObject.mBlendMode = pBlendMode;

			return lCreatedObject;
		}
		#endregion

		#region Methods
		public override void Update( Scene pScene )
		{
			base.Update( pScene );

			// After a removal, the former last particle sits at index i, so --i makes the loop
			// visit it. At i = 0 the uint wraps, and ++i brings it back to 0.
			for ( uint i = 0; i < mParticleCount; ++i )
			{
				mParticleList[i].Update( this );
				if ( mParticleList[i].Life == 1.0f )
				{
					RemoveParticle( (int)i );
					--i;
				}
			}
		}

		public override void Draw( SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision )
		{
			// Any blend other than AlphaBlend needs its own SpriteBatch.Begin. The running batch
			// is therefore ended and restarted, and AlphaBlend is restored after the particles are
			// drawn.
			if ( mBlendMode != BlendState.AlphaBlend )
			{
				pSpriteBatch.End();
				pScene.SetSpriteBatch( pSpriteBatch, mBlendMode );
			}

			// Gives each particle its own depth step below the base. For example, base 0.5,
			// division 10 and 4 particles give 40, so particle 0 draws at 0.475 and particle 3 at
			// 0.4.
			pLayerDivision *= mParticleCount;

			int i;
			float lPerspectiveShift = PerspectiveShift( pScene );

			for ( i = 0; i < mParticleCount; ++i )
			{
				mParticleList[i].Draw( pSpriteBatch, pScene, pPosition, pBaseDepth - ( i + 1 ) / pLayerDivision, pLayerDivision, lPerspectiveShift );
			}
			
			if ( mBlendMode != BlendState.AlphaBlend )
			{
				pSpriteBatch.End();
				pScene.SetSpriteBatch( pSpriteBatch, BlendState.AlphaBlend );
			}
		}

		public void AddParticle( float pX, float pY, ParticleType pType, int pNumber = 1 )
		{
			// This only reports the overflow; the loop below still adds every particle by evicting
			// older ones.
			if ( ( mParticleCount + pNumber ) > mParticleMax )
			{
				Debugger.AddDebug( new DebugMessage( this, "Particle limit exceeded", Color.Red ), DebugTarget.Particles );
			}
		
			for ( int i = 0; i < pNumber; ++i )
			{
				// When the pool is full, the particle at index 0 is evicted, and the swap moves
				// the last particle into that slot.
				while ( mParticleCount + 1 > mParticleMax )
				{
					RemoveParticle( 0 );
					Debugger.AddDebugHidden( new DebugMessage( this, "Removing excess particle.", Color.Red ), DebugTarget.Particles );
				}
				
				mParticleList[mParticleCount].SetType( pType );
				mParticleList[mParticleCount].Position.X = pX;
				mParticleList[mParticleCount].Position.Y = pY;

				++mParticleCount;

				Debugger.AddDebugHidden( new DebugMessage( this, "Particle " + pType.ToString() + " created at (" + pX + ", " + pY + ").  Total " + mParticleCount + " particles of " + mParticleMax + ".", Color.White ), DebugTarget.Particles );
			}
		}

		public void AddParticleRectangle( Rectangle pRectangle, ParticleType pType, int pNumber = 1 )
		{
			for ( int i = 0; i < pNumber; ++i )
			{
				AddParticle( (float)( pRectangle.X + pRectangle.Width * RandomHelper.RandomDouble ), (float)( pRectangle.Y + pRectangle.Height * RandomHelper.RandomDouble ), pType, 1 );
			}
		}

		public void AddParticleCircle( float pX, float pY, int pRadius, ParticleType pType, int pNumber = 1 )
		{
			Vector2 lPositionOffset;

			for ( int i = 0; i < pNumber; ++i )
			{
				lPositionOffset = Vector2Helper.Create( (float)RandomHelper.RandomDouble * pRadius, RandomHelper.Random( 0, 360 ) );
				AddParticle( pX + lPositionOffset.X, pY + lPositionOffset.Y, pType, 1 );
			}
		}

		public void RemoveParticle( int pIndex )
		{
			// The removed particle stays in the slot just past the live count, where a later
			// AddParticle overwrites it through SetType.
			--mParticleCount;
			Particle lParticle = mParticleList[pIndex];
			mParticleList[pIndex] = mParticleList[mParticleCount];
			mParticleList[mParticleCount] = lParticle;

			Debugger.AddDebugHidden( new DebugMessage( this, "Removed particle " + pIndex + ".  Total " + mParticleCount + " particles of " + mParticleMax + ".", Color.White ), DebugTarget.Particles );
		}

		public void Clear()
		{
			while ( mParticleCount > 0 )
			{
				RemoveParticle( 0 );
			}
		}
		#endregion

		#region Properties
		public int NumParticles
		{
			get { return (int)mParticleCount; }
		}

		public int MaxParticles
		{
			get { return (int)mParticleMax; }
		}

		public BlendState BlendMode
		{
			get { return mBlendMode; }
			set { mBlendMode = value; }
		}
		#endregion

		#region Fields
		private Particle[]		mParticleList;
		private uint			mParticleCount;
		private uint			mParticleMax;
		private BlendState mBlendMode = BlendState.AlphaBlend;
		#endregion
	}
}
