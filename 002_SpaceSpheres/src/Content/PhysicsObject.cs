/*
 * Base for moving bodies that wrap around the screen, are pulled by gravity wells and bounce off
 * each other. Update does nothing unless the LevelManager reports Running. Otherwise it enables
 * the copy masks near the screen, wraps the position, and adds pull from each overlapping gravity
 * well. For each other overlapping PhysicsObject it then pushes the pair apart and bounces both.
 * The event flags are cleared at the start of each pass, so subclasses read this frame's hits
 * after base.Update.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.Input;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class PhysicsObject : EntityPositional
    {
        /// <summary>
        /// Direct means a bounce turned the object by more than 25 degrees; glanced means a smaller
        /// turn. Either object in a pair sets these flags on both.
        /// </summary>
        protected Boolean mGlancedCollisionEvent;
        protected Boolean mDirectCollisionEvent;
        protected Boolean mGravityEvent;

        /// <summary>
        /// Zero skips the gravity check entirely.
        /// </summary>
        protected Single mGravityMultiplier = 1;
        /// <summary>
        /// This object's share of the push that separates overlapping bodies; it is also passed to
        /// BounceNormal.
        /// </summary>
        protected Single mBounceMultiplier = 1;
        protected Boolean mPhysicsEnabled = true;

        public override void Update(Scene pScene)
        {
            base.Update(pScene);

            if (!pScene.Find<LevelManager>(7, 0).Running)
                return;

            // Mask 0 must be a CollisionMaskCircle. Its radius sets the wrap margin and the
            // separation distance.
            Single lRadius = (((GetCollide() as CollisionMaskCircle).Radius));
            fCheckCollisionChildren(pScene, lRadius);

            // With physics off, the object neither wraps nor collides, and its flags keep their
            // last values. Wrapping happens only once the body is fully past an edge. For example,
            // with radius 23.5 it wraps when X drops below -23.5 and moves right by one screen
            // width.
            if (mPhysicsEnabled)
            {
                // Warping
                if (X + lRadius < 0)
                {
                    X += GameBase.Width;
                }
                else if (X - lRadius > GameBase.Width)
                {
                    X -= GameBase.Width;
                }
                if (Y + lRadius < 0)
                {
                    Y += GameBase.Height;
                }
                else if (Y - lRadius > GameBase.Height)
                {
                    Y -= GameBase.Height;
                }

                // Collision
                mGlancedCollisionEvent = false;
                mDirectCollisionEvent = false;
                mGravityEvent = false;
                // With no masks, or with the main mask disabled, no gravity or bounces apply this
                // frame.
                if (MaskList.Count > 0 && GetCollide().Enabled)
                {
                    if (mGravityMultiplier != 0)
                    {
                        CollisionType<GravityWell> lGravityCheck = GetCollide().Collision<GravityWell>(pScene, null, 9);
                        if (lGravityCheck.Occurred)
                        {
                            for (Int32 i = 0; i < lGravityCheck.Parents.Count; i++)
                            {
                                GravityWell parent = lGravityCheck.Parents[i];
                                CollisionMask lCheck = lGravityCheck.Masks[parent][0];
                                // Each overlapping well adds acceleration toward its first matched
                                // mask, scaled by mGravityMultiplier, so the pulls of several
                                // wells add up.
                                mVelocity += Vector2Helper.Create(mGravityMultiplier * parent.GravityAcceleration, Vector2Helper.Direction(this.Position, lCheck.Position));
                                mGravityEvent = true;
                            }
                        }
                    }
                    // The object itself is excluded from the results.
                    CollisionType<PhysicsObject> lCollideCheck = GetCollide().Collision<PhysicsObject>(pScene, this, 8);
                    if (lCollideCheck.Occurred)
                    {
                        for (Int32 cn = 0; cn < lCollideCheck.Parents.Count; cn++)
                        {
                            PhysicsObject lOtherObject = lCollideCheck.Parents[cn];
                            CollisionMask lOtherMask = lCollideCheck.Masks[lOtherObject][0];
                            // Each body moves by its own multiplier over the pair's sum, so two
                            // meteors at 1.006 each move half. A sum of zero would divide by zero,
                            // so an even split replaces the ratios.
                            Single lObjectStrength = lOtherObject.mBounceMultiplier + mBounceMultiplier;
                            Single lMoveRatio = mBounceMultiplier / lObjectStrength;
                            Single lOtherRatio = lOtherObject.mBounceMultiplier / lObjectStrength;
                            if (lObjectStrength == 0)
                            {
                                lMoveRatio = 0.5f;
                                lOtherRatio = 0.5f;
                            }

                            // The target gap is both radii plus 0.5, so the pair ends just apart.
                            // lDiff becomes the overlap along the line from the other centre to
                            // this one. For radii 23.5 and 23.5 with centres 40 apart, the overlap
                            // is 47.5 − 40 = 7.5, or 3.75 for each body.
                            Single lMinimumDistance = ((lOtherMask as CollisionMaskCircle).Radius + lRadius + 0.5f);
                            Vector2 lDiff = this.Position - lOtherMask.Position;

                            lDiff = Vector2Helper.Create(lMinimumDistance - lDiff.Length(), Vector2Helper.Direction(lDiff));
                            this.Position += (lDiff * lMoveRatio);
                            lOtherObject.Position -= (lDiff * lOtherRatio);

                            // The heading before the bounce is compared with the heading after it
                            // to classify the hit.
                            Single lDirection = Direction;
                            this.BounceNormal(this.Position - lOtherMask.Position, mBounceMultiplier);
                            Single lChangeAmount = AngleHelper.Difference(Direction, lDirection);
                            if (lChangeAmount > 25f)
                            {
                                mDirectCollisionEvent = true;
                            }
                            else
                            {
                                mGlancedCollisionEvent = true;
                            }

                            lDirection = lOtherObject.Direction;
                            // The other body bounces here too, off the normal pointing from this
                            // body to it.
                            lOtherObject.BounceNormal(lOtherObject.Position - this.Position, lOtherObject.mBounceMultiplier);
                            lChangeAmount = AngleHelper.Difference(lOtherObject.Direction, lDirection);
                            if (lChangeAmount > 25f)
                            {
                                lOtherObject.mDirectCollisionEvent = true;
                            }
                            else
                            {
                                lOtherObject.mGlancedCollisionEvent = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy masks from index 1 up are enabled only when Vector2Helper.InRectangle accepts their
        /// position against the scene rectangle with pRadius as margin. Index 0 is never touched.
        /// </summary>
        protected void fCheckCollisionChildren(Scene pScene, Single pRadius)
        {
            for (Int32 i = 1; i < mCollideList.Count; i++)
            {
                mCollideList[i].Enabled = Vector2Helper.InRectangle(mCollideList[i].Position, pScene.GetRectangle(), pRadius);
            }
        }
    }
}
