using UnityEngine;
using UnityEngine.EventSystems;

namespace Spark
{
	/// <summary>
	/// A vertical table of UITableViewCells: a drag scrolls its content within the content's
	/// height, and a click or press on a cell goes to onClick or onPress.
	/// </summary>
	[SLua.CustomLuaClass]
	public class UITableView : UIBehaviour
	{
		public delegate void OnTouchEvent(UITableView tableView, UITableViewCell cell, GameObject target);

		public OnTouchEvent onClick;
		public OnTouchEvent onPress;
		/// <summary>
		/// The rectangle holding the cells, moved by the drags.
		/// </summary>
		public RectTransform content;

		private Vector2 m_DragStart;
		private Vector2 m_ContentStart;

		public void HandleClick(UITableViewCell cell, GameObject target)
		{
			if (onClick != null && cell != null && cell.selectable)
			{
				onClick(this, cell, target);
			}
		}

		public void HandlePress(bool pressed, UITableViewCell cell, GameObject target)
		{
			if (pressed && onPress != null && cell != null)
			{
				onPress(this, cell, target);
			}
		}

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			m_DragStart = eventData.position;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_DragStart = eventData.position;
			if (content != null)
			{
				m_ContentStart = content.anchoredPosition;
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (content == null)
			{
				return;
			}
			// The content slides up from its top place by no more than it overflows the view.
			float overflow = Mathf.Max(0, content.rect.height - ((RectTransform)transform).rect.height);
			float y = m_ContentStart.y + (eventData.position.y - m_DragStart.y);
			content.anchoredPosition = new Vector2(m_ContentStart.x, Mathf.Clamp(y, 0, overflow));
		}

		/// <summary>
		/// The content stays where the drag left it: the table has no inertia.
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}
