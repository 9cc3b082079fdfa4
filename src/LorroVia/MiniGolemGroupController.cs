/*
 * Spawns a row of mini golems from two templates and then removes itself. Initialize copies the
 * configured count of each kind. CreateEntities chooses a kind for each slot with a coin flip and
 * falls back to whichever kind still has golems left. Each golem is placed one step further along
 * x, and all of them get the same sibling list so they can dive together. The group entity
 * destroys itself once its lifetime passes one second.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	public class MiniGolemGroupController : EntityController
	{
		private MiniGolemGroupData controlData;

		private float curOffset = 50f;

		private int curElement_1_count;
		private int curElement_2_count;
		

		private float initPosY_Inv = 50f;

		private List<MiniGolemController> siblings;
		
		public MiniGolemGroupController( EntityData entityData ) : base( entityData )
		{
			name = "MiniGolemGroup";
		}

		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();

			curElement_1_count = curElement_2_count = 0;
			curOffset = 50f;
			initPosY_Inv = 50f;
			siblings = null;
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			controlData = profile.controlInfo as MiniGolemGroupData;
			curElement_1_count = controlData.element_1_count;
			curElement_2_count = controlData.element_2_count;
			siblings = new List<MiniGolemController>();

			// 创建实体
			CreateEntities();
		}

		
		
		protected override void UpdateMove( float deltaTime )
		{
			if ( isDestory ) return;
			
			if ( GetLifeTime() > 1 )
			{
				Destroy();
			}
		}

		private void CreateEntities()
		{
			// 总的生成道具数
			int totalCount = controlData.element_1_count + controlData.element_2_count;
			
			float randNum;
			MiniGolemController controller;
			for (int i = 0; i < totalCount; ++i)
			{
				randNum = (float)random.NextDouble();

				// Example: with counts 1 and 3, once the single element-1 golem is used, every
				// later slot takes element 2, so the totals always match the configured counts.
				if (curElement_1_count > 0 && (randNum < 0.5f || curElement_2_count <= 0))
				{
					controller = CreateEntity(controlData.element_1_template_id, curOffset);
					curElement_1_count--;
				}
				else
				{
					controller = CreateEntity(controlData.element_2_template_id, curOffset);
					curElement_2_count--;
				}
				// Example: width 600 with 4 golems gives x offsets of 50, 200, 350 and 500.
				curOffset += controlData.width/totalCount;

				siblings.Add(controller);
			}
			
			foreach (MiniGolemController golem in siblings)
			{
				golem.siblings = siblings;
			}
		}

		/// <summary>
		/// 创建小石头实体
		/// </summary>
		/// <returns>实体</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="offsetX">Offset x. 初始位置X偏移</param>
		private MiniGolemController CreateEntity(string id, float offsetX)
		{
			EntityController controller = XMLStaticData.GetEntity( id ).CreateController();
			// Each golem starts initPosY_Inv (50) below Game.standardHeight.
			controller.position = new Vector2(offsetX, Game.standardHeight - initPosY_Inv);
			controller.parent = this;
			controller.Create();

			// Returns null if the template's controller isn't a MiniGolemController.
			return controller as MiniGolemController;
		}
	}
}
