using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using SpaceSpheres.Content;
using Xunit;

namespace SpaceSpheres.Tests
{
    [Collection("Game")]
    public class TextTests
    {
        private readonly GameFixture mFixture;

        // Block, lines the code reads (0 .. Lines-1), the font that draws them and the width they
        // get: the title font across the screen, menu rows 300, prompt columns 160 apart.
        private static readonly (int Block, int Lines, int Font, int Width)[] cReads =
        {
            (1, 6, 10, 800), (5, 1, 10, 800), (6, 1, 0, 800),
            (10, 7, 0, 300), (11, 6, 0, 300), (12, 5, 0, 300), (13, 4, 0, 300),
            (20, 1, 0, 300), (21, 4, 0, 300), (50, 15, 0, 160), (100, 1, 0, 800)
        };

        public TextTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        [Theory]
        [InlineData(Language.langEnglish)]
        [InlineData(Language.langRetro)]
        [InlineData(Language.langSpanish)]
        [InlineData(Language.langProgrammer)]
        public void LanguageFileHoldsEveryLineTheGameReads(Language pLanguage)
        {
            mFixture.Run(() =>
            {
                Language tSaved = CustomGame.CurrentLanguage;
                try
                {
                    // Another language is loaded first, so the switch has to replace its lines.
                    CustomGame.CurrentLanguage = (Language)(((int)pLanguage + 1) % 4);
                    CustomGame.ReloadText();
                    CustomGame.CurrentLanguage = pLanguage;
                    CustomGame.ReloadText();

                    foreach (var tRead in cReads)
                    {
                        List<string> tLines = GameBase.Resources.GetStringList(0, tRead.Block);
                        Assert.True(tLines.Count >= tRead.Lines, "block " + tRead.Block);
                        SpriteFont tFont = GameBase.Resources.GetSpriteFont(tRead.Font);
                        // MeasureString also throws on a character the font lacks.
                        foreach (string tLine in tLines)
                            Assert.True(tFont.MeasureString(tLine.Replace("<WINDOWS>", "").Replace("<XBOX>", "")).X <= tRead.Width, tLine);
                    }
                    // One row per language: rows left over from the previous file would push them down.
                    Assert.Equal(4, GameBase.Resources.GetStringList(0, 13).Count);
                    // Credits and shown help lines, 20 apart from Y 95, must end above the menu rows at Y 320.
                    Assert.InRange(GameBase.Resources.GetStringList(0, 6).Count, 1, 11);
                    Assert.InRange(GameBase.Resources.GetStringList(0, 100).Count(l => !l.Contains("<XBOX>")), 1, 11);
                }
                finally
                {
                    CustomGame.CurrentLanguage = tSaved;
                    CustomGame.ReloadText();
                }
            });
        }
    }
}
