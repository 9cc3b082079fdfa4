using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Turns its object round and round, speed degrees a second (a loading wheel).
	/// </summary>
	public class UIRotateImage : MonoBehaviour
	{
		public float speed;

		/// <summary>
		/// Starts the object turning at the speed, and gives the component that turns it.
		/// </summary>
		public static UIRotateImage Begin(GameObject go, float speed)
		{
			UIRotateImage rotate = go.GetComponent<UIRotateImage>();
			if (rotate == null)
			{
				rotate = go.AddComponent<UIRotateImage>();
			}
			rotate.speed = speed;
			return rotate;
		}

		void Update()
		{
			transform.localEulerAngles += new Vector3(0, 0, -speed * Time.deltaTime);
		}
	}
}
