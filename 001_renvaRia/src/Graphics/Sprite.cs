/*
 * Describes one named sprite on a sheet: a fixed frame size plus a list of frame source positions
 * added through Add, whose count is Frames. GetRectangle turns a frame index into the source
 * rectangle to draw from the sheet's texture.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia.Graphics
{
	public class Sprite
	{
		#region Constructor
		public Sprite( SpriteSheet pSheet, string pName, int pWidth, int pHeight )
		{
			mSheet = pSheet;
			mName = pName;
			mWidth = pWidth;
			mHeight = pHeight;
		}
		#endregion
		
		#region Properties
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public int Frames
		{
			get { return mSources.Count; }
		}

		public int Width
		{
			get { return mWidth; }
		}

		public int Height
		{
			get { return mHeight; }
		}

		public float Diagonal
		{
			// For example, 30x40 gives 50. ParticleType.SetSize divides by this value.
			get { return (float)Math.Sqrt( Width * Width + Height * Height ); }
		}

		public SpriteSheet Sheet
		{
			get { return mSheet; }
		}

		public Vector2 Center
		{
			// Uses integer division, so a 5x3 sprite gives (2, 1).
			get { return new Vector2( Width / 2, Height / 2 ); }
		}
		#endregion

		#region Methods
		public void Add( Vector2 pPoint )
		{
			mSources.Add( pPoint );
		}

		public Rectangle GetRectangle( int pFrame )
		{
			// Throws for a frame index that is not below Frames, as List indexing does.
			return new Rectangle( (int)mSources[pFrame].X, (int)mSources[pFrame].Y, mWidth, mHeight );
		}
		#endregion

		#region Fields
		private string			mName;
		private int				mWidth;
		private int				mHeight;
		private List<Vector2>	mSources = new List<Vector2>();
		private SpriteSheet		mSheet;
		#endregion
    }
}
