/*
 * Defines an entity that marks a circular gravity area of a set radius and strength around a
 * point, with the strength readable through GravityAcceleration. Create sets the fields first and
 * then builds the masks, because the masks read mGravityRadius. There is one centred circle plus
 * eight copies shifted by one screen width and height, so the area also reaches across the screen
 * edges. Update switches the shifted copies on or off against the scene rectangle each frame. Draw
 * paints the sprite at the same nine offsets.
 */
using Microsoft.Xna.Framework;


using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class GravityWell : EntityPositional
    {
        /// <summary>
        /// Create overwrites both defaults; only the strength is exposed, through
        /// GravityAcceleration.
        /// </summary>
        float mGravityAcceleration = 0.2f;
        float mGravityRadius = 200;

        public float GravityAcceleration { get { return mGravityAcceleration; } }

        #region initialize / destroy

        public static GravityWell Create(Scene pScene, Vector2 pPosition, float pRadius, float pStrength, DrawableSprite pImage)
        {
            GravityWell tProcess = Entity.fCreate<GravityWell>(pScene, 9);
            tProcess.Image = pImage;
            tProcess.Image.Origin = tProcess.Image.OriginCenter;
            tProcess.Position = pPosition;
            tProcess.mGravityAcceleration = pStrength;
            tProcess.mGravityRadius = pRadius;

            // Must come after mGravityRadius is assigned; called earlier, every circle would get
            // the default radius of 200.
            tProcess.fInitializeMasks();

            return tProcess;
        }

        void fInitializeMasks()
        {
            // This unshifted circle is mask index 0, which Planet.GravityRange reads as the well's
            // range and which fCheckCollisionChildren never disables.
            CollisionMaskCircle tMaskCircle = new CollisionMaskCircle(this.mGravityRadius);
            AddCollide(tMaskCircle);

            // Adds the eight neighbours, skipping (0,0); for example a=1, b=-1 puts a circle at
            // (Width, -Height) from the well, so a body near the top-right edge also meets the
            // well from the other side.
            for (int a = -1; a <= 1; a++)
            {
                for (int b = -1; b <= 1; b++)
                {
                    if (a != 0 || b != 0)
                    {
                        tMaskCircle = new CollisionMaskCircle(this.mGravityRadius);
                        tMaskCircle.RelativePosition = new Vector2(a * (GameBase.Width), b * (GameBase.Height));
                        AddCollide(tMaskCircle);
                    }
                }
            }
        }

        #endregion

        #region updating / drawing

        public override void Update(Scene pScene)
        {
            base.Update(pScene);

            // The current radius is passed as the margin for the edge test on the shifted circles.
            fCheckCollisionChildren(pScene, mGravityRadius);
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

            DrawManager.DepthDivisor *= 15;

            // Unlike the mask loop, this includes a=0, b=0, so the sprite is drawn nine times with
            // the centre copy among them.
            for (int a = -1; a <= 1; a++)
            {
                for (int b = -1; b <= 1; b++)
                {
                    DrawManager.X = (int)X + (a * GameBase.Width);
                    DrawManager.Y = (int)Y + (b * GameBase.Height);

                    DrawManager.Blend = Microsoft.Xna.Framework.Color.White;
                    DrawManager.Alpha = this.Image.Alpha;
                    DrawManager.DrawSprite(Image);
                }
            }
        }

        /// <summary>
        /// Starts at 1 so the centred mask stays as it is; each shifted copy's Enabled is
        /// recomputed every frame from InRectangle with its position, the scene rectangle and
        /// pRadius.
        /// </summary>
        protected void fCheckCollisionChildren(Scene pScene, float pRadius)
        {
            for (int a = 1; a < this.mCollideList.Count; a++)
                mCollideList[a].Enabled = Vector2Helper.InRectangle(mCollideList[a].Position, pScene.GetRectangle(), pRadius);
        }
        #endregion
    }
}
