using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;

/// <summary>
/// Collision types to pair with an EntityPositional.
/// </summary>
namespace renvaRia.World
{
    /// <summary>
    /// Generic mask type.
    /// </summary>
    public class CollisionMask
    {
        /// <summary>
        /// CollisionMask's relative position to its parent.
        /// </summary>
        protected Vector2 mPosition = new Vector2(0, 0);
        /// <summary>
        /// Indicates whether or not the mask is enabled.
        /// </summary>
        public bool Enabled = true;
        /// <summary>
        /// Set by EntityPositional.AddCollide; Position and Update dereference it, so a mask must
        /// be attached to an entity before either is used.
        /// </summary>
        protected EntityPositional mParent = null;
        public EntityPositional Parent { set { mParent = value; } get { return mParent; } }

        #region EXPOSED_FIELDS

        /// <summary>
        /// Get absolute position.
        /// </summary>
        public virtual Vector2 Position
        {
            // Absolute position is the relative offset plus the parent's position, so it follows
            // the parent without any update call.
            get { return mPosition + mParent.Position; }
        }

        /// <summary>
        /// Get relative position from own coordinates.
        /// </summary>
        public virtual Vector2 RelativePosition
        {
            get { return mPosition; }
            set { mPosition = value; }
        }
        #endregion

        #region CORE_FUNCTIONS

        /// <summary>
        /// Update position of mask.
        /// </summary>
        public virtual void Update() { }
        #endregion

        #region OVERRIDABLE_FUNCTIONS
        /// <summary>
        /// Checks to see if circle collides.
        /// </summary>
        /// <param name="pMask">Given mask to test against.</param>
        /// <returns>Collision status.</returns>
        public virtual bool CheckCircle(CollisionMaskCircle pMask) { return false; }

        /// <summary>
        /// Checks to see if rectangle collides.
        /// </summary>
        /// <param name="pMask">Given mask to test against.</param>
        /// <returns>Collision status.</returns>
        public virtual bool CheckRectangle(CollisionMaskRectangle pMask) { return false; }
        #endregion

        /// <summary>
        /// Tests this mask against every mask of every T in the given layer (-1 means all layers).
        /// The result records each entity and mask that hit; if this mask is disabled it is always
        /// empty.
        /// </summary>
        public CollisionType<T> Collision<T>(Scene pScene, T pExclude = null, int pLayerIndex = -1, bool pIgnoreActive = false) where T : EntityPositional
        {
            CollisionType<T> collision = new CollisionType<T>(false);
            if (Enabled)
            {
                // For -1 the scene builds a new list; for a single layer, removing the excluded
                // entity below only touches whatever list SceneLayer.List returns.
                List<T> mats = pScene.List<T>(pLayerIndex);
                if (pExclude != null)
                {
                    if (mats.Contains(pExclude))
                    {
                        // Drops the excluded entity, normally the caller's own, so it never
                        // collides with itself.
                        mats.Remove(pExclude);
                    }
                }
                for (int i = 0; i < mats.Count; ++i)
                {
                    T mat = mats[i];
                    for (int j = 0; j < mat.MaskList.Count; ++j)
                    {
                        CollisionMask mask = mat.MaskList[j];
                        // pIgnoreActive lets disabled masks on the other entities take part as
                        // well.
                        if (mask.Enabled || pIgnoreActive)
                        {
                            // Only circle and rectangle masks are dispatched; any other mask
                            // subclass is skipped here.
                            if (mask is CollisionMaskCircle)
                            {
                                if (CheckCircle((CollisionMaskCircle)mask))
                                {
                                    collision.AddCollision(mat, mask);
                                }
                            }
                            else if (mask is CollisionMaskRectangle)
                            {
                                if (CheckRectangle((CollisionMaskRectangle)mask))
                                {
                                    collision.AddCollision(mat, mask);
                                }
                            }
                        }
                    }
                }
            }
            if (collision.Occurred)
            {
                // Logged under the collision debug target only when at least one hit was found.
                Debugger.AddDebugHidden(new DebugMessage(Parent, "Detected collisions with " + collision.Parents.Count + " parent entities.", Color.Yellow), DebugTarget.Collision);
            }
            return (collision);
        }
    }

