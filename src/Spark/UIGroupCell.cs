/*
 * Links one cell to its UIGroup and to a render object, and forwards click and selection events to
 * that render when it is a Lua table.
 */
namespace Spark
{
	using UnityEngine;
	using UnityEngine.UI;
	using Spark.Lua;

	[RequireComponent(typeof(RectTransform))]
	[SLua.CustomLuaClass]
	public class UIGroupCell : UIGroupCellTrigger
	{
		public object render;
		public string rendererName;
		private void Start()
		{
			// Pointing the inherited trigger fields at itself lets clicks on the cell root reach
			// the group; each child Selectable gets its own trigger wired to this cell.
			groupCell = this;
			Selectable[] selectable = GetComponentsInChildren<Selectable>(true);
			for (var i = 0; i < selectable.Length; i++)
			{
				var go = selectable[i].gameObject;
				if (go == gameObject)
					continue;
				UIGroupCellTrigger trigger = go.AddComponent<UIGroupCellTrigger>();
				trigger.group = group;
				trigger.groupCell = this;
			}
		}

		/// <summary>
		/// Get the index in UIGroup
		/// </summary>

		public int GetIndex()
		{
			if (group != null)
			{
				return group.GetIndex(this);
			}
			return -1;
		}

		public void OnButtonClick(GameObject go)
		{
			// Nothing happens unless render is a Lua table with an onClick entry, which is called
			// with the table as self, followed by the clicked object.
			if (render != null)
			{
				if (render is SLua.LuaTable)
				{
					var rTable = render as SLua.LuaTable;
					if (rTable != null && rTable["onClick"] != null)
					{
						LuaVM.CallMethod(rTable, "onClick", rTable, go);
					}
				}
			}
		}

		public void OnSelected()
		{
			if (render != null)
			{ 
				if(render is SLua.LuaTable)
				{ 
					var rTable = render as SLua.LuaTable;
					if (rTable != null && rTable["onSelected"] != null)
					{ 
						LuaVM.CallMethod(rTable, "onSelected", rTable);
					}
				}
			}
		}

		public void OnDeselected()
		{
			if (render != null)
			{ 
				if(render is SLua.LuaTable)
				{ 
					var rTable = render as SLua.LuaTable;
					if (rTable != null && rTable["onDeselected"] != null)
					{ 
						LuaVM.CallMethod(rTable, "onDeselected", rTable);
					}
				}
			}
		}
	}
}
