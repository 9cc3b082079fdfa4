using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Picks the rendering resolution as a share of the screen's native size: 1 is low (half),
	/// 2 medium (three quarters), 3 high (native). A chosen level can be saved as "resolution".
	/// </summary>
	public class ResolutionManager
	{
		private readonly int nativeWidth;
		private readonly int nativeHeight;

		public ResolutionManager()
		{
			nativeWidth = Screen.width;
			nativeHeight = Screen.height;
		}

		public void setDesignContentScale(int type, bool save = true)
		{
			type = Mathf.Clamp(type, 1, 3);
			float scale = type == 1 ? 0.5f : type == 2 ? 0.75f : 1f;
			Screen.SetResolution(Mathf.RoundToInt(nativeWidth * scale), Mathf.RoundToInt(nativeHeight * scale), true);
			if (save)
			{
				PlayerPrefs.SetInt("resolution", type);
			}
		}

		/// <summary>
		/// Medium on screens taller than the game's design height, high otherwise; not saved.
		/// </summary>
		public void autoResolution()
		{
			setDesignContentScale(nativeHeight > Game.standardHeight ? 2 : 3, false);
		}
	}
}
