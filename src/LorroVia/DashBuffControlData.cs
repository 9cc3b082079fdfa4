/*
 * Dash buff settings: lifetime and two speed multipliers, each starting at 2, used by
 * DashBuffController.
 */
namespace LorroVia
{
	public class DashBuffControlData : ControlClass
	{
		public float life_time;

		public float dashSpeed = 2f;

		public float dashChapterSpeed = 2f;

		public override EntityController CreateController(EntityData v)
		{
			return new DashBuffController(v);
		}
	}
}
