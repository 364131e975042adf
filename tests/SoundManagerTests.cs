/*
 * Tests SoundManager and MusicManager on the game's loaded audio, each test with a manager of its
 * own updated by hand. Positional sounds lose volume and pan with their offset from the listener,
 * while non-positional sounds keep full volume. Disabling the manager mutes both new and playing
 * sounds, and Update disposes orphaned sounds only once they stop. A music test checks pause and
 * resume after the playlist changes.
 */
using Microsoft.Xna.Framework;
using renvaRia.Audio;
using renvaRia.Managers;
using Xunit;

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// A manager of its own over the game's loaded sounds (100 explosion, 101 click, 103 bounce,
    /// 104 gravity loop), updated by hand.
    /// </summary>
    [Collection("Game")]
    public class SoundManagerTests
    {
        private readonly GameFixture mFixture;

        public SoundManagerTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        [Theory]
        [InlineData(0f, 0f, true, 1f, 0f)]
        [InlineData(120f, 0f, true, 0.5f, 0.5f)]
        [InlineData(-60f, 0f, true, 0.75f, -0.25f)]
        [InlineData(0f, -120f, true, 0.5f, 0f)]
        [InlineData(-240f, 0f, true, 0f, 0f)]
        [InlineData(300f, 0f, true, 0f, 0f)]
        [InlineData(300f, 0f, false, 1f, 0f)]
        public void Update_AttenuatesAndPansByListenerOffset(float pX, float pY, bool pPositional, float pVolume, float pPan)
        {
            mFixture.Run(() =>
            {
                SoundManager tSound = new SoundManager();
                tSound.EnabledPositional = pPositional;
                // Volume falls off linearly over 240 units: an offset of 120 halves it, and 240 or
                // more silences it.
                tSound.ListenerDistance = 240;
                tSound.ListenerPosition = new Vector2(100, 50);

                // Sound 104 is started as a loop, so it keeps playing through the update.
                SoundPositional tLoop = tSound.LoopSoundPositional(104, Vector2.Zero);
                tLoop.Position = new Vector2(100 + pX, 50 + pY);
                // The ship's engine loop runs up to volume 1.6 and pitch 1.1.
                tLoop.Volume = 1.6f;
                // The instance reports volume 1 and pitch 1, so values above 1 are held to 1. The
                // cap is applied before distance: 1 x 0.5 gives 0.5, where 1.6 x 0.5 would give
                // 0.8.
                tLoop.Pitch = 1.1f;
                tSound.Update();

                Assert.Equal(pVolume, tLoop.Instance.Volume, 4);
                // Pan is the x offset over the distance: 120 gives 0.5 and -60 gives -0.25. It
                // falls back to 0 once the sound is at or beyond the range, and for pure vertical
                // offsets.
                Assert.Equal(pPan, tLoop.Instance.Pan, 4);
                Assert.Equal(1f, tLoop.Instance.Pitch, 4);
                tLoop.Destroy();
            });
        }

        [Fact]
        public void Enabled_SilencesPlayingAndNewSounds()
        {
            mFixture.Run(() =>
            {
                SoundManager tSound = new SoundManager();
                SoundPositional tLoop = tSound.LoopSoundPositional(104, Vector2.Zero);
                tLoop.Volume = 0.8f;

                tSound.Enabled = false;
                Sound tClick = tSound.PlaySoundOrphaned(101, 1f, 0f, 0f);
                // A sound started while disabled starts at volume 0 straight away.
                Assert.Equal(0f, tClick.Instance.Volume);
                tSound.Update();
                Assert.Equal(0f, tLoop.Instance.Volume);
                // Disabling only mutes the loop: it keeps playing, and the next enabled Update
                // restores its set volume of 0.8.
                Assert.True(tLoop.IsPlaying);

                tSound.Enabled = true;
                tSound.Update();
                Assert.Equal(0.8f, tLoop.Instance.Volume, 4);
                tLoop.Destroy();
            });
        }

        [Fact]
        public void Update_DisposesOnlyStoppedOrphans()
        {
            mFixture.Run(() =>
            {
                SoundManager tSound = new SoundManager();
                Sound tClick = tSound.PlaySoundOrphaned(101, 1f, 0f, 0f);
                SoundPositional tBounce = tSound.PlaySoundPositionalOrphaned(103, Vector2.Zero, 1f, 0f, 0f);
                SoundPositional tExplosion = tSound.PlaySoundPositional(100, Vector2.Zero, 1f, 0f, 0f);
                tClick.Stop();
                // The click and bounce are orphaned and the explosion is kept, so after stopping,
                // only the orphaned click is disposed.
                tExplosion.Stop();

                tSound.Update();

                Assert.True(tClick.Instance.IsDisposed);
                Assert.False(tBounce.Instance.IsDisposed);
                Assert.False(tExplosion.Instance.IsDisposed);

                // Destroy hands the kept sound back; once the bounce ends it goes too.
                tExplosion.Destroy();
                tBounce.Stop();
                tSound.Update();
                // Once the bounce stops, the next Update disposes it.
                Assert.True(tBounce.Instance.IsDisposed);
            });
        }

        [Fact]
        public void Music_ResumingATrackTakenOffThePlaylistLeavesNothingPaused()
        {
            mFixture.Run(() =>
            {
                MusicManager tMusic = new MusicManager();
                tMusic.SetPlaylist(0);
                tMusic.Update();
                tMusic.Pause();
                tMusic.SetPlaylist(1);
                tMusic.Resume();
                tMusic.Update();
                // After the switch to playlist 1, Resume and Update end up on track 1 and not on
                // the paused track 0.
                Assert.Equal(1, tMusic.CurrentSong);

                // The dropped track is gone, so the next pause and resume work on track 1 alone.
                tMusic.Pause();
                tMusic.Resume();
                Assert.Equal(1, tMusic.CurrentSong);
                // Disabling music and running one more Update applies the off state before the
                // test ends.
                tMusic.Enabled = false;
                tMusic.Update();
            });
        }
    }
}
