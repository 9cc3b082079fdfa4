/*
 * Spawn card skill settings holding three spawner index lists as strings. The constructor tags the
 * type as simple_spawn_card_skill, and CreateController builds a SimpleSpawnCardSkillController.
 */
using UnityEngine;

namespace LorroVia
{
	public class SimpleSpawnCardSkillControlData : ControlClass
	{
		public bool delay_displayer_disable;

		public string attack_spawner_indices;

		public string normal_spawner_indices;

		public string ex_spawner_indices;

		public SimpleSpawnCardSkillControlData()
		{
			type = "simple_spawn_card_skill";
		}

		public override EntityController CreateController(EntityData v)
		{
			return new SimpleSpawnCardSkillController(v);
		}
	}
}
