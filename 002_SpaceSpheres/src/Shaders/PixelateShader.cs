/*
 * Post-processing effect that grows the pixelate shader's Size from 0 to sizeMax over the first
 * half of timeMax and back to 0 over the second half. It then removes itself from the effect
 * manager. Update computes the size from a frame counter, and SetInput passes it to the shader.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using SpaceSpheres.Content;

namespace SpaceSpheres.Shaders
{
    public class PixelateShader : EffectHandler
    {
        /// <summary>
        /// Starts at 1, and every Update overwrites it from the timer.
        /// </summary>
        private float mSize = 1;
        private int mTime;
        private int mSizeMax = 64;
        private int mTimeMax = 60;

        private EffectParameter mSizeParam;

        public PixelateShader(int timeMax, int sizeMax)
            : base()
        {
            //create pixelate effect
            mEffect = renvaRia.GameBase.Resources.GetEffect((int)ContentEffects.fxPixelate);
            fInit();

            mTimeMax = timeMax;
            mSizeMax = sizeMax;

            mSizeParam = mEffect.Parameters["Size"];
        }

        public override void Update()
        {
            base.Update();
            ++mTime;

            if (mTime < mTimeMax / 2)
            {
                // With sizeMax 64 and timeMax 60: at mTime 15 the size is 32, at 30 it is 64, and
                // at 45 it is 32 again.
                mSize = MathHelper.Lerp(0, mSizeMax, (float)mTime / (mTimeMax / 2));
            }
            else
            {
                mSize = MathHelper.Lerp(mSizeMax, 0, (float)(mTime - mTimeMax / 2) / (mTimeMax / 2));
            }

            if (mTime >= mTimeMax)
            {
                GameBase.Instance.EffectManager.RemoveEffect(this);
            }
        }

        public override void SetInput(Texture2D texture)
        {
            base.SetInput(texture);
            mSizeParam.SetValue(mSize);
        }
    }
}
