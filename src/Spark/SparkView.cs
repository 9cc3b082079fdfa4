using UnityEngine;

namespace Spark
{
	/// <summary>
	/// A window SparkViewManager opens on an object of its own. The manager tells it when it is
	/// created, opened, closed and when it gains or loses focus, through the Internal* calls.
	/// </summary>
	public class SparkView
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		protected virtual void OnCreated()
		{
		}

		protected virtual void OnOpened()
		{
		}

		protected virtual void OnClosed()
		{
		}

		protected virtual void OnFocusChanged(bool focused)
		{
		}

		internal static void InternalCreated(SparkView view)
		{
			view.OnCreated();
		}

		internal static void InternalOpened(SparkView view)
		{
			view.OnOpened();
		}

		internal static void InternalClosed(SparkView view)
		{
			view.OnClosed();
		}

		internal static void InternalFocusChanged(SparkView view, bool focused)
		{
			view.OnFocusChanged(focused);
		}
	}
}
