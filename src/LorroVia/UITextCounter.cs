/*
 * Shows a number in a sibling Text and counts toward each new value, easing as the image counter
 * does. It keeps an optional tag to the left of the text. The first value set is shown at once
 * through ResetData, which needs Awake to have found the Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVia
{
    [SLua.CustomLuaClass()]
    public class UITextCounter : MonoBehaviour
    {
        public Image tag;

        private float mCurData;
        private int mData;
        private Text mLabel;
        private bool mInited;
        private float lastData;

        /// <summary>
        /// Format string; {0} receives the rounded count.
        /// </summary>
        public string prefix = "{0}";
        public float speed = 5f;
        public int data
        {
            get { return mData; }
            set
            {
                if (!mInited)
                {
                    ResetData(value);
                    return;
                }
                mData = value;
            }
        }

        void Awake()
        {
            mLabel = GetComponent<Text>();
        }

        public void ResetData(int v)
        {
            mInited = true;
            mCurData = mData = v;
            mLabel.text = string.Format(prefix, Mathf.RoundToInt(mCurData));
            SetTagPos();
        }

        private void SetTagPos()
        {
            if (tag != null)
            {
                Vector3 anchorPos = tag.rectTransform.anchoredPosition;
                // Places the tag 10 units left of the negated preferred text width, measured from
                // its anchor.
                anchorPos.x = -mLabel.preferredWidth - 10;
                tag.rectTransform.anchoredPosition = anchorPos;
            }
        }

        void Update()
        {
            // Each step is the larger of 0.8 and frame time times the gap times speed; within 0.5
            // of data, the count snaps to it.
            mCurData = Mathf.MoveTowards(mCurData, data, Mathf.Max(0.8f, Time.deltaTime * Mathf.Abs(data - mCurData) * speed));
            if (Mathf.Abs(mCurData - data) < 0.5f)
            {
                mCurData = data;
            }
            if (lastData != mCurData)
            {
                mLabel.text = string.Format(prefix, Mathf.RoundToInt(mCurData));
                SetTagPos();
                lastData = mCurData;
            }
        }
    }
}
