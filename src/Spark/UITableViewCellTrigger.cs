using SLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#if !UNITY_4_5 && !UNITY_4_6 && !UNITY_4_7 && !UNITY_5
using UnityEngine.Rendering;
#endif

namespace Spark
{
	// [1]在OnPointerClick里面点击后通知事件出去
	[SLua.CustomLuaClass]
	public class UITableViewCellTrigger : MonoBehaviour,
		IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, IPointerClickHandler, IPointerUpHandler
	{
		[HideInInspector]
		internal UITableView tableView;

		[HideInInspector]
		internal UITableViewCell tableViewCell;

		private bool m_Dragging = false;

		public void OnInitializePotentialDrag(PointerEventData eventData) { tableView.OnInitializePotentialDrag(eventData); }
		public void OnBeginDrag(PointerEventData eventData) { m_Dragging = true; tableView.OnBeginDrag(eventData); }
		public void OnDrag(PointerEventData eventData) { tableView.OnDrag(eventData); }
		public void OnEndDrag(PointerEventData eventData) { m_Dragging = false; tableView.OnEndDrag(eventData); }
		public void OnPointerClick(PointerEventData eventData) { if (!m_Dragging) tableView.HandleClick(tableViewCell, gameObject); }
		public void OnPointerDown(PointerEventData eventData) { if (!m_Dragging) tableView.HandlePress(true, tableViewCell, gameObject); }
		public void OnPointerUp(PointerEventData eventData) { if (!m_Dragging) tableView.HandlePress(false, tableViewCell, gameObject); }

	}
}
