/*
 * Wraps one XNA sound effect instance so game code can play, loop, pause, resume and stop it and
 * read its state, and keeps the owning SoundManager so Destroy can unregister the sound. Every
 * control call and state property goes straight to the stored instance; the Orphaned flag is only
 * stored and exposed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using renvaRia.Managers;

namespace renvaRia.Audio
{
	public class Sound
	{
		protected SoundManager mManager = null;
		protected SoundEffectInstance mSoundInstance = null;
		
		protected bool mOrphaned = false;

		public float Volume = 1.0f;
		public float Pitch = 0.0f;
		public float Pan = 0.0f;

		#region Constructors

		/// <summary>
		/// Lets a subclass such as SoundPositional fill the protected fields itself.
		/// </summary>
		protected Sound()
		{

		}

		public Sound(SoundManager pManager, SoundEffectInstance pInstance, bool pOrphaned = false)
		{
			this.mManager = pManager;
			this.mSoundInstance = pInstance;

			this.mOrphaned = pOrphaned;
		}

		#endregion

		#region Properties

		public SoundEffectInstance Instance
		{
			get { return this.mSoundInstance; }
		}

		public bool Orphaned
		{
			get { return this.mOrphaned; }
		}

		public bool IsPaused
		{
			get { return this.mSoundInstance.State == SoundState.Paused; }
		}

		public bool IsPlaying
		{
			get { return this.mSoundInstance.State == SoundState.Playing; }
		}

		public bool IsLooping
		{
			get { return this.mSoundInstance.IsLooped; }
		}
		#endregion

		#region Control Methods

		/// <summary>
		/// Stops and disposes the instance before unregistering, so the sound must not be played
		/// again after this call.
		/// </summary>
		public void Destroy()
		{
			this.mSoundInstance.Stop();
			this.mSoundInstance.Dispose();
			this.mManager.RemoveSound(this);
		}

		public void Play()
		{
			this.mSoundInstance.IsLooped = false;
			this.mSoundInstance.Play();
		}

		public void Loop()
		{
			this.mSoundInstance.IsLooped = true;
			this.mSoundInstance.Play();
		}

		public void Pause()
		{
			this.mSoundInstance.Pause();
		}

		public void Resume()
		{
			this.mSoundInstance.Resume();
		}

		public void Stop()
		{
			this.mSoundInstance.Stop();
		}

		#endregion
	}
}
