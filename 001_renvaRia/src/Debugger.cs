/*
 * Collects debug messages into a short on-screen history and draws them as a developer overlay
 * with frame rate and memory figures. The constructor registers itself as the static Instance,
 * which the static AddDebug methods use, so a Debugger must be constructed before any message is
 * added. Update toggles the stage's pause with P while the overlay is visible.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using renvaRia.Graphics;
using renvaRia.Input;

namespace renvaRia
{
	public class Debugger
	{
		public static Debugger Instance;

		public bool Visible;

		#region Variables

		FileContainer[] mDebugContainers = null;

		List<DebugMessage> mDebugMessages = new List<DebugMessage>();
		int mDebugMessagesMax = 10;

		#endregion

		#region Initialization/Closing Methods

		public Debugger()
		{
			Debugger.Instance = this;

			// Nine containers are created with no directory or file name, so none can be opened
			// until both are set.
			this.mDebugContainers = FileContainer.CreateArray(9);
		}

		public void Close()
		{
		}

		#endregion

		#region Update Methods

		public void Update()
		{
			if ((Visible) && (GameBase.Instance.DevInput.GetState(Keys.P, InputType.Pressed)))
			{
				GameBase.Stage.Paused = !GameBase.Stage.Paused;
			}
		}
		#endregion

		#region Miscellaneous Methods

		public static void AddDebug(DebugMessage pMessage, DebugTarget pTarget = DebugTarget.Normal)
		{
			Instance.mDebugMessages.Add(pMessage);

			Instance.fWriteToFile(pMessage, pTarget);

			// Drops the oldest entries so at most mDebugMessagesMax, ten by default, stay on
			// screen; the eleventh message removes the first.
			while (Instance.mDebugMessages.Count > Instance.mDebugMessagesMax)
			{
				Instance.mDebugMessages.RemoveAt(0);
			}
		}

		/// <summary>
		/// Skips the on-screen list and only passes the message to fWriteToFile.
		/// </summary>
		public static void AddDebugHidden(DebugMessage pMessage, DebugTarget pTarget = DebugTarget.Normal)
		{
			Instance.fWriteToFile(pMessage, pTarget);
		}

		private void fWriteToFile(DebugMessage pMessage, DebugTarget pFile)
		{
		}
		#endregion

		#region Drawing Methods

		public virtual void Draw(SpriteBatch pSpriteBatch)
		{
			int fps = (int)GameBase.Instance.TimerManager.FPS;

			if ((!Global.DeveloperMode) || (!Visible)) { return; }

			// DrawManager holds shared drawing state, so each value used here is set explicitly
			// before drawing.
			DrawManager.Depth = 0.5f;
			DrawManager.DepthDivisor = 2000;

			DrawManager.AlignX = TextAlign.Left;
			DrawManager.AlignY = TextAlign.Top;

			DrawManager.X = 0;
			DrawManager.Y = 0;

			DrawManager.Blend = Color.Black;
			DrawManager.Alpha = 0.5f;
			DrawManager.DrawRectangle(
				new Rectangle(0, 0, 500, 480),
				Vector2.Zero,
				1.0f,
				1.0f,
				0.0f
			);

			DrawManager.X = 10;
			DrawManager.Y = 10;

			DrawManager.Blend = Color.White;
			DrawManager.Font = GameBase.Instance.ResourceManager.GetSpriteFont(SpriteFonts.Small);
			DrawManager.Alpha = 1.0f;
			DrawManager.DrawText(
				String.Format("FPS: {0}", fps),
				1.0f,
				1.0f,
				0.0f
			);

			DrawManager.X += 120;
			DrawManager.DrawText(
				String.Format(
					"Memory Usage: {0}kB, {1}mB",
					GameBase.Instance.ResourceManager.MemoryUsageKB,
					GameBase.Instance.ResourceManager.MemoryUsageMB
				),
				1.0f,
				1.0f,
				0.0f
			);

			DrawManager.X = 10;
			DrawManager.Y += 24;

			for (int i = 0; i < mDebugMessages.Count; ++i)
			{
				DrawManager.Blend = this.mDebugMessages[i].blend;

				DrawManager.DrawText(
					String.Format(
						"#{0}: {1} {2}",
						this.mDebugMessages[i].id,
						this.mDebugMessages[i].caller,
						this.mDebugMessages[i].caller.GetHashCode()
					),
					1.0f,
					1.0f,
					0.0f
				);

				DrawManager.Y += 12;

				// The message is indented by five spaces and wrapped to 450 pixels; Y then moves
				// 12 per resulting line, so a three-line message advances 36.
				String s = StringHelper.Wrap(String.Format("     {0}", this.mDebugMessages[i].message), DrawManager.Font, 450.0f);
				DrawManager.DrawText(s, 1.0f, 1.0f, 0.0f);
				DrawManager.Y += (StringHelper.SplitLines(s)).Length * 12;
				
			}

			DrawManager.Blend = Color.White;
			DrawManager.Alpha = 1.0f;

			// Leaves DrawManager positioned at the mouse, with white blend and full alpha, for
			// whatever draws next.
			DrawManager.X = (int)GameBase.Stage.MousePosition.X;
			DrawManager.Y = (int)GameBase.Stage.MousePosition.Y;
		}
		#endregion
	}
}
