// Stand-in for the platform SDK's C# side, Spark.External.SparkSDK (sign-in, server list): there
// is no sign-in service here. Login signs in a local account at once, or fails while the device has
// no network; the server list is the servers a run or test sets, else one server at the address
// serverAddress names, a setting that runs and tests point at this machine.
using System;
using System.Collections.Generic;

namespace Spark.External
{
	/// <summary>Marks a function the SDK's native side calls back.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public static partial class SparkSDK
	{
		public class Server
		{
			public int regionId;
			public string serverUrl;
			public bool inited;
			public long initedtime;
		}

		public delegate void LoginSuccessDelegate(string sso, string person, string userName, string userId);
		public delegate void LoginErrorDelegate(int retCode, string retMsg);
		public delegate void ServerListDelegate(List<Server> serverList);

		public static LoginSuccessDelegate onLoginSuccess;
		public static LoginErrorDelegate onLoginError;
		public static ServerListDelegate onGetServerList;

		/// <summary>The game server's address, as the server list gives it.</summary>
		public static string serverAddress = "http://127.0.0.1";

		public static string location { get; private set; }
		public static bool inited { get; private set; }
		public static string account { get; private set; }
		public static Server currentServer { get; private set; }
		public static int charactersCreated { get; private set; }

		static readonly string openUUID = Guid.NewGuid().ToString("N");
		/// <summary>The servers the list gives; one at serverAddress when none is set.</summary>
		public static readonly List<Server> servers = new List<Server>();

		public static void SetSDKLocation(string sdkLocation)
		{
			location = sdkLocation;
		}

		public static void SDKInit()
		{
			inited = true;
		}

		/// <summary>
		/// Signs in the local account and reports it through onLoginSuccess; without a network
		/// the sign-in fails through onLoginError.
		/// </summary>
		public static void Login()
		{
			if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
			{
				if (onLoginError != null)
					onLoginError(1, "network not reachable");
				return;
			}
			account = Environment.UserName;
			if (onLoginSuccess != null)
				onLoginSuccess("sso-" + openUUID, "person-" + openUUID, account, openUUID);
		}

		/// <summary>Signs the account out and in again.</summary>
		public static void SwitchAccount()
		{
			account = null;
			currentServer = null;
			Login();
		}

		/// <summary>Reports the server list through onGetServerList in the next frame, as the service answers.</summary>
		public static void GetServerList()
		{
			if (servers.Count == 0)
				servers.Add(new Server { regionId = 1, serverUrl = serverAddress });
			List<Server> list = new List<Server>(servers);
			new UnityEngine.GameObject("SparkSDK").AddComponent<Reply>().answer = () =>
			{
				if (onGetServerList != null)
					onGetServerList(list);
			};
		}

		/// <summary>Gives the service's answer in its first Update, then goes.</summary>
		class Reply : UnityEngine.MonoBehaviour
		{
			public Action answer;

			void Update()
			{
				Destroy(gameObject);
				answer();
			}
		}

		/// <summary>Enters the server of the region: it is marked as played on, now.</summary>
		public static void InitServer(int regionId)
		{
			currentServer = servers.Find(s => s.regionId == regionId);
			if (currentServer != null)
			{
				currentServer.inited = true;
				currentServer.initedtime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
		}

		public static void OnCreateCharacter()
		{
			charactersCreated++;
		}

		/// <summary>This device's id: made once a run.</summary>
		public static string GetOpenUUID()
		{
			return openUUID;
		}
	}
}
