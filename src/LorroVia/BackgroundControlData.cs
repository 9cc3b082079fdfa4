/*
 * Settings for a scrolling background: up to four image names, a map type and an offset multiplier
 * that starts at 1, consumed by BackgroundController.
 */
namespace LorroVia
{
	public class BackgroundControlData : ControlClass
	{
		public string image1;

		public string image2;

		public string image3;

		public string image4;

		public int map_type;

		public float offestMuit = 1f;

		public override EntityController CreateController(EntityData v)
		{
			return new BackgroundController(v);
		}
	}
}
