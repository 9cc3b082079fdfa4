/*
 * Lightning settings: charge and active times, decoration templates at start and target, behaviour
 * without a target, start-position following, player targeting and a distance cap, run by
 * LightningController.
 */
namespace LorroVia
{
	public class LightningControlData : ControlClass
	{
		public float charge_time;

		public float active_time;

		public string target_deco_template_id;

		public bool show_when_none_target;

		public string start_deco_template_id;

		public bool start_pos_follow_to_maker;

		public bool target_to_player;

		public float max_distance;

		public override EntityController CreateController(EntityData v)
		{
			return new LightningController(v);
		}
	}
}
