/*
 * Shows a fixed set of cell GameObjects, pairing cell i with datas[i] by list position, and turns
 * clicks into a selection model. Awake attaches a UIGroupCell to every cell and maps it in
 * cellDiction, which the data and lookup methods rely on. Data reaches a cell through RefreshData,
 * which fires onDataChange and then calls the Lua RendererSet table. Clicks arrive from cell
 * triggers through HandleClick, which runs the cell's Lua handler, then onClick, then
 * UpdateSelection.
 */
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Spark.Lua;

namespace Spark
{
	[SLua.CustomLuaClass]
	public class UIGroup : UIBehaviour
	{
		[UnityEngine.SerializeField]
		bool m_Cancelable = false;

		public delegate void OnClickDelegate(UIGroup group, UIGroupCell cell, UnityEngine.GameObject go);
		public delegate void DataChangeDelegate(UIGroup group, UIGroupCell cell, object data);
		public delegate void OnSelectEvent(UIGroup group, int dataIndex);

		public List<UnityEngine.GameObject> m_Cells = new List<UnityEngine.GameObject>();
		public OnClickDelegate onClick;
		public DataChangeDelegate onDataChange;
		public List<object> datas = new List<object>();
		
		[UnityEngine.SerializeField]
		int m_MaxSelection = 1;
		
		public string cellRender = string.Empty;
		
		public OnSelectEvent onSelected;
		public OnSelectEvent onDeselected;
		Dictionary<UnityEngine.GameObject, UIGroupCell> cellDiction = new Dictionary<UnityEngine.GameObject, UIGroupCell>();
		List<int> m_Selections = new List<int>();

		public bool enableClick = true;

		void elementClicked(UIGroup group, UIGroupCell cell, UnityEngine.GameObject go)
		{
		}

		void dataChanged(UIGroup group, UIGroupCell cell, object data)
		{
		}

		protected override void Awake()
		{
			base.Awake ();
			for (int i = 0; i < m_Cells.Count; ++i)
			{
				UIGroupCell cell = m_Cells[i].AddComponent<UIGroupCell>();
				cell.group = this;
				cell.rendererName = cellRender;
				cellDiction.Add(m_Cells[i], cell);
			}
		}

		void OnDestroy()
		{
			// Only cells paired with data are visited, so a render on a cell beyond datas.Count
			// gets no Lua OnDestroy call.
			int len = UnityEngine.Mathf.Min(m_Cells.Count, datas.Count);
			for(int i = 0; i < len; ++i)
			{
                var cell = cellDiction[m_Cells[i]];
                var rTab = cell.render as SLua.LuaTable;
                if (rTab != null && rTab["OnDestroy"] != null)
                {
                    LuaVM.CallMethod(rTab, "OnDestroy", rTab);
                }
                cell.render = null;
			}
			m_Cells.Clear();
			m_Selections.Clear();
			cellDiction.Clear();

			onClick = null;
			onDataChange = null;
			onSelected = null;
			onDeselected = null;
		}

		public void ClearData()
		{
			datas.Clear();
		}

		public void AddData(List<object> dataList)
		{
			if (dataList != null && dataList.Count > 0)
			{
				// Items are appended without refreshing any cell, so RefreshData must follow for
				// them to show.
				for (int i = 0; i < dataList.Count; ++i)
				{
					datas.Add(dataList[i]);
				}
			}
		}
		
		public void AddData(object data)
		{
			datas.Add(data);
			// Only the cell at the new item's position is refreshed: with 3 cells and 2 items,
			// adding a third refreshes cell 2, and a fourth item gets no cell.
			if (m_Cells.Count >= datas.Count)
			{
				RefreshData(cellDiction[m_Cells[datas.Count - 1]], data);
			}
		}
		//如果是Lua的表，需要做兼容
		public void AddDataList(SLua.LuaTable dataList)
		{
			if (dataList != null)
			{
				// The Lua table replaces the whole list, taking values in the table's iteration
				// order and dropping keys.
				datas.Clear();
				foreach(SLua.LuaTable.TablePair pair in dataList)
				{
					datas.Add(pair.value);
				}
				RefreshData();
			}
		}
		
