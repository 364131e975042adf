using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.Graphics
{
	/// <summary>
	/// Runs the picture through each active effect handler in the order they were added.
	/// </summary>
	public class EffectManager
	{
		#region Methods
		/// <summary>
		/// Two targets of its own, drawn into in turn, so no handler draws into the texture it
		/// reads.
		/// </summary>
		public void SetRenderTargets( GraphicsDevice pDevice, GraphicsDeviceManager pManager )
		{
			mFirstData.SetRenderTarget( pDevice, pManager );
			mSecondData.SetRenderTarget( pDevice, pManager );
		}

		public void AddEffect( EffectHandler pHandler )
		{
			mEffectList.Add( pHandler );
		}

		public void RemoveEffect( EffectHandler pHandler )
		{
			mEffectList.Remove( pHandler );
		}

		/// <summary>
		/// Walks a copy, since handlers remove themselves from inside their own Update.
		/// </summary>
		public void Update()
		{
			EffectHandler[] lHandlers = mEffectList.ToArray();

			for ( int i = 0; i < lHandlers.Length; ++i )
			{
				lHandlers[i].Update();
			}
		}

		/// <summary>
		/// Each handler draws the current texture through its effect into one of the manager's
		/// targets, which becomes the input of the next; the last one is left in pData.RenderTexture.
		/// </summary>
		public void Draw( SpriteBatch pSpriteBatch, GraphicsDevice pDevice, ref RenderData pData )
		{
			for ( int i = 0; i < mEffectList.Count; ++i )
			{
				RenderTarget2D lTarget = ( i % 2 == 0 ) ? mFirstData.RenderTarget : mSecondData.RenderTarget;

				pDevice.SetRenderTarget( lTarget );
				pDevice.Clear( Color.Transparent );

				pSpriteBatch.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointClamp, null, null );
				mEffectList[i].SetInput( pData.RenderTexture );
				mEffectList[i].ApplyEffect( pData );
				pSpriteBatch.Draw( pData.RenderTexture, Vector2.Zero, Color.White );
				pSpriteBatch.End();

				pData.RenderTexture = lTarget;
			}
		}
		#endregion

		#region Fields
		private List<EffectHandler>	mEffectList = new List<EffectHandler>();
		private RenderData			mFirstData;
		private RenderData			mSecondData;
		#endregion
	}
}
