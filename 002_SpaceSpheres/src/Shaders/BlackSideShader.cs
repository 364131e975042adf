/*
 * Post-processing effect that drives the black-sides shader's Amount parameter from 0 up to 1 over
 * the first half of its lifetime and back to 0 over the second half. It then removes itself from
 * the effect manager. Update advances the frame counter and computes the amount, and SetInput
 * passes that value to the shader each time it runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using SpaceSpheres.Content;

namespace SpaceSpheres.Shaders
{
    public class BlackSideShader : EffectHandler
    {
        private float mAmount;
        private int mTime;
        private int mTimeMax = 60;

        private EffectParameter mAmountParam;

        public BlackSideShader(int pTimeMax)
            : base()
        {
            //create black sides effect
            mEffect = renvaRia.GameBase.Resources.GetEffect((int)ContentEffects.fxBlackSides);
            fInit();

            mTimeMax = pTimeMax;

            mAmountParam = mEffect.Parameters["Amount"];
        }

        public override void Update()
        {
            base.Update();
            ++mTime;

            // Worked example with mTimeMax 60, so half is 30: at mTime 15 the amount is 0.5; at 30
            // it is 1; at 45 it is 0.5; at 60 it is 0 and the effect is removed.
            if (mTime < mTimeMax / 2)
            {
                mAmount = MathHelper.Lerp(0, 1, (float)mTime / (mTimeMax / 2));
            }
            else
            {
                mAmount = MathHelper.Lerp(1, 0, (float)(mTime - mTimeMax / 2) / (mTimeMax / 2));
            }

            if (mTime >= mTimeMax)
            {
                // The final amount is computed before removal in the same update.
                GameBase.Instance.EffectManager.RemoveEffect(this);
            }
        }

        public override void SetInput(Texture2D texture)
        {
            base.SetInput(texture);
            mAmountParam.SetValue(mAmount);
        }
    }
}