		public void SetData(int index, object data)
		{
			if (datas.Count > index)
			{
				datas[index] = data;
				RefreshData(cellDiction[m_Cells[index]], data);
			}
		}

		public void RefreshData()
		{
			// Cells and items are paired up to the shorter list, so cells without data keep
			// whatever they last showed.
			int len = UnityEngine.Mathf.Min(m_Cells.Count, datas.Count);			
			for (int i = 0; i < len; ++i)
			{
				UIGroupCell cell = cellDiction[m_Cells[i]];
				object dinst = datas[i];
				RefreshData(cell, dinst);
			}
		}

		public void RefreshData(UIGroupCell cell, object data)
		{
			if (onDataChange != null)
			{
				onDataChange(this, cell, data);
			}
			var RendererSet = LuaVM.GetObject("RendererSet");
			// The Lua global must be a table and the cell must have a renderer name;
			// SetRenderForCell is called method-style, with the table as its first argument.
			if (RendererSet != null && RendererSet is SLua.LuaTable && !string.IsNullOrEmpty(cell.rendererName))
			{
				var tab = RendererSet as SLua.LuaTable;
				LuaVM.CallMethod(tab, "SetRenderForCell", tab, cell, data);
			}
		}

		internal void HandleClick(UIGroupCell cell, UnityEngine.GameObject target)
		{
			if (enableClick == true)
			{
				if (cell != null)
				{
					cell.OnButtonClick(target);
					if (onClick != null)
					{
						onClick(this, cell, target);
					}
					UpdateSelection(cell, true);
				}
			}
		}

		public int GetIndex(UIGroupCell cell)
		{
			if (m_Cells.Contains(cell.gameObject))
			{
				return m_Cells.IndexOf(cell.gameObject);
			}
			return -1;
		}

		public UIGroupCell GetCell(int index)
		{
			if (index >= m_Cells.Count)
			{
				return null;
			}
			else if (cellDiction.ContainsKey(m_Cells[index]))
			{
				return cellDiction[m_Cells[index]];
			}
			return null;
		}

		public object GetData(UIGroupCell cell)
		{
			int index = GetIndex(cell);
			if (index != -1 && index < datas.Count)
			{
				return datas[index];
			}
			return null;
		}
		
		/// <summary>
		/// Get the number of data
		/// </summary>
		/// <returns>The data count.</returns>
		public int GetDataCount()
		{
			return datas.Count;
		}

		void UpdateSelection(UIGroupCell cell, bool fireEvent)
		{
			int dataIndex = GetIndex(cell);
			if (dataIndex == -1)
			{
				return;
			}
			// 0 leaves the selection unchanged, 1 means this cell was deselected, and 2 means it
			// was selected.
			int selFlag = 0;
			if (m_Selections.IndexOf(dataIndex) >= 0)
			{
				// A selected cell toggles off only when the group is cancelable or allows several
				// selections; otherwise clicking it again does nothing.
				if (m_Cancelable == true || m_MaxSelection != 1)
				{
					selFlag = 1;
					m_Selections.Remove(dataIndex);
				}
			}
			else
			{
				if (m_MaxSelection == 1)
				{
					selFlag = 2;
					// With cell 2 selected, clicking cell 4 deselects 2 (its Lua handler and
					// onDeselected), clears the list, and then selects 4.
					for (int i = m_Selections.Count - 1; i >= 0; --i)
					{
						int index = m_Selections[i];
						if (fireEvent)
						{
							GetCell(index).OnDeselected();
							if (onDeselected != null)
							{
								onDeselected(this, index);
							}
						}
					}
					m_Selections.Clear();
					m_Selections.Add(dataIndex);
				}
				else if (m_MaxSelection == 0 || m_Selections.Count < m_MaxSelection)
				{
					// At the cap, for example 3 of 3 selected, a new cell is ignored and selFlag
					// stays 0.
					selFlag = 2;
					m_Selections.Add(dataIndex);
				}
			}
			if (selFlag > 0 && fireEvent)
			{
				if (selFlag == 2)
				{
					cell.OnSelected();
					if (onSelected != null)
					{
						onSelected(this, dataIndex);
					}
				}
				else
				{
					cell.OnDeselected();
					if (onDeselected != null)
					{
						onDeselected(this, dataIndex);
					}
				}
			}
		}
	}
}
