/*
 * Moves an entity only along x to follow an enemy, either eased with SmoothDamp or at a constant
 * rate with MoveTowards. A new target is searched for when none is held or the held one has died.
 * The smoothing time is set once for each new target.
 */
using UnityEngine;

namespace LorroVia
{
	public class HorizontalTrackerController : EntityController
	{
		private float currentVelocity;
		private float smooth_time;
		
		public HorizontalTrackerController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			currentVelocity = 0f;
			smooth_time = 0f;
		}
		
		protected override void UpdateMove(float deltaTime)
		{
			HorizontalTrackerControlData hdata = profile.controlInfo as HorizontalTrackerControlData;
			
			if (targetEntity != null && targetEntity.isDie)
			{
				targetEntity = null;
			}
			
			if (targetEntity == null)
			{
				targetEntity = FindEnemy(360f, hdata.max_grade_to_compare, 0, -1);
				if (targetEntity != null)
				{
					// The smoothing time is the time needed to cover the current x gap at speed; a
					// gap of 300 at speed 600 gives 0.5 s.
					this.smooth_time = Mathf.Abs((targetEntity.position - this.position).x) / hdata.speed;
				}
			}
			
			if (targetEntity != null)
			{
				Vector2 dt = targetEntity.position - this.position;
				if (hdata.smooth)
				{
					// speed also caps SmoothDamp's velocity; currentVelocity carries between
					// frames and is cleared in ResetDefaultValue.
					this.position = new Vector2(Mathf.SmoothDamp(this.position.x, targetEntity.position.x, ref currentVelocity, smooth_time, hdata.speed), this.position.y);
				}
				else
				{
					this.position = new Vector2(Mathf.MoveTowards(this.position.x, targetEntity.position.x, Time.deltaTime * hdata.speed), this.position.y);
				}
			}
		}
	}
}
