/*
 * Builds a flat ribbon mesh through a list of points in the XY plane, with two vertices per point
 * offset to either side. Texture u runs along the path by distance and v runs across it. Width and
 * color follow a fade-in, hold and fade-out timeline measured from Reset. Reset rebuilds
 * everything; Update then refreshes only the parts whose inputs changed, tracked through the old*
 * fields, and places the optional start and end decorations at the ends of the path, turned along
 * the first and last segments.
 */
using UnityEngine;

namespace PriraRa
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(MeshRenderer))] 
	[RequireComponent(typeof(MeshFilter))]
	public class LaserRenderer:MonoBehaviour {
		MeshFilter mMeshFilter;
		MeshRenderer mMeshRender;

		MeshFilter mStartDecoMesh;
		MeshFilter mEndDecoMesh;

		Mesh mesh;

		public Vector3[] positions = new Vector3[]{Vector3.zero,Vector3.up};

		public float textureScale = 1f;
		public float textureSpeed = 0f;

		public float size = 0.1f;
		public Color color = Color.white;
		public float dur = 1f;

		public float startSize = 0.05f;
		public Color startColor = new Color(1,1,1,0);
		public float startDur = 1f;

		public float endSize = 0.05f;
		public Color endColor = new Color(1,1,1,0);		
		public float endDur = 1f;

		public Transform startDeco;
		public Transform endDeco;

		public bool enabledCornerScale = true;

		float startTime;

		Color[] colors;
		Color curColor;
		float curSize;
		float oldSize;
		Color oldColor;

		bool positionChanged;

		int oldPositionCount;

		float curTextureOffest;
		float oldTextureScale;

		float startAngle = 0;
		float endAngle = 0;

		void Awake()
		{
			mesh = new Mesh();
			
			mMeshFilter = GetComponent<MeshFilter>();
			mMeshFilter.sharedMesh = mesh;
			mMeshRender = GetComponent<MeshRenderer>();

			if(startDeco!=null)
			{
				mStartDecoMesh = startDeco.gameObject.GetComponent<MeshFilter>();
				// A decoration with a FrameAnimation uses its vertex colors for frame data, so its
				// mesh is left out of recoloring.
				if(startDeco.gameObject.GetComponent<FrameAnimation>()!=null)
				{
					mStartDecoMesh = null;
				}
			}
			
			if(endDeco!=null)
			{
				mEndDecoMesh = endDeco.gameObject.GetComponent<MeshFilter>();
				if(endDeco.gameObject.GetComponent<FrameAnimation>()!=null)
				{
					mEndDecoMesh = null;
				}
			}
		}

		void OnEnable()
		{
			Reset();
		}
		public void Reset()
		{
			startTime = Time.time;
			mesh.Clear();

			UpdateTime();
			UpdatePositions();
			UpdateUvs();
			UpdateColor();
			UpdateTris();

			oldTextureScale = textureScale;
			oldPositionCount = positions.Length;
			oldColor = curColor;
			oldSize = curSize;
			positionChanged = false;
		}

		void UpdateColor()
		{
			int count = mesh.vertexCount;
			if( colors==null || colors.Length!=count )
			{
				colors = new Color[count];
			}
			for(int i=0;i<count;i++)
			{
				colors[i] = curColor;
			}
			mesh.colors = colors;
		}

		public void SetPositions(Vector3[] value)
		{
			positions = value;
			positionChanged = true;
		}

		void UpdatePositions()
		{
			// Fewer than two points cannot form a segment, so the mesh is emptied; UpdateUvs and
			// UpdateTris do the same.
			if(positions==null || positions.Length<2) 
			{ 
				mesh.vertices = null;
				mesh.RecalculateBounds();
				return;
			}

			int length = positions.Length;

			int vertexCount = length + length;

			Vector3[] vs = new Vector3[vertexCount];
			
			for(int i=0;i<length;i++)
			{
				Vector3 pos = positions[i];
				int index = i + i;
				
				float angle = 0;
				float scale = 1;
				if(length == 0)
				{
					angle = endAngle = startAngle =  0;
				}
				else if(i == 0)
				{
					Vector3 cpos = positions[i+1];
					angle = startAngle = Mathf.Atan2(cpos.y-pos.y,cpos.x-pos.x);
				}
				else if(i == length-1)
				{
					Vector3 cpos = positions[i-1];
					angle = endAngle = Mathf.Atan2(pos.y-cpos.y,pos.x-cpos.x);
				}
				else
				{
					Vector3 o = positions[i-1];
					Vector3 m = positions[i+1];
					
					float oa = Mathf.Atan2(pos.y-o.y,pos.x-o.x);
					float ma = Mathf.Atan2(m.y-pos.y,m.x-pos.x);
					
					// The edge direction at an inner point is the mean of the incoming and
					// outgoing angles. When those angles differ by more than PI, the mean points
					// backwards across the ±PI wrap, so it is turned half a circle: incoming 3 and
					// outgoing -3 average to 0, which becomes PI.
					angle = (oa + ma)/2;
					if( Mathf.Abs(ma - oa)>Mathf.PI )
					{
						angle += Mathf.PI;
					}
					
					if(!enabledCornerScale)
					{
						scale = 1;
					}
					else
					{
						// The side offsets below are divided by this scale, so a value under 1
						// pushes the edges further out at a corner; zero is replaced by 1 to avoid
						// dividing by it.
						scale = Mathf.Abs(Mathf.Sin(Mathf.Abs(Mathf.DeltaAngle(Mathf.PI+oa,ma)/2)));
						if(scale<=0)
						{
							scale = 1;
						}
						if(scale>2)
						{
							scale = 2;
						}
					}
				}
				
				float angle1 = angle + Mathf.PI*0.5f;
				
				float angle2 = angle - Mathf.PI*0.5f;
				
				// The even index is the side at angle + 90° and the odd index the side at angle -
				// 90°, each curSize away from the point: a horizontal segment with curSize 0.1
				// gives (x, 0.1) and (x, -0.1) at each end.
				vs[index] = new Vector3(pos.x + (curSize*Mathf.Cos(angle1)) / scale ,pos.y + (curSize*Mathf.Sin(angle1)) / scale,pos.z);
				vs[index+1] = new Vector3(pos.x + (curSize*Mathf.Cos(angle2)) / scale ,pos.y + (curSize*Mathf.Sin(angle2)) / scale,pos.z);
			}
			
			mesh.vertices = vs;	
			mesh.RecalculateBounds();
		}

		void UpdateUvs()
		{
			if( positions==null || positions.Length<2 ) 
			{ 
				mesh.uv = null;
				return;
			}

			int length = positions.Length;
			
			int vertexCount = length + length;
			Vector2[] uvs = new Vector2[vertexCount];

			float xOffset = curTextureOffest;
			for(int i=0;i<length;i++)
			{

				int index = i + i;
				uvs[index] = new Vector2(0 + xOffset,0);
				uvs[index+1] = new Vector2(0 + xOffset,1);

				
				if(i < length-1)
				{
					float d = (positions[i+1] - positions[i]).magnitude;
					// u grows with distance along the path, so points (0,0), (2,0), (2,1) with
					// textureScale 1 get u values of 0, 2 and 3, plus the scroll offset.
					xOffset += textureScale * d;
				}
			}

			mesh.uv = uvs;
		}
		
		void UpdateTris()
		{
			if( positions==null || positions.Length<2 ) 
			{ 
				mesh.triangles = null;
				return;
			}

			int length = positions.Length;

			int triCount = (length - 1) * 6;
			int[] tris = new int[triCount];
			
			for(int i=0, c = length-1;i<c;i++)
			{
				int tindex = i * 6;
				int index = i * 2;
				// Segment i joins vertex pairs 2i,2i+1 and 2i+2,2i+3 into a quad of two triangles,
				// which gives 6 indices per segment.
				tris[tindex + 0] = 0 + index;
				tris[tindex + 1] = 2 + index;
				tris[tindex + 2] = 3 + index;
				tris[tindex + 3] = 0 + index;
				tris[tindex + 4] = 3 + index;
				tris[tindex + 5] = 1 + index;
			}
			
			mesh.triangles = tris;
		}

		void UpdateTime()
		{
			float value = Time.time - startTime;
			// With startDur 1, dur 1 and endDur 1: at 0.5 s the values are halfway from the start
			// values to the main ones, from 1 to 2 s they are the main values, at 2.5 s they are
			// halfway to the end values, and from 3 s on they are the end values. A startDur or
			// endDur of zero skips that fade.
			if(startDur>0 && value < startDur)
			{
				float blend = value / startDur;
				curColor = Color.Lerp(startColor,this.color,blend);
				curSize = Mathf.Lerp(startSize,this.size,blend);
			}
			else if(endDur>0 && value > startDur + dur)
			{
				float blend = (value - startDur - dur)/endDur;
				if( blend < 1 )
				{
					curColor = Color.Lerp(color,endColor,blend);
					curSize = Mathf.Lerp(size,endSize,blend);
				}
				else
				{
					curColor = endColor;
					curSize = endSize;
				}
			}
			else
			{
				curColor = color;
				curSize = size;
			}

		}

		void UpdateDecoColor(MeshFilter meshFilter)
		{
			// Does nothing in the editor; elsewhere it sets every vertex color of the decoration
			// mesh to the current laser color.
			if(Application.isEditor)return;
			var decoMesh = meshFilter.mesh;
			var colors = decoMesh.colors;
			for(int i=0;i<colors.Length;i++)
			{
				colors[i] = curColor;
			}
			decoMesh.colors = colors;
		}

		void Update()
		{
			if(positions==null)return;

			if(oldTextureScale != textureScale)
			{
				// A changed texture scale goes through Reset, which also restarts the fade
				// timeline.
				Reset();
			}

			UpdateTime();

			if( positions.Length < oldPositionCount)
			{
				// When points are removed, the triangles are shrunk first so they never index past
				// the shorter vertex array assigned next.
				UpdateTris();
			}
			
			// In the editor the vertices are rebuilt every frame, because editing positions
			// directly does not set positionChanged.
			if( Application.isEditor || positionChanged || curSize!=oldSize || positions.Length!=oldPositionCount )
			{
				UpdatePositions();
				positionChanged = false;
				oldSize = curSize;
			}

			if( positions.Length!=oldPositionCount )
			{
				UpdateUvs();
				UpdateTris();
				UpdateColor();
				oldPositionCount = positions.Length;
			}
			
			if( curColor!=oldColor )
			{
				UpdateColor();
				oldColor = curColor;
			}

			if( textureSpeed!=0 )
			{
				curTextureOffest += textureSpeed * Time.deltaTime;
				if( curTextureOffest>1)
				{
					curTextureOffest-=1;
				}
				UpdateUvs();
			}

			if(positions.Length>0)
			{
				if(startDeco!=null)
				{
					startDeco.localPosition = positions[0];
					startDeco.eulerAngles = new Vector3(0,0,startAngle/Mathf.PI*180 + this.transform.eulerAngles.z);
					// Decorations scale with the ribbon width relative to size: for example, 0.5
					// at the start of a fade-in from 0.05 to 0.1.
					startDeco.localScale = Vector3.one * curSize / size;

					if(mStartDecoMesh!=null)
					{
						UpdateDecoColor(mStartDecoMesh);
					}
				}

				if(endDeco!=null)
				{
					endDeco.localPosition = positions[positions.Length-1];
					// The extra 180° makes the end decoration point back along the path, just as
					// the start decoration does.
					endDeco.eulerAngles = new Vector3(0,0,endAngle/Mathf.PI*180 + 180 + this.transform.eulerAngles.z);
					endDeco.localScale = Vector3.one * curSize / size;

					if(mEndDecoMesh!=null)
					{
						UpdateDecoColor(mEndDecoMesh);
					}
				}
			}
		}
	}
}
