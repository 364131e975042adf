/*
 * Defines a planet the player drags around a rest point (PositionStart), with a companion
 * GravityWell entity it creates, keeps at its own position and destroys with itself. Each frame
 * Update asks the scene's PlanetManager whether this planet is selected. If it is not, the planet
 * eases back to PositionStart. If it is, the planet chases the mouse, held within the well's range
 * of PositionStart. Draw paints the well sprite at the rest point, the planet, its random clouds
 * and an optional gamepad button glyph, at nine screen-wrapped offsets. Subclasses choose the
 * sizes through their Create methods and may override fInitializeGravity.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public class Planet : PhysicsObject
    {
        /// <summary>
        /// Radius of the planet body; fInitializeGravity uses it for the planet's own masks, so it
        /// must be set before that call.
        /// </summary>
        protected float mRadius;
        protected GravityWell mGravityWell = null;
        protected GravityWell mGravityWellSub = null;

        /// <summary>
        /// Between one and three cloud layers, as RandomHelper.IRandom(1, 3) picks; they are
        /// advanced in Update and drawn over the planet.
        /// </summary>
        protected DrawableSprite[] mClouds;

        /// <summary>
        /// Holds a Buttons value or null; Draw casts it to Buttons, and PlanetManager assigns B, X,
        /// Y or A here.
        /// </summary>
        protected object mButtonCheck = null;
        /// <summary>
        /// Index into the button glyph strip; Draw doubles it to reach the plain and highlighted
        /// frame pair.
        /// </summary>
        protected int mButtonImage = 0;

        protected bool mDrawPlanet = true;

        public Planet() : base()
        {
            mGravityMultiplier = 0;
            mBounceMultiplier = 0;
            

            // Subclass constructors run after this one and replace Image with their own sprite.
            Image = new DrawableSprite(GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprObjects, "planetSmall"), Vector2.Zero);
            Image.Origin = Image.OriginCenter;

            

            mClouds = new DrawableSprite[RandomHelper.IRandom(1, 3)];
            for (int a = 0; a < mClouds.Length; a++)
            {
                mClouds[a] = new DrawableSprite(GameBase.Resources.GetSprite((int)ContentSpriteSheets.sprObjects, "planetMediumClouds"), Vector2.Zero);
                mClouds[a].Origin = mClouds[a].OriginCenter;
                // Each cloud starts on a random frame and animates at its own speed between 1/90
                // and 1/60, so layers drift out of step.
                mClouds[a].Frame = RandomHelper.Random(0, mClouds[a].Image.Frames);
                mClouds[a].FrameSpeed = RandomHelper.Random(1.0f / 90, 1.0f / 60);
                mClouds[a].Alpha = RandomHelper.Random(0.2f, 0.2f);
                // Tints each cloud between white and at most 20% toward gray.
                mClouds[a].Blend = Color.Lerp(Color.White, Color.Gray, RandomHelper.Random(0, 0.2f));

                mClouds[a].Angle = RandomHelper.Random(-5, 5);
            }
        }

        public object ActiveKey { get { return mButtonCheck; } set { mButtonCheck = value; } }
        public int ActiveKeyImage { get { return mButtonImage; } set { mButtonImage = value; } }
        /// <summary>
        /// Index 0 of the well is its unshifted circle, so this is the well radius passed to
        /// fInitializeGravity.
        /// </summary>
        public float GravityRange { get { return ((this.mGravityWell.GetCollide(0) as CollisionMaskCircle).Radius); } }


        #region initialize

        static private Planet fCreate(Scene pScene, Vector2 pPosition, float pRadius)
        {
            Planet tProcess = Entity.fCreate<Planet>(pScene, 8);
            tProcess.Position = pPosition;
            tProcess.mRadius = pRadius;

            // Strength scales with radius: 0.08 * r / 300 gives 0.08 at r = 300 and 0.04 at r =
            // 150; no image is given.
            tProcess.fInitializeGravity(pRadius, 0.08f * pRadius / 300, null);

            return tProcess;
        }
        
        protected override void fDestroy()
        {
            if (mGravityWell != null)
            {
                // The well is destroyed on GameBase.Stage because fInitializeGravity creates it
                // there, not in the scene passed to the planet.
                Entity.Destroy(GameBase.Stage, mGravityWell);
                mGravityWell = null;
            }

            base.fDestroy();
        }
        #endregion

        public float Radius { get { return mRadius; } }

        public override void Update(Scene pScene)
        {
            base.Update(pScene);



            for (int a = 0; a < mClouds.Length; a++)
                mClouds[a].Update();

            // The well is a separate entity, so it is moved here every frame to stay centred on
            // the planet.
            mGravityWell.Position = Position;

            
            // Unselected planets return home: speed is a tenth of the distance to PositionStart,
            // capped at 3.5. A planet 20 units away moves at 2, one 50 away at 3.5.
            if (!pScene.Find<PlanetManager>(7, 0).Selected(this))
            {
                Direction = Vector2Helper.Direction(this.Position, PositionStart);
                Speed = MathHelper.Clamp(Vector2Helper.Distance(this.Position, PositionStart) / 10, 0, 3.5f);

                if (Speed > Vector2Helper.Distance(this.Position, PositionStart))
                    Speed = Vector2Helper.Distance(this.Position, PositionStart);
            }
            else
            {
                // Works in offsets from the rest point so the target can be held within
                // GravityRange of it.
                Vector2 tMouse = pScene.MousePositionWorld - PositionStart;

                // Target too far out is cut back to the range along the same direction; with a
                // range of 119.5 and the mouse 200 units right, the target is 119.5 units right of
                // PositionStart.
                if (tMouse.Length() > GravityRange)
                    tMouse = Vector2Helper.Create(GravityRange, Vector2Helper.Direction(tMouse));

                // Back to world coordinates before direction and speed are taken, with the same
                // tenth-of-distance speed and 3.5 cap as above.
                tMouse += PositionStart;

                Direction = Vector2Helper.Direction(this.Position, tMouse);
                Speed = MathHelper.Clamp(Vector2Helper.Distance(this.Position, tMouse) / 10, 0, 3.5f);

                if (Speed > Vector2Helper.Distance(this.Position, tMouse))
                    Speed = Vector2Helper.Distance(this.Position, tMouse);
            }
        }

        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

            DrawManager.DepthDivisor *= 25;

            // A highlighted planet is drawn gray in place of its own blend colour.
            Color tColor = pScene.Find<PlanetManager>(7, 0).Highlighted(this) ? Color.Gray : Image.Blend;
            // Two glyph frames per button, plain then highlighted; with mButtonImage 2 and the
            // planet highlighted, the frame is 2 * 2 + 1 = 5.
            int tButtonFrame = mButtonImage * 2 + pScene.Find<PlanetManager>(7, 0).Highlighted(this).ToInt();
            // The letter here only decides whether a glyph is drawn at all; which glyph appears
            // comes from tButtonFrame.
            string tButtonNumber = "";

            if (mButtonCheck != null)
            {
                if (((Buttons)mButtonCheck) == Buttons.X)
                    tButtonNumber = "X";

                if (((Buttons)mButtonCheck) == Buttons.Y)
                    tButtonNumber = "Y";

                if (((Buttons)mButtonCheck) == Buttons.A)
                    tButtonNumber = "A";

                if (((Buttons)mButtonCheck) == Buttons.B)
                    tButtonNumber = "B";
            }

            DrawManager.Font = GameBase.Instance.ResourceManager.GetSpriteFont((int)ContentSpriteFonts.fntHud);
            DrawManager.AlignX = TextAlign.Center;
            DrawManager.AlignY = TextAlign.Center;

            for (int a = -1; a <= 1; a++)
            {
                for (int b = -1; b <= 1; b++)
                {
                    // The well sprite is placed at the rest point rather than the planet, in
                    // yellow at 40% of its alpha, showing where the planet can be pulled.
                    DrawManager.X = (int)PositionStart.X + (a * GameBase.Width);
                    DrawManager.Y = (int)PositionStart.Y + (b * GameBase.Height);
                    DrawManager.Blend = Color.Yellow;
                    DrawManager.Alpha = mGravityWell.Image.Alpha * 0.4f;
                    DrawManager.DrawSprite(mGravityWell.Image);

                    // The planet, clouds and glyph use the current position, offset by the same
                    // screen width and height as the well sprite.
                    DrawManager.X = (int)X + (a * GameBase.Width);
                    DrawManager.Y = (int)Y + (b * GameBase.Height);

                    DrawManager.Blend = tColor;
                    DrawManager.Alpha = Image.Alpha;
                    // Subclasses set mDrawPlanet false to show only the well sprite and the glyph.
                    if (mDrawPlanet)
                    {
                        DrawManager.DrawSprite(Image);
                        for (int c = 0; c < mClouds.Length; c++)
                        {
                            // Each cloud sets its own blend and alpha, so the planet's tint does
                            // not carry onto the clouds.
                            DrawManager.Blend = mClouds[c].Blend;
                            DrawManager.Alpha = mClouds[c].Alpha;
                            DrawManager.DrawSprite(mClouds[c]);
                        }
                    }

                    if (tButtonNumber != "")
                    {
                        DrawManager.Blend = Color.White;
                        DrawManager.Alpha = 1;
                        DrawManager.StoredSheet = GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprObjects);
                        DrawManager.StoredSprite = DrawManager.StoredSheet.Find("xboxButtons");
                        DrawManager.DrawSprite(DrawManager.StoredSprite, tButtonFrame, DrawManager.StoredSprite.Center);
                    }
                }
            }
        }
        #region parts
        /// <summary>
        /// Builds the planet's own collision circles from mRadius and then its well from pRadius
        /// and pStrength. Callers set Position and mRadius first, because both are read here.
        /// </summary>
        protected virtual void fInitializeGravity(float pRadius, float pStrength, DrawableSprite pImage)
        {
            // Mask index 0 is the centred body circle; PlanetManager reads its radius from
            // GetCollide(0).
            CollisionMaskCircle tMaskCircle = new CollisionMaskCircle(this.mRadius);
            AddCollide(tMaskCircle);

            // Eight more body circles shifted by a screen width and height, matching the
            // wrap-around drawing.
            for (int a = -1; a <= 1; a++)
            {
                for (int b = -1; b <= 1; b++)
                {
                    if (a != 0 || b != 0)
                    {
                        tMaskCircle = new CollisionMaskCircle(this.mRadius);
                        tMaskCircle.RelativePosition = new Vector2(a * (GameBase.Width), b * (GameBase.Height));
                        AddCollide(tMaskCircle);
                    }
                }
            }

            // The well is created at the planet's current Position, and Update keeps it there
            // afterwards.
            mGravityWell = GravityWell.Create(GameBase.Stage, Position, pRadius, pStrength, pImage);
        }
        #endregion
    }
}
