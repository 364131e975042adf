/*
 * Builds a small planet: a frozen random frame of the small sprite, clouds at half scale, a body
 * radius of 39.5, and a gravity well of radius 79.5 and strength 0.03.
 */
using Microsoft.Xna.Framework;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class PlanetSmall : Planet
    {
        public PlanetSmall()
            : base()
        {
            Image = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetSmall"), Vector2.Zero);
            Image.Origin = Image.OriginCenter;
            Image.Visible = false;

            Image.Frame = RandomHelper.IRandom(0, Image.Image.Frames - 1);
            Image.FrameSpeed = 0;

            for (int a = 0; a < mClouds.Length; a++)
            {
                // Half scale fits the shared medium cloud sprite to the smaller body; X also gets
                // a random mirror.
                mClouds[a].ScaleX = 0.5f * RandomHelper.Choose(-1, 1);
                mClouds[a].ScaleY = 0.5f;
            }
        }

        #region initialize
        public static PlanetSmall Create(Scene pScene, Vector2 pPosition)
        {
            PlanetSmall tProcess = Entity.fCreate<PlanetSmall>(pScene, 8);
            tProcess.Position = pPosition;
            // Must precede fInitializeGravity, which sizes the body masks from mRadius.
            tProcess.mRadius = 39.5f;

            tProcess.fInitializeGravity(79.5f, 0.03f, new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetSmallGravity"), Vector2.Zero));

            return tProcess;
        }
        #endregion
    }
}
