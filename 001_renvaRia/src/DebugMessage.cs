/*
 * Holds one debug line with its source object and color; each constructor call takes the next
 * number from a shared static counter, so the first message gets id 1, while a default-constructed
 * value keeps id 0.
 */
using System;

using Microsoft.Xna.Framework;

namespace renvaRia
{
	public struct DebugMessage
	{
		#region Constructors

		public DebugMessage(object pCaller, String pMessage, Color pBlend)
		{
			mIds++;
			this.id = mIds;
			this.caller = pCaller;
			this.message = pMessage;
			this.blend = pBlend;
		}
		#endregion

		#region Variables

		public uint id;
		public object caller;
		public String message;
		public Color blend;

		#endregion

		private static UInt32 mIds = 0;
	}
}
