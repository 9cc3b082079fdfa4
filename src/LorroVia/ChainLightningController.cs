/*
 * Chains lightning from enemy to enemy. Each hop searches around the last hit point, within a cone
 * around the previous direction, and spawns a lightning child whose template depends on the hop
 * distance. The chain then continues from the new target. Hops are spaced by interval and capped
 * at lightning_cascading_count, and the controller destroys itself once the chain is done and
 * every lightning it spawned is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia {
	public class ChainLightningController:EntityController {

		/// <summary>
		/// Enemies already hit; passed to FindEnemy to exclude them only when maker_check is set.
		/// </summary>
		private List<EntityController> list;
		private List<EntityController> lights;
		private float curAngle;
		private EntityController curEntity;
		public float distance_scale; //雷电距离缩放比例
		private int i;
		/// <summary>
		/// -1 marks that no hop has happened yet, so the first hop is not delayed.
		/// </summary>
		private float lastLightTime = -1;

		public ChainLightningController (EntityData entityData) : base (entityData) { }

		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			lights = null;
			list = null;
			curAngle = 0;
			curEntity = null;
			i = 0;
			lastLightTime = -1;
			this.distance_scale = 1;
		}

		protected override void Initialize() {
			var controlData = this.profile.controlInfo as ChainLightningControlData;
			lights = new List<EntityController>();
			list = new List<EntityController>();
			AttachTo (parent);
			curAngle = this.angle;
			curEntity = this;
			i = 0;

		}

		protected override void UpdateMove(float deltaTime) {
			var controlData = this.profile.controlInfo as ChainLightningControlData;
			// lastLightTime becomes the current time after each hop, so with a positive interval
			// at most one hop fires per frame, while with interval 0 the whole chain forms in one
			// frame.
			while (i < controlData.lightning_cascading_count && (lastLightTime == -1 || Time.time >= lastLightTime + controlData.interval))
			{
				EntityController targetEntity = FindEnemy(curEntity.position, curAngle, controlData.search_angle, 0, controlData.min_distance, controlData.max_distance * this.distance_scale, controlData.maker_check ? list : null);

				if (targetEntity == null)
				{
					// Finding no target ends the chain by setting i to the cap.
					i = controlData.lightning_cascading_count;
					break;
				}
				list.Add (targetEntity);
				float curDis = (curEntity.position - targetEntity.position).magnitude;
				LightningData lightningData = controlData.GetLightningData(curDis);
				EntityData childData =  XMLStaticData.GetEntity(lightningData.id);
				EntityController child = childData.CreateController();
				child.parent = this;
				child.position = curEntity.finalPosition;
				child.AttachTo(curEntity);
				child.targetEntity = targetEntity;
				child.angle = GetVectorAngle(targetEntity.position - curEntity.position);
				// With only_valid_target the child's own attacker is disabled, and it hits its
				// target directly through Attack.
				child.attackerEnabled = !controlData.only_valid_target;

				child.Create();
				lights.Add(child);
				if (controlData.only_valid_target)
				{
					child.Attack(targetEntity);
				}
				this.curAngle = GetVectorAngle(targetEntity.position - curEntity.position);
				curEntity = targetEntity;
				i++;
				lastLightTime = Time.time;
			}
		}

		protected override void AfterUpdate()
		{
			var controlData = this.profile.controlInfo as ChainLightningControlData;
			bool allDead = true;
			foreach (var ele in this.lights)
			{
				if (!ele.isDestory)
				{
					allDead = false;
				};
			}
			// A chain that found no target has no lights and ends here right away.
			if (allDead && i >= controlData.lightning_cascading_count)
			{
				Destroy();
		    }
		}

	}
}
