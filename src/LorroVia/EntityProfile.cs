/*
 * Holds an entity's stats and ability table. SetData copies values from a Lua table and leaves any
 * field whose key is missing at its current value. It also writes CatapultId into the shared
 * Game.instance.profile. Abilities map an index to key/value strings; SetData replaces them
 * wholesale, while AddAbility adds to them, either entry by entry or from a packed string. Attack
 * totals sum the elemental and normal values, and one also multiplies by attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorroVia
{
    public class EntityProfile
    {
        public string entityId;

        public string skillEntityId;

        public int star = 1;                //品阶

        public int grade = 0;                //等阶

        public float hp = 1f;               //血量

        public float attack = 1f;           //攻击力量

        public float fightLevel = 0f;       //战斗等级

        public float childrenAttacked = 0f; //增益战斗力

        public float fireAttack = 0f;       //战斗力:火

        public float waterAttack = 0f;      //战斗力:水

        public float windAttack = 0f;       //战斗力:风

        public float darkAttack = 0f;       //战斗力:黑暗

        public string image;

        public string icon;

        ///初始攻击
        public float incAttack;
        public float incAttackEx;

        ///道具比例数值增强系数
        public float dropChanceInc;
        public float dropChanceIncEx;

        ///道具战斗力增强系数
        public float dropIncAttack;
        public float dropIncAttackPlus;
        public float dropIncAttackLimit;

        ///%属性：物理攻击
        public float normalAttack = 1f;

        ///%属性：血量系数
        public float hpMuit = 1f;

        ///%属性：倍攻系数
        public float attackMuit = 1f;

        public Dictionary<int, Dictionary<string, string>> abilitys;

        public string changeVisId;

        public float[] gunAttackRatio;

        public EntityProfile()
        {

        }

        /// <summary>减小比例增量</summary>
        public void DropInc()
        {
            // Grows by dropIncAttackPlus, capped at dropIncAttackLimit: from 0.1 with +0.05 and a
            // limit of 0.2, it goes 0.15, 0.2, 0.2.
            dropIncAttack = Mathf.Min(dropIncAttackLimit, dropIncAttack + dropIncAttackPlus);
        }

        /// <summary>获取总攻击力（bug攻击系数乘以战斗力)</summary>
        public float GetTotalAttack()
        {
            // With attack 2, fire 1, normal 1 and the rest 0, this returns 4, while
            // GetTotalElemAttack returns 2.
            return attack * (fireAttack + waterAttack + windAttack + darkAttack + normalAttack); 
        }

        /// <summary>获取总攻击力（战斗力)</summary>
        public float GetTotalElemAttack()
        {
            return fireAttack + waterAttack + windAttack + darkAttack + normalAttack; 
        }

        public void SetData(object v)
        {
            SLua.LuaTable tb = v as SLua.LuaTable;

            // Any argument that is not a Lua table leaves the profile unchanged.
            if (tb == null)
                return;

            //property
            if (tb["EntityId"] != null)
                entityId = tb["EntityId"].ToString();

            if (tb["Image"] != null)
                image = tb["Image"].ToString();

            if (tb["SkillEntityId"] != null)
                skillEntityId = tb["SkillEntityId"].ToString();

            if (tb["Hp"] != null)
                hp = Convert.ToSingle(tb["Hp"]);

            if (tb["Icon"] != null)
                icon = tb["Icon"].ToString();

            if (tb["FireAttack"] != null)
                fireAttack = System.Convert.ToSingle(tb["FireAttack"]);

            if (tb["WaterAttack"] != null)
                waterAttack = System.Convert.ToSingle(tb["WaterAttack"]);

            if (tb["WindAttack"] != null)
                windAttack = System.Convert.ToSingle(tb["WindAttack"]);

            if (tb["DarkAttack"] != null)
                darkAttack = System.Convert.ToSingle(tb["DarkAttack"]);

            if (tb["NormalAttack"] != null)
                normalAttack = System.Convert.ToSingle(tb["NormalAttack"]);

            if (tb["Star"] != null)
                star = Convert.ToInt32(tb["Star"]);

            if (tb["Grade"] != null)
                grade = Convert.ToInt32(tb["Grade"]);

            // Convert.ToInt32 rounds a fractional value to the nearest integer, ties to even,
            // before it is stored in the float field.
            if (tb["IncAttack"] != null)
                incAttack = Convert.ToInt32(tb["IncAttack"]);

            if (tb["IncAttackEx"] != null)
                incAttackEx = Convert.ToInt32(tb["IncAttackEx"]);

            if (tb["Abilities"] != null)
            {
                SLua.LuaTable abilityTable = tb["Abilities"] as SLua.LuaTable;

                // The old ability map is replaced. Each entry must be a table, and its key must
                // convert to an int.
                abilitys = new Dictionary<int, Dictionary<string, string>>();
                foreach (SLua.LuaTable.TablePair pair in abilityTable)
                {
                    Dictionary<string, string> map = new Dictionary<string, string>();

                    SLua.LuaTable lt = pair.value as SLua.LuaTable;
                    foreach (SLua.LuaTable.TablePair pairpair in lt)
                    {
                        map.Add(pairpair.key.ToString(), pairpair.value.ToString());
                    }
                    abilitys.Add(System.Convert.ToInt32(pair.key), map);
                }
            }

            if (tb["CatapultId"] != null)
            {
                // Writes to the game's shared profile, not to this object.
                Game.instance.profile.CatapultId = System.Convert.ToString(tb["CatapultId"]);
            }

            if (tb["ChangeVisId"] != null)
            {
                changeVisId = tb["ChangeVisId"].ToString();
            }

            //加载比例
            if (tb["gunAttackRatio"] != null)
            {
                // Expects a comma list such as "1,0.5,0.5"; float.Parse uses the invariant culture
                // and throws on a bad entry.
                string[] ratios = tb["gunAttackRatio"].ToString().Split(',');

                gunAttackRatio = new float[(ratios.Length)];

                for (int i = 0; i < ratios.Length; i++)
                {
                    gunAttackRatio[i] = float.Parse(ratios[i], System.Globalization.CultureInfo.InvariantCulture); 
                }
            }
        }

        public void AddAbility(string v)
        {
            if (string.IsNullOrEmpty(v))
                return;

            // Format is "index,v1,v2;index,...": "3,10,20" stores value1=10 and value2=20 under
            // index 3. A non-integer index makes int.Parse throw.
            string[] abilitys = v.Split(';');
            for (int i = 0; i < abilitys.Length; i++)
            {
                string[] ability = abilitys[i].Split(',');
                int index =  int.Parse(ability[0]);
                for (int j = 1; j < ability.Length; j++)                {
                    AddAbility(index, "value"+j, ability[j]);
                }
            }
        }

        public void AddAbility(int index, string key, string value)
        {
            if (abilitys == null)
            {
                abilitys = new Dictionary<int, Dictionary<string, string>>();
            }

            if (!abilitys.ContainsKey(index))
            {
                abilitys.Add(index, new Dictionary<string, string>());
            }
            // Dictionary.Add throws if the key already exists under that index, so adding the same
            // ability string twice fails.
            abilitys[index].Add(key, value);
        }

        public void ClearAbility()
        {
            if (abilitys != null)
            {
                // Clear empties the map but keeps the instance, so later AddAbility calls reuse
                // it.
                abilitys.Clear();
            }
        }
    }
}
