/*
 * Defines the player's ship, a physics body with a collision radius of 8 and circles at nine
 * screen-wrapped offsets. Update first checks the collision flags; any hit sets the level to
 * failure, spawns explosion particles and sounds, and destroys the ship. Otherwise the ship moves,
 * turns to face its direction, leaves a trail and adjusts its gravity multiplier. Two looping
 * positional sounds follow the ship and take their volume and pitch from speed and the multiplier.
 * Create positions the ship before building its masks.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using renvaRia;
using renvaRia.Audio;
using renvaRia.Graphics;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class PlayerShip : PhysicsObject
    {
        SoundPositional mSoundGravity = null;
        SoundPositional mSoundEngine = null;

        /// <summary>
        /// Radius used for the collision circles and for the size of the particle bursts.
        /// </summary>
        float mRadius = 8;

        public PlayerShip() : base()
        {
            Image = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "playerShip"), Vector2.Zero);
            this.Image.Origin = this.Image.OriginCenter;

            this.Image.Visible = false;

            // Both loops start in the constructor, before Create has set the position, and are
            // moved in Update.
            mSoundGravity = GameBase.Sound.LoopSoundPositional((int)ContentSounds.sfxGravityWhine, this.Position);
            mSoundEngine = GameBase.Sound.LoopSoundPositional((int)ContentSounds.sfxEngineRoar, this.Position);
        }
        #region initialize
        public static PlayerShip Create(Scene pScene, Vector2 pPosition)
        {
            PlayerShip tProcess = Entity.fCreate<PlayerShip>(pScene, 8);

            tProcess.Position = pPosition;
            // The masks are built after Position and read mRadius, with the same nine-offset
            // layout as the planets.
            tProcess.fInitializeMasks();

            return tProcess;
        }

        protected override void fDestroy()
        {
            base.fDestroy();

            // The two sounds are created together, so only one is null-checked before both are
            // destroyed.
            if (mSoundEngine != null)
            {
                mSoundEngine.Destroy();
                mSoundGravity.Destroy();
            }
        }
        #endregion

        private bool fCollideReact(Scene pScene)
        {
            // Either a direct or a glancing collision is fatal. It spawns 2 explode, 25 spark and
            // 12 shrapnel particles around the radius, plays two explosion sounds with random
            // pitch in -0.4..0.4, and sets LevelState.Failure.
            if (this.mDirectCollisionEvent || this.mGlancedCollisionEvent)
            {
                pScene.Find<ParticleSystem>(7, 0).AddParticleCircle(this.X, this.Y, (int)mRadius, ParticleType.GetType("explode"), 2);
                pScene.Find<ParticleSystem>(7, 0).AddParticleCircle(this.X, this.Y, (int)mRadius, ParticleType.GetType("spark"), 25);
                pScene.Find<ParticleSystem>(7, 0).AddParticleCircle(this.X, this.Y, (int)mRadius, ParticleType.GetType("shrapnel"), 12);
                GameBase.Sound.PlaySoundPositional((int)ContentSounds.sfxExplosionShot, this.Position, 1, 0, RandomHelper.Random(-0.4f, 0.4f));
                GameBase.Sound.PlaySoundPositional((int)ContentSounds.sfxExplosionShot, this.Position, 1, 0, RandomHelper.Random(-0.4f, 0.4f));
                pScene.Find<LevelManager>(7, 0).SetState(LevelState.Failure);
                Entity.Destroy(pScene, this);
                // False tells Update the ship was destroyed and must not run further.
                return false;
            }
            return true;
        }
        


        #region updating / drawing
        public override void Update(Scene pScene)
        {
            // Checked before moving so a destroyed ship never runs base.Update.
            if (!fCollideReact(pScene))
                return;

            base.Update(pScene);

            Image.Angle = Direction;
            

            // The audio listener follows the ship, so other positional sounds are heard relative
            // to the player.
            GameBase.Sound.ListenerPosition = Position;

            // Keeps speed within 0..8, and a trail particle is only left while moving.
            Speed = MathHelper.Clamp(Speed, 0, 8);
            if (Speed > 0)
                pScene.Find<ParticleSystem>(7, 0).AddParticle(this.PositionPrevious.X, this.PositionPrevious.Y, ParticleType.GetType("playerTrail"));

            // While mGravityEvent is set, the multiplier approaches 4.0 with step 0.004 and fire
            // particles surround the ship; otherwise it approaches 1.0 with the larger step 0.01.
            if (mGravityEvent)
            {
                mGravityMultiplier = FloatHelper.Approach(mGravityMultiplier, 4.0f, 0.004f);
                pScene.Find<ParticleSystem>(7, 0).AddParticleCircle(PositionPrevious.X, PositionPrevious.Y, (int)mRadius, ParticleType.GetType("fire"));
            }
            else
                mGravityMultiplier = FloatHelper.Approach(mGravityMultiplier, 1.0f, 0.01f);

            if (mSoundEngine != null)
            {
                mSoundGravity.Position = Position;
                mSoundEngine.Position = Position;
                // The whine is silent at multiplier 1 and full at 2 or more. Pitch runs from -1 at
                // multiplier 1 to 1 at 3; at 2.5 the volume is 1 and the pitch 0.5.
                mSoundGravity.Volume = MathHelper.Clamp(mGravityMultiplier - 1, 0, 1);
                mSoundGravity.Pitch = MathHelper.Clamp(mGravityMultiplier - 2, -1, 1);
                // Engine volume rises with speed, and pitch trails it by 0.5. At speed 2.5 the
                // volume is 0.5 and the pitch 0.
                mSoundEngine.Volume = Speed / 5.0f;
                mSoundEngine.Pitch = mSoundEngine.Volume - 0.5f;
            }
            // A second check catches collision flags raised since the first one, so a hit is
            // handled in this frame rather than the next.
            fCollideReact(pScene);
        }

        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

            DrawManager.DepthDivisor *= 15;

            for (int a = -1; a <= 1; a++)
            {
                for (int b = -1; b <= 1; b++)
                {
                    DrawManager.X = (int)X + (a * GameBase.Width);
                    DrawManager.Y = (int)Y + (b * GameBase.Height);

                    DrawManager.Blend = Image.Blend;
                    // Each copy is drawn at half alpha whenever the centred mask 0 is disabled.
                    DrawManager.Alpha = this.Image.Alpha * (this.GetCollide(0).Enabled ? 1 : 0.5f);
                    DrawManager.DrawSprite(Image);
                }
            }
        }
        #endregion

        
        /// <summary>
        /// Mask 0 is the centred circle that Draw checks; the eight others sit one screen width and
        /// height away, so hits across the edges also count.
        /// </summary>
        void fInitializeMasks()
        {
            CollisionMaskCircle tMaskCircle = new CollisionMaskCircle(mRadius);
            AddCollide(tMaskCircle);

            for (int a = -1; a <= 1; a++)
            {
                for (int b = -1; b <= 1; b++)
                {
                    if (a != 0 || b != 0)
                    {
                        tMaskCircle = new CollisionMaskCircle(mRadius);
                        tMaskCircle.RelativePosition = new Vector2(a * (GameBase.Width), b * (GameBase.Height));
                        AddCollide(tMaskCircle);
                    }
                }
            }
        }
    }
}
