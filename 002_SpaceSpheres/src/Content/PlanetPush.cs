/*
 * Builds a planet that only pushes. It has physics turned off, no planet body drawn, one disabled
 * body circle, and a well of radius 119.5 with negative strength -0.03, the opposite sign to the
 * other planets. Each update also emits pushCircle particles at its centre.
 */
using Microsoft.Xna.Framework;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class PlanetPush : Planet
    {
        public PlanetPush()
            : base()
        {
            Image = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetMedium"), Vector2.Zero);
            Image.Origin = Image.OriginCenter;
            Image.Visible = false;

            Image.Frame = RandomHelper.IRandom(0, Image.Image.Frames - 1);
            Image.FrameSpeed = 0;

            // Physics is off for this planet.
            mPhysicsEnabled = false;

            for (int a = 0; a < mClouds.Length; a++)
            {
                mClouds[a].ScaleX = RandomHelper.Choose(-1, 1);
                mClouds[a].ScaleY = 1;
            }

            // With this false, Planet.Draw shows only the well sprite at the rest point and the
            // button glyph.
            mDrawPlanet = false;
        }

        #region initialize
        public static PlanetPush Create(Scene pScene, Vector2 pPosition)
        {
            PlanetPush tProcess = Entity.fCreate<PlanetPush>(pScene, 8);
            tProcess.Position = pPosition;
            // Equal to the well radius, so PlanetManager's push offset, read from mask 0, matches
            // the well size.
            tProcess.mRadius = 119.5f;

            tProcess.fInitializeGravity(119.5f, -0.03f, new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetMediumGravity"), Vector2.Zero));

            return tProcess;
        }
        #endregion

        public override void Update(Scene pScene)
        {
            base.Update(pScene);

            // Adds two pushCircle particles every frame at the planet's position.
            pScene.Find<ParticleSystem>(7, 0).AddParticle(X, Y, ParticleType.GetType("pushCircle"), 2);
        }


        /// <summary>
        /// Replaces the base version, skipping the eight wrap-around body circles.
        /// </summary>
        protected override void fInitializeGravity(float pRadius, float pStrength, DrawableSprite pImage)
        {
            CollisionMaskCircle tMaskCircle = new CollisionMaskCircle(this.mRadius);
            // The circle is still added so that GetCollide(0) calls in PlanetManager find one, but
            // disabled.
            tMaskCircle.Enabled = false;
            AddCollide(tMaskCircle);

            mGravityWell = GravityWell.Create(GameBase.Stage, Position, pRadius, pStrength, pImage);
        }
    }
}
