/*
 * Restores saved player settings at startup, and schedules or clears local notifications as the
 * app goes to the background and comes back. One lazily created instance keeps two values between
 * pause and resume calls: the time of the last pause and a count of resumes. On pause it schedules
 * reminders at 6, 12 and 18 o'clock, plus energy and free-summon reminders timed by Lua functions.
 * It also records the pause time and pauses any open battle UI. On resume it triggers a re-login
 * after a long absence and removes notification ids 1 through 9, except on the first resume.
 */
using Spark;
using Spark.External;
using Spark.Lua;
using SLua;
using UnityEngine;

using System;



namespace LorroVia
{
	/// <summary>
	/// SDK调用管理
	/// </summary>
	public class SDKManager
	{
		// 从后台返回的次数计数，首次进入时不清除通知
	    private int onPauseCount;
        // 客户端程序进入后台的时间
	    private int lastPauseTime;

        // 实例
		private static SDKManager manager;

		private SDKManager ()
		{
		}

		/// <summary>
		/// Creates the instance on the first call and returns the same one afterwards; the private
		/// constructor makes this the only way to obtain it.
		/// </summary>
		public static SDKManager getManager ()
		{
			if (manager == null) {
				manager = new SDKManager ();
			}
			return manager;
		}

		public void InitSystemSetting(Main main){
			// Each setting is applied only when its key exists, so defaults already in Util or
			// main stay in place otherwise; a stored 2 means on and any other integer means off.
			if(PlayerPrefs.HasKey("SystemSetting1")){
				Util.musicOn = PlayerPrefs.GetInt("SystemSetting1") == 2;
			}

			if(PlayerPrefs.HasKey("SystemSetting2")){
				Util.soundOn = PlayerPrefs.GetInt("SystemSetting2") == 2;
			}
            if (PlayerPrefs.HasKey("SystemSetting10"))
            {
                // Unlike the flag settings, this stored integer is used directly as the move
                // speed.
                Util.moveSpeed = PlayerPrefs.GetInt("SystemSetting10");
            }
            if (PlayerPrefs.HasKey("SystemSetting3")){
				main.hour6Push = PlayerPrefs.GetInt("SystemSetting3") == 2;
			}

			if(PlayerPrefs.HasKey("SystemSetting4")){
				main.hour12Push = PlayerPrefs.GetInt("SystemSetting4") == 2;
			}

			if(PlayerPrefs.HasKey("SystemSetting5")){
				main.hour18Push = PlayerPrefs.GetInt("SystemSetting5") == 2;
			}

			if(PlayerPrefs.HasKey("SystemSetting6")){
				main.hourEnergy = PlayerPrefs.GetInt("SystemSetting6") == 2;
			}

			if(PlayerPrefs.HasKey("SystemSetting7")){
				main.hourSummon = PlayerPrefs.GetInt("SystemSetting7") == 2;
			}

			if(PlayerPrefs.HasKey("SystemSetting13")){
				Util.vibrateOn = PlayerPrefs.GetInt("SystemSetting13") == 2;
			}
		}

        /// <summary>
        /// 当客户端程序进入后台或者从后台返回时的处理
        /// </summary>
        /// <param name="paused">进入后台为TRUE,从后台返回为FALSE</param>
        /// <param name="main">主类（访问InitGameOver属性，设置推送消息）</param>
        public void onPaused(bool paused, Main main)
		{
            // 游戏未初始化完成时不登记推送
			if (paused) {
				if(!main.InitGameOver)
					return;

                // 获取本地当前日期
				int year = DateTime.Now.Year;
				int month = DateTime.Now.Month;
				int day = DateTime.Now.Day;

                // 计算到下一个6点的秒数
				DateTime dt = new DateTime(year,month,day,6,0,0);
				// If today's target hour has already passed, tomorrow's is used instead: at 08:30
				// the 06:00 target becomes tomorrow 06:00, giving 77400 seconds.
				if(dt < DateTime.Now)
					dt = dt.AddDays(1);
				// Convert.ToInt32 rounds the fractional seconds to the nearest whole number.
				double seconds = (dt - DateTime.Now).TotalSeconds;

                // 登记6点推送消息
				if(main.hour6Push)
                    SparkSDKUtil.AddLocalNotification(1, Localization.Get("notificationInfo1"), Convert.ToInt32(seconds), 86400);

                // 登记12点推送消息
                dt = new DateTime(year,month,day,12,0,0);
				if(dt < DateTime.Now)
					dt = dt.AddDays(1);
				seconds = (dt - DateTime.Now).TotalSeconds;

				if(main.hour12Push)
                    SparkSDKUtil.AddLocalNotification(2, Localization.Get("notificationInfo2"), Convert.ToInt32(seconds), 86400);

                // 登记18点推送消息
                dt = new DateTime(year,month,day,18,0,0);
				if(dt < DateTime.Now)
					dt = dt.AddDays(1);
				seconds = (dt - DateTime.Now).TotalSeconds;

				if (main.hour18Push)
                    SparkSDKUtil.AddLocalNotification(3, Localization.Get("notificationInfo3"), Convert.ToInt32(seconds), 86400);

                // 登记其他推送
				if(main.InitGameOver){
                    // 登记体力恢复的推送通知
                    var result = LuaVM.GetFunction("Profile.GetEnergyRecoverTime").call(null);
					// A null result means the Lua function returned no value, so nothing is
					// scheduled; only positive second counts lead to a notification.
					if(result != null){
						int sec = Convert.ToInt32(result);
						if(sec > 0 && main.hourEnergy)
                            SparkSDKUtil.AddLocalNotification(4, Localization.Get("notificationInfo4"), sec, 0);
					}

                    // 登记免费抽奖的推送通知
                    result = LuaVM.GetFunction("Profile.GetFreeSummonRecoverTime").call(null);
					if(result != null){
						int sec = Convert.ToInt32(result);
						if(sec > 0 && main.hourSummon)
                            SparkSDKUtil.AddLocalNotification(5, Localization.Get("notificationInfo5"), sec, 0);
					}
				}

                // 记录下程序进入后台时的时间
				lastPauseTime = TimeUtil.GetNowInt();

                // 如果战斗界面是打开的，暂停战斗
				if(Game.instance.battleUI != null){
					Game.instance.battleUI.ShowPause();
				}

			} else {
                // 从后台回到游戏中
                // 离开超过7200秒，重新登录
				if(lastPauseTime!=0 && TimeUtil.GetNowInt() - lastPauseTime > 7200){
					LuaVM.GetFunction("Profile.reLogin").call(null);
				}


                // 回来后去掉所有通知
                if (onPauseCount != 0){
                    SparkSDKUtil.RemoveLocalNotification(1);
                    SparkSDKUtil.RemoveLocalNotification(2);
                    SparkSDKUtil.RemoveLocalNotification(3);
                    SparkSDKUtil.RemoveLocalNotification(4);
                    SparkSDKUtil.RemoveLocalNotification(5);
                    SparkSDKUtil.RemoveLocalNotification(6);
                    SparkSDKUtil.RemoveLocalNotification(7);
                    SparkSDKUtil.RemoveLocalNotification(8);
                    SparkSDKUtil.RemoveLocalNotification(9);
                }

                // Counts resumes, not pauses; it is incremented only in the resume branch.
                onPauseCount++;
            }
        }
	}
}
