/*
 * Runs the catapult launch sequence as a chain of states. Initialize freezes the chapter dash,
 * disables the plane's spawners and pets, hides plane parts, prepares an optional launch sound and
 * enters STATE_1. Each state starts a timer, an animation wait or a dialog whose completion calls
 * ActionDone or ShowDialogCallBack, and these step to the next state. STATE_5 re-enables input and
 * hands the plane to its normal descent or a dash; it starts nothing further, so the sequence ends
 * there.
 */
using UnityEngine;

namespace LorroVia
{
    //弹射器
    public class CatapultController : EntityController
    {
        //弹射器状态
        enum STATE
        {
            STATE_1 = 0,
            STATE_2 = 1,
            STATE_3 = 2,
            STATE_4 = 3,
            STATE_5 = 4,
            STATE_6 = 5,
            STATE_7 = 6,
            STATE_8 = 7,
        }
        //当前状态
        private STATE m_state;

        /// <summary>
        /// Dash time multiplier computed by StartDash and passed to the dash buff.
        /// </summary>
        private float dash_time_muit = 0;

        private bool bDown = false;

        private bool bStart = false;

        private bool bPostionChange = false;

        private float oldPositionY = 0;
        //弹射循环
        public int cycleLoop = 3;

        /// <summary>
        /// Created only when sound is on, so it can be null; STATE_2 checks for that.
        /// </summary>
        private AudioSource audioSource;
        //缓动时间（初始为0）
        private float m_curAnimationTime = 0f;
        //缓动时间
        private float m_maxAnimationTime = 0f;
        //当前是否正在记录动画时间
        private bool m_isCountAnimationTime = false;

        public int step;

        public float stepStartTime;

        public EntityController background;

        /// <summary>
        /// Cumulative downward offset used while in STATE_4.
        /// </summary>
        private float offestY = 0f;

        public CatapultController(EntityData entityData) : base(entityData) { }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            step = 0;
            stepStartTime = 0;
            background = null;
            dash_time_muit = 0;
        }

        protected override void Initialize()
        {
            var controlData = profile.controlInfo as CatapultControlData;
            this.boundary_check_disable = true;
            Game.instance.dashChapterSpeed = 0f;
            Game.instance.plane.weapon.SetSpawnersEnabled(false);
            Game.instance.plane.ShowPets(false);

            //定义飞机初始的位置
            this.position = new Vector2(375f, 94f);
            stepStartTime = Time.time;
            Game.instance.plane.render.SetPartVisible(false);
            // The clip is loaded onto a new GameObject parented to layerMain with looping off, and
            // it plays once in STATE_2.
            if (Util.soundOn)
            {
                var audiogameObject = new GameObject();
                audioSource = audiogameObject.AddComponent<AudioSource>();
                var audioClip = Spark.Assets.Load<AudioClip>(GameAssetManager.pref + Util.GetVid("define_slingshot_ogg"));
                audioSource.clip = audioClip;
                audioSource.loop = false;
                audioSource.Stop();
                audiogameObject.transform.SetParent(Game.instance.layerMain, false);
            }
            SetState(STATE.STATE_1);
        }

        private void StartDash(float thumbStep)
        {
            var controlData = profile.controlInfo as CatapultControlData;
            // Quadratic in thumbStep, equal to min_time_ratio at 0 and max_time_ratio at 1,
            // because the dynamic_var terms cancel at 1; so StartDash(1f) yields max_time_ratio.
            dash_time_muit = controlData.dynamic_var * thumbStep * thumbStep + (controlData.max_time_ratio - controlData.min_time_ratio - controlData.dynamic_var) * thumbStep + controlData.min_time_ratio;
            Debug.Log(thumbStep + "," + dash_time_muit);
            Game.instance.plane.render.SetPartVisible(true);
            // Multipliers of 0.1 or less skip the dash buff, though the plane parts are still
            // shown.
            if (this.dash_time_muit > 0.1f)
            {
                DashBuffController dashBuffController = XMLStaticData.GetEntity("dash_buff").CreateController() as DashBuffController;
                dashBuffController.parent = Game.instance.plane;
                dashBuffController.dash_time_muit = dash_time_muit;
                dashBuffController.m_isCatapFire = true;
                dashBuffController.Create();
            }
        }

        /// <summary>
        /// Clamps the vertical move so that the plane's y plus v2.y stays at or below 667: a plane
        /// at 600 asked to move by 100 gets 67.
        /// </summary>
        private Vector2 ProMoveOffetInScreen(Vector2 v2)
        {
            float topY = 667f;
            float planeY = Game.instance.plane.position.y;
            if (planeY + v2.y > topY)
            {
                v2 = new Vector2(v2.x, topY - planeY);
            }
            return v2;
        }

