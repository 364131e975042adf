/*
 * A meteor whose image and collision both repeat across the screen edges. Its sprite is hidden
 * from the default draw; Draw paints it nine times, offset by one screen width and height in each
 * direction. fInitializeMasks adds a matching ring of eight offset circles around the main one, so
 * a meteor crossing an edge still collides on the far side. PhysicsObject handles wrapping,
 * gravity and bounces, while Update adds spin, a speed cap and bounce sounds.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.Input;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class Meteor : PhysicsObject
    {
        /// <summary>
        /// All nine masks share this radius.
        /// </summary>
        private Single mRadius = 23.5f;

        public Meteor()
        {
            DrawableSprite newImage = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "meteor"), Vector2.Zero);
            newImage.Origin = newImage.OriginCenter;
            newImage.Visible = false;
            // A random frame, angle and horizontal mirror make each meteor look different.
            newImage.Frame = RandomHelper.Random(0, newImage.Image.Frames);
            newImage.Angle = RandomHelper.RandomAngle();
            newImage.ScaleX = RandomHelper.Choose(-1, 1);
            base.Image = newImage;

            // Used as this meteor's weight when overlaps are pushed apart, and passed to each
            // bounce.
            mBounceMultiplier = 1.006f;
        }
        public static Meteor Create(Scene pScene, Vector2 pPosition)
        {
            Meteor newMeteor = Entity.fCreate<Meteor>(pScene, 8);
            newMeteor.Position = pPosition;
            // Masks are added after the position is set.
            newMeteor.fInitializeMasks();
            return newMeteor;
        }
        public override void Update(Scene pScene)
        {
            base.Update(pScene);

            // Spin follows velocity, with vertical motion weighted 1.5.
            Image.Angle += VelocityX + 1.5f * VelocityY;
            Speed = MathHelper.Clamp(Speed, 0, 5);

            // PhysicsObject sets these flags during this frame's physics pass. One positional
            // sound plays per mask, at that mask's position.
            if (mDirectCollisionEvent || mGlancedCollisionEvent)
            {
                for (Int32 i = 0; i < mCollideList.Count; i++)
                    GameBase.Sound.PlaySoundPositionalOrphaned((int)ContentSounds.sfxMeteorBounce, this.GetCollide(i).Position, 1, 0, RandomHelper.Random(-0.4f, 0.4f));
            }
        }
        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, Single pBaseDepth, Single pLayerDivision)
        {
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

            DrawManager.DepthDivisor *= 15;

            // A 3×3 grid of copies keeps any part that has crossed an edge visible on the opposite
            // side.
            for (Int32 x = -1; x <= 1; x++)
                for (Int32 y = -1; y <= 1; y++)
                {
                    DrawManager.X = (Int32)this.X + x * GameBase.Width;
                    DrawManager.Y = (Int32)this.Y + y * GameBase.Height;
                    DrawManager.Blend = Color.White;
                    DrawManager.Alpha = Image.Alpha;
                    DrawManager.DrawSprite(Image);
                }
        }
        private void fInitializeMasks()
        {
            CollisionMaskCircle newCircle = new CollisionMaskCircle(mRadius);
            AddCollide(newCircle);
            for (Int32 x = -1; x <= 1; x++)
                for (Int32 y = -1; y <= 1; y++)
                {
                    // The main mask stays at index 0. PhysicsObject.fCheckCollisionChildren turns
                    // the eight copies on and off.
                    if (x != 0 || y != 0)
                    {
                        newCircle = new CollisionMaskCircle(mRadius);
                        newCircle.RelativePosition = new Vector2(x * GameBase.Width, y * GameBase.Height);
                        AddCollide(newCircle);
                    }
                }
        }
    }
}
