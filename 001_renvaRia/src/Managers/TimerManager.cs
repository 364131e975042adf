using System;
using Microsoft.Xna.Framework;

namespace renvaRia.Managers
{
    /// <summary>
    /// Maintains a timer for the display framerate and total frame count.
    /// </summary>
    public class TimerManager
    {
        private TimeSpan mCycleTime = TimeSpan.Zero;
        private ulong mTotalFrames = 0;
        private float mFrameRate = 60;
        private int mCycleFrames = 0;

        /// <summary>
        /// Fetches whether the frame timer has just reset to 0.
        /// </summary>
        public bool HasReset { get { return mCycleFrames == 0; } }
        /// <summary>
        /// Fetches the total number of frames since the Timer was started.
        /// </summary>
        public ulong TotalFrames { get { return mTotalFrames; } }

        /// <summary>
        /// Once at least one second has built up, FPS is set to frames drawn divided by seconds
        /// elapsed. For example, 59 frames over 1.0167 s gives about 58.0.
        /// </summary>
        public void Update(TimeSpan pPassedTime)
        {
            mCycleTime += pPassedTime;
            if (mCycleTime >= TimeSpan.FromSeconds(1))
            {
                mFrameRate = (float)(mCycleFrames / mCycleTime.TotalSeconds);
                // Time past one second is dropped, not carried into the next cycle.
                mCycleTime = TimeSpan.Zero;
                mCycleFrames = 0;
                Debugger.AddDebugHidden(new DebugMessage(this, String.Format("Current Framerate: {0} FPS", mFrameRate), Color.White), DebugTarget.Performance);
            }
        }
        /// <summary>
        /// Call this once per drawn frame; FPS counts Draw calls, not Update calls.
        /// </summary>
        public void Draw()
        {
            mCycleFrames++;
            mTotalFrames++;
        }
        /// <summary>
        /// Fetches the framerate as calculated once per second.
        /// </summary>
        public float FPS { get { return mFrameRate; } }
    }
}
