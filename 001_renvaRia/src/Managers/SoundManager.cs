using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using renvaRia.Audio;

namespace renvaRia.Managers
{
    /// <summary>
    /// Plays sound effects from the resource manager and applies each live sound's Volume, Pitch
    /// and Pan to its instance every Update. Orphaned sounds are disposed once they have stopped;
    /// the others stay until their Destroy.
    /// </summary>
    public class SoundManager
    {
        protected List<Sound> mSounds = new List<Sound>();

        /// <summary>
        /// While false every sound keeps playing at volume 0, so loops are heard again when it is
        /// switched back on.
        /// </summary>
        public bool Enabled = true;
        /// <summary>
        /// While true, positional sounds fade out linearly with their distance from
        /// ListenerPosition, silent at ListenerDistance and beyond, and are panned by their
        /// sideways offset over ListenerDistance.
        /// </summary>
        public bool EnabledPositional = false;
        public float ListenerDistance = 0f;
        public Vector2 ListenerPosition = Vector2.Zero;

        public Sound PlaySoundOrphaned(int pIndex, float pVolume, float pPan, float pPitch)
        {
            return fStart(new Sound(this, fCreateInstance(pIndex), true), pVolume, pPan, pPitch, false);
        }

        public SoundPositional PlaySoundPositionalOrphaned(int pIndex, Vector2 pPosition, float pVolume, float pPan, float pPitch)
        {
            return fStart(new SoundPositional(this, fCreateInstance(pIndex), pPosition, true), pVolume, pPan, pPitch, false);
        }

        public SoundPositional PlaySoundPositional(int pIndex, Vector2 pPosition, float pVolume, float pPan, float pPitch)
        {
            return fStart(new SoundPositional(this, fCreateInstance(pIndex), pPosition), pVolume, pPan, pPitch, false);
        }

        public SoundPositional LoopSoundPositional(int pIndex, Vector2 pPosition)
        {
            return fStart(new SoundPositional(this, fCreateInstance(pIndex), pPosition), 1.0f, 0.0f, 0.0f, true);
        }

        /// <summary>
        /// Called by Sound.Destroy, which has already stopped and disposed the instance.
        /// </summary>
        public void RemoveSound(Sound pSound)
        {
            mSounds.Remove(pSound);
        }

        public void Update()
        {
            for (int i = mSounds.Count - 1; i >= 0; i--)
            {
                Sound vSound = mSounds[i];
                if (vSound.Orphaned && vSound.Instance.State == SoundState.Stopped)
                {
                    vSound.Instance.Dispose();
                    mSounds.RemoveAt(i);
                }
                else
                    fApply(vSound);
            }
        }

        private SoundEffectInstance fCreateInstance(int pIndex)
        {
            return GameBase.Resources.GetSoundEffect(pIndex).CreateInstance();
        }

        /// <summary>
        /// Applies the settings before the first Play, so the sound never starts unattenuated.
        /// </summary>
        private T fStart<T>(T pSound, float pVolume, float pPan, float pPitch, bool pLoop) where T : Sound
        {
            pSound.Volume = pVolume;
            pSound.Pan = pPan;
            pSound.Pitch = pPitch;
            mSounds.Add(pSound);
            fApply(pSound);

            if (pLoop)
                pSound.Loop();
            else
                pSound.Play();
            return pSound;
        }

        private void fApply(Sound pSound)
        {
            float vVolume = MathHelper.Clamp(pSound.Volume, 0.0f, 1.0f);
            float vPan = pSound.Pan;

            SoundPositional vPositional = pSound as SoundPositional;
            if (EnabledPositional && vPositional != null)
            {
                Vector2 vOffset = vPositional.Position - ListenerPosition;
                float vDistance = vOffset.Length();
                if (vDistance >= ListenerDistance)
                    vVolume = 0.0f;
                else
                {
                    vVolume *= 1.0f - vDistance / ListenerDistance;
                    vPan += vOffset.X / ListenerDistance;
                }
            }

            if (!Enabled)
                vVolume = 0.0f;

            pSound.Instance.Volume = vVolume;
            pSound.Instance.Pan = MathHelper.Clamp(vPan, -1.0f, 1.0f);
            pSound.Instance.Pitch = MathHelper.Clamp(pSound.Pitch, -1.0f, 1.0f);
        }
    }
}
