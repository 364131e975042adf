/*
 * Holds a render target sized to the preferred back buffer, plus slots for a texture and saved
 * bindings. SetRenderTarget disposes any earlier target before creating the new one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.Graphics
{
	public struct RenderData
	{
		public void SetRenderTarget( GraphicsDevice pDevice, GraphicsDeviceManager pManager )
		{
			if ( RenderTarget != null )
			{
				RenderTarget.Dispose();
			}
			RenderTarget = new RenderTarget2D( pDevice, pManager.PreferredBackBufferWidth, pManager.PreferredBackBufferHeight );
		}

		public RenderTarget2D	RenderTarget;
		public Texture2D		RenderTexture;
		public RenderTargetBinding[] RenderTargetSave;
	}
}
