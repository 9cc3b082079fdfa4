/*
 * Group layout settings: counts and templates for two element kinds, a width and a link template,
 * run by a MiniGolemGroupController.
 */
namespace LorroVia
{
	public class MiniGolemGroupData : ControlClass
	{
		public int element_1_count;

		public int element_2_count;

		public float width;

		public string element_1_template_id;

		public string element_2_template_id;

		public string link_template_id;

		public override EntityController CreateController(EntityData v)
		{
			return new MiniGolemGroupController(v);
		}
	}
}
