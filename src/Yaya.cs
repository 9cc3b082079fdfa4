//------------------------------------------------------------------------------
// 语音功能类
//------------------------------------------------------------------------------
using UnityEngine;
using System;
using SLua;
using UnityEngine.UI;


/// <summary>
/// The SLua attribute makes these static members callable from Lua scripts.
/// </summary>
[CustomLuaClass]
public class Yaya
{
	//----------------config---------------------
	public static string TESTSITE	 = "http://plugin.yunva.com/";		// 测试平台
	public static string RELEASESITE = "http://f.aiwaya.cn/";			// 发行平台
	public static uint APPID = 0;										// 业务ID，即开发者ID

	public static bool debug = false;									// 设置debug 打印信息
	//----------------config---------------------

	/* 状态常量 */
	private static int langIndex = 1;									// 语音识别的语言
	/// <summary>
	/// All state is static and shared by every caller; the class never needs an instance.
	/// </summary>
	public static string record_url = string.Empty;						// 返回的音频url
	public static bool isRecording	= false;							// 录制中
	public static bool isPlaying 	= false;							// 播放中
	public static bool isLogin 		= false;							// 登录中
	public static Text log;           									// 调试信息

	/* 委托 */
	public delegate void ImRcordVolumeDelegate(int volume, string ext);
	/// <summary>
	/// Static delegate invoked with the recording volume and an ext string; it is null until a
	/// handler is assigned.
	/// </summary>
	public static ImRcordVolumeDelegate imRecordVolumeChange;

	public static void Start()
	{
	}


	// 玩家登录
	public static void Login(string id, string username, LuaFunction onSuccess)
	{
	}

	// 玩家注销
	public static void Logout()
	{
	}

    public static void Record(Action pauseAction)
	{
	}

	public static void End(string ext, bool isCanceled, LuaTable table, Action<LuaTable> onSuccess, Action<string> onFail, Action unpauseAction)
	{
	}

	public static void Play(string url, Action onSuccess, Action onFail, Action pauseAction, Action unpauseAction)
	{
	}

	public static void StopPlay()
	{
	}

	private static void Setting()
	{
	}

	private static void SelfIdentify(string path, string ext, Action<string, string> callback)
	{
	}

	/// <summary>
	/// Only the first argument is appended to the log text, followed by a space; the other
	/// arguments are accepted but never written. Nothing happens while log is unset.
	/// </summary>
	public static void Mylog(object s, object s1 = null, object s2 = null, object s3 = null, object s4 = null, object s5 = null)
	{
		if (log != null)
			log.text += s + " ";
	}

	private static void ImRecordVolume(object data)
	{
	}
}
