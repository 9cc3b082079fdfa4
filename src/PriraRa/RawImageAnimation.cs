/*
 * Steps a RawImage through a tileX by tileY sprite sheet by changing its uvRect, moving to the
 * next tile every cycles/frameCount seconds and wrapping after frameCount frames.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriraRa
{
	[ExecuteInEditMode] [RequireComponent(typeof(RawImage))]
	public class RawImageAnimation:MonoBehaviour {
		private RawImage mImage;
		
		public byte startFrame = 0;
		public byte frameCount = 16;

		public int tileX = 4;
		public int tileY = 4;
		
		public float cycles = 1f;
		
		public bool loop = true;
		
		float startTime;

		int curFrame = -1;

		void Awake()
		{
			mImage = GetComponent<RawImage>();
			startTime = Time.time;
			curFrame = -1;
		}
		
		void OnEnable()
		{
			Render();
		}

		public void Render()
		{
			int xIndex = curFrame % tileX;
			// Frames run left to right starting from the top row: on a 4×4 sheet, frame 5 is
			// column 1 and row 2 from the bottom, which gives the uvRect (0.25, 0.5, 0.25, 0.25).
			int yIndex = tileY - 1 - curFrame/tileX;

			float xSize = (float)1/tileX;
			float ySize = (float)1/tileY;

			mImage.uvRect = new Rect(xSize * xIndex,ySize * yIndex,xSize,ySize);
		}
		
		void Update()
		{
			int idx = Mathf.FloorToInt((Time.time-startTime)/(cycles/frameCount))%frameCount;
			if(idx!=curFrame)
			{
				curFrame = idx;
				Render();
			}
		}
		
	}
}
