using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;
using SpaceSpheres.Content;
using SpaceSpheres.Shaders;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// The game's jobs as a player runs them: keys and the mouse go to DevInput, and the stage and
    /// the effects update as GameBase.Update runs them once the devices are read.
    /// </summary>
    [Collection("Game")]
    public class GameFlowTests
    {
        private readonly GameFixture mFixture;

        public GameFlowTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        private static void fStep(params Keys[] pKeys)
        {
            fStep(new MouseState(), pKeys);
        }

        private static void fStep(MouseState pMouse, params Keys[] pKeys)
        {
            GameBase.Music.Update();
            GameBase.Sound.Update();
            GameBase.Instance.DevInput.Update(new KeyboardState(pKeys), pMouse, new GamePadState());
            GameBase.Stage.Update();
            GameBase.Stage.MousePosition = GameBase.Instance.TransformMousePositionScreen(GameBase.Instance.DevInput.GetMouse());
            GameBase.Instance.EffectManager.Update();
        }

        private static void fPress(Keys pKey, int pWait = 1)
        {
            fStep(pKey);
            for (int i = 0; i < pWait; i++)
                fStep();
        }

        private static Scene fTitle()
        {
            GameBase.Instance.ResetStage();
            CustomGame.CreateStage();
            // One frame with nothing held, whatever input an earlier test left behind.
            fStep();
            return GameBase.Stage;
        }

        private static MouseState fMouse(float pX, float pY, bool pLeft = false)
        {
            return new MouseState((int)pX, (int)pY, 0, pLeft ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }

        private static void fStepUntil(Func<bool> pDone)
        {
            for (int i = 0; i < 600 && !pDone(); i++)
                fStep();
            Assert.True(pDone());
        }

        private static void fDown(int pCount)
        {
            for (int i = 0; i < pCount; i++)
                fPress(Keys.Down);
        }

        private static T fField<T>(object pObject, string pName)
        {
            return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        private static LevelManager fLevelAt(Scene pStage, LevelState pState)
        {
            fStepUntil(() => pStage.Find<LevelManager>(7) != null && fField<LevelState>(pStage.Find<LevelManager>(7), "mLevelState") == pState);
            return pStage.Find<LevelManager>(7);
        }

        [Fact]
        public void TitleToLevelToPauseAndBackToTitle()
        {
            mFixture.Run(() =>
            {
                Scene tStage = fTitle();
                Assert.NotNull(tStage.Find<MainMenu>(6));
                // The title's playlist starts with track 3.
                Assert.Equal(3, GameBase.Music.CurrentSong);

                // With no row selected, the first Down lands on row 1, Play Target.
                fPress(Keys.Down);
                fPress(Keys.Enter, 100);
                Assert.Null(tStage.Find<MainMenu>(6));
                Assert.NotNull(tStage.Find<LevelManager>(7));
                Assert.NotEmpty(tStage.List<Planet>(8));

                fPress(Keys.Escape, 5);
                Assert.NotNull(tStage.Find<PauseMenu>(6));
                fPress(Keys.Escape, 5);
                Assert.Null(tStage.Find<PauseMenu>(6));

                // The first Down skips the label rows to row 3, back to the title, however long
                // it is held; Esc during the countdown does not stop it.
                fPress(Keys.Escape, 5);
                fStep(Keys.Down);
                fPress(Keys.Down);
                fPress(Keys.Enter, 5);
                fPress(Keys.Escape, 100);
                Assert.Null(tStage.Find<LevelManager>(7));
                Assert.NotNull(tStage.Find<MainMenu>(6));
            });
            mFixture.Frames(3);
        }

        [Fact]
        public void GameStepsSixtyTimesASecondHoweverFastItCouldRun()
        {
            mFixture.Run(() =>
            {
                Scene tStage = fTitle();
                ProbeEntity tProbe = new ProbeEntity();
                tStage.Add(tProbe, 20);
                // Without drawing, a frame takes next to no time. The first one catches up on the
                // time since the last.
                mFixture.Game.SuppressDraw();
                mFixture.Game.RunOneFrame();
                int tStart = tProbe.Updates;
                System.Diagnostics.Stopwatch tClock = System.Diagnostics.Stopwatch.StartNew();
                while (tClock.ElapsedMilliseconds < 500)
                {
                    mFixture.Game.SuppressDraw();
                    mFixture.Game.RunOneFrame();
                }
                Entity.Destroy(tStage, tProbe);
                // The frame-counted timers and speeds are set for 60 steps a second.
                Assert.InRange(tProbe.Updates - tStart, 25, 32);
            });
        }

        [Fact]
        public void PauseMenuIsDrawnOverItsBackdrop()
        {
            mFixture.Run(() =>
            {
                fTitle();
                fPress(Keys.Down);
                fPress(Keys.Enter, 100);
                fPress(Keys.Escape, 5);
                GameBase.Instance.Draw();
                // The title "Space Spheres" is drawn in yellow from Y 32; under the 0.85 black
                // backdrop it would be a dark olive.
                Color[] tBand = new Color[800 * 40];
                GameBase.Device.GetBackBufferData(new Rectangle(0, 32, 800, 40), tBand, 0, tBand.Length);
                Assert.Contains(Color.Yellow, tBand);
                fPress(Keys.Escape, 5);
            });
        }

        [Fact]
        public void HelpPageLeavesOnlyBackWhichReturnsToTheHelpRow()
        {
            mFixture.Run(() =>
            {
                MainMenu tMenu = fTitle().Find<MainMenu>(6);
                // Help is row 2.
                fDown(2);
                fPress(Keys.Enter);
                MenuOption[] tRows = fField<MenuOption[]>(tMenu, "mOptions");
                for (int i = 0; i < 5; i++)
                    Assert.False(tRows[i].IsVisible);
                // A move skips the hidden rows to Back.
                fDown(1);
                Assert.Equal(5, fField<int>(tMenu, "mCurrentSelection"));
                fPress(Keys.Enter);
                Assert.Equal(MenuPage.MainPage, fField<MenuPage>(tMenu, "mCurrentPage"));
                Assert.Equal(2, fField<int>(tMenu, "mCurrentSelection"));
            });
        }

        [Fact]
        public void RetroLanguageIsUsedAtOnceAndSaved()
        {
            mFixture.Run(() =>
            {
                CustomGame.CurrentLanguage = Language.langEnglish;
                CustomGame.ReloadText();
                CustomGame.WriteSave();
                MainMenu tMenu = fTitle().Find<MainMenu>(6);
                // Options is row 3, Language row 1 of its page and Retro row 1 of the languages.
                fDown(3);
                fPress(Keys.Enter);
                fDown(1);
                fPress(Keys.Enter);
                fDown(1);
                fPress(Keys.Enter);
                Assert.Equal("SPACE SPHERES", GameBase.Text(0, 5, 0));
                Assert.False(fField<MenuOption[]>(tMenu, "mOptions")[1].IsActive);

                CustomGame.CurrentLanguage = Language.langEnglish;
                CustomGame.ReadSave();
                Assert.Equal(Language.langRetro, CustomGame.CurrentLanguage);

                CustomGame.CurrentLanguage = Language.langEnglish;
                CustomGame.ReloadText();
                CustomGame.WriteSave();
            });
        }

        [Fact]
        public void ClearHighScoresZeroesAndSavesBothAndPixelates()
        {
            mFixture.Run(() =>
            {
                CustomGame.HighScoreSurvival = 600;
                CustomGame.WriteSave();
                fTitle();
                fDown(3);
                fPress(Keys.Enter);
                // Clear High Scores, row 0, hovered and clicked with the mouse; then Yes, row 4.
                fStep(fMouse(100, 325));
                fStep(fMouse(100, 325, true));
                fDown(1);
                fPress(Keys.Enter);
                Assert.Equal(0, CustomGame.HighScoreSurvival + CustomGame.HighScoreAlternate);
                CustomGame.HighScoreSurvival = 600;
                CustomGame.ReadSave();
                Assert.Equal(0, CustomGame.HighScoreSurvival);
                Assert.Contains(fField<List<EffectHandler>>(GameBase.Instance.EffectManager, "mEffectList"), h => h is PixelateShader);
            });
        }

        [Fact]
        public void MusicPlayerRowPlaysItsTrack()
        {
            mFixture.Run(() =>
            {
                fTitle();
                // Options (row 3), Bonus (row 4), Music Player (row 0, past Back), then track row 1.
                fDown(3);
                fPress(Keys.Enter);
                fDown(4);
                fPress(Keys.Enter);
                fDown(2);
                fPress(Keys.Enter);
                fDown(1);
                fPress(Keys.Enter, 5);
                Assert.Equal(0, GameBase.Music.CurrentSong);
                // Row 2 plays track 3, the one the title starts with.
                fDown(1);
                fPress(Keys.Enter, 5);
                Assert.Equal(3, GameBase.Music.CurrentSong);
            });
        }

        [Fact]
        public void SurvivalRoundRunsToFailureSavesTheHighScoreAndRestarts()
        {
            mFixture.Run(() =>
            {
                CustomGame.HighScoreSurvival = 0;
                CustomGame.WriteSave();
                Scene tStage = fTitle();
                // Play Survival, row 0, hovered and clicked with the mouse.
                fStep(fMouse(100, 325));
                fStep(fMouse(100, 325, true));
                LevelManager tLevel = fLevelAt(tStage, LevelState.Aim);
                PlayerShip tShip = tStage.Find<PlayerShip>(8);
                // Aimed to the right of the ship, the press locks the direction.
                fStep(fMouse(tShip.X + 100, tShip.Y));
                fStep(fMouse(tShip.X + 100, tShip.Y, true));
                fStepUntil(() => tLevel.Running);
                Vector2 tAt = tShip.Position;
                int tScore = fField<int>(tLevel, "mScore");
                fStep();
                fStep();
                Assert.True(tShip.X > tAt.X);
                Assert.Equal(tScore + 2, fField<int>(tLevel, "mScore"));

                Planet tPlanet = tStage.Find<Planet>(8);
                tShip.Position = tPlanet.Position;
                fStep();
                Assert.Equal(LevelState.Failure, fField<LevelState>(tLevel, "mLevelState"));
                Assert.Null(tStage.Find<PlayerShip>(8));
                tScore = fField<int>(tLevel, "mScore");
                Assert.Equal(tScore, CustomGame.HighScoreSurvival);
                CustomGame.HighScoreSurvival = 0;
                CustomGame.ReadSave();
                Assert.Equal(tScore, CustomGame.HighScoreSurvival);

                fLevelAt(tStage, LevelState.Restart);
                fLevelAt(tStage, LevelState.Ready);
                Assert.DoesNotContain(tPlanet, tStage.List<Planet>(8));
                Assert.NotEmpty(tStage.List<Planet>(8));
                Assert.NotNull(tStage.Find<PlayerShip>(8));
                tLevel.Clear(tStage);
            });
        }

        [Fact]
        public void TargetPushFieldPushesTheShipAwayWithoutHarm()
        {
            mFixture.Run(() =>
            {
                Scene tStage = fTitle();
                fDown(1);
                fPress(Keys.Enter);
                LevelManager tLevel = fLevelAt(tStage, LevelState.Aim);
                fStep();
                fStep(fMouse(0, 0, true));
                fStepUntil(() => tLevel.Running);
                // The ship alone with one push field: the other fields and the meteors go.
                PlanetPush tPush = tStage.Find<PlanetPush>(8);
                foreach (Planet tOther in tStage.List<Planet>(8))
                    if (tOther != tPush)
                        Entity.Destroy(tStage, tOther);
                Entity.DestroyAll<Meteor>(tStage);
                PlayerShip tShip = tStage.Find<PlayerShip>(8);
                tShip.Position = tPush.Position + new Vector2(0, 60);
                tShip.Velocity = Vector2.Zero;
                // The first frame moves it by the velocity before the push adds to it.
                fStep();
                float tDistance = 60;
                for (int i = 0; i < 20; i++)
                {
                    fStep();
                    float tNow = Vector2.Distance(tShip.Position, tPush.Position);
                    Assert.True(tNow > tDistance);
                    tDistance = tNow;
                }
                Assert.Same(tShip, tStage.Find<PlayerShip>(8));
                tLevel.Clear(tStage);
            });
        }

        [Fact]
        public void DebuggerKeyThenPPausesAndResumesTheStage()
        {
            // The keyboard's list of held keys, which SDL's key events fill: whole frames of the
            // game read it through GameBase.Update, where the debugger key is handled.
            List<Keys> tKeys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            mFixture.Run(() =>
            {
                BgSpace tStars = fTitle().Find<BgSpace>(10);
                Action<Keys> tPress = (pKey) =>
                {
                    tKeys.Add(pKey);
                    mFixture.Game.RunOneFrame();
                    tKeys.Clear();
                    mFixture.Game.RunOneFrame();
                };
                tPress(Keys.OemTilde);
                Assert.True(Debugger.Instance.Visible);
                tPress(Keys.P);
                Vector2 tAt = tStars.Position;
                mFixture.Game.RunOneFrame();
                Assert.Equal(tAt, tStars.Position);
                tPress(Keys.P);
                Assert.NotEqual(tAt, tStars.Position);
                tPress(Keys.OemTilde);
                Assert.False(Debugger.Instance.Visible);
            });
        }

        [Fact]
        public void SoundOptionIsSavedAndReadBack()
        {
            mFixture.Run(() =>
            {
                fTitle();
                bool tBefore = CustomGame.SoundEnabled;
                // With no row selected, the first Down lands on row 1: Options is row 3 and Sound
                // row 2 of its page.
                for (int i = 0; i < 3; i++)
                    fPress(Keys.Down);
                fPress(Keys.Enter);
                for (int i = 0; i < 2; i++)
                    fPress(Keys.Down);
                fPress(Keys.Enter);
                Assert.Equal(!tBefore, GameBase.Sound.Enabled);

                CustomGame.SoundEnabled = tBefore;
                CustomGame.ReadSave();
                Assert.Equal(!tBefore, CustomGame.SoundEnabled);

                fPress(Keys.Enter);
                Assert.Equal(tBefore, GameBase.Sound.Enabled);
            });
        }
    }
}
