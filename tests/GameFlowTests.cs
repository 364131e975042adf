using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using renvaRia;
using renvaRia.World;
using SpaceSpheres.Content;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// The game's jobs as a player runs them: keys go to DevInput, and the stage and the effects
    /// update as GameBase.Update runs them once the devices are read.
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
            GameBase.Music.Update();
            GameBase.Sound.Update();
            GameBase.Instance.DevInput.Update(new KeyboardState(pKeys), new MouseState(), new GamePadState());
            GameBase.Stage.Update();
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

                // The first Down skips the label rows to row 3, back to the title.
                fPress(Keys.Escape, 5);
                fPress(Keys.Down);
                fPress(Keys.Enter, 100);
                Assert.Null(tStage.Find<LevelManager>(7));
                Assert.NotNull(tStage.Find<MainMenu>(6));
            });
            mFixture.Frames(3);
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
