/*
 * Moves a dropped item and hands over its reward. On Initialize, the item either rides a
 * bouncing-circle entity or follows a target, the player plane by default. When neither applies,
 * it falls under gravity with a random horizontal launch chosen to land inside the screen.
 * UpdateMove scales the render in over 0.5 s and keeps the chosen motion. Once GetAward sets
 * targetEntity, a falling item is pulled toward that target. In every mode, coming within 20 units
 * of the target awards the lootee and kills the item. AfterDie then attaches a drop effect to the
 * target.
 */
using System;
using UnityEngine;

namespace LorroVia
{
    public class DropItemController : EntityController
    {
        /// <summary>
        /// The launch velocity is kept so that dwindling can scale its x part down over time.
        /// </summary>
        Vector2 initSpeed;

        /// <summary>
        /// attendTime is the Time.time when the pull starts; the pull step grows with the time
        /// since then.
        /// </summary>
        float attendTime;//飞行开始时间

        float attendSpeed;           //飞行速度

        EntityController m_bouncingCtrl;

        bool isCatched = false;

        #region 吸入道具

        bool m_isFollowPlayer;

        float m_followSpeed;

        EntityController m_followTag;
        #endregion




        public DropItemController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            initSpeed = Vector2.zero;
            attendTime = 0;
            isCatched = false;
        }

        protected override void Initialize()
        {
            DropItemControlData cd = (info.controlInfo as DropItemControlData);

            InitBoucingCirCleData();
            InitFollowData();
            rotation_type = "to_top";
            // A pet icon is set only when a pet profile exists for the lootee type.
            EntityProfile pro = Game.instance.GetPetProfile(info.lootee.type);
            if (pro != null)
                render.SetPetIcon(pro.image);

            if( info.lootee.type == "heart")
                    render.gameObject.layer = LayerMask.NameToLayer("gray");


            hurtFlashTime = 2f;
            hurtColor1 = new Color(1.01f, 1.01f, 1.01f, 1f);

            // The boundary check starts no sooner than 1 second after spawn.
            boundary_check_start_delay = Mathf.Max(1f, boundary_check_start_delay);

            //处理思路，用‘推算法’算初始速度，发出指定的坐标
            //本想用现有的walkTo和flyMode来控制飘落，结果很失败，这种方法比较依赖帧数计算，且需要比较高的初始收入速度来保证飘动自然
            //而且还不灵活，因此用力学的方法比这样要好
            //个人说明：要计算重力，你得用路程公式
            if (m_bouncingCtrl == null && !m_isFollowPlayer)
            {
                force_acceleration.y = cd.gravity_acceleration;
                // t is the root of position.y − init_speed_x·t + ½·gravity·t² = 0. With a gravity
                // of −1000, position.y 800 and init_speed_x 0, t ≈ 1.26 s. The square root needs a
                // non-negative argument.
                float time = -(Mathf.Sqrt(cd.init_speed_x * cd.init_speed_x - 2 * force_acceleration.y * position.y) - cd.init_speed_x) / force_acceleration.y;

                //原先坐标，与路程公式
                float minAcceleration = Mathf.Max(100f, position.x - time * cd.init_speed_x);
                float maxAcceleration = Mathf.Min(Game.standardWidth - 100, position.x + time * cd.init_speed_x);

                float pointX = minAcceleration + (float)random.NextDouble() * (maxAcceleration - minAcceleration);

                // Dividing the horizontal distance by t makes the item reach pointX at time t.
                initSpeed.x = (pointX - position.x) / time;

                initSpeed.y = cd.init_speed_y;
                // With randomizing on, the vertical speed is scaled by a random factor in [0, 1).
                if (cd.speed_y_randomize)
                    initSpeed.y *= (float)random.NextDouble();

                speedVector = initSpeed;

            }

            // acceleration is zeroed in every mode, including the bouncing and follow modes.
            acceleration = 0f;
        }

        /// <summary>
        /// Ease-out-back on value in [0, 1]: it returns start at 0 and end at 1, and overshoots
        /// past end in between.
        /// </summary>
        float easeOutBack(float start, float end, float value)
        {
            float shrink = 2.70158f;
            end -= start;
            value = value / 1f - 1f;
            return end * (value * value * ((shrink + 1) * value + shrink) + 1) + start;
        }

