/*
 * Drives a lightning entity that runs from its own position to a target entity, with optional
 * decoration entities at each end. Initialize sets up the target and decos, move updates keep the
 * decos at both ends, and AfterUpdate drops a target that is too far away, may destroy the entity,
 * and turns on attacking once charging ends.
 */
using UnityEngine;

namespace LorroVia
{
	public class LightningController : EntityController
	{
		public EntityController startDeco;
		public EntityController targetDeco;
		
		public LightningController( EntityData entityData ) : base( entityData )
		{
		}
		
		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			startDeco = targetDeco = null;
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			
			rotation_type = "to_move";

			LightningControlData controlData = info.controlInfo as LightningControlData;
			attackerEnabled = false;
			
			// Example: charge_time 0.5 and active_time 1.5 give a 2-second lifetime, and
			// AfterUpdate enables attacking only for the last 1.5 seconds.
			lifeTimeLimit = controlData.charge_time + controlData.active_time;
			
			scaleByTarget = true;
			
			if( controlData.start_pos_follow_to_maker )
			{
				AttachTo( parent, true );
			}
			if( controlData.target_to_player )
			{
				targetEntity = root;
			}
			
			if ( !string.IsNullOrEmpty( controlData.start_deco_template_id ) )
			{
				startDeco = XMLStaticData.GetEntity( controlData.start_deco_template_id ).CreateController();
				startDeco.position = finalPosition;
				startDeco.parent = this;
				startDeco.Create();
			}
			
			if ( !string.IsNullOrEmpty( controlData.target_deco_template_id ) )
			{
				targetDeco = XMLStaticData.GetEntity( controlData.target_deco_template_id ).CreateController();
				targetDeco.position = finalPosition;
				targetDeco.parent = this;
				targetDeco.Create();
			}
			
			// Called once here so the decos sit at both ends before the first move update.
			ScaleByTarget();
		}
		
		private void ScaleByTarget()
		{
			// Without a target, the decos keep their last positions.
			if( targetEntity == null ) return;
			
			if ( startDeco != null )
				startDeco.position = position;
			if ( targetDeco != null )
				targetDeco.position = targetEntity.position;
		}
		
		protected override void UpdateMove( float deltaTime )
		{
			ScaleByTarget();
		}
		
		protected override void AfterUpdate()
		{
			LightningControlData controlData = info.controlInfo as LightningControlData;
			// A max_distance of zero or less turns off the range check.
			if( targetEntity != null && controlData.max_distance > 0 )
			{
				if(  ( targetEntity.finalPosition - finalPosition ).magnitude > controlData.max_distance )
				{
					targetEntity = null;
				}
			}
			
			// This is also reached when the range check above has just cleared the target.
			if ( targetEntity == null || targetEntity.isDestory)
			{
				if ( !controlData.show_when_none_target )
				{
					Destroy();
				}
			}
			if( GetLifeTime() > controlData.charge_time )
	        {
	              attackerEnabled = true;
	        }
		}
	}
}
