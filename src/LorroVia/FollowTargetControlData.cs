/*
 * Chase settings: speed, rotation lock, target name and what happens on approach, tagged
 * "follow_target_control"; it gets a plain EntityController.
 */
namespace LorroVia
{
	public class FollowTargetControlData : ControlClass
	{
		public float speed;

		public bool rotation_lock;

		public string target;

		public bool approach_disappear;

		public float approach_distance;

		public string approach_spawn_template_id;

		public FollowTargetControlData()
		{
			type = "follow_target_control";
		}
	}
}
