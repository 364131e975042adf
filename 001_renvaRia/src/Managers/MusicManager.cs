using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace renvaRia.Managers
{
    /// <summary>
    /// Loops a playlist of sound indices, fading songs in and out. A track is loaded while it is on
    /// the playlist, current or paused, and is disposed once it is none of these.
    /// </summary>
    public class MusicManager
    {
        /// <summary>
        /// Keys may map to null once an instance is disposed, so lookups go through fSoundInstance,
        /// which treats a missing key and a null value alike.
        /// </summary>
        protected Dictionary<int, SoundEffectInstance> mLoadedMusic = new Dictionary<int, SoundEffectInstance>();
        protected List<int> mPlaylist = new List<int>();
        /// <summary>
        /// -1 means no song is current or paused.
        /// </summary>
        protected int mSongCurrent = -1, mSongPaused = -1;
        protected bool mRemoveFirstTrack;
        protected bool mFadeInFlag;
        protected SoundEffectInstance mSongPausedInstance;
        /// <summary>
        /// This list only grows, so fUnloadMusic can find instances for tracks that have since left
        /// the playlist.
        /// </summary>
        private List<int> mDefinedIndicies = new List<int>(); //Contains all music tracks defined via the SetPlaylist method, regardless of access.
        public bool Enabled = true;
        public float Volume = 1.0f;
        public MusicFadeMode FadeInMode;
        public MusicFadeMode FadeOutMode = MusicFadeMode.Normal;

        protected SoundEffectInstance fSoundInstance(int pIndex)
        {
            if (mLoadedMusic.ContainsKey(pIndex))
                return mLoadedMusic[pIndex];
            return null;
        }

        /// <summary>
        /// Fetches the index of the currently-playing song.
        /// </summary>
        public int CurrentSong
        {
            get { return mSongCurrent; } //This variable can safely be accessed directly, as there is no way for it to become invalid once it has a playlist.
        }

        /// <summary>
        /// A playing or paused track stays loaded, because fUnloadMusic skips the current and
        /// paused indices.
        /// </summary>
        public void ClearPlaylist()
        {
            mPlaylist.Clear();
            fUnloadMusic();
        }

        /// <summary>
        /// Changes the music playlist to match the provided data.
        /// </summary>
        /// <param name="pSounds">The index of each track to play, in playing order.</param>
        public void SetPlaylist(params int[] pSounds)
        {
            // Unloading runs after the new playlist is stored, so tracks that were on both the old
            // and new playlist keep their instances.
            mPlaylist = pSounds.ToList();
            for (int iPlaylistIter = 0; iPlaylistIter < mPlaylist.Count; iPlaylistIter++) //Add new songs to the defined list.
                if (mDefinedIndicies.IndexOf(mPlaylist[iPlaylistIter]) < 0)
                    mDefinedIndicies.Add(mPlaylist[iPlaylistIter]);
            fUnloadMusic();
            fLoadMusic();
        }

        /// <summary>
        /// Pauses the currently-playing music, storing it for use later.
        /// </summary>
        public void Pause()
        {
            int vSong = mSongCurrent;
            SoundEffectInstance vInstance = fSoundInstance(vSong);
            if (vInstance == null)
                return;
            if (vInstance.State != SoundState.Playing)
                return;

            // Only one paused track is kept; a second pause disposes the first.
            if (mSongPaused >= 0) //an existing track is already being paused, stop it
            {
                mSongPausedInstance.Stop();
                mSongPausedInstance.Dispose();
                mSongPausedInstance = null;
            }
            mSongPaused = vSong;
            mSongPausedInstance = fSoundInstance(vSong);
            // The instance now belongs to the paused slot. Clearing the map entry lets fLoadMusic
            // create a fresh instance for the same track, so the playlist can keep going while
            // this one waits.
            mLoadedMusic[vSong] = null;

            // With -1 here, the next fQueueMusic restarts from the first playlist entry.
            mSongCurrent = -1;
            vInstance.Volume = 0.0f;
            vInstance.Pause();
            fLoadMusic(); //Restore the song since we just removed it.
        }

        /// <summary>
        /// Unpauses the song previously-paused with the Pause method.
        /// </summary>
        public void Resume()
        {
            int vSong = mSongCurrent;
            SoundEffectInstance vInstance = fSoundInstance(vSong);

            // The paused-song check comes after the instance lookup but before any use of either
            // value.
            if (mSongPaused < 0) //There is no paused song.
                return;

            if (mPlaylist.IndexOf(mSongPaused) < 0) //The paused song is no longer on the playlist, dispose the instance and end. Not sure why you'd even call this
            {
                mSongPausedInstance.Stop();
                mSongPausedInstance.Dispose();
                mSongPausedInstance = null;
                mSongPaused = -1;
                return;
            }

            // The song that has been playing since the pause is stopped, not disposed.
            if (vInstance != null && vInstance.State == SoundState.Playing)
                vInstance.Stop();

            mSongCurrent = mSongPaused;
            vSong = mSongCurrent;
            vInstance = mSongPausedInstance;

            if (Enabled)
                vInstance.Resume();
            vInstance.Volume = Volume;
            // The fresh instance made at pause time is disposed and replaced in the map by the
            // paused one.
            if (fSoundInstance(vSong) != null)
                fSoundInstance(vSong).Dispose();

            mLoadedMusic[vSong] = mSongPausedInstance;
            mSongPausedInstance = null;
            mSongPaused = -1;
        }

        /// <summary>
        /// Returns the number of Update calls a fade lasts. For example, Normal gives 180, so each
        /// call moves the volume by Volume/180, which is 3 seconds at 60 updates per second. An
        /// unlisted mode gives 1, a jump in a single call.
        /// </summary>
        private float fFadeTime(MusicFadeMode pMode)
        {
            switch(pMode)
            {
                default:
                    return 1.0f;
                case MusicFadeMode.Slow:
                    return 255.0f;
                case MusicFadeMode.Normal:
                    return 180.0f;
                case MusicFadeMode.Fast:
                    return 80.0f;
                case MusicFadeMode.Superfast:
                    return 25.0f;
            }
        }

        /// <summary>
        /// Fades the current song and starts the next one when needed.
        /// </summary>
        public void Update()
        {
            // Fading runs before queueing, so a song stopped by fading or muting is replaced
            // within the same call.
            fFadeMusic();
            fQueueMusic();
        }

        /// <summary>
        /// Checks if the music needs a starting song or is ready to switch to a new song.
        /// </summary>
        private void fQueueMusic()
        {
            int vSong = mSongCurrent;
            SoundEffectInstance vInstance = fSoundInstance(vSong);

            if (Enabled && mPlaylist.Count > 0) //If the music is not muted and a playlist exists...
            {
                if (vSong == -1) //If we don't have a song currently playing (start of playlist)...
                {
                    mSongCurrent = mPlaylist[0]; //set the song to the start of the playlist...
                    vSong = mSongCurrent;
                    vInstance = fSoundInstance(vSong);
                    // This assumes the first playlist track has an instance; SetPlaylist and Pause
                    // call fLoadMusic to make sure it does.
                    vInstance.Play(); //and play it
                    if(mFadeInFlag)
                        vInstance.Volume = 0.0f;
                    else
                    vInstance.Volume = Volume;
                }
                else if((vInstance.State != SoundState.Playing && vInstance.State != SoundState.Paused)) //If our current song has ended...
                {
                    // IndexOf finds the first copy of the index, so a track listed twice always
                    // goes on to the entry after its first copy.
                    int vNextSong = mPlaylist.IndexOf(vSong) + 1; //prepare the next index...
                    // A value of 1 means the song that just ended is at position 0.
                    if (vNextSong == 1 && mRemoveFirstTrack) //If the first track was only meant to play once, drop it from the playlist and unload it.
                    {
                        mPlaylist.RemoveAt(0);
                        vNextSong = 0;
                        mRemoveFirstTrack = false;
                        // The dropped first track is still mSongCurrent here, so unloading leaves
                        // its instance alive.
                        fUnloadMusic();
                    }
                    if (vNextSong >= mPlaylist.Count) //If we're at the end of the playlist...
                        vNextSong = 0; //go to the start
                    // The playlist may be empty after the first track was removed.
                    if (mPlaylist.Count > 0)
                    {
                        mSongCurrent = mPlaylist[vNextSong];
                        vSong = mSongCurrent;
                        vInstance = fSoundInstance(vSong);
                        vInstance.Play();
                        if(mFadeInFlag)
                            vInstance.Volume = 0.0f;
                        else
                        vInstance.Volume = Volume;
                    }
                }
            }
        }

        /// <summary>
        /// Fades the music.
        /// </summary>
        private void fFadeMusic()
        {
            int vSong = mSongCurrent;
            SoundEffectInstance vInstance = fSoundInstance(vSong);

            if (vSong != -1)
            {
                // The song is fading out because it left the playlist. When it reaches silence it
                // is unloaded and mFadeInFlag is set, so the next track fades in.
                if (mPlaylist.IndexOf(vSong) < 0) //If the song is not even on the current playlist, fade it out and stop it.
                {
                    mFadeInFlag = false;
                    vInstance.Volume = MathHelper.Clamp(vInstance.Volume - Volume / fFadeTime(FadeOutMode), 0.0f, Volume);
                    if(vInstance.State == SoundState.Stopped || vInstance.Volume <= 0.0f)
                    {
                        vInstance.Stop(true);
                        mSongCurrent = -1;
                        vInstance = null;
                        mFadeInFlag = true;
                        fUnloadMusic(); //Premptively dump this song since we're not using it anymore.
                    }
                }
                else if (mFadeInFlag) //If we're still fading in...
                {
                    vInstance.Volume = MathHelper.Clamp(vInstance.Volume + (Volume) / fFadeTime(FadeInMode), 0.0f, Volume);
                    if (vInstance.Volume >= Volume)
                    {
                        mFadeInFlag = false;
                        vInstance.Volume = Volume;
                    }
                }
                else
                {
                    // This branch brings the song back up to full volume 1.5 times faster than the
                    // fade-out rate, for example after Volume is raised.
                    vInstance.Volume = MathHelper.Clamp(vInstance.Volume + (Volume * 1.5f) / fFadeTime(FadeOutMode), 0.0f, Volume);
                    if (vInstance.Volume >= Volume)
                    {
                        mFadeInFlag = false;
                        vInstance.Volume = Volume;
                    }
                }
                // Muting stops the song and clears mSongCurrent, and fQueueMusic will not start a
                // new one while Enabled is false.
                if (vInstance != null && Enabled == false && vInstance.State == SoundState.Playing) //Stop songs if the music is muted.
                {
                    vInstance.Stop(true);
                    mSongCurrent = -1;
                }
            }
        }

        /// <summary>
        /// Ensures that the songs in the playlist are all loaded and ready to use.
        /// </summary>
        private void fLoadMusic()
        {
            for(int iPlaylistIter = 0; iPlaylistIter < mPlaylist.Count; iPlaylistIter++)
            {
                int vKey = mPlaylist[iPlaylistIter];
                if (fSoundInstance(vKey) == null)
                    mLoadedMusic[vKey] = GameBase.Resources.GetSoundEffect(vKey).CreateInstance();
            }
        }

        /// <summary>
        /// Removes any loaded instances from memory which have a key no longer used by the current playlist.
        /// </summary>
        private void fUnloadMusic()
        {
            for (int iPlaylistIter = 0; iPlaylistIter < mDefinedIndicies.Count; iPlaylistIter++)
            {
                int vKey = mDefinedIndicies[iPlaylistIter];
                // The current and paused songs are never disposed here, even when they are off the
                // playlist.
                if (fSoundInstance(vKey) != null && mPlaylist.IndexOf(vKey) < 0 && mSongCurrent != vKey && mSongPaused != vKey)
                {
                    mLoadedMusic[vKey].Dispose();
                    mLoadedMusic[vKey] = null;
                }
            }
        }
    }
}
