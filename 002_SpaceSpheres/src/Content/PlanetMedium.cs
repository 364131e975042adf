/*
 * Builds a medium planet: a frozen random frame of the medium sprite, randomly mirrored full-size
 * clouds, a body radius of 79.5, and a gravity well of radius 119.5 and strength 0.04.
 */
using Microsoft.Xna.Framework;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class PlanetMedium : Planet
    {
        public PlanetMedium()
            : base()
        {
            Image = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetMedium"), Vector2.Zero);
            Image.Origin = Image.OriginCenter;
            Image.Visible = false;

            // Picks one random frame and freezes it with FrameSpeed 0, so each medium planet keeps
            // one look.
            Image.Frame = RandomHelper.IRandom(0, Image.Image.Frames - 1);
            Image.FrameSpeed = 0;

            for (int a = 0; a < mClouds.Length; a++)
            {
                // Random horizontal mirroring of each cloud layer varies planets that share a
                // frame.
                mClouds[a].ScaleX = RandomHelper.Choose(-1, 1);
                mClouds[a].ScaleY = 1;
            }
        }

        #region initialize
        public static PlanetMedium Create(Scene pScene, Vector2 pPosition)
        {
            PlanetMedium tProcess = Entity.fCreate<PlanetMedium>(pScene, 8);
            tProcess.Position = pPosition;
            // Set before fInitializeGravity, which builds the body masks from mRadius.
            tProcess.mRadius = 79.5f;

            tProcess.fInitializeGravity(119.5f, 0.04f, new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetMediumGravity"), Vector2.Zero));

            return tProcess;
        }
        #endregion
    }
}
