/*
 * Holds one team's battle loadout: level, fight power, entity profiles for each slot, two ids, and
 * gold and score multipliers that start at 1.
 */
namespace LorroVia
{
    public class BattleProfile
    {
        public int teamLevel;
        public int fightPower;
        public EntityProfile bird = new EntityProfile();
        public EntityProfile plane = new EntityProfile();
        public EntityProfile weapon = new EntityProfile();
        /// <summary>
        /// Four pet slots, each filled with a new empty profile at construction.
        /// </summary>
        public EntityProfile[] pets = new EntityProfile[] { new EntityProfile(), new EntityProfile(), new EntityProfile(), new EntityProfile()};
        public EntityProfile smallGun = new EntityProfile();
        public string CatapultId;
        public string furyEffectId;
        public float goldBonus = 1.0f;
        public float scoreBonus = 1.0f;
    }
}
