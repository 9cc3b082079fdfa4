/*
 * Spawns a lightning strike. It moves to an enemy found by FindEnemy, or to standardHeight -
 * default_pos_y at its current x when none is found. It then creates three children from the
 * configured templates at that point, with this entity's angle and this entity as parent, and
 * destroys itself once all three are destroyed.
 */
using UnityEngine;

namespace LorroVia
{
	public class CallLightningSkillController : EntityController
	{
		
		private EntityController entity1 = null;
		private EntityController entity2 = null;
		private EntityController entity3 = null;
		public CallLightningSkillController(EntityData entityData) : base(entityData) { }

		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			entity1 = entity2 = entity3 = null;
		}

		protected override void Initialize()
		{
			var controlData = this.profile.controlInfo as CallLightningSkillControlData;
			targetEntity = FindEnemy (360, 0, 0, -1);
			if (targetEntity != null) {
				position = targetEntity.position;
			} else {
				position = new Vector2 (position.x, Game.standardHeight - controlData.default_pos_y);
			}

			entity1 = XMLStaticData.GetEntity(controlData.call_lightning_template).CreateController();
			entity1.position = position;
			entity1.parent = this;
			entity1.angle = this.angle;
			entity1.Create();

			entity2 = XMLStaticData.GetEntity(controlData.flash_template).CreateController();
			entity2.position = position;
			entity2.parent = this;
			entity2.angle = this.angle;
			entity2.Create();

			entity3 = XMLStaticData.GetEntity(controlData.nova_template).CreateController();
			entity3.position = position;
			entity3.parent = this;
			entity3.angle = this.angle;
			entity3.Create();
		}

		protected override void AfterUpdate()
		{
			// Reads each child's isDestory flag, so this depends on the three children created in
			// Initialize.
			if (entity3.isDestory && entity1.isDestory && entity2.isDestory) {
				Destroy();
			}
		}

	}
}
