using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Shows the frames per second, counted over each half second of real time.
	/// </summary>
	public class HUDFPS : MonoBehaviour
	{
		public float updateInterval = 0.5f;
		public float fps;

		private int frames;
		private float intervalStart;

		void Start()
		{
			intervalStart = Time.realtimeSinceStartup;
		}

		void Update()
		{
			frames++;
			float passed = Time.realtimeSinceStartup - intervalStart;
			if (passed >= updateInterval)
			{
				fps = frames / passed;
				frames = 0;
				intervalStart = Time.realtimeSinceStartup;
			}
		}

		void OnGUI()
		{
			GUILayout.Label(fps.ToString("F1") + " FPS");
		}
	}
}
