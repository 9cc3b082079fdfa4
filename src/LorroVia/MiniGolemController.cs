/*
 * Controls one mini golem in a group. It waits for drop_delay and then falls at drop_speed. Enough
 * damage during the fall applies an upward force that slows it. Once timeBeforeDive has passed
 * after that, every golem in the shared sibling list is sent into a dive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	public class MiniGolemController : EntityController
	{
		private MiniGolemControlData controlData;

		private bool diving;
		private float speedChangeTime;
		private float timeBeforeDive = 2f;
		
		public List<MiniGolemController> siblings;

		public GolemStatus curStatus;
		
		public MiniGolemController( EntityData entityData ) : base( entityData )
		{
			name = "MiniGolem";
		}

		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();

			timeBeforeDive = 2f;
			diving = false;
			speedChangeTime = 0f;
			siblings = null;
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			controlData = profile.controlInfo as MiniGolemControlData;
			curStatus = GolemStatus.Waiting;
			
			SetSpeedY( -controlData.drop_speed );
		}

		protected override void UpdateMove( float deltaTime )
		{
			if ( isDestory ) return;

			if ( curStatus == GolemStatus.Waiting )
			{
				if ( GetLifeTime() > controlData.drop_delay )
				{
					curStatus = GolemStatus.Droping;
				}
				else
					return;
			}

			
			Vector2 v2 = speedVector;
			// Upward speed caused by the slowing force is capped at zero and the force is removed,
			// so a hurt golem slows to a stop instead of rising.
			if ( v2.y > 0 )
			{
				v2.y = Mathf.Min( v2.y, 0 );
				speedVector = v2;
				
				force_acceleration.y = 0;
			}
			
			// Uses Time.time, which is stamped in AfterHurt, and needs siblings to have been set
			// by the group before this branch runs.
			if (curStatus == GolemStatus.Decreasing && Time.time - speedChangeTime > timeBeforeDive)
			{
				foreach (MiniGolemController controller in siblings)
				{
					// This golem is in its own sibling list, so its Dive sets its status to Diving
					// and stops this branch from repeating.
					controller.Dive(-controlData.damage_decrease_speed);
				}
			}
		}

		protected override void AfterHurt()
		{
			if ( curStatus == GolemStatus.Droping && damaged > controlData.max_drop_stop_damage )
			{
				force_acceleration.y = controlData.drop_speed/2;
				speedChangeTime = Time.time;

				curStatus = GolemStatus.Decreasing;
			}

			base.AfterHurt();
		}
		
		public void Dive(float diveSpeed)
		{			
			force_acceleration.y = 0;
			SetSpeedY(diveSpeed);

			curStatus = GolemStatus.Diving;
		}

	}
}
