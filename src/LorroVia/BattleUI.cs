using System;
using System.Collections.Generic;
using UnityEngine;
using SLua;
using Spine.Unity;
using System.Linq;
using Spark.Lua;

namespace LorroVia
{
    [CustomLuaClass]
    public class BattleUI : MonoBehaviour
    {
        public static BattleUI instance;
        bool initDone;

        public static readonly string PathURL =
		#if UNITY_ANDROID && !UNITY_EDITOR
			"jar:file://" + Application.dataPath + "!/assets/";
		#else
			"file://" + Application.streamingAssetsPath + "/";
		#endif

		public WWW bundle;

        //basic info
        int oldFuryTime = -1;
        int gold = 10;
        int score = 100;
        int index;

        static Action<int> rx;

		void GetLuaObject()
		{
			object lo = LuaVM.GetObject ("Profile.test");
			if (lo is LuaTable) {
				LuaTable lt = (lo as LuaTable);
                Debug.Log(lt["id"]);
			}else if(lo is string)
			{
				Debug.Log(lo as string);
			}
		}

		public void Init()
		{
			instance = this;
            if(LuaState.loaderDelegate == null)
            {
                LuaInterface.LuaDLL.luaX_initKey (1,14678905);
                LuaInterface.LuaDLL.luaX_initKey (2,14678905);
                LuaVM.AddPackagePath ("Welsatro");
                LuaVM.Run ((int p) => { }, "Main", false);
            }
            functionArray.Clear();
		}
        
        public void OpenUI()
        {
            CallLuaFunction("BattleUIController.OpenUI", null);
        }

        public void SetHP(float hp, float maxHP)
        {
            hp = Math.Max(0, hp);
            CallLuaFunction("BattleUIController.SetHP", hp, maxHP);
        }

        public void SetDistance(int curDistance, int baseDistance)
        {
            CallLuaFunction("BattleUIController.SetDistance", curDistance, baseDistance);
        }
        
        public void SetScore(int score)
        {
            CallLuaFunction("BattleUIController.SetScore", score);
        }

        public void SetBombCount(int num, int tempNum, bool enable)
        {
            CallLuaFunction("BattleUIController.SetBombCount", num, tempNum, enable);
        }

        public void SetBombFire()
        {
            CallLuaFunction("BattleUIController.SetBombFire", null);
        }

        public void SetFuryFire()
        {
            CallLuaFunction("BattleUIController.SetFuryFire", null);
        }

        public void SwitchFury(bool isOpen)
        {
            CallLuaFunction("BattleUIController.SwitchFury", isOpen);
        }

        public void SwitchBomb(bool isOpen)
        {
            CallLuaFunction("BattleUIController.SwitchBomb", isOpen);
        }
        
        public void SetGold(int gold)
        {
            CallLuaFunction("BattleUIController.SetGold", gold);
        }

        public void SetBoxNum(int boxNum, bool enabled)
        {
            CallLuaFunction("BattleUIController.SetBoxNum", boxNum, enabled);
        }

        public void SetHelpVisible(bool b, int x, int y)
        {
            CallLuaFunction("BattleUIController.SetHelpVisible", b, x, y);
        }

        public void PauseBuff(BuffType type)
        {
            CallLuaFunction("BattleUIController.PauseBuff", (int)type);
        }

        public void ResumeBuff(BuffType type)
        {
            CallLuaFunction("BattleUIController.ResumeBuff", (int)type);
        }

        public void AddComboCount(int count)
        {
            CallLuaFunction("BattleUIController.AddComboCount", count);
        }

        public void HideComboCount()
        {
            CallLuaFunction("BattleUIController.HideComboCount");
        }

        public void EnableBuff(BuffType type, float time)
        {
            CallLuaFunction("BattleUIController.EnableEffect", (int)type, time);
        }

        public void DisableBuff(BuffType type)
        {
            CallLuaFunction("BattleUIController.DisableEffect", (int)type);
        }

        public void UpdateBuffTime(BuffType type, float time)
        {
            CallLuaFunction("BattleUIController.UpdateEffectTime", (int)type, time);
        }

        public void SetEdge(float edge)
        {
            CallLuaFunction("BattleUIController.SetEdge", edge);
        }

        public void BossWarning()
        {
            CallLuaFunction("BattleUIController.BossWarning");
        }
        
        public void ShowArenaTimer(bool b)
        {
            CallLuaFunction("BattleUIController.ShowArenaTimer", b);
        }

        public void ShowStartDash(float cycle, int loop)
        {
            CallLuaFunction("BattleUIController.ShowStartDash", cycle, loop);
        }

        public void HideStartDash()
        {
            CallLuaFunction("BattleUIController.HideStartDash");
        }

		public void EnableBossHp(List<float> sectionInfo)
		{
			LuaTable lt = new LuaTable (LuaVM.luaSvr.luaState);
			for (int i = 0; i < sectionInfo.Count; i++) {
				lt [i + 1] = sectionInfo [i];
			}
			CallLuaFunction ("BattleUIController.EnableBossHp", lt);
		}

		public void SwithcHpFill(bool bGhost)
		{
			CallLuaFunction ("BattleUIController.SwitchHpFill", bGhost);
		}

		public void SetBossHp(float hp)
        {
			CallLuaFunction("BattleUIController.SetBossHp", hp);
        }

		public void DisableBossHp()
		{
			CallLuaFunction ("BattleUIController.DisableBossHp");
		}

        public void DisableCommonHp()
        {
            CallLuaFunction("BattleUIController.DisableCommonHp");
        }

        public void SetChallengeHp(float hp, int who)
        {
            CallLuaFunction("BattleUIController.SetChallengeHp", hp, who);
        }
        
