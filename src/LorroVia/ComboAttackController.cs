/*
 * Spawns a chain of follow-up bullets. After each attack, AfterAttack creates the next combo
 * entry's template at this entity's final position, with this entity as parent. It does so until
 * max_combo bullets have been spawned. comboIndex goes back to zero whenever the controller's
 * defaults are reset.
 */
using UnityEngine;

/// <summary>使用连击型子弹的控制器，会产生顺序型子弹 </summary>
namespace LorroVia
{
    public class ComboAttackController : EntityController
    {
        public int comboIndex;

        public ComboAttackController(EntityData entityData)
            : base(entityData)
        {

        }

        protected override void ResetDefaultValue()
        {
            base.ResetDefaultValue();
            comboIndex = 0;
        }

        /// <summary>每次发射都创建下一个子弹并发射（如果没达到最大连击数）</summary>
        override protected void AfterAttack()
        {
            ComboAttackControlData ca = profile.controlInfo as ComboAttackControlData;
            if (comboIndex < ca.max_combo)
            {
                // Entries cycle by modulo, so with 2 combos and max_combo 5 the templates used are
                // indices 0, 1, 0, 1, 0.
                ComboData combo = ca.combos[comboIndex % ca.combos.Count];
                EntityController weapon = XMLStaticData.GetEntity(combo.template_id).CreateController();
                weapon.position = finalPosition;
                weapon.parent = this;
                weapon.Create();
                comboIndex++;
            }
        }
    }
}