    /// <summary>
    /// Circle collision shell.
    /// </summary>
    public class CollisionMaskCircle : CollisionMask
    {
        /// <summary>
        /// Radius of the shell.
        /// </summary>
        protected float mRadius = 5f;
        /// <summary>
        /// Scaling factor.
        /// </summary>
        protected float mScale = 1f;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pRadius">Shell radius.</param>
        public CollisionMaskCircle(float pRadius) { mRadius = pRadius; }

        #region EXPOSED_FIELDS

        /// <summary>
        /// Scaled radius of the shell.
        /// </summary>
        public float Radius { get { return (mRadius * mScale); } }

        /// <summary>
        /// Raw radius of the shell.
        /// </summary>
        public float RawRadius { get { return mRadius; } set { mRadius = value; } }

        /// <summary>
        /// Scale factor.
        /// </summary>
        public float Scale { get { return mScale; } set { mScale = value; } }
        #endregion

        #region OVERRIDDEN_FUNCTIONS
        public override bool CheckCircle(CollisionMaskCircle pMask)
        {
            // Strict comparison, so circles that only touch (distance equal to the radius sum) do
            // not collide. Example: centres 10 apart with radii 4 and 6 give no hit.
            return ((Position - pMask.Position).Length() < (Radius + pMask.Radius));
        }

        /// <summary>
        /// Approximate test. It checks the centre and the four axis points of the circle against
        /// the rectangle, then the four rectangle corners against the circle, so an edge crossing
        /// between these sample points can be missed.
        /// </summary>
        public override bool CheckRectangle(CollisionMaskRectangle pMask)
        {
            // Test corners of rectangle.
            if (Vector2Helper.InRectangle(Position, pMask.Mask, 0f)
                || Vector2Helper.InRectangle(Position + new Vector2(Radius, 0), pMask.Mask, 0f)
                || Vector2Helper.InRectangle(Position + new Vector2(-Radius, 0), pMask.Mask, 0f)
                || Vector2Helper.InRectangle(Position + new Vector2(0, Radius), pMask.Mask, 0f)
                || Vector2Helper.InRectangle(Position + new Vector2(0, -Radius), pMask.Mask, 0f))
            {
                // The centre or one of the four compass points lies inside the rectangle.
                return (true);
            }

            // Test for corners of circle.
            if (Vector2Helper.Distance(Position, new Vector2(pMask.Mask.X, pMask.Mask.Y)) <= Radius
                || Vector2Helper.Distance(Position, new Vector2(pMask.Mask.X + pMask.Mask.Width - 1, pMask.Mask.Y)) <= Radius
                || Vector2Helper.Distance(Position, new Vector2(pMask.Mask.X, pMask.Mask.Y + pMask.Mask.Height - 1)) <= Radius
                || Vector2Helper.Distance(Position, new Vector2(pMask.Mask.X + pMask.Mask.Width - 1, pMask.Mask.Y + pMask.Mask.Height - 1)) <= Radius)
            {
                // Corners use Width - 1 and Height - 1, treating the rectangle as inclusive pixel
                // bounds; for a 10x10 mask at the origin the far corner is (9,9).
                return (true);
            }


            return (false);
        }
        #endregion
    }

