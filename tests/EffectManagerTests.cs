/*
 * Tests EffectManager's Update and Draw with RecordingHandler, which counts its calls and, when
 * applied, sets a blend state that scales colour. The update test has one handler remove itself
 * mid-loop and checks that each handler still gets exactly the updates it should. The draw test
 * fills a 4x4 texture with white and draws it twice. With no handlers the picture is returned
 * unchanged. With two handlers each one gets the previous output as its input, and the reds and
 * greens step down from 255 to 128 to 64.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// A handler without an effect that records its calls. When applied it halves the colour
    /// through the blend state, which only reaches the draw if it is applied after Begin and before
    /// Draw; it removes itself from its manager after RemoveAfter updates.
    /// </summary>
    public class RecordingHandler : EffectHandler
    {
        /// <summary>
        /// BlendFactor 128 scales the source colour by about half (255 to 128), and a zero
        /// destination makes the target's old contents irrelevant. Alpha is copied from the source.
        /// </summary>
        public static readonly BlendState Halve = new BlendState
        {
            ColorSourceBlend = Blend.BlendFactor,
            ColorDestinationBlend = Blend.Zero,
            AlphaSourceBlend = Blend.One,
            AlphaDestinationBlend = Blend.Zero,
            BlendFactor = new Color(128, 128, 128, 255),
        };

        public List<Texture2D> Inputs = new List<Texture2D>();
        public int Applies;
        public int Updates;
        public EffectManager Manager;
        public int RemoveAfter = -1;

        public override void SetInput(Texture2D pTexture)
        {
            Inputs.Add(pTexture);
        }

        public override void ApplyEffect(RenderData pData)
        {
            ++Applies;
            GameBase.Device.BlendState = Halve;
        }

        public override void Update()
        {
            ++Updates;
            // Updates starts counting at 1, so the default RemoveAfter of -1 never matches and the
            // handler never removes itself. Manager is only needed when RemoveAfter is positive.
            if (Updates == RemoveAfter)
                Manager.RemoveEffect(this);
        }
    }

    public class EffectManagerTests
    {
        [Fact]
        public void Update_SurvivesAHandlerRemovingItself()
        {
            EffectManager tManager = new EffectManager();
            RecordingHandler tFirst = new RecordingHandler { Manager = tManager, RemoveAfter = 1 };
            RecordingHandler tSecond = new RecordingHandler { Manager = tManager };
            tManager.AddEffect(tFirst);
            tManager.AddEffect(tSecond);

            // On the first Update, tFirst counts 1 and removes itself, and tSecond still runs. On
            // the second Update only tSecond runs, so the counts end at 1 and 2.
            tManager.Update();
            tManager.Update();

            Assert.Equal(1, tFirst.Updates);
            Assert.Equal(2, tSecond.Updates);
        }
    }

    [Collection("Game")]
    public class EffectManagerDrawTests
    {
        private readonly GameFixture mFixture;

        public EffectManagerDrawTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        private static Color fTopLeft(Texture2D pTexture)
        {
            Color[] tPixel = new Color[1];
            // Reads the single pixel at (0, 0) of the top mip level.
            pTexture.GetData(0, new Rectangle(0, 0, 1, 1), tPixel, 0, 1);
            return tPixel[0];
        }

        [Fact]
        public void Draw_PassesThePictureUnchangedOrChainsEachHandlerIntoTheNext()
        {
            mFixture.Run(() =>
            {
                GraphicsDevice tDevice = GameBase.Device;
                GraphicsDeviceManager tGraphics = mFixture.Graphics;
                SpriteBatch tBatch = new SpriteBatch(tDevice);
                Texture2D tSource = new Texture2D(tDevice, 4, 4);
                Color[] tWhite = new Color[16];
                for (int i = 0; i < tWhite.Length; i++)
                    tWhite[i] = Color.White;
                tSource.SetData(tWhite);

                EffectManager tManager = new EffectManager();
                tManager.SetRenderTargets(tDevice, tGraphics);
                RenderData tData = new RenderData();
                tData.RenderTexture = tSource;

                tManager.Draw(tBatch, tDevice, ref tData);
                // With no handlers, Draw leaves RenderTexture as the source itself.
                Assert.Same(tSource, tData.RenderTexture);

                RecordingHandler tFirst = new RecordingHandler(), tSecond = new RecordingHandler();
                tManager.AddEffect(tFirst);
                tManager.AddEffect(tSecond);
                tManager.Draw(tBatch, tDevice, ref tData);
                // Puts the back buffer back as the target before the drawn textures are read.
                tDevice.SetRenderTarget(null);

                Assert.Equal(new[] { 1, 1 }, new[] { tFirst.Applies, tSecond.Applies });
                Assert.Same(tSource, Assert.Single(tFirst.Inputs));
                Texture2D tMiddle = Assert.Single(tSecond.Inputs);
                // The second reads the target the first drew into and draws into another one.
                Assert.NotSame(tSource, tMiddle);
                Assert.NotSame(tMiddle, tData.RenderTexture);
                Assert.Equal(new Color(128, 128, 128, 255), fTopLeft(tMiddle));
                // The second handler scales the first handler's 128 again: 128 × 128 / 255 ≈ 64.
                Assert.Equal(new Color(64, 64, 64, 255), fTopLeft(tData.RenderTexture));

                tBatch.Dispose();
                tSource.Dispose();
            });
        }
    }
}
