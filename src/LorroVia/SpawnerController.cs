/*
 * Spawns entity templates from a parent entity on a timed schedule. SpawnerController keeps a
 * clock in time that starts negative by the pre-delay. Update advances it by the scaled delta and,
 * once it reaches zero, calls the static Spawn and pushes the clock back by the before and after
 * delays, repeating until IsFinish. Spawn resolves the template, places each copy from the
 * parent's bone, offsets and random variance, attaches it if asked, and records it in the
 * spawner's children list, which Update prunes of destroyed entities. Random draws come from the
 * parent entity's own generator, so they interleave with the parent's other draws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    public class SpawnerController
    {
        public EntityController parent;
        public int index;
        /// <summary>
        /// Spawner clock: below zero means waiting for the next spawn, and zero or more means a
        /// spawn is due.
        /// </summary>
        public float time;
        /// <summary>
        /// Time.time at the last ResetTime; IsFinish measures life_time from here on the unscaled
        /// clock.
        /// </summary>
        public float startTime;
        public int count;
        /// <summary>
        /// Copy of spawnData.repeat_count with 0 turned into 1; a negative value never finishes on
        /// count.
        /// </summary>
        public int repeat_count;
        public SpawnerData spawnData;
        public bool enabled;
        /// <summary>
        /// Multiplies each Update delta before it is added to time, so a value of 2 halves the wait
        /// between spawns.
        /// </summary>
        public float timeScale = 1;
        public bool isTemp;
        /// <summary>
        /// Entities this spawner made that are not yet destroyed; Destory detaches them from it.
        /// </summary>
        public List<EntityController> children;
        public System.Random random;
        public bool isEx; //是たーめEX
		
        public SpawnerController(SpawnerData spawnData, EntityController parent)
        {
            this.spawnData = spawnData;
            this.parent = parent;
            // children and random must be set before Reset, since Reset clears the list and
            // ResetTime draws from random.
            children = new List<EntityController>();
            this.random = parent.random;
            Reset();
        }
		
        public static void Spawn(EntityController parent, SpawnerController spawnerParent, float initTime, string spawn_template_id, string bone, bool use_root_pos, bool use_entity_pos, bool use_entity_pos_x, bool use_entity_rot, bool use_entity_spin_angle, bool use_entity_speed,
									float pos_x, float pos_x_var, float pos_y, float pos_y_var, float rot, float rot_var, float spin_angle, float spin_angle_var, bool attach_to_player, bool attach_to_maker, bool attach_to_last_attack_entity, bool use_random_offset_by_collidee, bool use_random_offset_by_collider, int generate_count_per_spawn, float spawn_angle, bool disable_entrance, bool sync_y_with_master, bool sync_rot_with_master, bool sync_scale_with_master, bool use_maker_render)
        {
            EntityData entityData = XMLStaticData.GetEntity(spawn_template_id);
            // An unknown template id produces no spawn.
            if (entityData == null)
            {
                return;
            }
			
            if (Game.instance.isStageClear || (Game.instance.chapter != null && Game.instance.chapter.IsBurdleShow()))
            {
                // 关卡结束后跳过所有怪物生成
                if (entityData.Category == CONSTANT.CATEGORY.MONSTER || entityData.Category == CONSTANT.CATEGORY.MONSTER_ATTACK)
                {
                    return;
                }
            }
			
            Vector2 basePosition = Vector2.zero;
            float baseAngle = 0;
            float speed = 0;
			
            EntityController position_parent = parent;
            // With use_root_pos the bone is looked up on the root entity instead of the immediate
            // parent, and the position, angle and speed below all come from that entity.
            if (use_root_pos)
            {
                position_parent = parent.GetRoot();
            }
            Vector2 entityPosition;
            float entityAngle;
            Vector2 bonePosition;
            position_parent.GetBonePositionRotate(bone, out entityPosition, out entityAngle, out bonePosition, use_entity_spin_angle);
            //boneの位置から生成位置を計算
            if (use_entity_pos_x)
            {
                // Only x follows the bone here; y stays 0, so the spawn height comes from pos_y
                // alone.
                basePosition.x = entityPosition.x;
            }
            else if (use_entity_pos)
            {
                //親のオブジェクトから位置を計算
                basePosition = entityPosition;
            }
			
            //boneの角度で生成位置を計算
            if (use_entity_rot)
            {
                baseAngle = entityAngle;
            }
			
            //エンティティの移動角度
            if (use_entity_speed)
            {
                // Takes precedence over use_entity_rot, replacing the bone angle with the entity's
                // heading and also passing its speed to the spawned copies.
                baseAngle = position_parent.angle;
                speed = position_parent.speed;
            }
			
            //オフセット変更
            Vector2 offset = Quaternion.Euler(new Vector3(0f, 0f, -baseAngle)) * new Vector2(pos_x + pos_x_var * (-1f + (float)parent.random.NextDouble() * 2f), pos_y + pos_y_var * (-1f + (float)parent.random.NextDouble() * 2f));
            Vector2 genPosition = basePosition + offset;
			
            float genAngle = baseAngle + rot + rot_var * (-1f + (float)parent.random.NextDouble() * 2f);
            float genSpinAngle = spin_angle + spin_angle_var * (-1f + (float)parent.random.NextDouble() * 2f);
			
            // Position, base angle and spin are drawn once per call, so all copies share them and
            // only the heading differs.
            for (int i = 0; i < generate_count_per_spawn; i++)
            {
                float angle = genAngle;
                if (generate_count_per_spawn > 1)
                {
                    // Spreads the copies evenly over spawn_angle, centred on genAngle; genAngle
                    // 90, spawn_angle 60 and count 3 give 60, 90 and 120.
                    angle = angle + (spawn_angle / (generate_count_per_spawn - 1)) * i - spawn_angle / 2f;
                }
                EntityController entityController = entityData.CreateController();
                entityController.position = genPosition;
                entityController.angle = angle;
                entityController.spinAngle = genSpinAngle;
                entityController.speed = speed;
                entityController.spawnerParent = spawnerParent;
                entityController.initTime = initTime;
                entityController.disable_entrance = disable_entrance;
                entityController.use_maker_render = use_maker_render;
                entityController.parent = parent;
                // Static calls made without a spawner give the entity a false EX flag.
                entityController.isEx = spawnerParent != null ? spawnerParent.isEx : false; //EXたーめ
                entityController.sync_y_with_master = sync_y_with_master;
                entityController.sync_rot_with_master = sync_rot_with_master;
                entityController.sync_scale_with_master = sync_scale_with_master;
                //他のオブジェクトにアタッチする
                if (attach_to_last_attack_entity)
                {
                    // Only one attachment applies, in this order of priority; attaching to the
                    // last attacked entity also turns off the rotation and scale sync just copied.
                    entityController.sync_rot_with_master = entityController.sync_scale_with_master = false;
                    entityController.AttachTo(parent.lastAttackEntity, true, bone);
                }
                else if (attach_to_player)
                {
                    entityController.AttachTo(parent.GetRoot(), false, bone);
                }
                else if (attach_to_maker)
                {
                    entityController.m_isNotUseDashOffset = true;
                    entityController.AttachTo(parent, false, bone);
                }
				
                //最後に攻撃を受けたオブジェクトからランダムオフセット
                if (parent.lastAttackEntity != null)
                {
                    if (use_random_offset_by_collidee && parent.lastAttackEntity.GetCollidee() != null)
                    {
                        entityController.position = parent.lastAttackEntity.GetCollidee().GetRandomColliderOffest();
                    }
                    else if (use_random_offset_by_collider && parent.GetCollider() != null)
                    {
                        // A collider with a positive cast_distance uses the last hit position
                        // instead of a random point on the collider.
                        if (parent.GetCollider().data.cast_distance > 0)
                        {
                            entityController.position = parent.lastAttackEntity.lastHitPosition;
                        }
                        else
                        {
                            entityController.position = parent.GetCollider().GetRandomColliderOffest();
                        }
                    }
                }
                // Create is called only after every field and attachment is set.
                entityController.Create();
                if (spawnerParent != null)
                {
                    // Registering here lets Update prune the entity once it is destroyed and lets
                    // Destory detach it.
                    spawnerParent.children.Add(entityController);
                }
            }
        }
		
        public void Reset()
        {
            // Disables the spawner, forgets its children without touching them and restarts its
            // clock; SetEnabled(true) is needed to run again.
            enabled = false;
            children.Clear();
            ResetTime();
        }
		
        private void ResetTime()
        {
            // A data repeat_count of 0 means one spawn; a negative value means no count limit.
            repeat_count = (spawnData.repeat_count == 0) ? 1 : spawnData.repeat_count;
            count = 0;
            time = -spawnData.delay_before;
            // With delay_before 1 and delay_before_var 0.5 the clock starts in (-1.5, -1], so the
            // first spawn comes 1 to 1.5 scaled seconds after enabling.
            if (spawnData.delay_before_var > 0)
            {
                time -= spawnData.delay_before_var * (float)random.NextDouble();
            }
            startTime = Time.time;
        }
		
        public SpawnerController Clone()
        {
            // Builds a fresh controller with the same data and parent; runtime state such as
            // index, timeScale and isEx is not carried over.
            return new SpawnerController(this.spawnData, parent);
        }
		
        public void SetEnabled(bool value)
        {
            // Assigns and then tests the new value; enabling restarts the clock and runs
            // Update(0), so a spawn with no pre-delay happens at once.
            if (enabled = value)
            {
                ResetTime();
                Update(0);
            }
        }
		
        public void Update(float deltaTime)
        {
            if (!enabled)
            {
                return;
            }
			
            // Spawning runs only while the root's hp is within min_hp..max_hp, where -1 disables
            // that bound; the clock still advances while hp is outside, so intervals that elapsed
            // meanwhile are all spawned together once hp re-enters the range.
            if (spawnData.min_hp == -1 || spawnData.min_hp <= parent.root.hp) //主にEX時用
            {
                if (spawnData.max_hp == -1 || spawnData.max_hp >= parent.root.hp) //主にEX時用
                {
                    // Catches up on every interval that elapsed in one frame: after each spawn the
                    // clock drops by delay_before + delay_after plus the random part, so with 0.5
                    // and 0.5 spawns come one second apart after the first.
                    while (time >= 0 && !IsFinish())
                    {
                        // A species cap blocks spawning only when the limit is non-negative, a
                        // species name is set and the stage count for it has reached the limit; a
                        // block leaves time at or above zero, so it retries every Update.
                        if (spawnData.species_count_limit_on_stage < 0 ||
                            string.IsNullOrEmpty(spawnData.count_species) ||
                            !Game.instance.speciesCount.ContainsKey(spawnData.count_species) ||
                            Game.instance.speciesCount[spawnData.count_species] < spawnData.species_count_limit_on_stage)
                        {
                            // Passes the clock's overshoot past zero as initTime.
                            Spawn(parent, this, time, this.spawnData.spawn_template_id, this.spawnData.bone, this.spawnData.use_root_pos, this.spawnData.use_entity_pos, this.spawnData.use_entity_pos_x, this.spawnData.use_entity_rot, this.spawnData.use_entity_spin_angle, this.spawnData.use_entity_speed,
									  this.spawnData.pos_x, this.spawnData.pos_x_var, this.spawnData.pos_y, this.spawnData.pos_y_var, this.spawnData.rot, this.spawnData.rot_var, this.spawnData.spin_angle, this.spawnData.spin_angle_var, this.spawnData.attach_to_player, this.spawnData.attach_to_maker, this.spawnData.attach_to_last_attack_entity, this.spawnData.use_random_offset_by_collidee, this.spawnData.use_random_offset_by_collider, this.spawnData.generate_count_per_spawn, spawnData.spawn_angle, this.spawnData.disable_entrance, this.spawnData.sync_y_with_master, this.spawnData.sync_rot_with_master, this.spawnData.sync_scale_with_master, this.spawnData.use_maker_render);
							
                            // Fires the parent's spawn trigger with this spawner's index after
                            // each spawn.
                            parent.DoTrigger("spawn", index);
							
                            float prevTime = time;
                            time -= spawnData.delay_before + spawnData.delay_after;
                            float delay_var = spawnData.delay_after_var + spawnData.delay_before_var;
                            if (delay_var > 0)
                            {
                                time -= delay_var * (float)random.NextDouble();
                            }
                            count++;
                            // With no count limit and a total delay of zero or less the clock
                            // would never fall below zero, so this caps such spawners at one spawn
                            // per Update.
                            if (time >= prevTime && repeat_count < 0)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            time += deltaTime * timeScale;
            // Walks backwards so RemoveAt does not skip the element that slides into the removed
            // slot.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                EntityController controller = children[i];
                if (controller.isDestory)
                {
                    children.RemoveAt(i);
                }
            }
        }
		
        public bool IsFinish()
        {
            // Finishes when a positive repeat count is reached, or when a positive life_time has
            // passed on Time.time since the last ResetTime.
            return (count >= repeat_count && repeat_count > 0) || (spawnData.life_time > 0 && Time.time - startTime > spawnData.life_time);
        }
		
        public void Destory()
        {
            // Detaches the children from this spawner but leaves them alive and in the list.
            foreach (EntityController child in children)
            {
                child.spawnerParent = null;
            }
        }
    }
}
