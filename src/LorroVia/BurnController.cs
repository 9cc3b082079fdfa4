/*
 * Applies damage or healing over time to its parent. Whenever at least inv seconds have passed
 * since the last tick, it applies damage * elapsed / dur, capped at what is left. It marks itself
 * destroyed once the total is reached or the parent is gone.
 */
using UnityEngine;

namespace LorroVia
{
    public class BurnController
    {

        public EntityController parent;

        public EntityController damageSource;

        public string type;

        public float dur;

        public float inv;

        public float lastDamageTime;

        public float damage;

        public float damaged;

        public bool isDestory;

        public bool isHeal;

        public BurnController()
        {
            this.damaged = 0f;
            this.lastDamageTime = Time.time;
        }

        public void Update(float deltaTime)
        {
            if (this.parent.isDestory)
            {
                this.isDestory = true;
            }
            if (!this.isDestory)
            {
                // A negative damage becomes 0, so the first tick applies nothing and ends the
                // effect.
                if (this.damage < 0f)
                {
                    this.damage = 0f;
                }
                float elapsed = Time.time - this.lastDamageTime;
                if (elapsed >= this.inv)
                {
                    // With damage 100, dur 5 and inv 1, a tick after 1.02 s applies 20.4; the cap
                    // keeps the running total at exactly damage.
                    float amount = this.damage * elapsed / this.dur;
                    if (amount > this.damage - this.damaged)
                    {
                        amount = this.damage - this.damaged;
                    }
                    this.damaged += amount;
                    if (this.isHeal)
                    {
                        this.parent.AddHealth(amount);
                    }
                    else
                    {
                        this.parent.Hurt(this.damageSource, amount, true, false);
                    }
                    this.lastDamageTime = Time.time;
                    if (this.damaged >= this.damage)
                    {
                        this.isDestory = true;
                    }
                }
            }
        }
    }
}
