/*
 * Draws a smooth curve through canvas-space points with a LineRenderer and reveals it step by
 * step. DrawLine maps positions and controls into mCamera's world space, builds a SmoothCurve and
 * samples it at even distances. Start calls it once, and in edit mode Update calls it again every
 * frame. In play mode Update reuses that curve to turn stageStep into a length fraction, which it
 * passes to the line's material.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia
{
	[ExecuteInEditMode]
	public class LineRenderController : MonoBehaviour
	{

	    Canvas mCanvas;
	    
	    public Camera mCamera;

	    /// <summary>
	    /// The integer part picks a curve segment and the fraction is progress along it, so 1.5
	    /// means all of segment 0 plus half of segment 1.
	    /// </summary>
	    public float stageStep;

	    public float hideFrom;
	    public float hideTo;
	    
	    //控制点
	    public List<Vector2> positions = new List<Vector2>();
	    /// <summary>
	    /// Needs one entry per gap between positions, because controls[i - 1] is read for every
	    /// positions[i] after the first.
	    /// </summary>
	    public List<Vector2> controls = new List<Vector2>();
	    public int lineSampleCount = 50;
	    public float lineScale = 20;

	    LineRenderer mLine;
	    SmoothCurve sc;
	    
	    void Start()
	    {
	        mLine = GetComponent<LineRenderer>();
	        mLine.SetWidth(0.12f, 0.12f);
	        mCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();

	        DrawLine();
	    }

	    void Update()
	    {
	        if (Application.isEditor && !Application.isPlaying)
	        {
	            DrawLine();
	        }
	        if (Application.isPlaying)
	        {
	            //获取总的线段数
	            int section = Mathf.Clamp(Mathf.FloorToInt(stageStep), 0, positions.Count - 2);
	            float totalLength = sc.length();
	            float firstLength = 0;
	            for (int i = 0; i < section; i++)
	            {
	                firstLength += sc.beziers[i].length;
	            }
	            firstLength += sc.beziers[section].length * (stageStep - section);
	            // The length fraction is multiplied by lineScale, the same factor DrawLine uses
	            // for the texture's horizontal tiling.
	            mLine.material.SetFloat("_Clip", firstLength / totalLength * lineScale);
	            mLine.material.SetFloat("_HideFrom", hideFrom);
	            mLine.material.SetFloat("_HideTo", hideTo);
	        }
	    }

	    /// <summary>
	    /// 把本来canvas上的点换算到另外一个camera的坐标系中的点。
	    /// 适用点：
	    /// 1、canvas是screen Space-Camera的;
	    /// 2、canvas和camera都缩放过对应的大小.
	    /// </summary>
	    /// <param name="position">Position.ref</param>
	    Vector2 TransPoint(Vector2 position)
	    {
	        if (null != mCanvas)
	        {
	        }
	        else
	        {
	            return Vector2.zero;
	        }
	        
	        // Goes from canvas local space to world space, then to the canvas camera's viewport,
	        // then back out through mCamera into its world space.
	        Vector3 tmp = mCanvas.transform.localToWorldMatrix.MultiplyVector(position);
	        tmp = mCanvas.camera.WorldToViewportPoint(tmp);
	        tmp = mCamera.ViewportToWorldPoint(tmp);

	        return new Vector2(tmp.x, tmp.y);

	    }

	    public void DrawLine()
	    {
	        sc = new SmoothCurve(false);
	        List<Vector2> firstPoints = new List<Vector2>();
	        {
	            // Builds the sequence p0, p1, c0, p2, c1, p3, c2 and so on, adding each control
	            // right after its later point.
	            for (int i = 0; i < positions.Count; i++)
	            {
	                Vector2 position = positions[i];
	                firstPoints.Add(TransPoint(position));
	                if (i != 0)
	                {
	                    position = controls[i - 1];
	                    firstPoints.Add(TransPoint(position));
	                }
	            }
	        }

	        sc.createFromPath(firstPoints);
	        sc.refresh();
	        
	        float totalLength = sc.length();
	        float singleLength = totalLength / lineSampleCount;
	        mLine.SetVertexCount(lineSampleCount);

	        // Samples at i × total / lineSampleCount, so with 50 samples the last one sits at
	        // 49/50 of the length.
	        for (int i = 0; i < lineSampleCount; i++)
	        {
	            Vector2 position = sc.getPointByDistance(i * singleLength, ref totalLength);
	            mLine.SetPosition(i, new Vector3(position.x, position.y, -1f));

	        }

	        if (Application.isPlaying)
	        {
	            mLine.material.SetTextureScale("_MainTex", new Vector2(lineScale, 1));
	        }

	    }
	    void OnDrawGizmos()
	    {
	        for (int i = 0; i < positions.Count; i++)
	        {
	            Gizmos.color =Color.white;
	            Gizmos.DrawSphere(TransPoint(positions[i]), 0.2f);
	            
	            if (i != 0)
	            {
	                Gizmos.color = Color.red;
	                Gizmos.DrawSphere(TransPoint(controls[i - 1]), 0.2f);
	            }

	        }
	    }
	}
}
