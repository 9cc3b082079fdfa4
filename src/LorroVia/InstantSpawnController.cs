/*
 * Enables all of its spawners on initialization and destroys itself once every enabled spawner
 * reports that it has finished.
 */
using UnityEngine;

namespace LorroVia
{
	public class InstantSpawnController : EntityController
	{
		public InstantSpawnController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void Initialize ()
		{
			foreach (SpawnerController s in spawners)
			{
				s.SetEnabled(true);
			}
		}
		
		protected override void AfterUpdate ()
		{
			bool allfinish = true;
			if (this.spawners == null) return;
			foreach(SpawnerController s in spawners)
			{
				// Disabled spawners do not count when deciding whether spawning is done.
				if (s.enabled && !s.IsFinish())
				{
					allfinish = false;
				}
			}
			if (allfinish)
			{
				Destroy();
			}
		}
	}
}
