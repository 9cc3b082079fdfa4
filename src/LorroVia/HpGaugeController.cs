/*
 * Draws a health bar that follows its parent and shows only after the parent's first hit, while
 * the parent can still take damage. CreateModel caches the render's first child as the bar fill.
 * On each move update, Prodata fades the gauge in, places it at the parent's configured offset,
 * scales the fill to the health fraction and shakes it during the parent's hurt flash.
 */
using UnityEngine;

namespace LorroVia
{
	public class HpGaugeController : EntityController
	{
		private Transform hp;
		
		public HpGaugeController(EntityData entityData) : base(entityData)
		{
		}
		
		protected override void ResetDefaultValue ()
		{
			base.ResetDefaultValue();
			if (hp != null)
			{
				// Restores a full bar when the entity is reset for reuse.
				hp.localScale = Vector3.one;
			}
		}
		
		protected override void CreateModel ()
		{
			base.CreateModel();
			if (render != null)
			{
				hp = render.transform.GetChild(0);
			}
		}
		
		protected override void Initialize ()
		{
			// The gauge keeps its own rotation and is exempt from boundary checks.
			this.sync_rot_with_master = false;
			this.boundary_check_disable = true;
		}
		
		protected override void UpdateMove (float deltaTime)
		{
			if (parent == null)
			{
				return;
			}
			Prodata(deltaTime);
		}
		
		protected override void UpdateAfterDashMove (float deltaTime)
		{
			if (parent != null && Game.instance.plane != null && Game.instance.plane.dashBuff != null)
			{
				// During a dash, the gauge is placed again from the parent's position after the
				// dash move.
				position = parent.position + new Vector2(parent.info.hp_gauge.pos_x, parent.info.hp_gauge.pos_y);
			}
		}

		private void Prodata(float time)
		{
			// A firstHurtTime of 0 or more means the parent has been hurt, so the gauge stays
			// hidden until the first hit.
			bool isShow = parent.hp > 0 && parent.firstHurtTime >= 0 && (parent.IsVisible() || parent.render == null) && !parent.ceasefire && parent.attackeeEnabled && !parent.invincible && !parent.isDie;
			if (isShow)
			{
				if (parent.firstHurtTime >= 0)
				{
					// Alpha rises from 0 to 1 over the 0.3 s after the first hit; 0.15 s after it,
					// alpha is 0.5.
					color.a = Mathf.Clamp01((Time.time - parent.firstHurtTime) / 0.3f);
				}
				
				position = parent.finalPosition + new Vector2(parent.info.hp_gauge.pos_x, parent.info.hp_gauge.pos_y);
				
				if (hp != null)
				{
					// The fill width never drops below 0.01, and it stays at that floor when max
					// hp is not positive.
					float scale = 0.01f;
					if (parent.GetMaxHp() > 0)
					{
						scale = Mathf.Clamp(parent.hp / parent.GetMaxHp(), 0.01f, 1f);
					}
					Vector3 ls = hp.localScale;
					ls.x = scale;
					hp.localScale = ls;
				}
				
				if (parent.lastHurtTime >= 0f && Time.time < parent.lastHurtTime + parent.hurtFlashTime)
				{
					// Jitters by up to 5 units for as long as the parent's hurt flash lasts.
					shakePosition = UnityEngine.Random.insideUnitCircle * 5f;
				}
				else
				{
					shakePosition = Vector2.zero;
				}
			}
			render.gameObject.SetActive(isShow);
		}
	}
}
