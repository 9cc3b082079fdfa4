/*
 * Drives an entity that, after an entry delay, locks onto an enemy. It then flies to a random
 * point on a ring around that enemy, turns to face it, enables its spawners and repeats with a new
 * point. StartAttack records the start pose and picks the end pose. UpdateMove interpolates
 * between them using Time.time and cycles through the move, fire and restart phases. The lifetime
 * limit covers life_time plus the entry delay.
 */
using UnityEngine;

namespace LorroVia
{
	public class FinFunnelController : EntityController
	{
		private Vector2 endMovePostion;
		private Vector2 startMovePostion;
		private float startMoveAngle;
		private float endMoveAngle;
		private bool fired;
		private bool changeTarget;
		/// <summary>
		/// -1 means no attack has started; UpdateMove moves the entity only after StartAttack sets
		/// this.
		/// </summary>
		private float startMoveTime = -1;
		
		public FinFunnelController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			startMoveAngle = -1;
			endMovePostion = Vector2.zero;
			startMovePostion = Vector2.zero;
			startMoveAngle = endMoveAngle = 0;
			fired = changeTarget = false;
		}
		
		protected override void Initialize ()
		{
			base.Initialize();
			FinFunnelControlData fdata = this.info.controlInfo as FinFunnelControlData;
			// The entry delay is added so the active period after it still lasts the full
			// life_time.
			this.lifeTimeLimit = fdata.life_time + fdata.entry_delay;
		}
		
		private void StartAttack()
		{
			FinFunnelControlData fdata = this.info.controlInfo as FinFunnelControlData;
			startMoveTime = Time.time;
			startMoveAngle = this.angle;
			startMovePostion = this.position;
			// The end point is at a random angle and a random distance between inner_radius and
			// outer_radius from the target; radii 100 and 200 with a draw of 0.5 give 150.
			endMovePostion = targetEntity.position + GetAngleVector(((float)random.NextDouble()) * 360f, fdata.inner_radius + (float)random.NextDouble() * (fdata.outer_radius - fdata.inner_radius));
			// The end angle points from the end position toward the target.
			endMoveAngle =  GetVectorAngle(targetEntity.position - endMovePostion);
			fired = false;
		}
		
		protected override void UpdateMove(float deltaTime)
		{
			FinFunnelControlData fdata = this.info.controlInfo as FinFunnelControlData;
			float lifeTime = GetLifeTime();
			if (lifeTime >= fdata.entry_delay)
			{
				if (targetEntity != null && targetEntity.isDie)
				{
					targetEntity = null;
				}
				if (targetEntity == null)
				{
					targetEntity = FindEnemy(360f, 0, 0f, -1);
					if (targetEntity != null)
					{
						StartAttack();
					}
				}
				
				if (targetEntity != null)
				{
					if (startMoveTime >= 0)
					{
						float time = Time.time - startMoveTime;
						// changeTarget chooses which configured duration the move phase uses.
						float moving_sec = changeTarget ? fdata.moving_sec : fdata.fire_turn_sec;
						if (time <= moving_sec)
						{
							position = Vector2.Lerp(startMovePostion, endMovePostion, time / moving_sec);
							angle = Mathf.LerpAngle(startMoveAngle, endMoveAngle, time / moving_sec);
						}
						else if (time <= moving_sec + fdata.fire_after_delay)
						{
							// Spawners are enabled once per cycle during the fire_after_delay
							// window; fired stops repeat calls and is cleared by StartAttack.
							if (!fired)
							{
								SetSpawnersEnabled(true);
								fired = true;
							}
						}
						else
						{
							// Once the move and fire windows have passed, a new ring point around
							// the same target is chosen.
							StartAttack();
						}
					}
				}
				else
				{
					// With no target, the entity spins in place at idle_turn_speed.
					this.angle += deltaTime * fdata.idle_turn_speed;
				}
			}
			
		}
	}
}
