/*
 * Settings for a DragonChainLightningController: a pattern list, search angle, rotation and
 * y-scale flags and a check on the attacked entity's state.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class DragonChainLightningControlData : ControlClass
	{
		public List<PatternData> pattern_list;

		public float search_angle;

		public bool body_rotation;

		public bool change_scale_y;

		public bool attackee_state_check;

		public override EntityController CreateController(EntityData v)
		{
			return new DragonChainLightningController(v);
		}
	}
}
