/*
 * Drop timing and speed plus damage limits for stopping it, tagged "mini_golem" and run by
 * MiniGolemController.
 */
namespace LorroVia
{
	public class MiniGolemControlData : ControlClass
	{
		public float drop_delay;

		public float drop_speed;

		public float max_drop_stop_damage;

		public float damage_decrease_speed;

		public MiniGolemControlData()
		{
			type = "mini_golem";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new MiniGolemController(v);
		}
	}
}
