/*
 * Two flags read by the HawkController this creates, tagged "hawk_control".
 */
namespace LorroVia
{
	public class HawkControlData : ControlClass
	{
		public bool maker_destroyed;

		public bool activate_all_spawner;

		public HawkControlData()
		{
			type = "hawk_control";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new HawkController(v);
		}
	}
}
