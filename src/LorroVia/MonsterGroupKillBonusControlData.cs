/*
 * Kill-bonus rules: time bonus, champion and spawn filters, count, and optional custom gold, run
 * by MonsterGroupKillBonusController.
 */
namespace LorroVia
{
	public class MonsterGroupKillBonusControlData : ControlClass
	{
		public float time_bonus;

		public bool target_is_champion;

		public bool include_spawned;

		public bool no_disappear_termination;

		public int count;

		public bool custom_gold_making;

		public int gold_ammount;

		public override EntityController CreateController(EntityData v)
		{
			return new MonsterGroupKillBonusController(v);
		}
	}
}
