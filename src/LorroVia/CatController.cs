/*
 * Drives a cat that hops in arcs toward an enemy, or alternately left and right when it has none,
 * and scratches enemies it overlaps. Each hop lasts jump_duration and is followed by a 0.3 s pause
 * at zero speed, after which GenerateSpeed picks the next velocity. At most one scratch happens
 * per hop, and attack_count caps the total; after that, or after active_duration, the cat drops
 * its target. It can also spawn split cats, whose first hop toward a target is forced opposite to
 * the hop that spawned them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    //猫咪
    public class CatController : EntityController
    {

        //猫咪控制器
        private CatControlData controlData;
        private int samedirectionXMaxCount = 1;
        /// <summary>
        /// Length in seconds of the standstill after each hop.
        /// </summary>
        private float pauseAfterJump = 0.3f;
        //目标entity
        private EntityController target;
        //speedx的最大值
        private float maxSpeed_X;
        //speedx的最小值
        private float minSpeed_X;
        //speedy的最大值
        private float maxSpeed_Y;
        //speedy的最小值
        private float minSpeed_Y;
        //最近一次跳跃的时间
        private float lastJumpTime;
        //最近一次跳跃是否向左跳跃
        private bool lastJumpLeft;
        //初始跳跃是否向左
        private bool initJumpDirect;
        //是否强制初始跳跃方向
        private bool initForceJump;
        //X轴同一方向跳的个数
        private int samedirectionXCount_X;
        //分裂猫咪出现数量计数
        private int curCatCount;
        //猫咪在持续循环中，攻击敌人（仅对一个敌人攻击一次）
        private bool attacked;
        /// <summary>
        /// Passed as the second FindEnemy argument when picking a target.
        /// </summary>
        private int max_grade_to_compare = 1000;
        //攻击次数
        private int curAttackCount;

        public CatController(EntityData entityData) : base(entityData) { }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            this.target = null;
            this.maxSpeed_X = this.maxSpeed_Y = this.minSpeed_X = this.minSpeed_Y = 0;
            this.lastJumpLeft = this.initJumpDirect = this.initForceJump = false;
            this.samedirectionXCount_X = 0;
            this.samedirectionXMaxCount = 1;
            this.curCatCount = 0;
            this.attacked = false;
            this.pauseAfterJump = 0.3f;
            this.curAttackCount = 0;
            this.max_grade_to_compare = 1000;
        }

        protected override void Initialize()
        {
            base.Initialize();
            controlData = this.profile.controlInfo as CatControlData;
            // Half the jump distance over jump_duration: hor_jump_dist_max 300 and jump_duration
            // 0.5 give 300 units per second.
            this.maxSpeed_X = controlData.hor_jump_dist_max / controlData.jump_duration / 2;
            this.minSpeed_X = controlData.hor_jump_dist_min / controlData.jump_duration / 2;
            this.maxSpeed_Y = controlData.ver_jump_dist_max / controlData.jump_duration / 2;
            this.minSpeed_Y = 0;
        }

        protected override void UpdateMove(float deltaTime)
        {
            List<EntityController> attackData = null;

            // Nothing happens during the first initial_delay seconds of life.
            if (this.isDestory || this.GetLifeTime() < controlData.initial_delay) {
                return;
            }

            // attacked is cleared only when a new hop starts, so there is at most one scratch per
            // hop.
            if (!this.attacked && this.curAttackCount < controlData.attack_count)
            {//如果猫咪循环没有攻击并且猫咪攻击次数小于设定次数
                //获取攻击的目标entityController数组
                attackData = GetAttack(); 

                if (attackData != null && attackData.Count > 0)
                {
                    //创建抓痕
                    this.CreateScratch();
                    //已经攻击的次数++
                    this.curAttackCount++;
                    this.attacked = true;
                }
            }

            //一次跳跃完成后才能执行
            if (Time.time - this.lastJumpTime > this.controlData.jump_duration)
            {
                // Between jump_duration and jump_duration + pauseAfterJump after the hop started,
                // the cat stands still.
                if (Time.time - this.lastJumpTime < this.controlData.jump_duration + this.pauseAfterJump)
                {
                    this.speedVector = Vector2.zero;
                    return;
                }

                // GenerateSpeed also stamps lastJumpTime, which restarts the hop-and-pause cycle.
                this.speedVector = GenerateSpeed();
                this.attacked = false;
                // One split cat per hop, up to spawn_cat_count; speedVector.x > 0 is passed as the
                // child's left-jump flag, so the child mirrors this hop.
                if (!string.IsNullOrEmpty(this.controlData.spawn_cat_template_id) && this.curCatCount < this.controlData.spawn_cat_count)
                {
                    //创建分裂猫
                    this.CreateCat(this.speedVector.x > 0);
                    //分裂猫个数加一
                    this.curCatCount += 1;
                }
            }
        }

        private Vector2 GenerateSpeed()
        {
            float speed_x = 0;
            float speed_y = 0;

            if (!this.targetValid() && this.curAttackCount < this.controlData.attack_count)
            {//如果targetentity已经被销毁
                // A new target is searched for only when the old one is gone and attacks remain.
                target = FindEnemy(360, this.max_grade_to_compare);
            }

            if (this.curAttackCount >= this.controlData.attack_count || 
                this.GetLifeTime() > this.controlData.active_duration)
            {
                target = null;
            }

            if (!this.targetValid())
            {//没有目标时左右交替以最大速度跳跃
                // Alternates: after a left hop it goes right at full speed, and vice versa.
                speed_x = lastJumpLeft ? maxSpeed_X : -maxSpeed_X;
                speed_y = maxSpeed_Y;
            }
            else
            {//有目标时朝目标跳跃
                float centerOffest_x = target.position.x - this.position.x;
                float centerOffest_y = target.position.y - this.position.y;
                float offestSign_x = centerOffest_x >= 0 ? 1 : -1;
                float offestSign_y = centerOffest_y >= 0 ? 1 : -1;
                // lastJumpTime is still 0 only before the first hop, so a spawned cat's forced
                // direction applies once; initJumpDirect true means leftward.
                if (initForceJump && lastJumpTime == 0)
                {//控制器初始化时设定
                    speed_x = max_speed * (initJumpDirect ? -1 : 1);
                }
                else if (centerOffest_x * offestSign_x > controlData.hor_jump_dist_max)
                {
                    // Farther than the maximum hop: full speed toward the target.
                    speed_x = maxSpeed_X * offestSign_x;
                }
                else if (centerOffest_x * offestSign_x > controlData.hor_jump_dist_min &&
                         centerOffest_x * offestSign_x < controlData.hor_jump_dist_max)
                {
                    // Within the hop range, a small vertical gap means full horizontal speed
                    // toward the target; otherwise a vertical gap that is an exact odd multiple of
                    // ver_jump_dist_max gives minimum speed toward it, and anything else full
                    // speed away.
                    if (Mathf.Abs(centerOffest_y) < controlData.ver_jump_dist_max)
                    {
                        speed_x = maxSpeed_X * offestSign_x;
                    }
                    else if (Mathf.Abs((centerOffest_y / controlData.ver_jump_dist_max) % 2) == 1)
                    {
                        speed_x = minSpeed_X * offestSign_x;
                    }
                    else
                    {
                        speed_x = -maxSpeed_X * offestSign_x;
                    }
                }
                else
                {
                    // Distances at or below hor_jump_dist_min, or exactly hor_jump_dist_max, take
                    // the minimum speed toward the target.
                    speed_x = minSpeed_X * offestSign_x;
                }

                if (centerOffest_y * offestSign_y > controlData.ver_jump_dist_max)
                {
                    speed_y = maxSpeed_Y * offestSign_y;
                }
                else
                {
                    // Shifts the vertical gap by half the maximum hop toward the target before
                    // scaling: with ver_jump_dist_max 200, a gap of 50 gives tmp_y 150 and speed_y
                    // 0.75 * maxSpeed_Y, and a gap of 160 gives 260, which caps at maxSpeed_Y.
                    float tmp_y = centerOffest_y + (controlData.ver_jump_dist_max / 2) * offestSign_y;
                    if (Mathf.Abs(tmp_y) <= controlData.ver_jump_dist_max)
                    {
                        speed_y = (tmp_y / controlData.ver_jump_dist_max) * maxSpeed_Y;
                    }
                    else
                    {
                        speed_y = maxSpeed_Y * offestSign_y;
                    }
                }
            }
            //最近一次猫跳跃的时间
            this.lastJumpTime = Time.time;
            //判断跳跃是否向左
            lastJumpLeft = speed_x < 0;
            return new Vector2(speed_x, speed_y);
        }

        public List<EntityController> GetAttack()
        {
            List<EntityController> attackList = new List<EntityController>();
            if (this.info.collider != null)
            {
                Collider2D[] v2collider = new Collider2D[0];
                if (this.info.collider.circle_collision_data != null)
                {
                    // Circle test in screen space: the position is scaled by gameScale and shifted
                    // by gameOffest, and the collider radius is scaled the same way; without
                    // circle_collision_data the list stays empty.
                    v2collider = Physics2D.OverlapCircleAll(Game.instance.gameOffest + this.position * Game.instance.gameScale, this.info.collider.circle_collision_data.radius * Game.instance.gameScale);
                }
                foreach (var item in v2collider)
                {
                    ColliderRender render = item.transform.GetComponent<ColliderRender>();
                    if (render != null && this.IsEnemy(render.controller) )
                    {
                        attackList.Add(render.controller);
                    }
                }
            }
            return attackList;
        }

        private void CreateScratch()
        {
            if (string.IsNullOrEmpty(this.controlData.scratch_template_id))
            {
                return;
            }
            EntityData scratchData = XMLStaticData.GetEntity(this.controlData.scratch_template_id);
            if (scratchData != null)
            {
                EntityController scratch = scratchData.CreateController();
                scratch.position = this.finalPosition;
                scratch.parent = this;
                scratch.Create();
            }
        }

        private void CreateCat(bool jumpLeft)
        {
            if (string.IsNullOrEmpty(this.controlData.spawn_cat_template_id))
            {
                return;
            }
            EntityData catData = XMLStaticData.GetEntity(this.controlData.spawn_cat_template_id);
            if (catData != null)
            {
                EntityController cat = catData.CreateController();
                CatController catController = cat as CatController;
                catController.initJumpDirect = jumpLeft;
                catController.initForceJump = true;
                cat.position = this.finalPosition;
                cat.parent = this;

                cat.Create();
            }
        }

        private bool targetValid()
        {
            return this.target != null && this.target.isDestory == false;
        }

    }
}
