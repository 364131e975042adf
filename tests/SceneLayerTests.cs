/*
 * Tests the scene layer's entity list, drawing and update loop. ProbeEntity stands in for game
 * entities: it counts its updates, records the depth values it is given, and can run a scripted
 * action inside its Update. The plain tests cover adding, removing and typed listing, and the
 * depth bands handed out in Draw. The game tests check that an update survives entities destroying
 * or adding others partway through, and that a one-pixel-wide rectangle fills only its own column.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// An entity that counts its updates, records where it is drawn and runs a scripted action
    /// during its Update.
    /// </summary>
    public class ProbeEntity : Entity
    {
        public int Updates;
        public List<float[]> Draws = new List<float[]>();
        public Action<Scene> OnUpdate;

        public override void Update(Scene pScene)
        {
            // Counting every call lets the tests see which entities a scene update reached and
            // which it skipped.
            ++Updates;
            if (OnUpdate != null)
                OnUpdate(pScene);
        }

        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            // Only the depth arguments are recorded. The batch and scene are never touched, so the
            // layer test can pass null for both.
            Draws.Add(new[] { pBaseDepth, pLayerDivision });
        }
    }

    public class SceneLayerTests
    {
        [Fact]
        public void AddRemoveList_KeepOrderRejectDuplicatesAndHandOutCopies()
        {
            SceneLayer tLayer = new SceneLayer();
            ProbeEntity tA = new ProbeEntity(), tB = new ProbeEntity();
            Entity tPlain = new Entity();

            Assert.True(tLayer.Add(tA));
            Assert.True(tLayer.Add(tPlain));
            Assert.True(tLayer.Add(tB));
            // Adding an entity already in the layer returns false and does not insert it again.
            Assert.False(tLayer.Add(tA));

            // List<T> keeps insertion order and returns only entities of type T, so the plain
            // Entity is left out here but included for List<Entity>.
            List<ProbeEntity> tProbes = tLayer.List<ProbeEntity>();
            Assert.Equal(new[] { tA, tB }, tProbes);
            Assert.Equal(new[] { tA, tPlain, tB }, tLayer.List<Entity>());

            // Callers change the list they get (CollisionMask removes the excluded entity).
            tProbes.Remove(tA);
            // Each call builds a new list, so removing from the earlier result leaves the layer
            // unchanged.
            Assert.Equal(new[] { tA, tB }, tLayer.List<ProbeEntity>());

            Assert.True(tLayer.Remove(tA));
            // A second Remove of the same entity returns false.
            Assert.False(tLayer.Remove(tA));
            Assert.Equal(new Entity[] { tPlain, tB }, tLayer.List<Entity>());
        }

        [Fact]
        public void Draw_GivesEachEntityItsOwnDepthBandAndSkipsInvisibleOnes()
        {
            SceneLayer tLayer = new SceneLayer();
            ProbeEntity tFirst = new ProbeEntity(), tHidden = new ProbeEntity(), tLast = new ProbeEntity();
            tHidden.Visible = false;
            tLayer.Add(tFirst);
            tLayer.Add(tHidden);
            tLayer.Add(tLast);

            // The base depth is 1 and the layer division is 10.
            tLayer.Draw(null, null, Vector2.Zero, 1f, 10f);

            // Three entities and a division of 10: steps of 1/40, entity i at 1 - (i + 1) / 40.
            Assert.Equal(new[] { 1f - 1f / 40f, 40f }, Assert.Single(tFirst.Draws));
            Assert.Empty(tHidden.Draws);
            // The hidden entity still holds index 1, so the last one gets 3/40 and not 2/40.
            Assert.Equal(new[] { 1f - 3f / 40f, 40f }, Assert.Single(tLast.Draws));
        }
    }

    [Collection("Game")]
    public class SceneLayerUpdateTests
    {
        private readonly GameFixture mFixture;

        public SceneLayerUpdateTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        [Fact]
        public void Update_SurvivesEntitiesDestroyingAndAddingEntities()
        {
            mFixture.Run(() =>
            {
                GraphicsDeviceManager tManager = mFixture.Graphics;
                Scene tScene = new Scene(GameBase.Device, tManager, 32);
                ProbeEntity tSelf = new ProbeEntity(), tKiller = new ProbeEntity(), tVictim = new ProbeEntity(), tLast = new ProbeEntity(), tNew = new ProbeEntity();
                // Like MainMenu: destroys itself and creates the next entity.
                tSelf.OnUpdate = s => { Entity.Destroy(s, tSelf); s.Add(tNew, 20); };
                // Like PauseMenu: destroys an entity that has not been updated yet.
                tKiller.OnUpdate = s => Entity.Destroy(s, tVictim);
                // All four probes share layer 20, and the new probe is added to that same layer
                // during the update.
                foreach (ProbeEntity tProbe in new[] { tSelf, tKiller, tVictim, tLast })
                    tScene.Add(tProbe, 20);

                Assert.True(tScene.Update());
                // The victim is never updated because it is destroyed first, and the new probe is
                // not updated in the frame it joins.
                Assert.Equal(new[] { 1, 1, 0, 1, 0 }, new[] { tSelf.Updates, tKiller.Updates, tVictim.Updates, tLast.Updates, tNew.Updates });
                Assert.Equal(new[] { tKiller, tLast, tNew }, tScene.List<ProbeEntity>(20));

                tKiller.OnUpdate = null;
                tScene.Update();
                // In the second frame nothing is destroyed, and the new probe gets its first
                // update.
                Assert.Equal(new[] { 1, 2, 0, 2, 1 }, new[] { tSelf.Updates, tKiller.Updates, tVictim.Updates, tLast.Updates, tNew.Updates });
            });
        }

        [Fact]
        public void DrawRectangle_OnePixelWideFillsJustItsColumn()
        {
            mFixture.Run(() =>
            {
                RenderTarget2D tTarget = new RenderTarget2D(GameBase.Device, 16, 8);
                SpriteBatch tBatch = new SpriteBatch(GameBase.Device);
                GameBase.Device.SetRenderTarget(tTarget);
                GameBase.Device.Clear(Color.Transparent);
                tBatch.Begin();
                DrawManager.Surface = tBatch;
                DrawManager.Blend = Color.White;
                DrawManager.Alpha = 1;
                // The rectangle covers column 10 and rows 2 through 5 of the 16x8 target.
                DrawManager.DrawRectangle(new Rectangle(10, 2, 1, 4), Vector2.Zero);
                tBatch.End();
                GameBase.Device.SetRenderTarget(null);

                Color[] tPixels = new Color[16 * 8];
                tTarget.GetData(tPixels);
                for (int i = 0; i < tPixels.Length; i++)
                    Assert.Equal(i % 16 == 10 && i / 16 >= 2 && i / 16 < 6 ? Color.White : Color.Transparent, tPixels[i]);
                tBatch.Dispose();
                tTarget.Dispose();
            });
        }
    }
}
