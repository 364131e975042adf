/*
 * Tests engine helpers straight against the game's code. The first class needs no running game: it
 * covers velocity reflection off a surface normal, the inclusive ranges a particle draws its life
 * and frame from, and how the resource loader parses config lines. The second class uses the
 * shared game fixture: the planet spring toward its rest point, planet frame choice, particle step
 * spawning by chance, and the save file's write and read round trip. Each game test restores any
 * shared state it changes in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using renvaRia.Managers;
using renvaRia.World;
using SpaceSpheres.Content;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// The helpers' rules as the engine's own code uses them, without the running game.
    /// </summary>
    public class HelperRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so this check runs before each
        /// test and only creates a Debugger when none exists yet.
        /// </summary>
        public HelperRulesTests()
        {
            // ParticleType and ResourceManager log through the debugger.
            if (Debugger.Instance == null)
                new Debugger();
        }

        // The normal is passed as given, whatever its length; the heading is on screen axes, y down.
        [Theory]
        [InlineData(3f, 4f, -2f, 0f, 1f, -3f, 4f, 126.87f)]
        [InlineData(3f, 4f, 0f, -5f, 0.5f, 1.5f, -2f, 306.87f)]
        [InlineData(2f, 0f, 1f, 1f, 1f, 0f, -2f, 270f)]
        public void BounceReflectsAboutTheNormal(float pVX, float pVY, float pNX, float pNY, float pDamping, float pX, float pY, float pHeading)
        {
            // Worked case: velocity (3,4) with normal (-2,0) reflects about the unit normal
            // (-1,0). The dot product is -3, so v - 2(-3)(-1,0) = (-3,4), and damping 1 leaves it
            // unchanged.
            EntityPositional tEntity = new EntityPositional();
            tEntity.Velocity = new Vector2(pVX, pVY);
            // In the second case, damping 0.5 scales the whole reflected vector: (3,4) off (0,-5)
            // gives (3,-4), which halves to (1.5,-2).
            tEntity.BounceNormal(new Vector2(pNX, pNY), pDamping);
            Assert.Equal(pX, tEntity.Velocity.X, 4);
            Assert.Equal(pY, tEntity.Velocity.Y, 4);
            // The heading is in degrees from atan2(y, x) and kept in 0..360. (1.5,-2) gives
            // -53.13, which becomes 306.87, and (0,-2) gives 270.
            Assert.Equal(pHeading, tEntity.Direction, 2);
        }

        [Fact]
        public void ParticleLifeAndFrameReachBothEndsButNotTheOpenOne()
        {
            // The three added entries give the sprite frames 0, 1 and 2, which the frame assertion
            // expects to see.
            Sprite tDots = new Sprite(null, "dots", 1, 1);
            for (int i = 0; i < 3; i++)
                tDots.Add(Vector2.Zero);
            ParticleType tType = new ParticleType("HelperRulesTests.ranges");
            tType.SetSprite(tDots, Vector2.Zero, true, false);
            // With a life of 15 to 20, the loop below should observe every value from 15 through
            // 20.
            tType.SetLife(15, 20);

            HashSet<int> tLives = new HashSet<int>(), tFrames = new HashSet<int>();
            Particle tParticle = new Particle(tType);
            // SetType re-rolls life and frame on each pass. With 600 draws, missing one of the six
            // lives or three frames is very unlikely.
            for (int i = 0; i < 600; i++)
            {
                tParticle.SetType(tType);
                tFrames.Add(tParticle.Frame);
                int tLife = 0;
                // Life grows toward 1 with each update. The cap of 100 stops the loop if it never
                // arrives.
                while (tParticle.Life < 1f && tLife < 100)
                {
                    tParticle.Update(null);
                    tLife++;
                }
                tLives.Add(tLife);
            }
            // Both ends of the life range must appear, so 15 and 20 are each reachable.
            Assert.Equal(new[] { 15, 16, 17, 18, 19, 20 }, tLives.OrderBy(l => l));
            Assert.Equal(new[] { 0, 1, 2 }, tFrames.OrderBy(f => f));
        }

        [Fact]
        public void ConfigLinesSplitOnAnyRunOfSpaces()
        {
            // The random suffix keeps the config file apart from the game's real content and from
            // parallel runs.
            string tName = "helperRules" + Guid.NewGuid().ToString("N");
            string tPath = Path.Combine(AppContext.BaseDirectory, "Content", tName + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(tPath));
            // The second block's header has leading, trailing and repeated spaces, and the line
            // starting with # is expected to be ignored.
            File.WriteAllLines(tPath, new[] { "# skipped", "/start 100", "Ready", "/end", "  /start   7  ", "Aim", "/end" });
            try
            {
                ResourceManager tResources = new ResourceManager(new ContentManager(new GameServiceContainer()));
                tResources.AddStrings(3, tName);
                // Id 100 comes from the plain header and id 7 from the padded one, so both headers
                // parse to the same shape of entry.
                Assert.Equal(new[] { "Ready" }, tResources.GetStringList(3, 100));
                Assert.Equal(new[] { "Aim" }, tResources.GetStringList(3, 7));
            }
            finally
            {
                // The temporary file is removed even when an assertion fails.
                File.Delete(tPath);
            }
        }
    }

    /// <summary>
    /// The helpers' rules through game objects that need the running game.
    /// </summary>
    [Collection("Game")]
    public class HelperRulesGameTests
    {
        private readonly GameFixture mFixture;

        public HelperRulesGameTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        // Far away the spring is capped at 3.5 a frame; near it moves a tenth of the distance.
        [Theory]
        [InlineData(30f, 40f, 3.5f)]
        [InlineData(-12f, 16f, 2f)]
        public void PlanetHeadsStraightForItsRestPoint(float pDX, float pDY, float pSpeed)
        {
            // Tests in the Game collection share one fixture and run one at a time, and each body
            // goes through the fixture's Run.
            mFixture.Run(() =>
            {
                Scene tStage = GameBase.Stage;
                // The level is created before the planets, and clearing and destroying it in the
                // finally block also takes the planets with it.
                LevelManager tLevel = LevelManager.Create(tStage, LevelMode.Survival);
                PlanetManager.Create(tStage);
                Planet tPlanet = PlanetSmall.Create(tStage, new Vector2(400, 240));
                try
                {
                    // The first update takes the position as the rest point.
                    tPlanet.Update(tStage);
                    // Moving up: the spring must set the heading, not turn it by the angle.
                    tPlanet.Velocity = new Vector2(0, -1);
                    // The extra 1 on y is for the upward velocity of 1, which moves the planet
                    // back so its offset from the rest point is exactly (pDX, pDY), as the
                    // expected value assumes.
                    tPlanet.Position = new Vector2(400 + pDX, 241 + pDY);
                    tPlanet.Update(tStage);
                    // For (30,40) the distance is 50: a tenth is 5, capped to 3.5, giving
                    // (-2.1,-2.8). For (-12,16) the distance is 20, giving 2 and (1.2,-1.6).
                    Vector2 tExpected = -Vector2.Normalize(new Vector2(pDX, pDY)) * pSpeed;
                    Assert.Equal(tExpected.X, tPlanet.Velocity.X, 3);
                    Assert.Equal(tExpected.Y, tPlanet.Velocity.Y, 3);
                }
                finally
                {
                    tLevel.Clear(tStage);
                    Entity.Destroy(tStage, tLevel);
                }
            });
        }

        [Fact]
        public void PlanetFramesCoverTheWholeSheetBothEndsIncluded()
        {
            mFixture.Run(() =>
            {
                Scene tStage = GameBase.Stage;
                List<Planet> tPlanets = new List<Planet>();
                // Eighty random frame choices make it very likely that every frame, the first and
                // last included, shows up.
                for (int i = 0; i < 80; i++)
                    tPlanets.Add(PlanetSmall.Create(tStage, new Vector2(400, 240)));
                int tFrames = tPlanets[0].Image.Image.Frames;
                HashSet<int> tSeen = new HashSet<int>(tPlanets.Select(p => (int)p.Image.Frame));
                foreach (Planet tPlanet in tPlanets)
                    Entity.Destroy(tStage, tPlanet);
                Assert.Equal(Enumerable.Range(0, tFrames), tSeen.OrderBy(f => f));
            });
        }

        [Fact]
        public void StepChanceOneAlwaysSpawnsAndZeroNever()
        {
            mFixture.Run(() =>
            {
                Sprite tDot = GameBase.Resources.GetSprite(1, "spark");
                ParticleType tChild = new ParticleType("HelperRulesGameTests.child");
                tChild.SetSprite(tDot, Vector2.Zero, true, false);
                // Chance 0 on the child's step and death rules means children never spawn more
                // particles.
                tChild.SetStep(tChild, 1, 0f);
                tChild.SetDeath(tChild, 1, 0f);
                ParticleType tParent = new ParticleType("HelperRulesGameTests.parent");
                tParent.SetSprite(tDot, Vector2.Zero, true, false);
                // The parent uses the default chance, which the test expects to spawn exactly one
                // child per update.
                tParent.SetStep(tChild);

                ParticleSystem tSystem = ParticleSystem.Create(GameBase.Stage, 7, 50, BlendState.AlphaBlend);
                try
                {
                    tSystem.AddParticle(0, 0, tParent);
                    // Lives are at least 15 updates, so every particle lasts the whole loop.
                    for (int i = 1; i <= 10; i++)
                    {
                        tSystem.Update(GameBase.Stage);
                        // After i updates there is the parent plus i children, so the count grows
                        // by exactly one each frame.
                        Assert.Equal(1 + i, tSystem.NumParticles);
                    }
                }
                finally
                {
                    Entity.Destroy(GameBase.Stage, tSystem);
                }
            });
        }

        [Fact]
        public void SaveReadsBackWhatWasWritten()
        {
            mFixture.Run(() =>
            {
                // The current scores, language and audio flags are kept here and written back in
                // the finally block.
                int tSurvival = CustomGame.HighScoreSurvival, tAlternate = CustomGame.HighScoreAlternate;
                Language tLanguage = CustomGame.CurrentLanguage;
                bool tMusic = CustomGame.MusicEnabled, tSound = CustomGame.SoundEnabled;
                try
                {
                    // Nine-digit scores make the first save longer than the second, so the check
                    // below can catch leftover bytes.
                    CustomGame.HighScoreSurvival = 123456789;
                    CustomGame.HighScoreAlternate = 987654321;
                    CustomGame.WriteSave();
                    CustomGame.HighScoreSurvival = 1234;
                    CustomGame.HighScoreAlternate = 56;
                    CustomGame.CurrentLanguage = Language.langSpanish;
                    CustomGame.MusicEnabled = false;
                    CustomGame.SoundEnabled = true;
                    CustomGame.WriteSave();
                    // The shorter save replaces the longer one whole, no old tail left behind.
                    Assert.Equal(new[] { "1234", "56", "2", "0 1" }, File.ReadAllLines(FileContainer.Create("Saves\\", "saveData").FileNameFull));
                    // Every field is set to a value other than the saved one, so each assertion
                    // after ReadSave proves it was read from the file.
                    CustomGame.HighScoreSurvival = CustomGame.HighScoreAlternate = 0;
                    CustomGame.CurrentLanguage = Language.langEnglish;
                    CustomGame.MusicEnabled = true;
                    CustomGame.SoundEnabled = false;

                    CustomGame.ReadSave();
                    Assert.Equal(1234, CustomGame.HighScoreSurvival);
                    Assert.Equal(56, CustomGame.HighScoreAlternate);
                    Assert.Equal(Language.langSpanish, CustomGame.CurrentLanguage);
                    // ReadSave is expected to push the audio flags on to the music and sound
                    // managers, not just store them.
                    Assert.False(GameBase.Music.Enabled);
                    Assert.True(GameBase.Sound.Enabled);
                }
                finally
                {
                    // The save file is cleared, and each CustomGame field and manager flag is put
                    // back for the tests that follow.
                    CustomGame.ClearSave();
                    CustomGame.HighScoreSurvival = tSurvival;
                    CustomGame.HighScoreAlternate = tAlternate;
                    CustomGame.CurrentLanguage = tLanguage;
                    GameBase.Music.Enabled = CustomGame.MusicEnabled = tMusic;
                    GameBase.Sound.Enabled = CustomGame.SoundEnabled = tSound;
                }
            });
        }
    }
}
