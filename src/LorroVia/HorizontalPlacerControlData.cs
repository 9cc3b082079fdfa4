/*
 * A single horizontal rate passed to the HorizontalPlacerController it creates.
 */
namespace LorroVia
{
	public class HorizontalPlacerControlData : ControlClass
	{
		public float horizontal_rate;

		public override EntityController CreateController(EntityData v)
		{
			return new HorizontalPlacerController(v);
		}
	}
}
