/*
 * Applies one configured ability to an entity controller. Run matches the type string and writes a
 * single multiplier or variable on the entity. Each value comes from entity.GetAbilityFloatValue,
 * using the ability index, the raw value or duration text, and a fallback default. A type string
 * that matches no branch leaves the entity unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia {
    public class AbilityData {

        public const float NO_VALID_ABILITY = -1000f;

        public int index;
        public string type;
        public int spawner_index;
        public string var_name;
        public string value;
        public string duration;
        public int default_value;

        public AbilityData()
        {

        }

        /// <summary>
        /// The base version adds no asset ids to result; subclasses can override it to report what
        /// they need.
        /// </summary>
        public virtual void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
        {

        }

        public void Run(EntityController entity)
        {
            if (type == "var")
            {
                // This is the only branch that writes into varObject, keyed by var_name, and its
                // fallback is the integer default_value rather than a fixed 1.
                entity.varObject[var_name] = entity.GetAbilityFloatValue(index, value, default_value);
            }
            else if (type == "frozen_touch_when_damage")
            {
                // Duration falls back to 0 and the multiplier to 1, so missing values give no
                // freezing time and a neutral multiplier.
                entity.freezing_time = entity.GetAbilityFloatValue(index, duration, 0f);
                entity.freezing_multiplier = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "spawner_frequency_increase")
            {
                // This branch scales only the spawner at spawner_index. The type spelled without
                // the r, further down, sets the entity-wide frequencyScale instead, so data must
                // use the exact spelling to reach a branch.
                entity.spawners[spawner_index].timeScale = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "skill_damage_increase")
            {
                entity.damageScale = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "spawner_frequency_incease")
            {
                entity.frequencyScale = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "hp_increase")
            {
                entity.hpScale = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "assault_speed")
            {
                entity.assaultSpeedMuit = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "speed")
            {
                entity.speedMuit = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "collide_scale")
            {
                entity.collideScale = entity.GetAbilityFloatValue(index, value, 1f);
            }
            else if (type == "max_distance_increase")
            {
                // Only chain lightning and thunder spirit controllers receive distance_scale; any
                // other entity ignores this type.
                if (entity is ChainLightningController)
                {
                    (entity as ChainLightningController).distance_scale = entity.GetAbilityFloatValue(index, value, 1f);
                }
                else if (entity is ThunderSpiritController)
                {
                    (entity as ThunderSpiritController).distance_scale = entity.GetAbilityFloatValue(index, value, 1f);
                }
            }
        }
    }
}
