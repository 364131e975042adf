/*
 * Tracks the mouse over the planets. Update stores the mouse's world position and picks the planet
 * under the cursor as the highlight. A left press on that planet marks it as held until the button
 * is released. Highlighted and Selected report this state to other code, and Draw paints a gold
 * cursor at the mouse. The selection is cleared whenever LevelManager.Control is false.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.Input;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    public partial class PlanetManager : Entity
    {
        /// <summary>
        /// The planet under the cursor, or the planet held while dragging.
        /// </summary>
        private Planet mPlanetSelection;
        /// <summary>
        /// True from a left press on the highlighted planet until the button is released.
        /// </summary>
        private Boolean mPlanetSelectionMoving;
        private Vector2 mMousePosition = new Vector2();

        public PlanetManager()
        {

        }
        public static PlanetManager Create(Scene pScene)
        {
            return Entity.fCreate<PlanetManager>(pScene, 7);
        }
        public Boolean Highlighted(Planet pPlanet)
        {
            return mPlanetSelection == pPlanet;
        }
        public Boolean Selected(Planet pPlanet)
        {
            return mPlanetSelection == pPlanet && mPlanetSelectionMoving;
        }

        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, Single pBaseDepth, Single pLayerDivision)
        {
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

            DrawManager.DepthDivisor *= 15;

            // The cursor is drawn centred on the mouse position saved by the last Update.
            DrawManager.X = (Int32)mMousePosition.X;
            DrawManager.Y = (Int32)mMousePosition.Y;
            DrawManager.Blend = Color.Gold;
            DrawManager.Alpha = 1;
            DrawManager.StoredSprite = GameBase.Instance.ResourceManager.GetSprite((int)ContentSpriteSheets.sprSystem, "cursor");
            DrawManager.DrawSprite(DrawManager.StoredSprite, 0, DrawManager.StoredSprite.Center, 1, 1, 0);

        }
        public override void Update(Scene pScene)
        {
            base.Update(pScene);
            InputManager lDevInput = GameBase.Instance.DevInput;
            mMousePosition = pScene.MousePositionWorld;
            fUpdateButtons(pScene);

            if (!pScene.Find<LevelManager>(7, 0).Control) // if in intro/outro state
            {
                mPlanetSelection = null;
                mPlanetSelectionMoving = false;
                return;
            }
            // While dragging, the held planet stays selected even if the cursor leaves it.
            // Releasing the button ends the drag but keeps the planet highlighted for that frame.
            if (mPlanetSelectionMoving && mPlanetSelection != null)
            {
                if (!lDevInput.GetState(MouseButton.Left))
                {
                    mPlanetSelectionMoving = false;
                    return;
                }
            }
            else
            {
                // When not dragging, the highlight is recomputed every frame. If planets overlap
                // under the cursor, the last one in the list wins.
                mPlanetSelection = null;
                List<Planet> lPlanets = pScene.List<Planet>(8);
                for (Int32 i = 0; i < lPlanets.Count; i++)
                    if (Vector2Helper.Distance(lPlanets[i].Position, mMousePosition) <= lPlanets[i].Radius)
                    {
                        mPlanetSelection = lPlanets[i];
                    }
                if (mPlanetSelection != null)
                    if (lDevInput.GetState(MouseButton.Left, InputType.Pressed))
                    {
                        mPlanetSelectionMoving = true;
                        return;
                    }
            }
        }
    }
}
