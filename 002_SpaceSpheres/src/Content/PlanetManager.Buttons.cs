/*
 * Runs once per update, handing buttons out afresh from the current planet list. Then, unless the
 * scene is paused, a right-click moves the rest point of the planet in mPlanetSelection, and each
 * held button moves the rest point of the planet that button was handed to. Both cases use the
 * same target rule and the same push away from an overlapping planet.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.Input;
using renvaRia.World;

namespace SpaceSpheres.Content
{
    /// <summary>
    /// Assigns gamepad buttons to planets and moves the rest point of the highlighted planet, or of
    /// the planet whose button is held.
    /// </summary>
    public partial class PlanetManager : Entity
    {
        /// <summary>
        /// A planet whose first mask is not a circle ends the whole method, so later buttons are
        /// not checked that frame.
        /// </summary>
        private void fUpdateButtons(Scene pScene)
        {
            #region RMB
            int tKeyIndex = 0;
            // Order of hand-out: the last planet in the list gets B, then X, Y and A going
            // backwards.
            Buttons[] tButtons = new Buttons[4]
            {
                Buttons.B,
                Buttons.X,
                Buttons.Y,
                Buttons.A
            };

            // With five planets, indices 4, 3, 2 and 1 get B, X, Y and A, and index 0 gets no new
            // key.
            List<Planet> tPlanets = pScene.List<Planet>(8);
            for (int a = tPlanets.Count - 1; a >= 0; a--)
            {
                if (tKeyIndex < tButtons.Length)
                {
                    tPlanets[a].ActiveKey = tButtons[tKeyIndex];
                    tPlanets[a].ActiveKeyImage = tKeyIndex;
                    // tKeyIndex ends as the number of buttons handed out, at most four, and bounds
                    // the check loop below.
                    ++tKeyIndex;
                }
                else
                    break;
            }
            #endregion

            // Keys are still handed out while paused; only moving rest points is skipped.
            if (!pScene.Paused)
            {
                // Pressed rather than Down, so the right button acts once per click, while the
                // gamepad buttons act on every frame they are held.
                if (GameBase.Instance.DevInput.GetState(MouseButton.Right, InputType.Pressed))
                {
                    if (mPlanetSelection != null)
                    {
                        Planet tPlanetSelect = mPlanetSelection;

                        if (tPlanetSelect != null)
                        {
                            // Mask 0 is the planet's body circle, whose radius sets how far the
                            // anchor is pushed.
                            CollisionMaskCircle tMask = (tPlanetSelect.GetCollide(0) as CollisionMaskCircle);

                            if (tMask == null)
                                return;

                            Vector2 tPosition = pScene.MousePositionWorld;

                            // When the mouse lies inside the screen rectangle (0,0,Width,Height),
                            // the target falls back to the current PositionStart.
                            if (Vector2Helper.InRectangle(pScene.MousePositionWorld, new Rectangle(0, 0, GameBase.Width, GameBase.Height)))
                                tPosition = tPlanetSelect.PositionStart;

                            // If the planet would overlap the new anchor, the anchor is pushed
                            // one mask radius in the direction from the planet to the mouse.
                            if (Vector2Helper.InRectangle(tPlanetSelect.Position, (tPosition - new Vector2(tMask.Radius)),
                                tMask.Radius * 2))
                            {
                                tPosition = tPosition - Vector2Helper.Create(tMask.Radius, Vector2Helper.Direction(GameBase.Stage.MousePositionWorld, tPlanetSelect.Position));
                            }

                            // Only the rest point changes here; Planet.Update then moves the
                            // planet toward it.
                            tPlanetSelect.PositionStart = tPosition;
                        }

                        
                    }
                }

                // Only the buttons handed out above are checked, each for the planet that got it.
                for (int a = 0; a < tKeyIndex; a++)
                {
                    if (GameBase.Instance.DevInput.GetState(tButtons[a], InputType.Down))
                    {
                        // Reverses the hand-out order, so button a finds the planet that received
                        // it: a = 0 (B) maps to the last planet.
                        Planet tPlanetSelect = tPlanets[tPlanets.Count - 1 - a];

                        if (tPlanetSelect != null)
                        {
                            CollisionMaskCircle tMask = (tPlanetSelect.GetCollide(0) as CollisionMaskCircle);

                            if (tMask == null)
                                return;

                            Vector2 tPosition = pScene.MousePositionWorld;

                            // Same screen-rectangle fallback and push rule as the right-click case
                            // above.
                            if (Vector2Helper.InRectangle(pScene.MousePositionWorld, new Rectangle(0, 0, GameBase.Width, GameBase.Height)))
                                tPosition = tPlanetSelect.PositionStart;

                            if (Vector2Helper.InRectangle(tPlanetSelect.Position, (tPosition - new Vector2(tMask.Radius)),
                                tMask.Radius * 2))
                            {
                                tPosition = tPosition - Vector2Helper.Create(tMask.Radius, Vector2Helper.Direction(GameBase.Stage.MousePositionWorld, tPlanetSelect.Position));
                            }

                            tPlanetSelect.PositionStart = tPosition;
                        }
                    }
                }

                
            }
        }
    }
}
