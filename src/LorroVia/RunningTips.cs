/*
 * Animates one floating text tip. The constructor creates a container under the manager, places it
 * 130 units above the owner, and instantiates a prefab chosen by type with the given text. For the
 * known types, each Update runs a timeline measured in milliseconds: scale grows from 1.3 to 2,
 * holds, shrinks back, and then the tip drifts and fades. At 750 ms the container is destroyed and
 * End is set, which the manager polls to drop the tip.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace LorroVia
{
    public class RunningTips
    {
        protected RunningTipMgr mHudBase;
        protected float mValue;
        protected bool mEnd;
        protected long mHudTime;
        public Transform mTrans;
        protected int mType = 0;
        protected GameObject mOwner;

        private System.Random rand = new System.Random();
        protected Vector2 mPos = Vector2.zero;
        protected Vector2 mSpeed = Vector2.zero;
        protected Vector2 mNormalSpeed = Vector2.zero;
        protected float mAlpha = 1;
        protected float mScale = 1;

        protected List<DigTex> valTexList = new List<DigTex>();
        private string preLabel = string.Empty;

        public const int ET_ADDATTR = 1; // 属性加成
        public const int ET_ADDBUFF = 2; // 添加buuf
        public const int ET_DELBUFF = 3;
        public const int ET_DELATTR = 4;
        public const int ET_ADDPOWER = 5;   //添加战力值

        /// <summary>
        /// All four times are milliseconds compared against mHudTime: grow until 40, hold until 70,
        /// shrink until 150, fade until 750.
        /// </summary>
        private const long OUTTIME = 40;
        private const long PAUSETIME = 70;
        private const long CHANGETIME = 150;
        private const long SHIFTTIME = 750;
        private const long CRIT_SPEED_1 = 100;
        private const float CRIT_SPEED_2 = 70f;
        private const float critmin = 1.3f;
        private const float critmax = 2f;
        private const float hurtmin = 0.8f;
        private const float hurtmax = 1f;

        public RunningTips(RunningTipMgr hudBase, int type, string tips, GameObject owner)
        {
            mHudBase = hudBase;
            preLabel = tips;
            mScale = critmin;
            mType = type;
            mOwner = owner;

            // Without a manager nothing is built and mTrans stays null. InitPosition must run
            // before BuildRes because InitHudData and AddHudPre use mTrans.
            if (mHudBase == null) return;
            InitPosition();
            BuildRes();
        }

        public float Value
        {
            get
            { return mValue; }
            set
            { mValue = value; }
        }

        public bool End
        {
            get
            { return mEnd; }
            set
            { mEnd = value; }
        }

        public long HudTime
        {
            set
            { mHudTime = value; }
        }

        public Vector2 Pos
        {
            get
            { return mPos; }
        }

        public GameObject Owner
        {
            get
            { return mOwner; }
        }

        public int Type
        {
            get
            { return mType; }
        }

        protected void UpdatePosition()
        {
            mTrans.localPosition = mPos;
            mTrans.localScale = Vector3.one * mScale;

            // Only images in valTexList receive the fade alpha; AddHudPre does not add its label
            // to that list.
            for (int i = 0; i < valTexList.Count; i++)
            {
                Image tex = valTexList[i].tex;
                tex.color = new Color(tex.color.r, tex.color.g, tex.color.b, mAlpha);
            }
        }

        protected class DigTex
        {
            public string name;
            public Image tex;
        }

        private void AddHudPre()
        {
            GameObject elemObj = null;
            // The default case reuses the ET_ADDATTR prefab, so unknown types still show a label.
            switch (mType)
            {
            case ET_ADDATTR:
                    elemObj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_running_label")));
                break;
            case ET_ADDBUFF:
                    elemObj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_running_tips")));
                break;
            case ET_DELATTR:
                    elemObj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_running_red_label")));
                break;
            case ET_DELBUFF:
                    elemObj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_running_red_tips")));
                break;
            case ET_ADDPOWER:
                    elemObj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_running_green_label")));
                break;
            default:
                    elemObj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_running_label")));
                break;
            }
            elemObj.transform.SetParent(mTrans.transform);
            elemObj.transform.localPosition = Vector3.zero;
            elemObj.transform.localScale = Vector3.one;
            // Each prefab needs a child named tips that holds a Text component.
            UnityEngine.UI.Text tips = elemObj.transform.FindChild("tips").GetComponent<UnityEngine.UI.Text>();
            tips.text = preLabel;
            tips.font = Localization.GetMultiUIFontDefault();
        }

        protected Vector2 RandomSpeed(int isUp)
        {
            // The angle lies in [0, π), so with isUp 1 the unit vector points into the upper
            // half-plane and with -1 into the lower one.
            float rad = (float)rand.NextDouble() * Mathf.PI;
            float y = isUp * Mathf.Sin(rad);
            Vector2 speed = new Vector2(Mathf.Cos(rad), y);
            speed.Normalize();
            return speed;
        }

        protected void InitPosition()
        {
            mTrans = new GameObject("RunningTips").transform;
            mTrans.parent = mHudBase.transform;
            Vector3 hudpos = Vector3.zero;
            if (mOwner != null)
            {
                hudpos = mOwner.transform.position;
            }
            // Converts the owner's world position into the manager's local space; without an
            // owner, the world origin is used.
            hudpos = mTrans.parent.InverseTransformPoint(hudpos);
            mPos = hudpos;
            mPos.y += 130;
        }

        public void Update()
        {
            // Once the tip ends its transform is destroyed, so this early return keeps later calls
            // from touching it.
            if (mEnd) return;
            mTrans.gameObject.SetActive(true);

            switch (mType)
            {
                case ET_ADDATTR:
                case ET_ADDBUFF:
                case ET_DELATTR:
                case ET_DELBUFF:
                case ET_ADDPOWER:
                    UpdateCrit();
                    break;
                default:
                    break;
            }

            // Position is applied before the clock advances, so the first frame is timed and drawn
            // at mHudTime 0.
            UpdatePosition();

            // Truncated to whole milliseconds: at 60 fps a 16.67 ms frame adds 16, so reaching 750
            // ms takes 47 frames.
            mHudTime += (long)(Time.deltaTime * 1000);
            if (mHudTime >= SHIFTTIME)

            {
                mHudTime = 0;
                mTrans.gameObject.SetActive(false);

                GameObject.Destroy(mTrans.gameObject);
                mEnd = true;
            }
        }

        private void UpdateCrit()
        {
            // At mHudTime 20, f is 0.5 and scale is 1.3 + 0.5 × 0.7 = 1.65.
            if (mHudTime < OUTTIME)
            {
                float f = mHudTime / (float)OUTTIME;
                mScale = critmin + (f) * (critmax - critmin);
                mSpeed = mNormalSpeed * CRIT_SPEED_1;
            }

            if (mHudTime >= OUTTIME && mHudTime < PAUSETIME)
            {
                mScale = critmax;
            }

            // At 110, f is (110 - 70) / 80 = 0.5, so scale shrinks to 2 - 0.35 = 1.65; between 40
            // and 150 the speed keeps its last value.
            if (mHudTime >= PAUSETIME && mHudTime < CHANGETIME)
            {
                float f = (mHudTime - PAUSETIME) / (float)(CHANGETIME - PAUSETIME);
                mScale = critmax - (f) * (critmax - critmin);
            }

            if (mHudTime >= CHANGETIME && mHudTime < SHIFTTIME)
            {
                // At 450, f is 300 / 600 = 0.5 and alpha is 0.5; speed drops to 70 times the
                // normal direction.
                float f = (mHudTime - CHANGETIME) / (float)(SHIFTTIME - CHANGETIME);
                mAlpha = 1 - f;
                mSpeed = mNormalSpeed * CRIT_SPEED_2;
                mScale = critmin;
            }

            // mSpeed is in units per second, so scaling by deltaTime keeps the motion independent
            // of frame rate.
            Vector2 temp = mSpeed * Time.deltaTime;
            mPos += temp;
        }

        protected void BuildRes()
        {
            InitHudData();
            AddHudPre();
        }

        protected void InitHudData()
        {
            mNormalSpeed = Vector2.zero;
            switch (mType)
            {
                case ET_ADDATTR://属性增益
                case ET_ADDBUFF://添加buff
                case ET_ADDPOWER://添加战力值
                    // Gain types move up: a normal of (0, 2) gives 200 units per second early on
                    // and 140 during the fade.
                    mNormalSpeed = Vector2.up * 2;
                    mSpeed = CRIT_SPEED_1 * mNormalSpeed;//crit speed
                    break;
                case ET_DELATTR:
                case ET_DELBUFF:
                    mNormalSpeed = Vector2.up;
                    mSpeed = CRIT_SPEED_2 * mNormalSpeed;//hurt speed
                    // The direction is flipped after the start speed is set, so once UpdateCrit
                    // runs, loss tips move down at 100 and then 70 units per second.
                    mNormalSpeed.y = -mNormalSpeed.y;
                    break;
                default:
                    break;
            }
            UpdatePosition();
        }
    }
}
