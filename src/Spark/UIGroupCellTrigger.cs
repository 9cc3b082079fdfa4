/*
 * Takes pointer events on a cell or one of its selectable children and reports each click to the
 * owning UIGroup, together with the cell and the clicked object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Spark
{
	[SLua.CustomLuaClass]
	public class UIGroupCellTrigger : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IInitializePotentialDragHandler, IPointerClickHandler, IPointerUpHandler
	{
		[HideInInspector]
		internal UIGroup group;
		[HideInInspector]
		internal UIGroupCell groupCell;
		bool m_Dragging = false;
		

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{

		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_Dragging = true;
		}

		public void OnDrag(PointerEventData eventData)
		{

		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Clicks are dropped while m_Dragging is set; OnBeginDrag sets it and OnEndDrag clears
			// it.
			if (m_Dragging == false)
			{
				group.HandleClick(groupCell, gameObject);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{

		}

		public void OnPointerUp(PointerEventData eventData)
		{

		}
	}
}
