using System;
using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// The clock and the game speed.
	/// </summary>
	public class TimeUtil
	{
		/// <summary>
		/// Now, in whole seconds since 1970 (UTC).
		/// </summary>
		public static int GetNowInt()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// Sets how fast game time runs; 0 pauses it.
		/// </summary>
		public static void SetTimeScale(float scale)
		{
			Time.timeScale = scale;
		}
	}
}
