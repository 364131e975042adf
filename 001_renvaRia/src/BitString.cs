/*
 * Stores a fixed number of flags packed into 32-bit words and keeps a running count of how many
 * are set.
 */
using System;

namespace renvaRia
{
	public class BitString
	{
		private UInt32[] mValues = null;
		private UInt32 mCount = 0;
		private UInt32 mMaxBits = 32;

		public BitString(int pLength)
		{
			this.mMaxBits = (UInt32)(pLength);
			// One word per 32 bits, rounded up: a length of 40 gives two words.
			this.mValues = new UInt32[(int)Math.Ceiling(mMaxBits / 32.0f)];
		}

		public static UInt32 Bit(UInt32 pPosition)
		{
			return (UInt32)1 << (int)pPosition;
		}

		public bool this[UInt32 pPosition]
		{
			get { return this.Get(pPosition); }
			set
			{
				if (value) { this.Set(pPosition); }
				else { this.Zero(pPosition); }
			}
		}

		public bool Get(UInt32 pPosition)
		{
			if (pPosition >= this.mMaxBits) { return false; }
			// Position 35 reads word 35 / 32 = 1 with mask Bit(3) = 8.
			return ((this.mValues[pPosition / 32] & Bit(pPosition % 32)) != 0);
		}

		public void Set(UInt32 pPosition)
		{
			if (pPosition >= this.mMaxBits) { return; }
			// Counting only a bit that was clear keeps Total right when the same bit is set twice.
			if (!this.Get(pPosition)) { ++this.mCount; }
			this.mValues[pPosition / 32] |= Bit(pPosition % 32);
		}

		public void Zero(UInt32 pPosition)
		{
			if (pPosition >= this.mMaxBits) { return; }
			if (this.Get(pPosition))
			{
				this.mValues[pPosition / 32] -= Bit(pPosition % 32);
				--this.mCount;
			}
		}

		public UInt32 Total { get { return mCount; } }
	}
}
