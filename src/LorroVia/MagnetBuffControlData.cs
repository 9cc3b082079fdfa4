/*
 * Magnet buff lifetime, a uniqueness flag that starts true and an item limit, run by
 * MagnetBuffController.
 */
namespace LorroVia
{
	public class MagnetBuffControlData : ControlClass
	{
		public float life_time;

		public bool unique = true;

		public string drop_item_limit;

		public override EntityController CreateController(EntityData v)
		{
			return new MagnetBuffController(v);
		}
	}
}
