/*
 * Draws a single quad and stores animation settings in its per-vertex data: start time and cycle
 * length in uv2, and start frame and frame count in the red and green channels of the vertex
 * colors, for the material to read. Reset rebuilds the mesh and records the current settings.
 * Update calls Reset again whenever an inspector field differs from that recorded copy, and hides
 * the renderer once a non-looping animation has run one cycle.
 */
using UnityEngine;

namespace PriraRa
{
	[RequireComponent(typeof(MeshRenderer))] [RequireComponent(typeof(MeshFilter))] [ExecuteInEditMode] 
	public class FrameAnimation:MonoBehaviour {
		MeshFilter mMeshFilter;
		MeshRenderer mMeshRender;
		Mesh mesh;

		public byte startFrame = 0;
		public byte frameCount = 1;

		public float cycles = 1f;

		public bool loop = true;

		public Rect rect = new Rect(-0.5f,-0.5f,1,1);

		public bool randomStartTime = false;
	
		float oldCycles;
		Rect oldRect;
		byte oldStartIndex,oldEndIndex;
		bool oldLoop;

		float startTime;

		void Awake()
		{
			mesh = new Mesh();

			mMeshFilter = GetComponent<MeshFilter>();
			mMeshFilter.mesh = mesh;
			mMeshRender = GetComponent<MeshRenderer>();
		}

		void OnEnable()
		{
			Reset();
		}

		public void Reset()
		{
			startTime = Time.timeSinceLevelLoad;
			if( randomStartTime )
			{
				// Shifts the start back by up to one cycle so that several copies run out of
				// phase.
				startTime -= Random.Range(0,cycles);
			}
			mesh.vertices = new Vector3[]
			{
				new Vector3(rect.xMin,rect.yMin),
				new Vector3(rect.xMin,rect.yMax),
				new Vector3(rect.xMax,rect.yMin),
				new Vector3(rect.xMax,rect.yMax)
			};
			mesh.uv = new Vector2[]
			{
				new Vector2(0,0),
				new Vector2(0,1),
				new Vector2(1,0),
				new Vector2(1,1)
			};

			// Vertices 0, 1, 2 and 3 are bottom-left, top-left, bottom-right and top-right, so
			// these two triangles cover the whole rect.
			mesh.triangles = new int[]
			{
				0,1,3,
				0,3,2
			};

			mesh.RecalculateNormals();
			mesh.RecalculateBounds();

			int vertexCount = mesh.vertexCount;
			
			Vector2 times = new Vector2(startTime,cycles);
			Color32 color = new Color32(startFrame,frameCount,0,0);

			Vector2[] vTime = new Vector2[vertexCount];
			Color32[] cTime = new Color32[vertexCount];
			for(int i=0;i<vertexCount;i++)
			{
				vTime[i] = times;
				cTime[i] = color;
			}

			mesh.uv2 = vTime;
			mesh.colors32 = cTime;
			
			oldCycles = cycles;
			oldRect = rect;
			oldStartIndex = startFrame;
			oldEndIndex = frameCount;
			oldLoop = loop;

			mMeshRender.enabled = true;
		}

		void Update()
		{
			if(oldLoop!=loop || oldCycles!=cycles || oldRect!=rect || oldStartIndex!=startFrame || oldEndIndex!=frameCount)
			{
				Reset();
			}
			if ( !loop && Time.timeSinceLevelLoad > this.startTime + cycles)
			{
				mMeshRender.enabled = false;
			}
		}

	}
}
