/*
 * Base class for scene objects. fCreate builds an entity of a derived type, gives it an ID from a
 * counter shared by all entities, and adds it to a scene layer. Destroy clears the entity's
 * children and removes it from the layer it records. An entity draws a list of DrawableBase
 * children, each one depth step behind the base depth, optionally shifted by the scene's
 * perspective for its layer. The == and != operators compare IDs.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia.Graphics;

namespace renvaRia.World
{
    public class Entity
    {
		#region Static Methods
		/// <summary>
		/// T needs a parameterless constructor. Fields that a caller such as ParticleSystem.Create
		/// sets are filled only after the object is already in the scene.
		/// </summary>
		protected static T fCreate<T>( Scene pScene, int pLayerIndex ) where T : Entity, new()
		{
			T lCreatedObject = new T();
			lCreatedObject.mID = mIDCount;
			++mIDCount;
			
			Debugger.AddDebug( new DebugMessage( lCreatedObject, "Created.", Color.White ), DebugTarget.Allocation );

			pScene.Add( lCreatedObject, pLayerIndex );

			Debugger.AddDebug( new DebugMessage( lCreatedObject, "Added to layer " + pLayerIndex + ".", Color.White ), DebugTarget.Allocation );

			return lCreatedObject;
		}

		public static bool Destroy( Scene pScene, Entity pObject )
		{
			// The children are cleared before the entity leaves its layer, and the result is
			// whatever Scene.Remove returns.
			pObject.fDestroy();
			return pScene.Remove( pObject, pObject.mLayer );
		}

		public static void DestroyAll<T>( Scene pScene, int pLayer = -1 ) where T : Entity
		{
			List<T> lEntityList = pScene.List<T>( pLayer );

			for( int i = 0; i < lEntityList.Count; ++i )
			{
				Destroy( pScene, lEntityList[i] );
			}
		}
		#endregion

		#region Class Methods
		protected virtual void fDestroy()
		{
			fRemoveAllChildren();
		}
		
		// Methods
		public virtual void Update( Scene pScene )
		{}
		
		public virtual void Draw( SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision )
		{
			if ( !Visible )
			{
				return;
			}
	
			// Splits the depth range into count + 1 steps. For example, base 0.6, division 10 and
			// 4 children give 50, so child 0 draws at 0.58 and child 3 at 0.52.
			pLayerDivision *= mDrawList.Count + 1;
			// DrawManager receives the same base depth and divisor, for drawing done through it.
			DrawManager.Depth = pBaseDepth;
			DrawManager.DepthDivisor = (int)pLayerDivision;

			float lPerspectiveShift = PerspectiveShift( pScene );

			int i;
			for ( i = 0; i < mDrawList.Count; ++i )
			{
				mDrawList[i].Draw( pSpriteBatch, pScene, pPosition, pBaseDepth - ( i + 1 ) / pLayerDivision, pLayerDivision, lPerspectiveShift );
			}
		}

		// Children Management
		protected void fAddChild( DrawableBase pChild )
		{
			mDrawList.Add( pChild );

			Debugger.AddDebug( new DebugMessage( this, "Added " + pChild.ToString() + " (" + pChild.GetHashCode() + ") as child.  Total " + mDrawList.Count + " children.", Color.White ), DebugTarget.Allocation );
		}

		protected void fAddChildAt( DrawableBase pChild, int pIndex )
		{
			mDrawList.Insert( pIndex, pChild );

			Debugger.AddDebug( new DebugMessage( this, "Added " + pChild.ToString() + " (" + pChild.GetHashCode() + ") as child at position " + pIndex + ".  Total " + mDrawList.Count + " children.", Color.White ), DebugTarget.Allocation );
		}

		protected DrawableBase fGetChild( int pIndex )
		{
			return mDrawList[pIndex];
		}

		protected bool fRemoveChild( DrawableBase pChild )
		{
			bool successfulRemoval = mDrawList.Remove( pChild );

			Debugger.AddDebug( new DebugMessage( this, "Removed " + pChild.ToString() + " (" + pChild.GetHashCode() + ") as child.  Total " + mDrawList.Count + " children.", Color.White ), DebugTarget.Allocation );

			return successfulRemoval;
		}

		protected void fRemoveChildAt( int pIndex )
		{
			DrawableBase remChild = mDrawList[pIndex];
			mDrawList.RemoveAt( pIndex );

			Debugger.AddDebug( new DebugMessage( this, "Removed " + remChild.ToString() + " (" + remChild.GetHashCode() + ") as child at position " + pIndex + ".  Total " + mDrawList.Count + " children.", Color.White ), DebugTarget.Allocation );
		}

		protected void fRemoveAllChildren()
		{
			mDrawList.Clear();

			Debugger.AddDebug( new DebugMessage( this, "Removed all children.", Color.White ), DebugTarget.Allocation );
		}

		protected void fUpdateChild( int pIndex )
		{
			// Children are updated only through these helpers, because the base Update does
			// nothing.
			mDrawList[pIndex].Update();
		}

		protected void fUpdateAllChildren()
		{
			for ( int i = 0; i < mDrawList.Count; ++i )
			{
				mDrawList[i].Update();
			}
		}
		#endregion

		#region Properties
		public int Layer
		{
			get { return mLayer; }
			set { mLayer = value; }
		}

		public bool Perspective
		{
			get { return mPerspective; }
			set { mPerspective = value; }
		}

		/// <summary>
		/// Gives the shift amount of the current entity.
		/// </summary>
		public float PerspectiveShift( Scene pScene )
		{
			// A return of -1 tells the draw code to skip the perspective adjustment.
			if ( !Perspective )
			{
				return -1;
			}
			return pScene.Perspective.Shift( mLayer );
		}
		#endregion

		#region Overloaded Operators
		public static bool operator == ( Entity lhs, Entity rhs )
		{
			// One null operand gives false and two nulls give true. Otherwise two entities are
			// equal when their IDs match.
			if ( ReferenceEquals( lhs, null ) && !ReferenceEquals( rhs, null ) || !ReferenceEquals( lhs, null ) && ReferenceEquals( rhs, null ) )
			{
				return false;
			}
			else if ( ReferenceEquals( lhs, null ) && ReferenceEquals( rhs, null ) )
			{
				return true;
			}

			return lhs.mID == rhs.mID;
		}

		public static bool operator != ( Entity lhs, Entity rhs )
		{
			if ( ReferenceEquals( lhs, null ) && !ReferenceEquals( rhs, null ) || !ReferenceEquals( lhs, null ) && ReferenceEquals( rhs, null ) )
			{
				return true;
			}
			else if ( ReferenceEquals( lhs, null ) && ReferenceEquals( rhs, null ) )
			{
				return false;
			}

			return lhs.mID != rhs.mID;
		}

		public override bool Equals( object obj )
		{
			// Equals and GetHashCode keep reference semantics, unlike ==, which compares IDs.
			return base.Equals( obj );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region Fields
		protected List<DrawableBase>	mDrawList = new List<DrawableBase>();
		public bool Visible = true;
		protected int					mLayer;
		protected bool					mPerspective;
		/// <summary>
		/// This counter is shared by every Entity subclass, so IDs keep increasing across all
		/// entities created through fCreate.
		/// </summary>
		private static uint				mIDCount;
		private uint					mID;
		#endregion
    }
}
