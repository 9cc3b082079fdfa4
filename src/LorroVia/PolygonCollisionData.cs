using UnityEngine;
using System.Globalization;
namespace LorroVia
{
	/// <summary>
	/// Polygon collision shape stored as a comma separated list of x,y numbers.
	/// </summary>
	public class PolygonCollisionData
	{
		public string points;
		public Vector2[] GetPoints ()
		{
			string[] words = points.Split (new char[] {',' });
			// An odd trailing number is dropped; parsing uses the invariant culture and fails on
			// non-numeric text.
			Vector2[] result = new Vector2[words.Length / 2];
			for (int i = 0; i < result.Length; i ++) {
				result [i] = new Vector2 (float.Parse (words [i * 2], CultureInfo.InvariantCulture), float.Parse (words [i * 2 + 1], CultureInfo.InvariantCulture));
			}
			return result;
		}
	}
}
