/*
 * Leaves a trail behind a LaserRenderer by capturing a copy of its points every frame, stamped
 * with the time, and joining consecutive copies into a strip. Copies older than durTime are
 * dropped. Each vertex's u is its copy's age as a fraction of durTime, from 0 when new to 1 at
 * expiry, and its v is its place along the point list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PriraRa
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(MeshRenderer))] 
	[RequireComponent(typeof(MeshFilter))]
	public class LaserTailRenderer:MonoBehaviour {
		MeshFilter mMeshFilter;
		MeshRenderer mMeshRender;
		
		Mesh mesh;
		
		public LaserRenderer laser;
		
		public float durTime = 0.5f;
		
		public struct LaserGroup
		{
			public float time;
			public Vector3[] positions;
		}
		
		List<LaserGroup> positionGroups = new List<LaserGroup>();
		Transform mTrans;
		
		int vertexCount;
		
		void Awake()
		{
			mTrans = transform;
			mesh = new Mesh();
			
			mMeshFilter = GetComponent<MeshFilter>();
			mMeshFilter.sharedMesh = mesh;
			mMeshRender = GetComponent<MeshRenderer>();
		}
		
		void OnEnable()
		{
			Reset();
		}
		public void Reset()
		{
			mesh.Clear();
			positionGroups.Clear();
			vertexCount = 0;
		}
		
		void CreateMesh()
		{
			Vector3 pos = mTrans.position;
			
			LaserGroup group = new LaserGroup();
			group.time = Time.time;
			group.positions = new Vector3[laser.positions.Length];
			for(int i=0;i<laser.positions.Length;i++)
			{
				// Points are stored with this object's world position added, and that position is
				// taken away again when building. This keeps earlier copies where they were
				// captured while the object moves, as long as it is not rotated or scaled.
				group.positions[i] = laser.positions[i] + pos;
			}
			vertexCount += group.positions.Length;
			
			positionGroups.Add(group);
			
			Vector3[] vs = new Vector3[vertexCount];
			Vector2[] uvs = new Vector2[vertexCount];
			// The arrays are sized before expired copies are removed, and any slots left over stay
			// zero.
			int[] tris = new int[vertexCount * 6];
			
			// Walks backwards so that removing a copy does not skip the one after it.
			for(int i=positionGroups.Count-1;i>=0;i--)
			{
				group = positionGroups[i];
				float d = Time.time - group.time;
				if(d > durTime)
				{
					vertexCount -= group.positions.Length;
					positionGroups.Remove(group);
				}
			}
			
			int index = 0;
			int tindex = 0;
			int lastSize = 0;
			int lastStart = 0;
			for(int i=0;i<positionGroups.Count;i++)
			{
				group = positionGroups[i];
				float d = Time.time - group.time;
				
				int size = group.positions.Length;
				float xSize = 1f/(size - 1);
				
				float uOffect = Mathf.Clamp01(d/durTime);
				int start = index;
				for(int j=0;j<size;j++)
				{
					Vector3 gpos = group.positions[j];
					vs[index] = (gpos - pos);
					uvs[index] = new Vector2(uOffect,j*xSize);
					index++;
				}
				// Each copy after the first is joined to the previous one: matching points form
				// quads, and the leftover points of the longer copy are fanned to the last point
				// of the shorter one. With 3 points before and 2 now, one quad joins the first two
				// points of each copy, and one triangle joins now[1], before[1] and before[2].
				if(i>0)
				{
					if(size<lastSize)
					{
						for(int j=0;j<size-1;j++)
						{
							tris[tindex++] = start + j;
							tris[tindex++] = lastStart + j;
							tris[tindex++] = lastStart + j + 1;
							tris[tindex++] = start + j;
							tris[tindex++] = lastStart + j + 1 ;
							tris[tindex++] = start + j + 1;
						}
						
						for(int j=0;j<lastSize-size;j++)
						{
							tris[tindex++] = start + size - 1;
							tris[tindex++] = lastStart + size - 1 + j;
							tris[tindex++] = lastStart + size  + j;
						}
					}
					else
					{
						for(int j=0;j<lastSize-1;j++)
						{
							tris[tindex++] = start + j;
							tris[tindex++] = lastStart + j;
							tris[tindex++] = lastStart + j + 1;
							tris[tindex++] = start + j;
							tris[tindex++] = lastStart + j + 1;
							tris[tindex++] = start + j + 1;
						}
						
						for(int j=0;j<size-lastSize;j++)
						{
							tris[tindex++] = start + lastSize - 1 + j;
							tris[tindex++] = lastStart + lastSize - 1;
							tris[tindex++] = start + lastSize + j;
						}
					}
				}
				
				lastSize = group.positions.Length;
				lastStart = start;
			}
			
			mesh.Clear();
			mesh.vertices = vs;
			mesh.uv = uvs;
			mesh.triangles = tris;
			
			mesh.RecalculateBounds();
		}
		
		void Update()
		{
			if( laser==null || laser.positions==null )return;
			
			CreateMesh();
			
		}
	}
}
