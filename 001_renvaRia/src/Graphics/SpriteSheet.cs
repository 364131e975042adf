/*
 * Loads a texture through the content manager, together with a companion text file that lists the
 * sprites cut from it. It builds Sprite objects that can be looked up by index or by name.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.Graphics
{
	public class SpriteSheet
	{
		#region Constructor
		public SpriteSheet( ContentManager pManager, string pFile )
		{
			// A sheet that was removed earlier left its disposed texture in the content manager's
			// cache, so it is dropped there and loaded anew.
			if ( pManager.Load<Texture2D>( pFile ).IsDisposed )
				pManager.UnloadAsset( pFile );
			mTexture = pManager.Load<Texture2D>( pFile );

			// The config file sits under Content next to the texture and is named after it with
			// _config.txt appended.
			StreamReader lConfigFile = new StreamReader( TitleContainer.OpenStream( "Content\\" + pFile + "_config.txt" ) );
			fTranslateConfig( lConfigFile );
			lConfigFile.Dispose();
		}
		#endregion

		#region Methods
		private void fTranslateConfig( StreamReader pReader )
		{
			// The first line gives the sprite count in hex. Each sprite then takes two lines: a
			// name line, whose first word is used, and a value line. In the value line, words 1
			// and 2 are the width and height, and from word 3 onward come hex x, y pairs, one pair
			// per frame.
			int lNumSprites = StringHelper.FromHex( pReader.ReadLine() );
			
			for ( int i = 0; i < lNumSprites; ++i )
			{
				string lSpriteName = StringHelper.Parse( pReader.ReadLine(), ' ' )[0];
				string[] lValueBuffer = StringHelper.Parse( pReader.ReadLine(), ' ' );

				Sprite lSpriteNew = new Sprite( this, lSpriteName, StringHelper.FromHex( lValueBuffer[1] ), StringHelper.FromHex( lValueBuffer[2] ) );
				mSprites.Add( lSpriteNew );
				// Maps the name to its list index; a duplicate name throws.
				mSpritesName.Add( lSpriteName, (uint)i );

				for ( int j = 3; j < lValueBuffer.Length; j += 2 )
				{
					lSpriteNew.Add( new Vector2( StringHelper.FromHex( lValueBuffer[j] ), StringHelper.FromHex( lValueBuffer[j + 1] ) ) );
				}
			}
			pReader.BaseStream.Dispose();
			pReader.Close();
		}

		public void Dispose()
		{
			mTexture.Dispose();
			mSprites.Clear();
		}

		public Sprite Find( int pIndex )
		{
			return mSprites[pIndex];
		}

		public Sprite Find( string pName )
		{
			return mSprites[(int)mSpritesName[pName]];
		}
		#endregion

		#region Properties
		public Sprite this[int pSpriteIndex]
		{
			get { return mSprites[pSpriteIndex]; }
		}

		public Texture2D Texture
		{
			get { return mTexture; }
			set { mTexture = value; }
		}
		#endregion

		#region Fields
		private Texture2D			mTexture;
		private List<Sprite>		mSprites = new List<Sprite>();
		private Dictionary<string, uint> mSpritesName = new Dictionary<string, uint>();
		#endregion
    }
}
