/*
 * Fires lightning entities on a schedule. Each frame, UpdateMove walks pattern_list from
 * patternIndex. For each pattern whose time has passed, it creates that template at this entity,
 * aimed at an enemy found within search_angle, and adds it to lights. If an enemy is found, the
 * light can be rotated toward it and stretched to reach it. patternIndex moves past each spawned
 * pattern, so a pattern fires once.
 */
using System.Collections.Generic;

namespace LorroVia
{
    public class DragonChainLightningController : EntityController
    {
        public List<EntityController> lights;

        public int patternIndex;

        public DragonChainLightningController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            lights = null;

            patternIndex = 0;

        }

        protected override void Initialize()
        {
            DragonChainLightningControlData cd = profile.controlInfo as DragonChainLightningControlData;

            lights = new List<EntityController>();

            patternIndex = 0;

        }



        protected override void UpdateMove(float deltaTime)
        {
            DragonChainLightningControlData cd = profile.controlInfo as DragonChainLightningControlData;

            float lifeTime = GetLifeTime();

            //循环方式，判断是否去刷新
            for (int i = patternIndex; i < cd.pattern_list.Count; i++)
            {
                PatternData pattern = cd.pattern_list[i];
         
                // Lifetime must be strictly greater than the pattern time.
                if (lifeTime > pattern.time)
                {
                    EntityController light = XMLStaticData.GetEntity(pattern.template_id).CreateController();
                    EntityController enemy = FindEnemy(cd.search_angle);
                
                    light.targetEntity = enemy;
                    light.parent = this;
                    light.position = finalPosition;


                    if (enemy != null)
                    {
                        // The direction uses the raw positions of this entity and the enemy, not
                        // finalPosition.
                        UnityEngine.Vector2 dir = enemy.position - position;

                        if (cd.body_rotation)
                        {
                            light.angle = GetVectorAngle(dir);
                        }

                        //缩放Y的值
                        if (cd.change_scale_y)
                        {
                            if (light.info.collider != null)
                            {
                                if (light.info.collider.box_collision_data != null)
                                {
                                    //雷电效果
                                    light.scale = new UnityEngine.Vector2(1f, dir.magnitude / light.info.collider.box_collision_data.height);
                                }
                            }
                        }
                    }

                    light.Create();

                    lights.Add(light);

                    patternIndex = i + 1;
                }
            }

            

        }
    }
}
