/*
 * Periodically shrinks one falling elemental drop item. After magic_cool_time with no target and
 * magic_type "dwindle", it picks the first suitable entity. It sets that entity's disableCaluSpeed
 * and records it in magiceUsed, so no item is picked twice. For magic_start_time the target's
 * scale is lerped down. Then disableCaluSpeed is cleared, the target is dropped and the cooldown
 * restarts from that moment.
 */
using System;
using System.Collections.Generic;

namespace LorroVia
{
    public class DropItemMagicianController : EntityController
    {
        public List<EntityController> magiceUsed = new List<EntityController>();

        public float lastMagicTime;

        public EntityController target;

        public DropItemMagicianController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            lastMagicTime = 0f;
            target = null;
            magiceUsed.Clear();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The first cooldown counts from creation.
            lastMagicTime = UnityEngine.Time.time;
        }

        protected override void UpdateMove(float deltaTime)
        {
            base.UpdateMove(deltaTime);
            DropItemMagicianControlData cd = (profile.controlInfo as DropItemMagicianControlData);
            if (target != null)
            {
                // The effect ends once magic_start_time has passed since it began.
                if (lastMagicTime + cd.magic_start_time < UnityEngine.Time.time)
                {
                    lastMagicTime = UnityEngine.Time.time;
                    MagicDwindleEnd();
                    target = null;
                }
                else
                {
                    MagicDwindUpdate();
                }
            }
            else if (lastMagicTime + cd.magic_cool_time < UnityEngine.Time.time)
            {
                switch (cd.magic_type)
                {
                    case "dwindle": MagicDwindle(); break;
                }
            }
        }

        public void MagicDwindUpdate()
        {
            DropItemMagicianControlData cd = (profile.controlInfo as DropItemMagicianControlData);
            // Scale shrinks linearly from 1 to dwindling_scale over magic_start_time. For example,
            // at half the time it is halfway between 1 and dwindling_scale.
            target.SetScale(UnityEngine.Vector2.one * UnityEngine.Mathf.Lerp(1f, cd.dwindling_scale, (UnityEngine.Time.time - lastMagicTime) / cd.magic_start_time));
        }

        public void MagicDwindleEnd()
        {
            // The scale is not reset here, so the item keeps its shrunken size.
            target.disableCaluSpeed = false;
        }

        private void MagicDwindle()
        {
            // When no entity qualifies, target stays null and the search repeats next frame,
            // because lastMagicTime is unchanged.
            target = GetDwindleTarget();
            if (target != null)
            {
                lastMagicTime = UnityEngine.Time.time;
                target.disableCaluSpeed = true;
                magiceUsed.Add(target);
            }
        }

        private static Dictionary<string, int> ln;

        private EntityController GetDwindleTarget()
        {
            List<EntityController> temLis = Game.instance.entitys;

            // Only these four lootee types can be picked.
            string[] noLockIds = new string[] { "elemental_water", "elemental_friend", "elemental_light", "elemental_fire" };

            for (int i = 0; i < temLis.Count; i++)
            {
                // Skips entities that have no lootee, were already shrunk, are below y 100, or are
                // not falling faster than 50 (speedVector.y > −50). The first match in
                // Game.instance.entitys wins.
                if (temLis[i].info.lootee == null || magiceUsed.Contains(temLis[i]) || temLis[i].position.y < 100 || temLis[i].speedVector.y > -50)
                    continue;

                if (Array.IndexOf(noLockIds, temLis[i].info.lootee.type) != -1)
                {
                    return temLis[i];
                }
            }
            return null;
        }
    }
}
