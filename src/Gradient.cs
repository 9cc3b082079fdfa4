/*
 * Recolours a UI graphic's vertices with a vertical blend. ModifyVertices finds the lowest and
 * highest vertex y, then gives each vertex a colour between bottomColor and topColor according to
 * its relative height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
	[SerializeField]
	public Color32 topColor = Color.white;
	[SerializeField]
	public Color32 bottomColor = Color.black;

	public Gradient()
	{
	}

	public override void ModifyVertices(List<UIVertex> vertexList)
	{
		if (!IsActive() || vertexList.Count == 0)
		{
			return;
		}

		int count = vertexList.Count;

		float bottomY = vertexList[0].position.y;
		float topY = vertexList[0].position.y;

		for (int i = 1; i < count; ++i)
		{
			float y = vertexList[i].position.y;
			if (y > topY)
			{
				topY = y;
			}
			else if (y < bottomY)
			{
				bottomY = y;
			}
		}

		float uiHeight = topY - bottomY;

		for (int i = 0; i < count; ++i)
		{
			UIVertex uiVertex = vertexList[i];
			// For example, with bottomY 0 and topY 100, a vertex at y 25 gets t 0.25, which is a
			// quarter of the way toward topColor.
			uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiHeight);
			vertexList[i] = uiVertex;
		}
	}
}
