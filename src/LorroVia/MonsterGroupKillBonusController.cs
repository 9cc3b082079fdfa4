/*
 * Handles a group kill bonus entity, which reads its bonus control data during initialization and
 * then destroys itself in the same step.
 */
using UnityEngine;

namespace LorroVia
{
	public class MonsterGroupKillBonusController : EntityController
	{
		public MonsterGroupKillBonusController( EntityData entityData ) : base( entityData )
		{
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			MonsterGroupKillBonusControlData controlData = info.controlInfo as MonsterGroupKillBonusControlData;
			if(controlData.time_bonus > 0){//时间奖励
			}
			if( controlData.gold_ammount > 0){//金币
			}
			Destroy();
		}
	}
}
