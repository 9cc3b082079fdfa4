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
			
			// Lifetime and speed come from the control data.
			lifeTimeLimit = controlData.life_time;
			speed = controlData.speed;
		}
		
		protected override void UpdateMove( float deltaTime )
		{
			CloudControlData controlData = profile.controlInfo as CloudControlData;
			
			
		}
	}
}
