/*
 * Adds a world position to a sound; its constructor fills the inherited protected fields itself,
 * through the base class's parameterless constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using renvaRia.Managers;

namespace renvaRia.Audio
{
	public class SoundPositional : Sound
	{
		#region Positional Variables

		public Vector2 Position = Vector2.Zero;

		#endregion

		#region Constructors

		public SoundPositional(SoundManager pManager, SoundEffectInstance pInstance, Vector2 pPosition, bool pOrphaned = false)
		{
			this.mManager = pManager;
			this.mSoundInstance = pInstance;

			this.Position = pPosition;
			this.mOrphaned = pOrphaned;
		}

		#endregion
	}
}
