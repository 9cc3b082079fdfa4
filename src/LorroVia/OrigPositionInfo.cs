using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Where an object stood before the guide lifted it above its mask: its parent, its place
	/// among the parent's children and its layer, for UnMask to put it back.
	/// </summary>
	public class OrigPositionInfo
	{
		public Transform parent;
		public int index;
		public int layer;
	}
}
