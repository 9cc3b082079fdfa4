using UnityEngine;

namespace LorroVia
{
	public class PlaneController : EntityController
	{
		public PlaneController( EntityData entityData ) : base( entityData )
		{
		}
		
		protected override void Initialize()
		{
			CloudControlData controlData = profile.controlInfo as CloudControlData;
			
			// Lifetime and speed come from cloud control data. A plane's own control data holds
			// neither, so it keeps the template's life_time.
			if (controlData != null)
			{
				lifeTimeLimit = controlData.life_time;
				speed = controlData.speed;
			}
		}
		
		protected override void UpdateMove( float deltaTime )
		{
			CloudControlData controlData = profile.controlInfo as CloudControlData;
			
			
		}
	}
}
