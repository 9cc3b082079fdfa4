/*
 * Link distance limits and two visual templates, one per level, tagged "mini_golem_link".
 */
namespace LorroVia
{
	public class MiniGolemLinkDataControlData : ControlClass
	{
		public float distance_limit;

		public float distance_level_2;

		public string level_1_visualize_template_id;

		public string level_2_visualize_template_id;

		public MiniGolemLinkDataControlData()
		{
			type = "mini_golem_link";
		}
	}
}
