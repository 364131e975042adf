/*
 * A drifting starfield layer. The constructor draws one random scale factor that sets the tiled
 * star sprite's size and alpha and the layer's velocity. Create places the layer at a random
 * point, and ShiftPosition moves it in proportion to the same factor.
 */
namespace SpaceSpheres.Content
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using renvaRia;
    using renvaRia.Graphics;
    using renvaRia.World;

    public class BgSpace : EntityPositional
    {
        /// <summary>
        /// Drawn from 0.5 to 1.2 in the constructor; size, alpha, speed and shift all follow from
        /// it.
        /// </summary>
        protected float mScaleFactor;

        public BgSpace()
        {
            this.mScaleFactor = RandomHelper.Random(0.5f, 1.2f);
            DrawableSpriteRepeat lStars = new DrawableSpriteRepeat(GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprObjects).Find("stars"), Vector2.Zero);
            lStars.RepeatX = true;
            lStars.RepeatY = true;
            // Example: a factor of 0.8 gives a sprite scale of 1.2, alpha 0.8 and a leftward speed
            // of 0.8.
            lStars.ScaleX = this.mScaleFactor * 1.5f;
            lStars.ScaleY = lStars.ScaleX;
            lStars.Alpha = this.mScaleFactor;
            lStars.Frame = RandomHelper.IRandom(0, lStars.Image.Frames - 1);
            VelocityX = -this.mScaleFactor;
            float velocity = this.mScaleFactor * 0.15f;
            // Vertical drift is 0.15 of the factor, up or down at random.
            VelocityY = velocity * RandomHelper.Choose(-1, 1);
            fAddChild(lStars);
        }

        public static BgSpace Create(Scene pScene, int pLayer)
        {
            BgSpace lBgSpace = Entity.fCreate<BgSpace>(pScene, pLayer);
            lBgSpace.X = RandomHelper.Random(0f, 320f);
            lBgSpace.Y = RandomHelper.Random(0f, 320f);
            return lBgSpace;
        }

        public override void Update(Scene pScene)
        {
            base.Update(pScene);
        }
        public void ShiftPosition(Vector2 pChange)
        {
            // A change of (10, 0) at factor 0.5 moves the layer 5 units, so fainter layers shift
            // less.
            this.Position += pChange * this.mScaleFactor;
        }
    }
}
