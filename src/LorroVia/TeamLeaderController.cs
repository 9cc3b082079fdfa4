/*
 * Runs a boss that summons a grid of member groups, shuffles them around, and sometimes lines them
 * up and turns them into assault entities. UpdateMove is a timed state machine over step: summon
 * animation, CreateGroup, move animation, MoveGroup, a random choice between moving again and
 * assaulting, AssembleGroup, AssaultGroup, then a wait before starting over from the summon. Each
 * group keeps its members in a list indexed row by row, and a member that dies becomes null so its
 * slot and grid position survive for refilling. AssembleGroup drains all groups into assaultGroup,
 * and the next CreateGroup rebuilds the groups from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// One block of members with its cell in the group grid; members is indexed row-major with
    /// member_num_x per row and may hold null for dead members.
    /// </summary>
    class EntityGroup
    {
        public bool inited;
        public int x;
        public int y;
        public List<EntityController> members;

        public EntityGroup()
        {
        }
    }

    public class TeamLeaderController : EntityController
    {
        /// <summary>
        /// State machine position from 0 to 7.
        /// </summary>
        private int step;
        /// <summary>
        /// Time.time at which the current step may act.
        /// </summary>
        private float nextTime;
        /// <summary>
        /// Counts MoveGroup calls; empty slots are refilled only when it wraps to 0.
        /// </summary>
        private int replenishCount;
        private List<EntityGroup> groups;
        private EntityGroup assaultGroup;

        public TeamLeaderController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            step = 0;
            nextTime = 0;
            replenishCount = 0;
        }

        protected override void Initialize()
        {
            base.Initialize();
            var controlData = this.profile.controlInfo as TeamLeaderControlData;
            nextTime = Time.time;
            groups = new List<EntityGroup>();
        }

        protected override void UpdateMove(float deltaTime)
        {
            var controlData = this.profile.controlInfo as TeamLeaderControlData;
            var time = GetLifeTime();
            // Nothing happens until delay_before seconds of lifetime have passed.
            if (time < controlData.delay_before)
            {
                return;
            }

            // Nulling dead members rather than removing them keeps each slot index tied to its
            // grid position.
            for (int i = 0; i < groups.Count; ++i)
            {
                EntityGroup group = groups[i];
                for (int j = 0; j < group.members.Count; ++j)
                {
                    EntityController controller = group.members[j];
                    if (controller != null && controller.isDie)
                    {
                        group.members[j] = null;
                    }
                }
            }

            if (step == 0)
            {
                // 召唤开始序列
                SetAnimation(0, controlData.boss_summon_animation_name, false);
                // Queues idle after the one-shot animation so the boss returns to idle.
                AddAnimation(0, default_idle, true);
                step++;
                nextTime = Time.time + controlData.animation_wait_time;
            }
            else if (step == 1)
            {
                // 生成
                if (Time.time >= nextTime)
                {
                    CreateGroup();
                    step++;
                    // The move sequence waits summon_time so members finish flying in, plus
                    // move_delay_after.
                    nextTime = Time.time + controlData.summon_time + controlData.move_delay_after;
                }
            }
            else if (step == 2)
            {
                // 开始移动开始序列
                if (Time.time >= nextTime)
                {
                    SetAnimation(0, controlData.boss_move_animation_name, false);
                    AddAnimation(0, default_idle, true);
                    step++;
                    nextTime = Time.time + controlData.animation_wait_time;
                }
            }
            else if (step == 3)
            {
                // 移动
                if (Time.time >= nextTime)
                {
                    MoveGroup();
                    step++;
                    nextTime = Time.time + controlData.move_time + controlData.move_delay_after;
                }
            }
            else if (step == 4)
            {
                // 询问是否冲刺
                if (Time.time >= nextTime)
                {
                    // assault_weight acts as the chance to assault: a draw above it moves again,
                    // so 0.3 assaults about 30% of the time.
                    if (random.NextDouble() > controlData.assault_weight)
                    {
                        // 移动开始序列，跳到3继续循环
                        SetAnimation(0, controlData.boss_move_animation_name, false);
                        AddAnimation(0, default_idle, true);
                        // Returning to 3 makes MoveGroup run again after the animation wait.
                        step = 3;
                    }
                    else
                    {
                        // 冲刺开始序列
                        SetAnimation(0, controlData.boss_assault_animation_name, false);
                        AddAnimation(0, default_idle, true);
                        step++;
                    }
                    nextTime = Time.time + controlData.animation_wait_time;
                }
            }
            else if (step == 5)
            {
                // 集合成一排
                if (Time.time >= nextTime)
                {
                    AssembleGroup();
                    step++;
                    nextTime = Time.time + controlData.assault_assemble_time + controlData.assault_delay_before;
                }
            }
            else if (step == 6)
            {
                // 冲刺
                if (Time.time >= nextTime)
                {
                    AssaultGroup();
                    step++;
                    nextTime = Time.time + controlData.assault_delay_after;
                }
            }
            else if (step == 7)
            {
                // 等待结束
                if (Time.time >= nextTime)
                {
                    // Restarting at 0 replays the summon, and CreateGroup replaces the groups
                    // emptied by the assault.
                    step = 0;
                }
            }
        }

        private void CreateGroup()
        {
            var controlData = this.profile.controlInfo as TeamLeaderControlData;
            EntityData entityData = XMLStaticData.GetEntity(controlData.member_entity_id);
            groups.Clear();
            if (entityData != null)
            {
                // Centres the group grid on center_x and center_y; center_x 360, group_inv_x 200
                // and group_num_x 3 give columns at 160, 360 and 560.
                Vector2 startPos = new Vector2(controlData.center_x - controlData.group_inv_x * (controlData.group_num_x - 1) / 2, controlData.center_y - controlData.group_inv_y * (controlData.group_num_y - 1) / 2);
                // All groups start in grid row 2, one per column.
                int y = 2;
                for (int x = 0; x < controlData.group_num_x; ++x)
                {
                    Vector2 pos = new Vector2(startPos.x + controlData.group_inv_x * x, startPos.y + controlData.group_inv_y * y);
                    EntityGroup group = new EntityGroup();
                    group.x = x;
                    group.y = y;
                    group.members = new List<EntityController>();
                    groups.Add(group);

                    // Members are centred on the group position the same way, one member spacing
                    // apart.
                    Vector2 memPos = new Vector2(pos.x - controlData.member_inv_x * (controlData.member_num_x - 1) / 2, pos.y - controlData.member_inv_y * (controlData.member_num_y - 1) / 2);
                    for (int n = 0; n < controlData.member_num_y; ++n)
                    {
                        for (int m = 0; m < controlData.member_num_x; ++m)
                        {
                            Vector2 memTargetPos = new Vector2(memPos.x + controlData.member_inv_x * m, memPos.y + controlData.member_inv_y * n);
                            EntityController enemy = entityData.CreateController();
                            // Each member starts one group spacing outside its target, to the left
                            // on the left half of the screen and to the right otherwise, and flies
                            // in over summon_time.
                            enemy.position = memTargetPos.x < Game.standardWidth / 2f ? memTargetPos - new Vector2(controlData.group_inv_x, 0) : memTargetPos + new Vector2(controlData.group_inv_x, 0);
                            enemy.parent = this;
                            enemy.Create();
                            enemy.MoveTo(memTargetPos, controlData.summon_time);
                            // Added row by row, so index j = n * member_num_x + m, which MoveGroup
                            // decodes back into column and row.
                            group.members.Add(enemy);
                        }
                    }
                }
            }
        }

        private void MoveGroup()
        {
            var controlData = this.profile.controlInfo as TeamLeaderControlData;
            EntityData entityData = XMLStaticData.GetEntity(controlData.member_entity_id);

            // With replenish_step 2 the counter goes 1, 2, 0, so every third move refills empty
            // slots.
            replenishCount++;
            if (replenishCount > controlData.replenish_step)
            {
                replenishCount = 0;
            }

            if (groups.Count == 0)
            {
                return;
            }

            List<int> nextMoveTypeList = new List<int>();
            // Only group 0's cell bounds the choice of direction.
            EntityGroup group = groups[0];
            if (group.x > 0)
            {
                nextMoveTypeList.Add(0);
            }
            if (group.x < controlData.group_num_x - 1)
            {
                nextMoveTypeList.Add(2);
            }
            if (group.y > 0)
            {
                nextMoveTypeList.Add(1);
            }
            if (group.y < controlData.group_num_y - 1)
            {
                nextMoveTypeList.Add(3);
            }

            // Move types index the offset table: 0 is -1 in x, 1 is -1 in y, 2 is +1 in x and 3 is
            // +1 in y.
            int nextMoveType = nextMoveTypeList[random.Next(nextMoveTypeList.Count)];
            Vector2[] nextGPosOffsetTable = new Vector2[]{
            new Vector2(-1, 0),
            new Vector2(0, -1),
            new Vector2(1, 0),
            new Vector2(0, 1)
        };
            Vector2 nextGPosOffset = nextGPosOffsetTable[nextMoveType];

            Vector2 startPos = new Vector2(controlData.center_x - controlData.group_inv_x * (controlData.group_num_x - 1) / 2, controlData.center_y - controlData.group_inv_y * (controlData.group_num_y - 1) / 2);
            for (int i = 0; i < groups.Count; ++i)
            {
                group = groups[i];
                // Group 0 moves by the chosen offset and every other group by its opposite.
                Vector2 multiple = (i == 0) ? nextGPosOffset : -nextGPosOffset;
                group.x += (int)multiple.x;
                group.y += (int)multiple.y;

                Vector2 pos = new Vector2(startPos.x + controlData.group_inv_x * group.x, startPos.y + controlData.group_inv_y * group.y);
                Vector2 memPos = new Vector2(pos.x - controlData.member_inv_x * (controlData.member_num_x - 1) / 2, pos.y - controlData.member_inv_y * (controlData.member_num_y - 1) / 2);

                for (int j = 0; j < group.members.Count; ++j)
                {
                    // Decodes the slot index back to column and row, matching the order
                    // CreateGroup filled them in.
                    int x = j % controlData.member_num_x;
                    int y = Mathf.FloorToInt(j / controlData.member_num_x);
                    Vector2 memTargetPos = new Vector2(memPos.x + controlData.member_inv_x * x, memPos.y + controlData.member_inv_y * y);
                    EntityController enemy = group.members[j];

                    if (enemy == null)
                    {
                        // New members enter from outside as in CreateGroup, but take
                        // replenish_time to arrive.
                        if (replenishCount == 0)
                        {
                            enemy = entityData.CreateController();
                            enemy.position = memTargetPos.x < Game.standardWidth / 2f ? memTargetPos - new Vector2(controlData.group_inv_x, 0) : memTargetPos + new Vector2(controlData.group_inv_x, 0);
                            enemy.parent = this;
                            enemy.Create();
                            enemy.MoveTo(memTargetPos, controlData.replenish_time);
                            group.members[j] = enemy;
                        }
                    }
                    else
                    {
                        enemy.MoveTo(memTargetPos, controlData.move_time);
                    }
                }
            }
        }

        private void AssembleGroup()
        {
            var controlData = this.profile.controlInfo as TeamLeaderControlData;
            EntityData entityData = XMLStaticData.GetEntity(controlData.member_entity_id);

            assaultGroup = new EntityGroup();
            assaultGroup.members = new List<EntityController>();

            // Gathers live members from every group in group order, then empties each group's
            // list.
            for (int i = 0; i < groups.Count; ++i)
            {
                EntityGroup group = groups[i];
                for (int j = 0; j < group.members.Count; ++j)
                {
                    if (group.members[j] != null)
                    {
                        assaultGroup.members.Add(group.members[j]);
                    }
                }
                group.members.Clear();
            }

            Vector2 startPos = new Vector2(
                                   controlData.assault_center_x - controlData.assault_member_inv_x * (controlData.assault_member_num_x - 1) / 2,
                                   controlData.assault_center_y - controlData.assault_member_inv_y * (controlData.assault_member_num_y - 1) / 2);

            for (int i = 0; i < assaultGroup.members.Count; ++i)
            {
                // Fills rows of assault_member_num_x from left to right; assault_member_num_y only
                // centres the block, so extra members continue into further rows.
                int imX = i % controlData.assault_member_num_x;
                int imY = Mathf.FloorToInt(i / controlData.assault_member_num_x);
                Vector2 targetPos = new Vector2(startPos.x + controlData.assault_member_inv_x * imX, startPos.y + controlData.assault_member_inv_y * imY);
                EntityController enemy = assaultGroup.members[i];
                // Every member moves into the line over assault_assemble_time.
                enemy.MoveTo(targetPos, controlData.assault_assemble_time);
            }
        }

        private void AssaultGroup()
        {
            var controlData = this.profile.controlInfo as TeamLeaderControlData;
            EntityData entityData = XMLStaticData.GetEntity(controlData.assault_entity_id);
            for (int i = 0; i < assaultGroup.members.Count; ++i)
            {
                EntityController member = assaultGroup.members[i];
                // Members that died while assembling are skipped.
                if (member == null || member.isDie)
                {
                    continue;
                }
                // Each live member is swapped for an assault entity at its position, parented to
                // the member before the member is destroyed.
                EntityController newEntity = entityData.CreateController();
                newEntity.position = member.position;
                newEntity.parent = member;
                newEntity.Create();
                member.Destroy();
            }
            // Clearing leaves no reference to the replaced members.
            assaultGroup.members.Clear();
        }
    }
}
