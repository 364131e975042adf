using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;
using SpaceSpheres.Content;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// A running round in a scene of its own (800x480, small planets of radius 39.5 on y 240),
    /// stepped with made-up input through the scene's own Update.
    /// </summary>
    [Collection("Game")]
    public class PlanetManagerTests
    {
        private readonly GameFixture mFixture;

        public PlanetManagerTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        private void fLevel(float[] pPlanetX, Action<Scene, List<Planet>> pTest)
        {
            mFixture.Run(() =>
            {
                Scene tOld = GameBase.Stage;
                Scene tScene = new Scene(GameBase.Device, mFixture.Graphics, 32);
                GameBase.Stage = tScene;
                LevelManager tLevel = LevelManager.Create(tScene, LevelMode.Survival);
                try
                {
                    // The ship's trail needs the stage's particle system.
                    ParticleSystem.Create(tScene, 7, 1500, BlendState.AlphaBlend);
                    PlanetManager.Create(tScene);
                    List<Planet> tPlanets = new List<Planet>();
                    foreach (float tX in pPlanetX)
                        tPlanets.Add(PlanetSmall.Create(tScene, new Vector2(tX, 240)));
                    PlayerShip.Create(tScene, new Vector2(400, 40));
                    tLevel.StartRound(tScene);
                    tLevel.SetState(LevelState.None);
                    pTest(tScene, tPlanets);
                }
                finally
                {
                    // Destroying the ship stops its engine and gravity loops.
                    tLevel.Clear(tScene);
                    GameBase.Stage = tOld;
                    GameBase.Instance.DevInput.Update(new KeyboardState(), new MouseState(), new GamePadState());
                }
            });
        }

        private static void fFrame(Scene pScene, float pX, float pY, bool pLeft, bool pRight = false, Buttons pPad = Buttons.None)
        {
            GameBase.Instance.DevInput.Update(new KeyboardState(),
                new MouseState((int)pX, (int)pY, 0, pLeft ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released,
                    pRight ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released),
                new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, pPad));
            pScene.MousePosition = new Vector2(pX, pY);
            pScene.Update();
        }

        [Fact]
        public void LeftButton_DragsPlanetWhileHeld_ReleaseSpringsItBack()
        {
            fLevel(new float[] { 200, 400, 600 }, (pScene, pPlanets) =>
            {
                PlanetManager tManager = pScene.Find<PlanetManager>(7, 0);
                fFrame(pScene, 410, 240, true);
                Assert.True(tManager.Selected(pPlanets[1]));

                // Held, the drag stays on even off the planet, which follows the mouse.
                for (int i = 0; i < 30; i++)
                    fFrame(pScene, 400, 180, true);
                Assert.True(tManager.Selected(pPlanets[1]));
                Assert.InRange(pPlanets[1].Y, 180, 190);

                fFrame(pScene, 400, 180, false);
                Assert.False(tManager.Selected(pPlanets[1]));
                for (int i = 0; i < 60; i++)
                    fFrame(pScene, 400, 180, false);
                Assert.InRange(Vector2.Distance(pPlanets[1].Position, new Vector2(400, 240)), 0, 1);

                // Zoomed in twice about the camera at the screen centre, a press 10 right of the
                // centre lies 5 right of the planet's centre in the world.
                pScene.Camera.Zoom = 2;
                fFrame(pScene, 410, 240, true);
                Assert.Equal(new Vector2(405, 240), pScene.MousePositionWorld);
                Assert.True(tManager.Selected(pPlanets[1]));
            });
        }

        [Theory]
        [InlineData(3)]
        [InlineData(5)]
        public void Update_HandsOutBXYA_FromTheLastPlanet(int pCount)
        {
            float[] tX = new float[pCount];
            for (int i = 0; i < pCount; i++)
                tX[i] = 80 + i * 160;
            fLevel(tX, (pScene, pPlanets) =>
            {
                fFrame(pScene, 0, 0, false);

                Buttons[] tOrder = { Buttons.B, Buttons.X, Buttons.Y, Buttons.A };
                for (int i = 0; i < pCount; i++)
                {
                    int tFromLast = pCount - 1 - i;
                    Assert.Equal(tFromLast < 4 ? (object)tOrder[tFromLast] : null, pPlanets[i].ActiveKey);
                    Assert.Equal(tFromLast < 4 ? tFromLast : 0, pPlanets[i].ActiveKeyImage);
                }
            });
        }

        // Planets at x 200, 400 and 790 hold Y, X and B; with three planets A is the unclaimed button.
        [Theory]
        // Over the second planet on screen: its rest point moves one radius toward the mouse.
        [InlineData(410, 240, true, Buttons.None, 1, 400, 439.5f, 240)]
        // No planet under the mouse.
        [InlineData(400, 400, true, Buttons.None, 1, 400, 400, 240)]
        // The highlighted planet is off its rest point by more than its radius.
        [InlineData(410, 240, true, Buttons.None, 1, 500, 400, 240)]
        // Over the last planet, the mouse off the screen: the rest point goes past the mouse.
        [InlineData(810, 240, true, Buttons.None, 2, 790, 849.5f, 240)]
        // A labelled button held acts on its own planet without a planet under the mouse; the
        // unclaimed one does nothing.
        [InlineData(200, 400, false, Buttons.Y, 0, 200, 200, 279.5f)]
        [InlineData(200, 400, false, Buttons.A, 0, 200, 200, 240)]
        public void RightClickOrLabelledButton_MovesThatPlanetsRestPoint(float pMouseX, float pMouseY, bool pRight, Buttons pPad, int pPlanet, float pPlanetX, float pStartX, float pStartY)
        {
            fLevel(new float[] { 200, 400, 790 }, (pScene, pPlanets) =>
            {
                fFrame(pScene, pMouseX, pMouseY, false);
                pPlanets[pPlanet].X = pPlanetX;
                fFrame(pScene, pMouseX, pMouseY, false, pRight, pPad);

                Assert.Equal(pStartX, pPlanets[pPlanet].PositionStart.X, 2);
                Assert.Equal(pStartY, pPlanets[pPlanet].PositionStart.Y, 2);
            });
        }
    }
}
