/*
 * Holds front and back values for scale, vertical offset, parallax, fog colour and fog alpha. Each
 * getter interpolates between front and back by a shift fraction. Shift turns a layer index into
 * that fraction within the front-to-back layer range, and returns -1 when the perspective is
 * disabled or the layer is out of range. Instances start disabled, so Shift gives -1 until Enabled
 * is set. Because this is a struct, setters only change the copy they are called on. Calling them
 * on Scene.Perspective changes the scene's own copy, but calling them on a local copy does not.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using renvaRia.Graphics;

namespace renvaRia.World
{
    public struct ViewPerspective
    {
        public bool Enabled;
        private Vector2 mMoveBack;
        private Vector2 mMoveFront;
        private Color mFogColorBack;
        private Color mFogColorFront;
        private float mFogAlphaBack;
        private float mFogAlphaFront;
        private int mLayerFront;
        private int mLayerBack;
        private float mScaleFront;
        private float mScaleBack;
        private float mYOffsetFront;
        private float mYOffsetBack;

        public ViewPerspective(int pLayerFront, int pLayerBack, float pScaleFront, float pScaleBack, Vector2 pMoveFront, Vector2 pMoveBack, Color pFogFront, Color pFogBack, float pFogAlphaFront, float pFogAlphaBack, float pYOffsetFront, float pYOffsetBack)
        {
            Enabled = false;
            mLayerFront = pLayerFront;
            mLayerBack = pLayerBack;
            mScaleFront = pScaleFront;
            mScaleBack = pScaleBack;
            mMoveFront = pMoveFront;
            mMoveBack = pMoveBack;
            mFogColorFront = pFogFront;
            mFogColorBack = pFogBack;
            mFogAlphaFront = pFogAlphaFront;
            mFogAlphaBack = pFogAlphaBack;
            mYOffsetFront = pYOffsetFront;
            mYOffsetBack = pYOffsetBack;
        }

        /// <summary>
        /// The arguments are front then back, which is the reverse of the order the assignments run
        /// in.
        /// </summary>
        public void SetLayers(int pLayerFront, int pLayerBack)
        {
            mLayerBack = pLayerBack;
            mLayerFront = pLayerFront;
        }
        public float Scale(float pShift)
        {
            // Shift's -1 is not filtered here, so passing it extrapolates beyond the front value:
            // the scene defaults of 1.0 and 0.4 give 1.6.
            return (MathHelper.Lerp(mScaleFront, mScaleBack, pShift));
        }
        public void SetScale(float pScaleFront, float pScaleBack)
        {
            mScaleFront = pScaleFront;
            mScaleBack = pScaleBack;
        }
        public float YOffset(float pShift)
        {
            return (MathHelper.Lerp(mYOffsetFront, mYOffsetBack, pShift));
        }
        public void SetYOffset(float pYOffsetFront, float pYOffsetBack)
        {
            mYOffsetFront = pYOffsetFront;
            mYOffsetBack = pYOffsetBack;
        }
        public float XParallax(float pShift)
        {
            return (MathHelper.Lerp(mMoveFront.X, mMoveBack.X, pShift));
        }
        public void SetXParallax(float pXParallaxFront, float pXParallaxBack)
        {
            mMoveFront.X = pXParallaxFront;
            mMoveBack.X = pXParallaxBack;
        }
        public float YParallax(float pShift)
        {
            return (MathHelper.Lerp(mMoveFront.Y, mMoveBack.Y, pShift));
        }
        public void SetYParallax(float pYParallaxFront, float pYParallaxBack)
        {
            mMoveFront.Y = pYParallaxFront;
            mMoveBack.Y = pYParallaxBack;
        }
        public Color Blend(float pShift)
        {
            return (Color.Lerp(mFogColorFront, mFogColorBack, pShift));
        }
        public float BlendAmount(float pShift)
        {
            return (MathHelper.Lerp(mFogAlphaFront, mFogAlphaBack, pShift));
        }
        public void SetFog(Color pFogFront, float pFogAlphaFront, Color pFogBack, float pFogAlphaBack)
        {
            mFogColorFront = pFogFront;
            mFogAlphaFront = pFogAlphaFront;
            mFogColorBack = pFogBack;
            mFogAlphaBack = pFogAlphaBack;
        }
        public float Shift(int pLayer)
        {
            if (!Enabled)
            {
                return (-1);
            }
            if (!IntHelper.InBounds(pLayer, mLayerFront, mLayerBack))
            {
                return (-1);
            }
            // With the scene defaults of front 18 and back 28, layer 23 gives 5/10 = 0.5. That
            // yields Scale 0.7 and YOffset -32.
            return ((pLayer - mLayerFront) / (float)(mLayerBack - mLayerFront));
        }
    }
}
