/*
 * Settings for a dropped item: launch speeds, gravity, x and y randomisation, shrinking, a
 * follow-the-player mode and a template to drop. The launch defaults push upward at 750 against a
 * gravity of -2000, with 270 sideways speed. Asset collection adds the drop template's assets to
 * those of the modules, and a DropItemController runs the entity.
 */
using System.Collections.Generic;

namespace LorroVia
{
	public class DropItemControlData : ControlClass
	{
		public float gravity_acceleration = -2000f;

		public float init_speed_y = 750f;

		public float init_speed_x = 270f;

		/// <summary>
		/// Lower bound, as a fraction, of the random factor applied to the x launch speed.
		/// </summary>
		public float init_speed_x_random_multiplier_min = 0.2f;

		public float dwindle_time = 0.4f;

		public float section0Range = 0.35f;

		public bool speed_y_randomize;

		public bool pos_x_randomize;

		public bool dwindling_enable;

		public string drop_template_id;

		public float max_speed;

		public string bouncing_circle_id;

		public bool follow_player;

		public float follow_speed;

		public override void GetAssetIds(List<string> result, HashSet<EntityData> callStack)
		{
			base.GetAssetIds(result, callStack);
			// Skipped when the id is null or empty; otherwise the template's assets are gathered
			// recursively.
			if (!string.IsNullOrEmpty(drop_template_id))
			{
				XMLStaticData.GetEntity(drop_template_id).GetAssetIds(result, callStack);
			}
		}

		public override EntityController CreateController(EntityData v)
		{
			return new DropItemController(v);
		}
	}
}
