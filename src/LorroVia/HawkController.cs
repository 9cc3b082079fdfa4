/*
 * After each attack, enables all of the entity's spawners if its control data sets
 * activate_all_spawner.
 */
using UnityEngine;

namespace LorroVia
{
	public class HawkController : EntityController
	{
		public HawkController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void AfterAttack()
		{
			HawkControlData data = profile.controlInfo as HawkControlData;
			if (data.activate_all_spawner)
			{
				SetSpawnersEnabled(true);
			}
		}
	}
}