    /// <summary>
    /// Rectangle collision mask.
    /// </summary>
    public class CollisionMaskRectangle : CollisionMask
    {
        /// <summary>
        /// Rectangle width.
        /// </summary>
        protected float mWidth = 5f;
        /// <summary>
        /// Rectangle height.
        /// </summary>
        protected float mHeight = 5f;
        /// <summary>
        /// Scale factor.
        /// </summary>
        protected float mScaleX = 1f;
        /// <summary>
        /// Scale factor.
        /// </summary>
        protected float mScaleY = 1f;
        /// <summary>
        /// Final collision bounds.
        /// </summary>
        protected Rectangle mRectangle = new Rectangle();
        /// <summary>
        /// Starting point.
        /// </summary>
        protected Vector2 mOrigin = new Vector2();

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pRectangle">Mask dimensions and origin point.</param>
        public CollisionMaskRectangle(Rectangle pRectangle)
        {
            // The rectangle's X and Y become the mask's offset from its parent, not absolute
            // coordinates.
            mPosition.X = pRectangle.X;
            mPosition.Y = pRectangle.Y;
            mWidth = pRectangle.Width;
            mHeight = pRectangle.Height;
        }
        #endregion

        #region EXPOSED_FIELDS

        /// <summary>
        /// Get scaled width.
        /// </summary>
        public float Width { get { return (mWidth * mScaleX); } }
        /// <summary>
        /// Get scaled height.
        /// </summary>
        public float Height { get { return (mHeight * mScaleY); } }

        /// <summary>
        /// Raw size before ScaleX and ScaleY are applied; Width and Height give the scaled values.
        /// </summary>
        public float WidthRaw { get { return (mWidth); } set { mWidth = value; } }
        public float HeightRaw { get { return (mHeight); } set { mHeight = value; } }
        /// <summary>
        /// Get/set the rectangle's origin.
        /// </summary>
        public Vector2 Origin
        {
            set { mOrigin = value; }
            get { return mOrigin; }
        }
        /// <summary>
        /// Get center position of target rectangle.
        /// </summary>
        public Vector2 Center { get { return new Vector2((mWidth - 1f) / 2f, (mHeight - 1f) / 2f); } }
        /// <summary>
        /// Get center position of rectangle mask.
        /// </summary>
        public Vector2 CenterRectangle { get { return new Vector2(mRectangle.X + (mRectangle.Width - 1) / 2, mRectangle.Y + (mRectangle.Height - 1) / 2); } }
        #endregion

        #region OVERRIDDEN_FUNCTIONS
        /// <summary>
        /// Circle against rectangle is delegated to the circle, so both call orders give the same
        /// answer.
        /// </summary>
        public override bool CheckCircle(CollisionMaskCircle pMask)
        {
            // Uses this.Mask, which is only current after Update has been called.
            return pMask.CheckRectangle(this);
        }

        public override bool CheckRectangle(CollisionMaskRectangle pMask)
        {
            // Both rectangles must have been refreshed by Update this frame, or stale bounds are
            // compared.
            return (mRectangle.Intersects(pMask.mRectangle));
        }

        /// <summary>
        /// Update bounds.
        /// </summary>
        public override void Update()
        {
            // The offset minus Origin is scaled, then truncated to int. Example: offset 10, origin
            // 2 and scale 2 give X = 16 before the parent position is added.
            mRectangle.X = (int)((mPosition - Origin).X * mScaleX);
            mRectangle.Y = (int)((mPosition - Origin).Y * mScaleY);
            // Width and Height are truncated to int too, so a scaled size of 9.9 becomes 9.
            mRectangle.Width = (int)Width;
            mRectangle.Height = (int)Height;
            // The parent position is added after scaling, so scale does not move the parent's
            // anchor.
            mRectangle.X += (int)Parent.Position.X;
            mRectangle.Y += (int)Parent.Position.Y;
        }
        #endregion

        public float ScaleX
        {
            get { return mScaleX; }
            set { mScaleX = value; }
        }

        public float ScaleY
        {
            get { return mScaleY; }
            set { mScaleY = value; }
        }
        /// <summary>
        /// The cached integer bounds from the last Update, in world coordinates.
        /// </summary>
        public Rectangle Mask
        {
            get { return mRectangle; }
        }
    }
}
