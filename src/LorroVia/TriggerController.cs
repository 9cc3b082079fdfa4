/*
 * Gates and fires one data-defined trigger for its parent entity. Check decides, without changing
 * state, whether a one-shot trigger is still unused, any repeat cooldown has passed and every
 * condition holds. DoTrigger then records the firing time and runs each action through
 * Game.instance.RunAction.
 */
using UnityEngine;

namespace LorroVia {
    public class TriggerController {

        public EntityController parent;
        public bool triggered;
        /// <summary>
        /// A value of -1 means the trigger has never fired, which disables the cooldown test in
        /// Check.
        /// </summary>
        public float lastTriggerTime = -1f;
        public TriggerData data;

        public TriggerController(TriggerData data, EntityController parent)
        {
            this.data = data;
            this.parent = parent;
        }

        public void Reset()
        {
            lastTriggerTime = -1f;
            triggered = false;
        }

        public bool Check(string action, object[] objects = null)
        {
            if (triggered && !data.repeated)
            {
                return false;
            }
            // The cooldown runs on Time.time: with repeated_cooltime 2 and a firing at 10, Check
            // fails until time 12.
            if (lastTriggerTime >= 0f && Time.time < lastTriggerTime + data.repeated_cooltime)
            {
                return false;
            }
            // All conditions must pass; an empty list lets the trigger fire.
            for (int i = 0; i < data.conditions.Count; i ++)
            {
                bool cond = data.conditions[i].Check(parent, action, objects);
                if (!cond)
                {
                    return false;
                }
            }
            return true;
        }

        public void DoTrigger()
        {
            triggered = true;
            lastTriggerTime = Time.time;
            int count = data.actions.Count;
            for (int i = 0; i < count; i ++ )
            {
                var action = data.actions[i];
                var entity = action.GetEntity(parent, "target", "id", "self");
                Game.instance.RunAction(action, parent, entity);
            }
        }

        public void Destory()
        {
            Reset();
        }
    }
}
