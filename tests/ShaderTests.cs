using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using SpaceSpheres.Content;
using SpaceSpheres.Shaders;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// The compiled shaders as the game loads them at start, drawn through their handlers and an
    /// EffectManager onto a picture of one known colour, and read back from the render target.
    /// </summary>
    [Collection("Game")]
    public class ShaderTests
    {
        private static readonly Color sSource = new Color(200, 100, 40, 255);
        private readonly GameFixture mFixture;

        public ShaderTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        /// <summary>
        /// Runs the handler's Update pUpdates times, draws the picture through it and returns the
        /// top row of the result.
        /// </summary>
        private Color[] fTopRow(EffectHandler pHandler, int pUpdates)
        {
            Color[] tRow = null;
            mFixture.Run(() =>
            {
                GraphicsDevice tDevice = GameBase.Device;
                GraphicsDeviceManager tGraphics = mFixture.Graphics;
                int tWidth = tGraphics.PreferredBackBufferWidth, tHeight = tGraphics.PreferredBackBufferHeight;
                SpriteBatch tBatch = new SpriteBatch(tDevice);
                Texture2D tPicture = new Texture2D(tDevice, tWidth, tHeight);
                Color[] tPixels = new Color[tWidth * tHeight];
                Array.Fill(tPixels, sSource);
                tPicture.SetData(tPixels);

                EffectManager tManager = new EffectManager();
                tManager.SetRenderTargets(tDevice, tGraphics);
                tManager.AddEffect(pHandler);
                for (int i = 0; i < pUpdates; i++)
                    tManager.Update();
                RenderData tData = new RenderData();
                tData.RenderTexture = tPicture;
                tManager.Draw(tBatch, tDevice, ref tData);
                tDevice.SetRenderTarget(null);

                tRow = new Color[tWidth];
                tData.RenderTexture.GetData(0, new Rectangle(0, 0, tWidth, 1), tRow, 0, tWidth);
                tBatch.Dispose();
                tPicture.Dispose();
            });
            return tRow;
        }

        private static void fAssertNear(Color pExpected, Color pActual)
        {
            Assert.True(Math.Abs(pExpected.R - pActual.R) <= 1 && Math.Abs(pExpected.G - pActual.G) <= 1 && Math.Abs(pExpected.B - pActual.B) <= 1 && pActual.A == 255,
                "expected about " + pExpected + ", got " + pActual);
        }

        [Fact]
        public void FadeOut_HalfwayUpItsRamp_MixesThePictureHalfTowardTheFadeColor()
        {
            // 15 of 60 frames: amount 0.5.
            Color[] tRow = fTopRow(new FadeOutShader(60, Color.Black), 15);
            fAssertNear(new Color(100, 50, 20), tRow[0]);
            fAssertNear(new Color(100, 50, 20), tRow[tRow.Length / 2]);
        }

        [Fact]
        public void BlackSides_BarsCloseInFromBothEdgesAndMeetAtThePeak()
        {
            // 15 of 60 frames: Amount 0.5, so each bar covers a quarter of the width.
            Color[] tRow = fTopRow(new BlackSideShader(60), 15);
            int tQuarter = tRow.Length / 4;
            fAssertNear(Color.Black, tRow[0]);
            fAssertNear(Color.Black, tRow[tQuarter - 1]);
            fAssertNear(sSource, tRow[tQuarter + 1]);
            fAssertNear(sSource, tRow[tRow.Length - tQuarter - 2]);
            fAssertNear(Color.Black, tRow[tRow.Length - tQuarter]);
            fAssertNear(Color.Black, tRow[tRow.Length - 1]);

            // 30 of 60 frames: Amount 1, the bars meet and no column is left.
            Assert.All(fTopRow(new BlackSideShader(60), 30), c => fAssertNear(Color.Black, c));
        }

        [Fact]
        public void AllSixEffects_TakeTheInputTextureAndTexelSizeThatEveryHandlerSets()
        {
            mFixture.Run(() =>
            {
                using (Texture2D tTexture = new Texture2D(GameBase.Device, 4, 4))
                {
                    foreach (ContentEffects tEffect in Enum.GetValues<ContentEffects>())
                        new EffectHandler(GameBase.Resources.GetEffect((int)tEffect)).SetInput(tTexture);
                }
            });
        }
    }
}
