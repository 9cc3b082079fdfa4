/*
 * Leads a chain of child entities along the head's own recent path. Each UpdateMove records the
 * head's time, position and angle in path. It spawns a child from entity_ids every child_inv_time
 * and moves each child one recorded point forward through its pathIndex entry, so every child
 * keeps a fixed lag behind the head. Only the front child can collide. When it dies, the head
 * jumps back to the point the next child has reached. After an attack the front child dies, the
 * enemy that was hit is excluded from searches, and the head picks a new target. The snake
 * destroys itself once all children exist and none is alive on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    /// <summary>
    /// Snake controller.
    /// </summary>
    public class SnakeController : EntityController
    {
        /// <summary>
        /// Path point.
        /// </summary>
        private struct PathPoint
        {
            /// <summary>
            /// The time.
            /// </summary>
            public float time;

            /// <summary>
            /// The position.
            /// </summary>
            public Vector2 position;

            /// <summary>
            /// The angle.
            /// </summary>
            public float angle;

            /// <summary>
            /// Initializes a new instance of the <see cref="LorroVia.SnakeController.PathPoint"/> struct.
            /// </summary>
            /// <param name="time">Time.</param>
            /// <param name="position">Position.</param>
            /// <param name="angle">Angle.</param>
            public PathPoint(float time, Vector2 position, float angle)
            {
                this.time = time;
                this.position = position;
                this.angle = angle;
            }
        }

        /// <summary>
        /// The children created.
        /// </summary>
        private int childCreated;

        /// <summary>
        /// The count.
        /// </summary>
        private int count;


        /// <summary>
        /// Enemies already hit, passed to the search so the head moves on to new ones. The list is
        /// cleared when clear_attack_times is set.
        /// </summary>
        private List<EntityController> markerList = new List<EntityController>();

        /// <summary>
        /// The children.
        /// </summary>
        private List<EntityController> children = new List<EntityController>();

        /// <summary>
        /// The path.
        /// </summary>
        private List<SnakeController.PathPoint> path = new List<SnakeController.PathPoint>();

        /// <summary>
        /// The path index.
        /// </summary>
        private List<int> pathIndex = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LorroVia.SnakeController"/> class.
        /// </summary>
        /// <param name="entityData">Entity data.</param>
        public SnakeController(EntityData entityData) : base(entityData)
        {
        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            SnakeControlData controlInfo = this.profile.controlInfo as SnakeControlData;
            // Each Initialize starts with an empty chain, path and spawn count.
            this.children.Clear();
            this.path.Clear();
            this.pathIndex.Clear();
            this.childCreated = 0;
            this.markerList.Clear();


            this.min_speed = controlInfo.min_speed;
            this.max_speed = controlInfo.max_speed;
            this.speed = controlInfo.init_speed;
            this.count = controlInfo.child_count;
            this.targetEntity = null;

            this.boundary_check_disable = false;
            if(controlInfo.rotate_to_search_target_when_init)
            {
                FindEnemy(true);
            }
        }

        /// <summary>
        /// Updates the move.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        protected override void UpdateMove(float deltaTime)
        {
            SnakeControlData controlInfo = this.profile.controlInfo as SnakeControlData;
            // children[0] is dead but is still listed, so pathIndex[1] belongs to the next living
            // child.
            if (this.children.Count > 0 && this.children[0].isDie)
            {
                if (this.pathIndex.Count > 1)
                {
                    // Walks back from the newest point, removing every point after the next
                    // child's index, then moves the head to that point and removes it as well.
                    // With 50 points and pathIndex[1] = 30, points 0 to 29 remain and the head
                    // stands at the old point 30.
                    for (int i = this.path.Count - 1; i > -1; i--)
                    {
                        if (i > this.pathIndex[1])
                        {
                            this.path.RemoveAt(i);
                        }
                        else
                        {
                            SnakeController.PathPoint position = this.path[i];
                            this.position = position.position;
                            this.angle = this.path[i].angle;
                            this.path.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {
                    // With no second child, the head returns to the oldest point and the path
                    // starts over.
                    SnakeController.PathPoint position2 = this.path[0];
                    this.position = position2.position;
                    this.angle = this.path[0].angle;
                    this.path.Clear();
                }
            }

            // A turn_speed of 0 makes every search snap the heading.
            this.FindEnemy(controlInfo.turn_speed == 0f);
            float lifeTime = this.GetLifeTime();
            // One point is recorded per frame, after any move back and any steering.
            this.path.Add(new SnakeController.PathPoint(lifeTime, this.position, this.angle));

            // Going backwards keeps the indices valid while dead children and their pathIndex
            // entries are removed together.
            for (int j = this.children.Count - 1; j >= 0; j--)
            {
                if (this.children[j] != null && this.children[j].isDie)
                {
                    this.children.RemoveAt(j);
                    this.pathIndex.RemoveAt(j);
                }
            }

            // Child n spawns once lifeTime is above n·child_inv_time, and at most one spawns per
            // frame. With 0.5, the children appear after 0, 0.5 and 1.0 seconds.
            if (this.childCreated < this.count && lifeTime - (float)(this.childCreated - 1) * controlInfo.child_inv_time > controlInfo.child_inv_time)
            {
                EntityController child = this.CreateChild(this.childCreated);
                this.childCreated++;
                // The new entry starts at 0 and is advanced by the loop below in the same frame.
                this.pathIndex.Add(0);
            }

            for (int k = 0; k < this.children.Count; k++)
            {
                // A child moves one point per frame only while a newer point exists, so it never
                // passes the head's latest point.
                if (this.pathIndex[k] + 1 < this.path.Count)
                {
                    this.pathIndex[k]++;
                    this.children[k].position = this.path[this.pathIndex[k]].position;
                    this.children[k].angle = this.path[this.pathIndex[k]].angle;
                }
            }

            for (int l = 0; l < this.children.Count; l++)
            {
                // Only the front child can collide.
                this.children[l].allowCollide = (l == 0);
                this.children[l].allowCollide = (l == 0);
            }
        }

        /// <summary>
        /// Creates the child.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="index">Index.</param>
        private EntityController CreateChild(int index)
        {
            SnakeControlData controlInfo = this.profile.controlInfo as SnakeControlData;
            // index is childCreated, so entity_ids needs at least child_count comma-separated ids.
            string[] ids = controlInfo.entity_ids.Split(new char[]
            {
                ','
            });

            EntityData entityData = XMLStaticData.GetEntity(ids[index]);
            EntityController child = entityData.CreateController();
            child.position = this.position;
            // Children skip their own boundary check, and the head's AfterUpdate decides when the
            // whole snake goes.
            child.boundary_check_disable = true;
            child.parent = this;
            child.Create();

            this.children.Add(child);
            return child;
        }

        /// <summary>
        /// Afters the update.
        /// </summary>
        protected override void AfterUpdate()
        {
            SnakeControlData controlInfo = this.profile.controlInfo as SnakeControlData;
            // The snake is not removed here until every child has spawned.
            if (this.childCreated < controlInfo.child_count)
            {
                return;
            }

            float lifeTime = this.GetLifeTime();
            bool flag = false;

            for (int i = this.children.Count - 1; i >= 0; i--)
            {
                if (this.children[i] != null && this.children[i].IsInScreen() && !this.children[i].isDie)
                {
                    flag = true;
                    break;
                }
            }

            // Removal waits for boundary_check_start_delay, so children that start off screen do
            // not end the snake at once.
            if (!flag && lifeTime > this.boundary_check_start_delay)
            {
                this.Destroy();
            }
        }


        protected override void AfterAttack()
        {
            base.AfterAttack();

            // Each hit costs the front child, and the next UpdateMove pulls the head back.
            if(children.Count > 0)
            {
                children[0].Die(true);
            }

            SnakeControlData controlInfo = this.profile.controlInfo as SnakeControlData;

            if (controlInfo.clear_attack_times)
            {
                markerList.Clear();
                // Keeps only the entry for the enemy just hit, with its attack time.
                this.lastAttackTimes.Clear();

                this.lastAttackTimes[this.lastAttackEntity] = this.lastAttackTime;
            }

            // The enemy just hit is excluded from the search below.
            markerList.Add(this.lastAttackEntity);

            targetEntity = null;
            
            FindEnemy(true);
        }


        private void FindEnemy(bool inited = false)
        {
            SnakeControlData controlInfo = this.profile.controlInfo as SnakeControlData;

            if (controlInfo.search_angle > 0)
            {
                if (this.targetEntity != null)
                {
                    if (this.targetEntity.isDie || !this.IsInSearchAngle(this.targetEntity, controlInfo.search_angle))
                    {
                        this.targetEntity = null;
                    }
                }
                if (this.targetEntity == null)
                {
                    this.targetEntity = FindEnemy(controlInfo.search_angle, controlInfo.max_grade_to_compare, controlInfo.search_min_distance, controlInfo.search_max_distance, this.markerList);
                }

                // Steers only toward an actual target within search_life_time, where -1 means no
                // limit.
                if ((this.targetEntity != null && (controlInfo.search_life_time == -1f || this.GetLifeTime() <= controlInfo.search_life_time)))
                {
                    float searchResultAngle = (this.targetEntity != null) ? EntityController.GetVectorAngle((Vector2)this.targetEntity.finalPosition - this.position) : 0f;
                    searchResultAngle += controlInfo.search_angle_offset;
                    if (inited)
                    {
                        this.angle = searchResultAngle;
                    }
                    else
                    {
                        this.angle = Mathf.MoveTowardsAngle(this.angle, searchResultAngle, UnityEngine.Time.deltaTime * controlInfo.turn_speed);
                    }
                }
            }
        }

        protected override void AfterDie()
        {
            base.AfterDie();
            // Children die along with the head in AfterDie, and Terminate destroys them.
            for (int i = 0; i < this.children.Count; i++)
            {
                this.children[i].Die(true);
            }
            this.children.Clear();
        }

        protected override void Terminate()
        {
            base.Terminate();
            for (int i = 0; i < this.children.Count; i++)
            {
                this.children[i].Destroy();
            }
            this.children.Clear();
        }
    }
}
