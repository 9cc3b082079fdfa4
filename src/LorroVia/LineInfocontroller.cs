using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// The stage select's line of stage info, on the line-info prefab: the stage select hands it
	/// the camera that shows the map and the canvas its labels sit on.
	/// </summary>
	public class LineInfocontroller : MonoBehaviour
	{
		public Camera camera;
		public Canvas canvas;
	}
}
