/*
 * Describes a kind of particle and registers it by name in a static table when constructed. In
 * Size, ScaleX, ScaleY, Angle and Alpha, X holds the birth value and Y the death value, which
 * Particle interpolates over Life. The Modifier ranges, Life, Speed and Direction are bounds for
 * the random values a Particle rolls in SetType. The step and death settings name other types that
 * a particle spawns while moving and when it dies.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.Graphics
{
    public class ParticleType
    {
		#region Public Methods
		public ParticleType( string pName )
		{
			// Dictionary.Add throws if the name is already registered, so each name can be
			// constructed only once.
			sTypes.Add( pName, this );

			Debugger.AddDebug( new DebugMessage( this, "Added as type " + pName, Color.White ), DebugTarget.Particles );
		}

		public static ParticleType GetType( string pName )
		{
			// Throws KeyNotFoundException for an unknown name.
			return sTypes[pName];
		}

		public void SetSize( float pSizeMin, float pSizeMax, float pSizeModMin, float pSizeModMax )
		{
			// Converts target sizes to scale by dividing by the image diagonal, so SetSprite must
			// be called first. For example, a 30x40 image (diagonal 50) with sizes 10 and 25 gives
			// 0.2 to 0.5.
			Size.X = pSizeMin / Image.Diagonal;
			Size.Y = pSizeMax / Image.Diagonal;
			ScaleModifier.X = pSizeModMin;
			ScaleModifier.Y = pSizeModMax;
		}

		public void SetScale( float pSizeMin, float pSizeMax, float pSizeModMin, float pSizeModMax )
		{
			// Unlike SetSize, this takes scale factors directly.
			Size.X = pSizeMin;
			Size.Y = pSizeMax;
			ScaleModifier.X = pSizeModMin;
			ScaleModifier.Y = pSizeModMax;
		}

		public void SetScaleDimensions( float pScaleXMin, float pScaleXMax, float pScaleYMin, float pScaleYMax )
		{
			ScaleX.X = pScaleXMin;
			ScaleX.Y = pScaleXMax;
			ScaleY.X = pScaleYMin;
			ScaleY.Y = pScaleYMax;
		}

		public void SetAngle( float pAngleMin, float pAngleMax, float pAngleModMin, float pAngleModMax )
		{
			Angle.X = pAngleMin;
			Angle.Y = pAngleMax;
			AngleModifier.X = pAngleModMin;
			AngleModifier.Y = pAngleModMax;
		}

		public void SetAlpha( float pAlphaMin, float pAlphaMax, float pAlphaModMin, float pAlphaModMax )
		{
			Alpha.X = pAlphaMin;
			Alpha.Y = pAlphaMax;
			AlphaModifier.X = pAlphaModMin;
			AlphaModifier.Y = pAlphaModMax;
		}

		public void SetColor( bool pSyncColor, params Color[] pColors )
		{
			// With pSyncColor the colors are blended in order across the lifetime; otherwise each
			// particle gets one of them at random.
			Blend = pColors;
			BlendTime = pSyncColor;
		}

		public void SetSprite( Sprite pImage, Vector2 pOrigin, bool pRandomFrame, bool pSyncFrame )
		{
			Image = pImage;
			Origin = pOrigin;
			RandomFrame = pRandomFrame;
			SyncFrame = pSyncFrame;
		}

		public void SetLife( int pLifeMin, int pLifeMax )
		{
			Life.X = pLifeMin;
			Life.Y = pLifeMax;
		}

		public void SetDirection( float pDirectionMin, float pDirectionMax )
		{
			Direction.X = pDirectionMin;
			Direction.Y = pDirectionMax;
		}

		public void SetAcceleration( float pSpeed, float pDirection )
		{
			// This vector is added to a particle's velocity on every Update.
			Acceleration = Vector2Helper.Create( pSpeed, pDirection );
		}

		public void SetSpeed( float pSpeedMin, float pSpeedMax )
		{
			Speed.X = pSpeedMin;
			Speed.Y = pSpeedMax;
		}

		public void SetStep( ParticleType pType, int pNumParticles = 1, float pChance = 1f )
		{
			StepParticle = pType;
			StepParticleNumber = (uint)pNumParticles;
			StepParticleChance = pChance;
		}

		public void SetDeath( ParticleType pType, int pNumParticles = 1, float pChance = 1f )
		{
			DeathParticle = pType;
			DeathParticleNumber = (uint)pNumParticles;
			DeathParticleChance = pChance;
		}
		#endregion

		#region Fields
		public Vector2 Size	 = new Vector2( 1.0f, 1.0f );
		public Vector2 ScaleX		= new Vector2( 1.0f, 1.0f );
		public Vector2 ScaleY		= new Vector2( 1.0f, 1.0f );
		public Vector2 ScaleModifier= new Vector2( 1.0f, 1.0f );
		public Vector2 Angle		= new Vector2( 0.0f, 0.0f );
		public Vector2 AngleModifier= new Vector2( 0.0f, 360.0f );
		public Vector2 Origin		= new Vector2( 0.0f, 0.0f );
		/// <summary>
		/// By default alpha fades from 1 to 0, each particle gets a random angle and direction
		/// between 0 and 360, and the Life range is 15 to 20 updates.
		/// </summary>
		public Vector2 Alpha		= new Vector2( 1.0f, 0.0f );
		public Vector2 AlphaModifier= new Vector2( 0.8f, 1.2f );
		public Color[] Blend		= new Color[] { Color.White };
		public bool BlendTime;
		public Sprite Image;
		public bool RandomFrame = true;
		public bool SyncFrame;
		public Vector2 Life			= new Vector2( 15, 20 );
		public Vector2 Direction	= new Vector2( 0.0f, 360.0f );
		public Vector2 Speed		= new Vector2( 0.0f, 0.0f );
		public Vector2 Acceleration	= new Vector2( 0.0f, 0.0f );
		public ParticleType StepParticle;
		public uint StepParticleNumber;
		public float StepParticleChance;
		public ParticleType DeathParticle;
		public uint DeathParticleNumber;
		public float DeathParticleChance;

		private static Dictionary<string, ParticleType> sTypes = new Dictionary<string, ParticleType>();
		#endregion
    }
}
