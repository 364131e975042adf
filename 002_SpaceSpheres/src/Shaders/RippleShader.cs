/*
 * Two handlers drive the same ripple shader with centre, wavelength, distortion and cycle values.
 * Their public fields are read on every SetInput, so changes made after construction show on the
 * next draw. RippleShader only advances its timer and never removes itself. RippleShaderFade
 * scales the cycle by Cycles, fades the distortion in and out along a sine curve, and removes
 * itself after TimeMax updates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia;
using renvaRia.Graphics;
using SpaceSpheres.Content;

namespace SpaceSpheres.Shaders
{
    public class RippleShader : EffectHandler
    {
        /// <summary>
        /// The centre defaults to (0.5, 0.5) and is sent to the shader's CenterCoord parameter on
        /// each SetInput.
        /// </summary>
        public Vector2 CenterPosition = new Vector2(.5f,.5f);
        public int TimeMax = 60;
        public float WaveLength;
        public float Distortion;
        private int mTime;

        private EffectParameter mDistortParam;
        private EffectParameter mWaveParam;
        private EffectParameter mCycleParam;
        private EffectParameter mCenterParam;

        //start length distortion
        public RippleShader(int timeMax, int waveLength, int distortion)
        {
            //create ripple effect
            mEffect = renvaRia.GameBase.Resources.GetEffect((int)ContentEffects.fxRipple);
            fInit();

            TimeMax = timeMax;
            WaveLength = waveLength;
            Distortion = distortion;

            mDistortParam = mEffect.Parameters["Distortion"];
            mWaveParam = mEffect.Parameters["WaveLength"];
            mCycleParam = mEffect.Parameters["Cycle"];

            mCenterParam = mEffect.Parameters["CenterCoord"];
        }

        public override void Update()
        {
            base.Update();
            ++mTime;
        }

        public override void SetInput(Texture2D texture)
        {
            base.SetInput(texture);

            mCenterParam.SetValue(CenterPosition);

            // Cycle is the elapsed share of TimeMax. Since this handler never stops, the value
            // keeps growing past 1; with TimeMax 60 and mTime 90 it is 1.5.
            mCycleParam.SetValue((float)mTime / (TimeMax));
            mWaveParam.SetValue(WaveLength);
            mDistortParam.SetValue(Distortion);
        }
    }

    public class RippleShaderFade : EffectHandler
    {
        public Vector2 CenterPosition = new Vector2(.5f, .5f);
        public int TimeMax = 60;
        /// <summary>
        /// The default of 5 is replaced by the constructor argument.
        /// </summary>
        public int Cycles = 5;
        public float WaveLength;
        public float Distortion;
        private int mTime;

        private EffectParameter mDistortParam;
        private EffectParameter mWaveParam;
        private EffectParameter mCycleParam;
        private EffectParameter mCenterParam;

        //start length distortion
        public RippleShaderFade(int timeMax, int waveLength, int distortion, int cycles)
        {
            //create ripple effect
            mEffect = renvaRia.GameBase.Resources.GetEffect((int)ContentEffects.fxRipple);
            fInit();

            TimeMax = timeMax;
            WaveLength = waveLength;
            Distortion = distortion;
            Cycles = cycles;

            mDistortParam = mEffect.Parameters["Distortion"];
            mWaveParam = mEffect.Parameters["WaveLength"];
            mCycleParam = mEffect.Parameters["Cycle"];

            mCenterParam = mEffect.Parameters["CenterCoord"];
        }

        public override void Update()
        {
            base.Update();
            ++mTime;

            // Removal at TimeMax falls where sin(pi) is 0, so the distortion has already returned
            // to zero.
            if (mTime >= TimeMax)
            {
                GameBase.Instance.EffectManager.RemoveEffect(this);
            }
        }

        public override void SetInput(Texture2D texture)
        {
            base.SetInput(texture);

            mCenterParam.SetValue(CenterPosition);


            // With TimeMax 60 and Cycles 5: at mTime 30 the cycle is 2.5 and the distortion is
            // Distortion times sin(pi/2), its full value. At mTime 15 the distortion is about
            // 0.707 of its full value.
            mCycleParam.SetValue((float)mTime / (TimeMax) * Cycles);
            mWaveParam.SetValue(WaveLength);
            mDistortParam.SetValue(Distortion*(float)Math.Sin((float)mTime/TimeMax*Math.PI));
        }
    }
}
