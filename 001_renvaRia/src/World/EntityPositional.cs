/*
 * Gives a scene entity a position that moves by its velocity on each update, a velocity that
 * changes by its acceleration, an optional sprite, and an ordered list of collision masks. Update
 * runs the base entity update and then takes one motion step. The first step also records the
 * starting position. Each mask added here gets this entity as its Parent, so the mask's absolute
 * position follows the entity. Rectangle masks only recompute their bounds when their own Update
 * runs, which the mask helpers here trigger. Destroying the entity empties the mask list.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia.Graphics;

namespace renvaRia.World
{
    /// <summary>
    /// 2D entity for use in projects.
    /// </summary>
    public class EntityPositional : Entity 
    {
        protected DrawableSprite mSprite;
        /// <summary>
        /// CollisionMask.Collision walks this list on every candidate entity, and the index-based
        /// helpers below address it directly.
        /// </summary>
        protected List<CollisionMask> mCollideList = new List<CollisionMask>();
        protected Vector2 mPosition = new Vector2(0, 0);
        /// <summary>
        /// Holds the position from before the latest motion step; fUpdatePosition copies it just
        /// before adding velocity.
        /// </summary>
        protected Vector2 mPositionPrevious = new Vector2(0, 0);
        protected Vector2 mVelocity = new Vector2(0, 0);
        protected Vector2 mAcceleration = new Vector2(0, 0);

        /// <summary>
        /// Filled on the first fUpdatePosition call rather than in a constructor, so a position set
        /// after creation but before the first update becomes the start.
        /// </summary>
        protected Vector2 mPositionStart;
        private bool mPositionStartSet;

        #region CORE_FUNCTIONS

        public override void Update(Scene pScene)
        {
            base.Update(pScene);
            // The base update runs before the motion step, so anything it does sees this frame's
            // position from before the move.
            fUpdatePosition();
        }
        protected override void fDestroy()
        {
            base.fDestroy();
            RemoveAllCollide();
        }
        /// <summary>
        /// Update position.
        /// </summary>
        protected virtual void fUpdatePosition()
        {
            // The flag is never cleared, so afterwards only the PositionStart setter changes the
            // start.
            if (!mPositionStartSet)
            {
                mPositionStart = mPosition;
                mPositionStartSet = true;
            }
            // Position moves by the old velocity before acceleration is applied. From position 0,
            // velocity 2 and acceleration 1, the first update gives position 2 and velocity 3, and
            // the second gives position 5 and velocity 4.
            mPositionPrevious = mPosition;
            mPosition += mVelocity;
            mVelocity += mAcceleration;
        }
        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            // Children are drawn at the incoming offset plus this entity's position, so nested
            // entities are placed relative to it.
            base.Draw(pSpriteBatch, pScene, pPosition + mPosition, pBaseDepth, pLayerDivision);
        }
        #endregion

        #region EXPOSED_FIELDS
        public Vector2 Position { set { mPosition = value; } get { return mPosition; } }
        public float X { set { mPosition.X = value; } get { return mPosition.X; } }
        public float Y { set { mPosition.Y = value; } get { return mPosition.Y; } }
        public float VelocityX { set { mVelocity.X = value; } get { return mVelocity.X; } }
        public float VelocityY { set { mVelocity.Y = value; } get { return mVelocity.Y; } }
        public float AccelerationX { set { mAcceleration.X = value; } get { return mAcceleration.X; } }
        public float AccelerationY { set { mAcceleration.Y = value; } get { return mAcceleration.Y; } }
        public Vector2 PositionPrevious { get { return mPositionPrevious; } }
        public Vector2 PositionStart { set { mPositionStart = value; } get { return mPositionStart; } }
        public Vector2 Velocity { get { return mVelocity; } set { mVelocity = value; } }
        public Vector2 Acceleration { get { return mAcceleration; } set { mAcceleration = value; } }
        /// <summary>
        /// The getter is the length of velocity. The setter rebuilds velocity from the given length
        /// and the current Direction.
        /// </summary>
        public float Speed { get { return mVelocity.Length(); } set { mVelocity = Vector2Helper.Create(value, Direction); } }
        /// <summary>
        /// Setting the direction turns the current velocity to point along the given absolute
        /// heading, keeping its speed; zero velocity stays zero.
        /// </summary>
        public float Direction { get { return Vector2Helper.Direction(Vector2.Zero, mVelocity); } set { mVelocity = Vector2Helper.Rotate(mVelocity, value); } }
        public DrawableSprite Image 
        { 
            // The old sprite is detached from the draw children before the new one is attached.
            // Assigning null only detaches.
            set 
            {
                if (mSprite != null)
                {
                    fRemoveChild(mSprite);
                }
                mSprite = value;
                if (value != null)
                {
                    fAddChild(mSprite);
                }
            }
            get { return mSprite; }
        }
        public List<CollisionMask> MaskList { get { return mCollideList; } }
        #endregion

        /// <summary>
        /// With no sprite this returns false. Otherwise it tests the sprite's perspective-adjusted
        /// rectangle against the scene's current view rectangle, whose placement depends on which
        /// draw pass is active.
        /// </summary>
        public bool InsideView(Scene pScene)
        {
            if (Image == null)
            {
                return false;
            }
            Rectangle tPerRect = Image.GetRectanglePerspective(pScene, Position, PerspectiveShift(pScene));
            return (tPerRect.Intersects(pScene.GetRectangle()));
        }

        #region COLLISION_FUNCTIONS
        public void AddCollide(CollisionMask pMask)
        {
            mCollideList.Add(pMask);
            // This step is needed: a mask's Position reads its Parent's position, and a rectangle
            // mask's Update reads Parent.Position too.
            pMask.Parent = this;
            Debugger.AddDebug(new DebugMessage(this, "Added " + pMask.ToString() + " (" + pMask.GetHashCode().ToString() + ") as collision child.  Total " + mDrawList.Count + " children.", Color.White), DebugTarget.Allocation);
        }
        public void AddCollideAt(CollisionMask pMask, int pIndex)
        {
            // List.Insert accepts indices from 0 to Count and throws outside that range.
            mCollideList.Insert(pIndex, pMask);
            pMask.Parent = this;
            Debugger.AddDebug(new DebugMessage(this, "Added " + pMask.ToString() + " (" + pMask.GetHashCode().ToString() + ") as collision child at position " + pIndex + ".  Total " + mDrawList.Count + " children.", Color.White), DebugTarget.Allocation);
        }
        public CollisionMask GetCollide(int pMask = 0)
        {
            // The default index is 0, and the list indexer throws if the list is empty or the
            // index is out of range.
            return (mCollideList[pMask]);
        }
        public bool RemoveCollide(CollisionMask pMask)
        {
            // This returns false when the mask is not in the list. The mask's Parent is left as it
            // was.
            bool tWasSuccessful = mCollideList.Remove(pMask);
            Debugger.AddDebug(new DebugMessage(this, "Removed " + pMask.ToString() + " (" + pMask.GetHashCode().ToString() + ") as child.  Total " + mDrawList.Count + " children.", Color.White), DebugTarget.Allocation);
            return (tWasSuccessful);
        }
        public void RemoveCollideAt(int pIndex)
        {
            // The mask is read before removal so the debug message can still name it.
            CollisionMask tMask = mCollideList[pIndex];
            mCollideList.RemoveAt(pIndex);
            Debugger.AddDebug(new DebugMessage(this, "Removed " + tMask.ToString() + " (" + tMask.GetHashCode().ToString() + ") as collision child at position " + pIndex + ".  Total " + mDrawList.Count + " children.", Color.White), DebugTarget.Allocation);
        }
        public void RemoveAllCollide()
        {
            // fDestroy calls this.
            mCollideList.Clear();
            Debugger.AddDebug(new DebugMessage(this, "Removed all collision children.", Color.White), DebugTarget.Allocation);
        }
        /// <summary>
        /// Rectangle masks compute their bounds only here, so these helpers must run after the
        /// position changes and before collision checks. fUpdatePosition does not call them itself.
        /// </summary>
        protected void fUpdateCollide(int pIndex)
        {
            mCollideList[pIndex].Update();
        }
        protected void fUpdateAllCollide()
        {
            for (int i = 0; i < mCollideList.Count; ++i)
            {
                mCollideList[i].Update();
            }
        }
        #endregion

        /// <summary>
        /// If Project returns the component of velocity along the normal, this mirrors velocity
        /// across the surface and scales it by the damping. For example, velocity (3,-4) with
        /// normal (0,1) projects to (0,-4) and reflects to (3,4). A damping of 0.5 then gives
        /// (1.5,2).
        /// </summary>
        public void BounceNormal(Vector2 pNormalVector, Single pDampingValue)
        {
            mVelocity = pDampingValue * (mVelocity - 2 * Vector2Helper.Project(mVelocity, pNormalVector));
        }
    }
}
