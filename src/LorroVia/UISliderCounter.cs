/*
 * Animates a sibling Slider toward an assigned value. It sets the value at once for the first
 * assignment or when animation is off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVia
{
    [SLua.CustomLuaClass()]
    public class UISliderCounter : MonoBehaviour
    {
        private float startTime;
        private float totalTime = 0.5f;
        private float mCurData;
        private float mData;
        private Slider mSlider;
        private bool mInited;
        private float lastData;

        public bool ActiveAnimation = true;
        public float data
        {
            get { return mData; }
            set
            {
                if (!mInited)
                {
                    ResetData(value);
                    return;
                }
                if (!ActiveAnimation)
                {
                    ResetData(value);
                    return;
                }
                // Restarts the step clock, so Update's per-frame step grows with the time since
                // this assignment.
                startTime = Time.time;
                mData = value;
            }
        }

        void Awake()
        {
            mSlider = GetComponent<Slider>();
        }

        public void ResetData(float v)
        {
            mInited = true;
            mCurData = mData = v;
            mSlider.value = v;
        }

        void Update()
        {
            if (!ActiveAnimation)
            {
                return;
            }
            // Each step is elapsed time over totalTime, so 0.25 s in gives a step of 0.5 per
            // frame. The clamp lifts any value below the target straight to it and caps values at
            // 1, so only decreases are animated.
            mCurData = Mathf.MoveTowards(mCurData, data, (Time.time - startTime) / totalTime);
            mCurData = Mathf.Clamp(mCurData, data, 1);
            if (Mathf.Abs(mCurData - data) < 0.01f)
            {
                mCurData = data;
            }
            if (lastData != mCurData)
            {
                mSlider.value = mCurData;
                lastData = mCurData;
            }
        }
    }
}