        protected override void UpdateMove(float deltaTime)
        {
            DropItemControlData cd = (info.controlInfo as DropItemControlData);
            // The scale-in runs over the first 0.5 s of lifetime and then stays at 1.
            float t = Mathf.Clamp01(GetLifeTime() / 0.5f); 

            renderScale = UnityEngine.Vector2.one * easeOutBack(0.01f, 1, t);

            if (targetEntity != null)
            {
                if (m_bouncingCtrl != null)
                {
                    position = m_bouncingCtrl.position;
                }

                else if (m_isFollowPlayer)
                {
                    if (m_followTag != null)
                    {
                        UnityEngine.Vector2 move = (m_followTag.position - position).normalized * m_followSpeed * deltaTime;
                        position = position + move;
                    }
                }
                else
                {
                    // Pull mode: speed decays by 10% per frame. The MoveTowards step is
                    // deltaTime·attendSpeed·(time since capture), so with 20000 at 0.1 s and a
                    // deltaTime of 0.016 the step is 32 units.
                    speed = speed * 0.9f;
                    UnityEngine.Vector2 lerpPos = Vector2.MoveTowards(finalPosition, targetEntity.finalPosition, deltaTime * attendSpeed * (Time.time - attendTime));
                    position = lerpPos - dashOffest;
                }
                // The reward is given once the final positions are within 20 units, whichever
                // motion brought the item there.
                if (UnityEngine.Vector2.Distance(finalPosition, targetEntity.finalPosition) < 20f)
                {
                    Game.instance.plane.DropItemAward(info.lootee.type, info.lootee.amount);
                    //如果双人游戏 m_clone 也去拿东西
                    if (Game.instance.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && !Game.instance.friendPlane.isDie && info.lootee.type == "dash")
                        Game.instance.friendPlane.DropItemAward(info.lootee.type, info.lootee.amount); 

                    if (Game.instance.network != null)
                    {
                        Game.instance.network.SendToOther(NetWorkRender.Command.Skill, true, info.lootee.type, info.lootee.amount);
                    }

                    // Die(true) runs AfterDie, which spawns the drop effect at the target.
                    Die(true);
                }
            }
            else
            {
                if (m_bouncingCtrl != null)
                {
                    position = m_bouncingCtrl.position;
                }

                else if (m_isFollowPlayer)
                {
                    if (m_followTag != null)
                    {
                        UnityEngine.Vector2 move = (m_followTag.position - position).normalized * m_followSpeed * deltaTime;
                        position = position + move;
                    }
                }
                else
                {
                    if (cd.max_speed > 0f)
                    {
                        // The max-speed cap applies only once the item is falling (negative y
                        // speed).
                        if (speedVector.y < 0f)
                        {
                            max_speed = cd.max_speed;
                        }
                    }

                    if (cd.dwindling_enable)
                    {
                        // Horizontal speed falls linearly from initSpeed.x to zero over
                        // dwindle_time since startTime; halfway through, it is half.
                        SetSpeedX(initSpeed.x * Mathf.Clamp01(1f - (Time.time - startTime) / cd.dwindle_time));
                    }
                }
            }
        }

        /// <summary>
        /// Starts pulling the item toward the award target of the collector's root player. It is
        /// ignored if a target is already set or the item is frozen. Colliders go off so it cannot
        /// be collected twice. An item without a lootee simply dies.
        /// </summary>
        public void GetAward(EntityController controller, float speed = 20000f)
        {
            if (targetEntity != null)
            {
                return;
            }

            //处于增益模式中的道具无法取消
            if (isFreeze)
            {
                return;
            }
            m_isNotUseDashOffset = true;


            attendSpeed = speed;
        
            SetCollidersEnabled(false);

            // When a lootee exists, the collector's root must be a PlayerController, since pc is
            // used without a check.
            PlayerController pc = controller.GetRoot() as PlayerController;
            if (info.lootee != null)
            {
                targetEntity = pc.GetAwardTarget(info);
                
                lastHurtTime = Time.time;

                // Gravity and acceleration are cleared so the pull is the only motion.
                force_acceleration = Vector2.zero;
                acceleration = 0f;
                attendTime = Time.time;

            }
            else
            {
                Die(true);
            }
        }

        protected override void AfterDie()
        {
            base.AfterDie();

            DropItemControlData cd = (info.controlInfo as DropItemControlData);

            if (!String.IsNullOrEmpty(cd.drop_template_id))
            {
                //吸附爆炸特效
                if (targetEntity != null)
                {
                    // The effect is created only when a target was set, and it is parented and
                    // attached to that target at the target's final position.
                    EntityController ec = XMLStaticData.GetEntity(cd.drop_template_id).CreateController();
                    ec.parent = targetEntity;
                    ec.position = targetEntity.finalPosition;
                    ec.AttachTo(targetEntity);
                    ec.Create();
                }

            }
        }

        public override void OnControllerStay(EntityController controller, int index1, int index2)
        {
        }

        /// <summary>初始化循环小球id信息 </summary>
        private void InitBoucingCirCleData()
        {
            DropItemControlData cd = (info.controlInfo as DropItemControlData);

            if (!String.IsNullOrEmpty(cd.bouncing_circle_id))
            {
                // The circle is a separate entity created at the item's position; UpdateMove
                // copies its position every frame.
                m_bouncingCtrl = XMLStaticData.GetEntity(cd.bouncing_circle_id).CreateController();
                m_bouncingCtrl.position = finalPosition;
                m_bouncingCtrl.Create();
            }
        }

        /// <summary>初始化吸入道具数据 </summary>
        private void InitFollowData()
        {
            DropItemControlData cd = (info.controlInfo as DropItemControlData);
            if (cd.follow_player)
            {
                m_isFollowPlayer = true;
                // The default follow target is the player plane; SetUseFollowPlayer can replace
                // it.
                m_followTag = Game.instance.plane;
                m_followSpeed = cd.follow_speed;
            }
        }


        /// <summary>
        /// Switches to follow mode from the next UpdateMove, but a bouncing circle, if present,
        /// still takes priority.
        /// </summary>
        public void SetUseFollowPlayer(float speed, EntityController followTag)
        {
            m_isFollowPlayer = true;
            m_followSpeed = speed;
            m_followTag = followTag;
        }

    }
}
