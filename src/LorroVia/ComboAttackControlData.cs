/*
 * Combo-attack settings, a combo cap, a flag and an ordered list of combo templates, tagged
 * "combo_attack" and run by a ComboAttackController.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class ComboAttackControlData : ControlClass
	{
		public float max_combo;

		public bool maker_attacker_disable;

		public List<ComboData> combos;

		public ComboAttackControlData()
		{
			type = "combo_attack";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new ComboAttackController(v);
		}
	}
}
