using UnityEngine;
using UnityEngine.EventSystems;

namespace SparkPicking
{
	/// <summary>
	/// Hands an object's pointer messages to delegates: onClick on a click, onPress with true when
	/// pressed and false when released. Get adds the listener to an object once.
	/// </summary>
	public class SparkEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		public delegate void VoidDelegate(GameObject go);
		public delegate void BoolDelegate(GameObject go, bool state);

		public VoidDelegate onClick;
		public BoolDelegate onPress;

		public static SparkEventListener Get(GameObject go)
		{
			SparkEventListener listener = go.GetComponent<SparkEventListener>();
			if (listener == null)
			{
				listener = go.AddComponent<SparkEventListener>();
			}
			return listener;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (onClick != null)
			{
				onClick(gameObject);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (onPress != null)
			{
				onPress(gameObject, true);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (onPress != null)
			{
				onPress(gameObject, false);
			}
		}
	}
}
