// Stand-in for the platform SDK's store and platform services (Spark.External.SparkSDK.Android,
// .IOS): there is no store, carrier or platform service here. A purchase or an SMS payment always
// answers unpaid through its error delegate; the device has no SIM card; achievements, gift codes,
// the QQ login type and an exit request are kept for whoever asks.
using System.Collections.Generic;

namespace Spark.External
{
	public static partial class SparkSDK
	{
		/// <summary>The error code of a payment the store did not take.</summary>
		public const int Unpaid = 1;

		public enum SimCardType
		{
			None
		}

		public delegate void PurchaseCompleteDelegate(string productId, string receipt);
		public delegate void PurchaseErrorDelegate(int code, string message);
		public delegate void SMSPaySuccessDelegate(string orderId);
		public delegate void ErrorDelegate(int code, string message);
		public delegate void VoidDelegate();

		public static class Android
		{
			/// <summary>Each achievement's progress: 1 once unlocked, or the steps added.</summary>
			public static readonly Dictionary<string, int> achievements = new Dictionary<string, int>();
			public static int achievementsShown { get; private set; }
			public static string[] exitRequest { get; private set; }

			public static bool HasSimCard()
			{
				return false;
			}

			public static SimCardType GetSimCardType()
			{
				return SimCardType.None;
			}

			public static void Purchase(string productId, string productName, int price, int count, string extra, PurchaseCompleteDelegate onComplete, PurchaseErrorDelegate onError)
			{
				onError(Unpaid, "unpaid: " + productId);
			}

			public static void SMSPay(string productId, string productName, int price, SMSPaySuccessDelegate onSuccess, ErrorDelegate onError, VoidDelegate onCancel)
			{
				onError(Unpaid, "unpaid: " + productId);
			}

			/// <summary>Asks to leave the game, with the texts of the exit dialog.</summary>
			public static void Exit(params string[] texts)
			{
				exitRequest = texts;
			}

			public static void ShowAchievements()
			{
				achievementsShown++;
			}

			public static void UnlockAchievements(string id)
			{
				achievements[id] = 1;
			}

			public static void IncrementAchievements(string id, int steps)
			{
				int done;
				achievements.TryGetValue(id, out done);
				achievements[id] = done + steps;
			}

			public static class MZW
			{
				public static readonly List<string> giftCodes = new List<string>();

				public static void UseGiftCode(string code)
				{
					giftCodes.Add(code);
				}
			}

			public static class QQ
			{
				public static int loginType { get; private set; }

				public static void SetLoginType(int type)
				{
					loginType = type;
				}
			}
		}

		public static class IOS
		{
			public static void Purchase(string productId, string productName, int price, PurchaseCompleteDelegate onComplete, PurchaseErrorDelegate onError)
			{
				onError(Unpaid, "unpaid: " + productId);
			}
		}
	}
}
