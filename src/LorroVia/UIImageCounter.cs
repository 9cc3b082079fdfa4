/*
 * Shows an integer as a row of digit images, with an optional scale pulse, and counts the shown
 * number toward the target each frame. Update eases mCurData toward the target and passes the
 * floored value to SetData. SetData keeps one prefab instance per digit, assigns the digit
 * sprites, lays them out and moves the optional tag to the row's end.
 */
using UnityEngine;
using UnityEngine.UI;
using SLua;
using System.Collections.Generic;
using DG.Tweening;

namespace LorroVia
{
    [CustomLuaClass()]
    public class UIImageCounter : MonoBehaviour
    {
        public Image tag;
        public bool useTween;
        public float speed = 5f;
        /// <summary>
        /// Must hold a sprite for each digit from 0 to 9, indexed by digit value.
        /// </summary>
        public Sprite[] numberSprites = new Sprite[0];
        public string ImageName = "BattleScoreNumber";
        public bool toLeft = true;
        private List<GameObject> loadImages = new List<GameObject>();

        private bool mInited;
        private int mData = -1;
        private float mCurData = -1;
        /// <summary>
        /// Last value laid out; SetData returns early when asked for the same value again.
        /// </summary>
        private int curDisplay = -1;
        Sequence tween;

        public int data
        {
            get { return mData; }
            set
            {
                if (mData != value)
                {
                    mData = value;
                    // The first assignment shows the value at once and moves the counter there, so
                    // no count-up runs from -1.
                    if (!mInited)
                    {
                        SetData(value);
                        mCurData = value;
                        mInited = true;
                    }
                    SetData(value);
                    if (useTween)
                    {
                        if (tween != null)
                        {
                            // Killing a pulse partway would leave the scale enlarged, so the scale
                            // is reset before the new pulse starts.
                            tween.Kill();
                            transform.localScale = Vector3.one;
                        }
                        InitTween();
                    }
                }
            }
        }

        void InitTween()
        {
            tween = DOTween.Sequence();
            // SetUpdate(true) runs the pulse on unscaled time, so it still plays while
            // Time.timeScale is zero.
            tween.Append(transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).SetUpdate(true));
            tween.Append(transform.DOScale(Vector3.one, 0.2f).SetUpdate(true));
        }

        private void SetData(int displayValue)
        {
            int len = 0;


            int temData = displayValue;
            float width = 0;
            Vector3 pos = Vector3.zero;

            if (displayValue == curDisplay)
            {
                return;
            }
            curDisplay = displayValue;
            // Counts decimal digits, so 472 gives 3. Zero still needs one digit, while a negative
            // value gives 0 and removes every image.
            if (displayValue == 0)
            {
                len = 1;
            } else
            {
                while (displayValue > 0)
                {
                    displayValue /= 10;
                    len++;
                }
            }
            // Trims surplus images from the end, then instantiates the prefab until there is one
            // image per digit.
            while (len < loadImages.Count)
            {
                GameObject.Destroy(loadImages[loadImages.Count - 1].gameObject);
                loadImages.RemoveAt(loadImages.Count - 1);
            }
            while (len > loadImages.Count)
            {
                GameObject instant = GameObjectControl.Instant(
                                         Spark.Assets.Load<GameObject>("UI/" + ImageName + ".prefab"),
                                         transform.position, Quaternion.identity);
                instant.transform.SetParent(transform);
                instant.transform.localScale = Vector3.one;
                loadImages.Add(instant);
            }
            if (toLeft)
            {
                // Places the ones digit at x 0 and each higher digit to the left of the previous
                // one by that digit's width, so width ends as minus the row's total.
                for (int i = 0; i < len; ++i)
                {
                    int show = temData % 10;

                    temData /= 10;

                    Image img = loadImages[i].GetComponent<Image>();
                    if (img != null)
                    {
                        pos = img.rectTransform.anchoredPosition;
                        pos.x = width;
                        img.rectTransform.anchoredPosition = pos;
                    }
                    img.sprite = numberSprites[show];
                    img.rectTransform.sizeDelta = img.sprite.rect.size;
                    width -= img.rectTransform.sizeDelta.x;
                }
            } else
            {
                for (int i = 0; i < len; i++)
                {
                    // Reads digits most significant first: for 472, weights 100, 10 and 1 give 4,
                    // 7 and 2. Each image's x is the running width including itself.
                    var weight = (int)Mathf.Pow(10, len - 1 - i);
                    int show = temData / weight;
                    temData %= weight;

                    Image img = loadImages[i].GetComponent<Image>();
                    pos = img.rectTransform.anchoredPosition;

                    img.sprite = numberSprites[show];
                    img.rectTransform.sizeDelta = img.sprite.rect.size;
                    pos.x = width + img.rectTransform.sizeDelta.x;
                    img.rectTransform.anchoredPosition = pos;
                    width = pos.x;
                }
            }

            if (tag != null)
            {
                pos = tag.rectTransform.anchoredPosition;
                pos.x = width;
                tag.rectTransform.anchoredPosition = pos;
            }
        }

        void Update()
        {
            if (speed > 0)
            {
                // Each step is at least 0.8, otherwise proportional to the gap, so large jumps
                // ease out. A gap of 100 at speed 5 with 0.02 s frames moves 10 per frame; within
                // 0.5 the count snaps to the target.
                mCurData = Mathf.MoveTowards(mCurData, (float)mData, Mathf.Max(0.8f, Time.deltaTime * Mathf.Abs(data - mCurData) * speed));
                if (Mathf.Abs(mCurData - mData) < 0.5f)
                {
                    mCurData = mData;
                }
                SetData(Mathf.FloorToInt(mCurData));
            }
            else
            {
                mCurData = mData;
                SetData(Mathf.FloorToInt(mData));
            }
        }
    }
}
