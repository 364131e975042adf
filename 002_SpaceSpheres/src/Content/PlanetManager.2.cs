using System;
using System.Linq;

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
    /// Tracks which planet is highlighted, assigns gamepad buttons to planets and moves selected
    /// planets' rest points.
    /// </summary>
    public class PlanetManager : Entity
    {
        int mHiglightedIndex = -1;

        #region initialize / destroy

        public static PlanetManager Create(Scene pScene)
        {
            PlanetManager tProcess = Entity.fCreate<PlanetManager>(pScene);

            return tProcess;
        }

        protected override void fDestroy()
        {
            base.fDestroy();
        }



        #endregion

        public bool Selected(Planet pPlanet)
        {
            // Compares with the planet at mHiglightedIndex in group 8, so an index of -1 relies on
            // Find returning no match.
            if (pPlanet ==
                GameBase.Stage.Find<Planet>(8, mHiglightedIndex))
                return true;

            return false;
        }

        public bool Highlighted(Planet pPlanet)
        {
            if (!GameBase.InputManager.Touch.EventState.HasFlag(BoolEvent.OnTrue) ||
                mHiglightedIndex < 0)
                return false;

            if (pPlanet ==
                GameBase.Stage.Find<Planet>(8, mHiglightedIndex))
                return true;

            return false;
        }

        public override void Update(Scene pScene)
        {
            base.Update(pScene);

            // Keeps the manager last in the process list so it runs after the other entities.
            if (pScene.ProcessList.Count > 1)
                pScene.Swap(this.Index, pScene.ProcessList.Count - 1);
            

            #region RMB
            int tKeyIndex = 0;
            Buttons[] tButtons = new Buttons[4]
            {
                Buttons.B,
                Buttons.X,
                Buttons.Y,
                Buttons.A
            };

            // Walks from the end so the most recent planets get buttons first, in order B, X, Y,
            // A; at most four are labelled.
            for (int a = pScene.ProcessList.Count - 1; a >= 0; a--)
            {
                if (pScene.ProcessList[a] is Planet)
                {
                    if (tKeyIndex < tButtons.Length)
                    {
                        (pScene.ProcessList[a] as Planet).ActiveKey = tButtons[tKeyIndex];
                        ++tKeyIndex;
                    }
                    else
                        break;
                }
            }
            #endregion

            mHiglightedIndex = pScene.Find<Entity>(12, 0).Index;

            if (!pScene.Pause)
            {
                if (pScene.MouseBuffer.RightButton.EventState.HasFlag(BoolEvent.OnTrue))
                {
                    if (pScene.Find<Entity>(12, 0).Index != -1)
                    {
                        Planet tPlanetSelect = pScene.Find<Planet>(8, 0);

                        if (tPlanetSelect != null)
                        {
                            CollisionMaskCircle tMask = (tPlanetSelect.GetCollide(0) as CollisionMaskCircle);

                            if (tMask == null)
                                return;

                            Vector2 tPosition = pScene.MousePositionWorld;

                            // A click inside the screen keeps the current rest point; only a click
                            // outside it moves the anchor.
                            if (Vector2Helper.InRectangle(pScene.MousePositionWorld, new Rectangle(0, 0, GameBase.Width, GameBase.Height)))
                                tPosition = tPlanetSelect.PositionStart;

                            // If the planet would overlap the new anchor, the anchor is pushed
                            // back one mask radius away from the mouse.
                            if (Vector2Helper.InRectangle(tPlanetSelect.Position, (tPosition - new Vector2(tMask.Radius)),
                                tMask.Radius * 2))
                            {
                                tPosition = tPosition - Vector2Helper.Create(tMask.Radius, Vector2Helper.Direction(GameBase.MousePositionWorld, tPlanetSelect.Position));
                            }

                            tPlanetSelect.PositionStart = tPosition;
                        }

                        
                    }
                }

                // Starts from tKeyIndex, so only buttons left unassigned to planets are checked
                // here.
                for (int a = tKeyIndex; a < tButtons.Length; a++)
                {
                    if (pScene.GamePadState.IsButtonDown(tButtons[a]) &&
                        pScene.PreviousButtonState.IsButtonDown(tButtons[a]))
                    {
                        Planet tPlanetSelect = pScene.Find<Planet>(8, 0);

                        if (tPlanetSelect != null)
                        {
                            CollisionMaskCircle tMask = (tPlanetSelect.GetCollide(0) as CollisionMaskCircle);

                            if (tMask == null)
                                return;

                            Vector2 tPosition = pScene.MousePositionWorld;

                            if (Vector2Helper.InRectangle(pScene.MousePositionWorld, new Rectangle(0, 0, GameBase.Width, GameBase.Height)))
                                tPosition = tPlanetSelect.PositionStart;

                            if (Vector2Helper.InRectangle(tPlanetSelect.Position, (tPosition - new Vector2(tMask.Radius)),
                                tMask.Radius * 2))
                            {
                                tPosition = tPosition - Vector2Helper.Create(tMask.Radius, Vector2Helper.Direction(GameBase.MousePositionWorld, tPlanetSelect.Position));
                            }

                            tPlanetSelect.PositionStart = tPosition;
                        }
                    }
                }

                
            }
        }

        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            DrawManager.DepthDivisor *= 30;

            DrawManager.Alpha = 1;
            DrawManager.Blend = Color.White;


        }
    }
}
