/*
 * Describes one attached part: name, effect id, angle, whether it follows the entity's rotation
 * (on by default), level and draw order.
 */
namespace LorroVia
{
	public class EntityPartData
	{
		public string name;

		public string effect_id;

		public float angle;

		public bool use_entity_rot = true;

		public string nameId;

		public int level;

		public int z_order;
	}
}
