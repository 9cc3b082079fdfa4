/*
 * Drives a phoenix entity whose speed limits and collision scale come from its control data. Its
 * scale pulses over time, and it slows down each time it attacks.
 */
using UnityEngine;

namespace LorroVia
{
	public class PhoenixController : EntityController
	{
		public PhoenixController( EntityData entityData ) : base( entityData )
		{
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			PhoenixControlData controlData = profile.controlInfo as PhoenixControlData;
			max_speed = controlData.max_speed;
			speed = controlData.init_speed;
			acceleration = controlData.acceleration;
			force_acceleration = Vector2.zero;
			scale_collision = controlData.scale_collision;
		}
		
		protected override void UpdateMove( float deltaTime )
		{
			PhoenixControlData controlData = profile.controlInfo as PhoenixControlData;
			float ct = GetLifeTime() / controlData.scale_time;
			float sinValue = Mathf.Sin( ct * (float)Mathf.PI * 2 );
			// The divisor moves between min_scale and max_scale with period scale_time, and scale
			// is its inverse. Example: with min 1 and max 2 at lifetime 0, sin is 0, the divisor
			// is 1.5 and the scale is about 0.67.
			scale = Vector2.one / ( ( sinValue * 0.5f + 0.5f ) * ( controlData.max_scale - controlData.min_scale )  + controlData.min_scale );
		}
		
		protected override void AfterAttack()
		{
			PhoenixControlData controlData = profile.controlInfo as PhoenixControlData;
			if( controlData.slow_down_on_attack > 0 )
			{
				// Each attack lowers speed by slow_down_on_attack, but never below
				// slow_down_limit.
				speed = Mathf.Max( controlData.slow_down_limit, speed - controlData.slow_down_on_attack );
			}
		}
	}
}