        public void HideInfo()
        {
            CallLuaFunction("BattleUIController.HideInfo");
        }

        public void ShowCountDown()
        {
            CallLuaFunction("BattleUIController.ShowCountDown");
        }

		public void ShowPause()
		{
			CallLuaFunction ("BattleUIController.OnPause");
		}

		public void ShowBombButton()
		{
			CallLuaFunction ("BattleUIController.ShowBombButton");
		}

        public void SetFuryTime(int t)
        {
            if (t == oldFuryTime)
                return;
            oldFuryTime = t;
            CallLuaFunction("BattleUIController.SetFuryTime", t);
        }
        
        public void ShowStatistics(List<float> damages, float score = -1)
        {
			LuaTable lt = new LuaTable (LuaVM.luaSvr.luaState);
			for (int i = 0; i < damages.Count; i++) {
				lt [i + 1] = Mathf.FloorToInt (damages [i]);
			}
			CallLuaFunction ("BattleUIController.ShowStatistics", lt, Mathf.FloorToInt (score));
        }

		public void ShowSettlements(int type, bool win, int gold, int score,
			float hp, float time, float bossTime, Dictionary<string, int> idCount,
			Dictionary<string,int> specCount,
			Dictionary<string, int> idLostCount,
			Dictionary<string,int> specLostCount,
			Dictionary<string, string> battleData,
			List<float> scores, float distance, int stageId, int bombCount,
			List<float> damages, int dashCount,
            int shieldCount,
            int powerupCount,
            int magnetCount,
            int bossDeadCount,
            string log)
		{
			LuaTable lt = new LuaTable (LuaVM.luaSvr.luaState);
			foreach (KeyValuePair<string, int> kv in idCount) {
				lt [kv.Key] = kv.Value;
			}

			LuaTable lt1 = new LuaTable (LuaVM.luaSvr.luaState);
			foreach (KeyValuePair<string, int> kv in specCount) {
				lt1 [kv.Key] = kv.Value;
			}

			LuaTable lt2 = new LuaTable (LuaVM.luaSvr.luaState);
			foreach (KeyValuePair<string, int> kv in idLostCount) {
				lt2 [kv.Key] = kv.Value;
			}

			LuaTable lt3 = new LuaTable (LuaVM.luaSvr.luaState);
			foreach (KeyValuePair<string, int> kv in specLostCount) {
				lt3 [kv.Key] = kv.Value;
			}

            if (battleData == null)
                battleData = new Dictionary<string, string>();
			LuaTable lt4 = new LuaTable (LuaVM.luaSvr.luaState);

			for (int i = 0; i < scores.Count; i++) {
				lt4 [i + 1] = Mathf.FloorToInt (scores[i]);
			}

			LuaTable lt5 = new LuaTable (LuaVM.luaSvr.luaState);
			for (int i = 0; i < damages.Count; i++) {
				lt5 [i + 1] = Mathf.FloorToInt (damages [i]);
			}

			CallLuaFunction ("BattleUIController.ShowSettlements",
				type, win ? 1 : 0, gold, score, hp, time, bossTime,
                lt, lt1, lt2, lt3, battleData, lt4,
				distance, stageId, bombCount, lt5, dashCount, shieldCount, powerupCount, magnetCount, bossDeadCount, log);
        }

        public void ShowReviveUI(CONSTANT.BATTLE_TYPE battleType, bool visible = true)
        {
            CallLuaFunction("BattleUIController.ShowReviveUI", (int)battleType, visible);
        }

        public void OnPause()
        {
            BossWarning();
        }

        public void FireBomb()
        {
            Game.instance.ShowBomb();
        }

		public void StartPowerFury()
		{
			Game.instance.StartPowerFury ();
		}

        public void LuaFunction(String funcName, params object[] args)
        {
            
        }

        public void PetCharge(int index)
        {
            CallLuaFunction("BattleUIController.PetCharge", index);
        }

		public void ShowLoading(bool v)
		{
			CallLuaFunction ("BattleUIController.ShowLoading", v);
		}

        class FunctionArgs
        {
            public string funcName;
            public object[] args;

            public FunctionArgs(string f, object[] g)
            {
                funcName = f;
                args = g;
            }
        }

        static List<FunctionArgs> functionArray = new List<FunctionArgs>();

        public static void CallLuaFunction(string funcName, params object[] args)
        {
            if (funcName.Contains("OpenUI") || funcName.Contains("ShowLoading"))
            {
                if(Main.instance != null)
                    LuaVM.GetFunction(funcName).call(args);
                return;
            }
            funcName = funcName.Replace(".", "_");
            var obj = new FunctionArgs(funcName, args);
            functionArray.Add(obj);

        }

        public static void CallAllFunction()
        {
            if (functionArray.Count == 0)
                return;
            LuaTable names = new LuaTable(LuaVM.luaSvr.luaState);
            LuaTable args = new LuaTable(LuaVM.luaSvr.luaState);
            for (int i = 0; i < functionArray.Count; i++)
            {
                var v = functionArray[i];
                LuaTable t = new LuaTable(LuaVM.luaSvr.luaState);
                names[i + 1] = v.funcName;
                if (v.args != null)
                {
                    for (int j = 0; j < v.args.Length; j++)
                        t[j + 1] = v.args[j];
                }
                args[i + 1] = t;
            }
            if(Main.instance != null)
                LuaVM.GetFunction("Profile.CallArray").call(names, args);
            functionArray.Clear();
        }

        public void InitDone()
        {
            initDone = true;
        }

        void OnDestroy()
        {
            LuaVM.GetFunction("BattleUIController.CloseUI").call();
            instance = null;
        }
    }
}
