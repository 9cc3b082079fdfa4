using UnityEngine;

namespace Spark
{
	/// <summary>
	/// A row of a UITableView: its template identifier, the index of the data it shows, and its
	/// size, measured from its rectangles (Once, Update) or set (Custom). Only a selectable cell
	/// is clicked.
	/// </summary>
	[SLua.CustomLuaClass]
	public class UITableViewCell : UITableViewCellTrigger
	{
		public enum SizeMode
		{
			Custom = 0,
			Once = 1,
			Update = 2
		}

		[SerializeField]
		private string m_Identifier = string.Empty;
		[SerializeField]
		private SizeMode m_SizeMode = SizeMode.Once;
		[SerializeField, HideInInspector]
		private Bounds m_Bounds = new Bounds();
		private int m_DataIndex = -1;
		private bool m_Measured;

		public bool selectable = true;

		/// <summary>
		/// Hands the table it stands in, and itself, to each trigger under it, as a scroll view's
		/// cell does for its own triggers.
		/// </summary>
		void Start()
		{
			UITableView table = GetComponentInParent<UITableView>();
			foreach (UITableViewCellTrigger trigger in GetComponentsInChildren<UITableViewCellTrigger>(true))
			{
				trigger.tableView = table;
				trigger.tableViewCell = this;
			}
		}

		public string identifier
		{
			get { return m_Identifier; }
		}

		public int dataIndex
		{
			get { return m_DataIndex; }
			internal set { m_DataIndex = value; }
		}

		public SizeMode sizeMode
		{
			get { return m_SizeMode; }
			set { m_SizeMode = value; }
		}

		public Bounds bounds
		{
			get
			{
				if (m_SizeMode == SizeMode.Update || (m_SizeMode == SizeMode.Once && !m_Measured))
				{
					m_Bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(transform);
					m_Measured = true;
				}
				return m_Bounds;
			}
		}

		public Vector2 size
		{
			get { return bounds.size; }
			set { SetSize(value.x, value.y); }
		}

		public float width
		{
			get { return size.x; }
			set { SetSize(value, height); }
		}

		public float height
		{
			get { return size.y; }
			set { SetSize(width, value); }
		}

		/// <summary>
		/// Fixes the cell's size; its size mode becomes Custom.
		/// </summary>
		public void SetSize(float width, float height)
		{
			m_SizeMode = SizeMode.Custom;
			m_Bounds = new Bounds(m_Bounds.center, new Vector3(width, height, m_Bounds.size.z));
		}
	}
}
