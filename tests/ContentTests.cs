using System;
using renvaRia;
using renvaRia.Graphics;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// The content that the running game loaded at start from the test output's Content folder.
    /// </summary>
    [Collection("Game")]
    public class ContentTests
    {
        private readonly GameFixture mFixture;

        public ContentTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        // Sheet, a name the code looks up, its size where the code fixes it (0: free) and the
        // frames it needs.
        [Theory]
        [InlineData(0, "cursor", 0, 0, 1)]
        [InlineData(1, "ring", 0, 0, 1)]
        [InlineData(1, "circle", 0, 0, 1)]
        [InlineData(1, "fire", 0, 0, 1)]
        [InlineData(1, "spark", 0, 0, 1)]
        [InlineData(1, "shrapnel", 0, 0, 1)]
        [InlineData(1, "explode", 0, 0, 2)]
        [InlineData(2, "planetSmall", 80, 80, 2)]
        [InlineData(2, "planetMedium", 160, 160, 2)]
        [InlineData(2, "planetSmallGravity", 160, 160, 1)]
        [InlineData(2, "planetMediumGravity", 240, 240, 1)]
        [InlineData(2, "planetMediumClouds", 160, 160, 2)]
        [InlineData(2, "meteor", 48, 48, 1)]
        [InlineData(2, "playerShip", 16, 16, 1)]
        [InlineData(2, "aimArrows", 0, 0, 2)]
        [InlineData(2, "xboxButtons", 0, 0, 8)]
        [InlineData(2, "highScoreCrown", 0, 0, 1)]
        [InlineData(2, "stars", 0, 0, 1)]
        [InlineData(2, "starsSecret", 0, 0, 1)]
        public void SheetLayoutHoldsEverySpriteTheCodeFinds(int pSheet, string pName, int pWidth, int pHeight, int pFrames)
        {
            mFixture.Run(() =>
            {
                SpriteSheet tSheet = GameBase.Resources.GetSpriteSheet(pSheet);
                Sprite tSprite = tSheet.Find(pName);
                if (pWidth > 0)
                {
                    Assert.Equal(pWidth, tSprite.Width);
                    Assert.Equal(pHeight, tSprite.Height);
                }
                Assert.True(tSprite.Frames >= pFrames, pName + " frames " + tSprite.Frames);
                for (int i = 0; i < tSprite.Frames; i++)
                    Assert.True(tSheet.Texture.Bounds.Contains(tSprite.GetRectangle(i)), pName + " frame " + i);
                // The menus and PlanetManager take the cursor as sprite 0 of the system sheet.
                if (pSheet == 0)
                    Assert.Same(tSprite, GameBase.Resources.GetSprite(0, 0));
            });
        }

        [Fact]
        public void HudFontFitsItsRowsAndSoundsLastAsTheirUseNeeds()
        {
            mFixture.Run(() =>
            {
                // Menu rows are 20 apart with an 18-pixel highlight behind each.
                Assert.InRange(GameBase.Resources.GetSpriteFont(0).LineSpacing, 10, 18);
                // Music tracks (0..3) run a few seconds so the playlist moves on; effects (100..105)
                // are short.
                for (int i = 0; i < 4; i++)
                    Assert.InRange(GameBase.Resources.GetSoundEffect(i).Duration, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(10));
                for (int i = 100; i < 106; i++)
                    Assert.InRange(GameBase.Resources.GetSoundEffect(i).Duration, TimeSpan.FromSeconds(0.05), TimeSpan.FromSeconds(1));
            });
        }

        [Fact]
        public void RemovedSoundAndEffectLoadAgainFromTheSamePath()
        {
            mFixture.Run(() =>
            {
                GameBase.Resources.RemoveSoundEffect(103);
                GameBase.Resources.AddSoundEffect(103, "Sounds/SFX/sfxMeteorBounce");
                Assert.False(GameBase.Resources.GetSoundEffect(103).IsDisposed);
                GameBase.Resources.RemoveEffect(3);
                GameBase.Resources.AddEffect(3, "Shaders/invert");
                Assert.False(GameBase.Resources.GetEffect(3).IsDisposed);
            });
        }
    }
}
