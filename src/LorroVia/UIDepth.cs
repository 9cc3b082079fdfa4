using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Puts its object at a drawing order: a UI object gets a canvas of its own sorted at order;
	/// other objects have their renderers sorted at order.
	/// </summary>
	public class UIDepth : MonoBehaviour
	{
		public int order;
		public bool isUI = true;
		private int appliedOrder = int.MinValue;

		void Update()
		{
			if (appliedOrder == order)
			{
				return;
			}
			appliedOrder = order;
			if (isUI)
			{
				Canvas canvas = GetComponent<Canvas>();
				if (canvas == null)
				{
					canvas = gameObject.AddComponent<Canvas>();
				}
				canvas.overrideSorting = true;
				canvas.sortingOrder = order;
			}
			else
			{
				foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
				{
					r.sortingOrder = order;
				}
			}
		}
	}
}
