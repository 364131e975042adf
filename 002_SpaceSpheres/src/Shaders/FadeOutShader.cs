/*
 * Post-processing effect that blends the screen toward a chosen colour and back. The shader's
 * amount rises from 0 to 1 over the first half of timeMax, falls back to 0 over the second half,
 * and the effect then removes itself. The fade colour is set when the effect is built and set
 * again on every SetInput, together with the current amount.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using SpaceSpheres.Content;

namespace SpaceSpheres.Shaders
{
    public class FadeOutShader : EffectHandler
    {
        private Color mFadeColor;
        private float mAmount;
        private int mTime;
        private int mTimeMax = 60;

        private EffectParameter mAmountParam;

        public FadeOutShader(int timeMax, Color color)
            : base()
        {
            //create fade effect
            mEffect = renvaRia.GameBase.Resources.GetEffect((int)ContentEffects.fxFadeOut);
            fInit();

            // Parameter names are looked up by exact spelling in the fadeOut shader, which uses
            // lowercase amount and fadeColor.
            mAmountParam = mEffect.Parameters["amount"];

            mTimeMax = timeMax;
            mFadeColor = color;
            mEffect.Parameters["fadeColor"].SetValue(mFadeColor.ToVector4());
        }

        public override void Update()
        {
            base.Update();
            ++mTime;

            // With timeMax 40, half is 20: at mTime 10 the amount is 0.5, at 20 it is 1, and at 30
            // it is back to 0.5.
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
                GameBase.Instance.EffectManager.RemoveEffect(this);
            }
        }

        public override void SetInput(Texture2D texture)
        {
            base.SetInput(texture);
            mAmountParam.SetValue(mAmount);
            mEffect.Parameters["fadeColor"].SetValue(mFadeColor.ToVector4());
        }
    }
}
