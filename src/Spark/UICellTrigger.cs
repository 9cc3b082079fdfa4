using UnityEngine;
using UnityEngine.EventSystems;

namespace Spark
{
	/// <summary>
	/// Sits on a cell, or on a control inside a cell, and passes its pointer messages to the
	/// scroll view holding the cell: clicks and presses with the cell, drags so the view scrolls
	/// even when the drag starts on a control.
	/// </summary>
	[SLua.CustomLuaClass]
	public class UICellTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
		IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[HideInInspector]
		public UIScrollView scrollView;
		[HideInInspector]
		public UIScrollViewCell scrollCell;
		[HideInInspector]
		public UIScrollView listView;
		[HideInInspector]
		public UIListViewCell listCell;

		private bool m_Dragging = false;

		private UIScrollView view
		{
			get { return scrollView != null ? scrollView : listView; }
		}

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (view != null)
			{
				view.OnInitializePotentialDrag(eventData);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_Dragging = true;
			if (view != null)
			{
				view.OnBeginDrag(eventData);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (view != null)
			{
				view.OnDrag(eventData);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
			if (view != null)
			{
				view.OnEndDrag(eventData);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!m_Dragging && scrollView != null)
			{
				scrollView.HandleClick(scrollCell, gameObject);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!m_Dragging && scrollView != null)
			{
				scrollView.HandlePress(true, scrollCell, gameObject);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!m_Dragging && scrollView != null)
			{
				scrollView.HandlePress(false, scrollCell, gameObject);
			}
		}
	}
}
