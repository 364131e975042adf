/*
 * Wraps a shader effect so that a texture can be bound as its input and its first pass applied
 * before drawing. The constructor that takes an effect caches the two parameters that SetInput
 * later fills. Without an effect, every call does nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.World;

namespace renvaRia.Graphics
{
    public class EffectHandler
    {
		#region Constructor
		public EffectHandler()
		{
			mEffect = null;
		}

		public EffectHandler( Effect pEffect )
		{
			mEffect = pEffect;
			fInit();
		}
		#endregion
		
		#region Properties
		public Effect Type
		{
			get { return mEffect; }
		}
		#endregion

		#region Methods
		protected void fInit()
		{
			mSourceTexture = mEffect.Parameters["ColorMapTexture"];
			mSourceTexturePixel = mEffect.Parameters["pixel"];
		}

		public virtual void SetInput( Texture2D pTexture )
		{
			if ( mEffect != null )
			{
				mSourceTexture.SetValue( pTexture );
				// The pixel parameter gets one texel's size in texture coordinates. For example, a
				// 256x128 texture gives (0.00390625, 0.0078125).
				mSourceTexturePixel.SetValue( new Vector2( 1.0f / pTexture.Width, 1.0f / pTexture.Height ) );
			}
		}

		public virtual void ApplyEffect( RenderData pData )
		{
			if ( mEffect != null )
			{
				mEffect.CurrentTechnique.Passes[0].Apply();
			}
		}

		public virtual void Update()
		{
		}
		#endregion

		protected Effect			mEffect;
		protected EffectParameter	mSourceTexture;
		protected EffectParameter	mSourceTexturePixel;
	}
}