        private void SetState(STATE state)
        {
            m_state = state;
            switch (m_state)
            {
                case STATE.STATE_1:
                    {//飞机绑定弹射器、弹射器动画设定
                        // Input stays disabled for the whole sequence until STATE_5.
                        Game.instance.input.enabled = false;
                        Game.instance.plane.AttachTo(this, false, "driver");
                        AddAnimation(0, "idle", false, 0f);

                        // With a dialog pending, the dialog's callback advances to STATE_2;
                        // otherwise a 1 s timer does.
                        if (Game.instance.IsHaveDialog())
                        {
                            Game.instance.ShowGameDialogUI(ShowDialogCallBack);
                        }
                        else
                        {
                            StartCountTime(1f);
                        }
                        break;
                    }
                case STATE.STATE_2:
                    {//弹射器动画完成的回调函数
                        if (Util.soundOn && audioSource != null)
                        {
                            audioSource.Play();
                        }
                        AddAnimation(0, "idle1", false, 0f);
                        // ActionDone runs when the idle1 animation finishes, moving to STATE_3.
                        render.StartWaitAnimationDone("idle1", ActionDone);
                        break;
                    }
                case STATE.STATE_3:
                    {//宠物Spawner生成,计时
                        // Picks the pet maker by the plane's current pet count.
                        CreatePet();
                        AddAnimation(0, "idle2", false, 0f);
                        StartCountTime(0.15f);
                        break;
                    }
                case STATE.STATE_4:
                    {//飞机投影下滑动作
                        Game.instance.plane.AttachTo(null);
                        Game.instance.plane.SetPosition(new Vector2(375f, 510f));

                        // The projected dash buff runs at multiplier 1, without speed decrease and
                        // without an icon; its lifeTimeLimit is set after Create and matches the
                        // 3.35 s timer that ends this state.
                        DashBuffController dashBuffController = XMLStaticData.GetEntity("dash_buff_projected").CreateController() as DashBuffController;
                        dashBuffController.parent = Game.instance.plane;
                        dashBuffController.dash_time_muit = 1;
                        dashBuffController.m_isCatapFire = true;
                        dashBuffController.m_isNotDecSpeed = true;
                        dashBuffController.showIcon = false;
                        dashBuffController.Create();
                        dashBuffController.lifeTimeLimit = 3.35f;
                        StartCountTime(3.35f);
                        // Chapter progress is halted during the slide and resumed in STATE_5.
                        Game.instance.chapter.m_isStopProcess = true;
                        break;
                    }
                case STATE.STATE_5:
                    {//飞机投影下滑动作必须计时,飞机开始下滑...
                        SetVisible(false);
                        Game.instance.input.enabled = true;
                        Game.instance.chapter.m_isStopProcess = false;
                        // Endless battles launch a full dash at max_time_ratio; other battles
                        // start the plane's normal descent, and any friend plane is moved to the
                        // plane's position and does the same.
                        if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.ENDLESS)
                        {
                            StartDash(1f);
                            Game.instance.plane.CreatePlaneHint();
                        }
                        else
                        {
                            Game.instance.plane.StartDownDone();
                            if (Game.instance.friendPlane != null)
                            {
                                Game.instance.friendPlane.position = Game.instance.plane.position;
                                Game.instance.friendPlane.SetVisible(true);
                                Game.instance.friendPlane.StartDownDone();
                            }
                        }
                        break;
                    }
            }
        }

        public void ShowDialogCallBack()
        {
            SetState(STATE.STATE_2);
        }

        /// <summary>
        /// Starts a one-shot timer that UpdateMove advances by deltaTime and that calls ActionDone
        /// once exceeded.
        /// </summary>
        public void StartCountTime(float time)
        {
            m_isCountAnimationTime = true;
            m_curAnimationTime = 0f;
            m_maxAnimationTime = time;
        }

        protected override void UpdateMove(float deltaTime)
        {
            if (m_isCountAnimationTime)
            {
                m_curAnimationTime += deltaTime;

                if (m_curAnimationTime > m_maxAnimationTime)
                {
                    // The flag is cleared before ActionDone, so a timer started by the next state
                    // is not cancelled.
                    m_isCountAnimationTime = false;
                    ActionDone();
                }
            }
            //飞机投影阶段随背景移动
            if (m_state == STATE.STATE_4)
            {
                if (Game.instance.dashChapterSpeed > 0)
                {
                    // The offset grows only while the chapter dash speed is positive, at
                    // background speed times (1 + 3 * dashSpeed): a dashSpeed of 0.5 makes it 2.5
                    // times the background rate.
                    offestY += Game.instance.backgroundOffestSpeed * 1 * Time.deltaTime * (1f + Game.instance.dashSpeed * 3);

                }

                // offestY is cumulative and is subtracted from position every frame, so the
                // downward shift per frame grows as offestY grows.
                position = position + new Vector2(0, -offestY);
            }
        }

        //回调函数
        private void ActionDone()
        {
            // The STATE values are consecutive from 0, so adding 1 and casting gives the following
            // state.
            m_state = (STATE)((int)m_state + 1);
            SetState(m_state);
        }

        private void CreatePet()
        {
            int petCount = Game.instance.plane.pets.Count;
            // The maker id ends with the pet count, so a plane with 2 pets uses
            // within_battle_pets_maker_2.
            EntityController petMaker = XMLStaticData.GetEntity("within_battle_pets_maker_" + petCount).CreateController();
            petMaker.CreateRandom();
            petMaker.Create();
        }

    }
}
