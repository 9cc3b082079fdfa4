/*
 * Power buff settings (lifetime, fury flag, unique by default) that build a PowerBuffController.
 */
namespace LorroVia
{
	public class PowerBuffControlData:ControlClass
	{
		public float life_time;
		public bool fury_state;
		public bool unique = true;

		public PowerBuffControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new PowerBuffController(v);
		}
	}
}
