/*
 * A starfield layer variant that uses the "starsSecret" sprite. Its factor range is narrower, 0.4
 * to 0.6, and its sprite scale is three times the factor.
 */
namespace SpaceSpheres.Content
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using renvaRia;
    using renvaRia.Graphics;
    using renvaRia.World;
    public class BgSpaceSecret : BgSpace
    {
        /// <summary>
        /// The BgSpace constructor runs before this body, so its star child has already been added
        /// through fAddChild. The factor and both velocities set here replace the ones it chose,
        /// and ShiftPosition uses the new factor.
        /// </summary>
        public BgSpaceSecret()
        {
            this.mScaleFactor = RandomHelper.Random(0.4f, 0.6f);
            DrawableSpriteRepeat lStars = new DrawableSpriteRepeat(GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprObjects).Find("starsSecret"), Vector2.Zero);
            lStars.RepeatX = true;
            lStars.RepeatY = true;
            lStars.ScaleX = this.mScaleFactor * 3f;
            lStars.ScaleY = lStars.ScaleX;
            lStars.Alpha = this.mScaleFactor;
            lStars.Frame = RandomHelper.IRandom(0, lStars.Image.Frames - 1);
            VelocityX = -this.mScaleFactor;
            float velocity = this.mScaleFactor * 0.15f;
            VelocityY = velocity * RandomHelper.Choose(-1, 1);
            fAddChild(lStars);
        }

        public new static BgSpaceSecret Create(Scene pScene, int pLayer)
        {
            BgSpaceSecret lBgSpaceSecret = Entity.fCreate<BgSpaceSecret>(pScene, pLayer);
            lBgSpaceSecret.X = RandomHelper.Random(0f, 320f);
            lBgSpaceSecret.Y = RandomHelper.Random(0f, 320f);
            return lBgSpaceSecret;
        }
    }
}
