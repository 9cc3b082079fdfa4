/*
 * Painter wizard settings: x and y move ranges, move and stay times, a paint position, a cast
 * animation, an effect id, a repeat count and escape motion. The x bounds default to 100 and 700,
 * and the y bounds to 100 and 600. CreateController builds a WizardPainterController.
 */
using UnityEngine;

namespace LorroVia
{
	public class WizardPainterControlData:ControlClass
	{
		public float move_x_min;
		public float move_x_max;
		public float move_y_min;
		public float move_y_max;
		public float move_time;
		public float stay_time;
		public float paint_x;
		public float paint_y;
		public string cast_animation_name;
		public string effect_entity_id;
		public int repeat_count;
		public float boundary_check_start_delay;
		public float escape_angle;
		public float escape_acceleration;
		public float bound_x_min=100;
		public float bound_x_max=700;
		public float bound_y_min=100;
		public float bound_y_max=600;

		public WizardPainterControlData()
		{
		}

		public override EntityController CreateController(EntityData v)
		{
			return new WizardPainterController(v);
		}
	}
}
