/*
 * Keeps a stack of UI views in mViews, with the last entry treated as the top, and drives their
 * create, focus, open and close callbacks. Open either builds a new full-screen node under the
 * given parent or the Canvas root, or takes an existing entry out of the list and pushes it back
 * on top. It then hides and deactivates lower views down to the first non-additive one. Close does
 * the reverse, moving the one shared mask layer below the next modal view and reactivating the
 * views beneath. Views are found by C# type, by a ScriptView identifier, or by a Lua table that
 * leads to either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SLua;
using LuaInterface;

namespace Spark
{
	// 管理界面的打开关闭，处理模态(Modal)和非模态UI的表现.
	[SLua.CustomLuaClass]
	public static class SparkViewManager
	{
		/// <summary>
		/// Per-view record kept in mViews; the flags are what Open, Close and the lookups test, and
		/// a hidden but kept view stays in the list with closed set.
		/// </summary>
		public class View
		{
			public SparkView view;
			public bool modal = false;						// 模态界面.
			public bool additive = false;					// 叠加界面.
			public bool opening = false;					// 正在打开.
			public bool opened  = false;					// 已经打开.
			public bool closing = false;					// 正在关闭.
			public bool closed  = false;					// 已经关闭.
			public bool actived = false;					// 已经处于激活状态.
		}

		private static GameObject mRoot;					// UI节点.
		private static Color mMaskColor;					// Mask颜色.
		private static Transform mMaskLayer;				// 模态界面的遮罩.
		private static List<View> mViews = new List<View>();	// 当前所有已经打开的界面.
		/// <summary>
		/// Read and reset by Close: when false, the next lower view is left inactive instead of
		/// being refocused, and the flag goes back to true.
		/// </summary>
		private static bool mIsBackLastUI = true;           //false:显示上个UI而不显示当前的mask.

		static SparkViewManager()
		{
			// Only runs the Canvas lookup in play mode; outside it mRoot stays null and mMaskColor
			// stays at its default all-zero colour.
			if(Application.isPlaying)
			{
				Canvas canvas = GameObject.FindObjectOfType<Canvas>();
				if(canvas != null)
				{
					mRoot = canvas.gameObject;
				}

				// Default mask is black at 75% opacity.
				mMaskColor = new Color(0.0f, 0.0f, 0.0f, 0.75f);
			}
		}

		// UI根节点(Canvas).
		public static GameObject root
		{
			get{ return mRoot; }
			set
			{
				if(mRoot == value)
				{
					return;
				}

				mRoot = value;
			}
		}

		// 设置Mask颜色.
		public static Color maskColor
		{
			get{ return mMaskColor; }
			set
			{
				if(mMaskColor.Equals(value))
				{
					return;
				}

				// An existing mask picks up the new colour at once; a mask created later reads
				// mMaskColor in CreateMask.
				if(mMaskLayer != null)
				{
					mMaskLayer.GetComponent<RawImage>().color = value;
				}

				mMaskColor = value;
			}
		}

		public static bool isBackLastUI
		{
			get{ return mIsBackLastUI; }
			set{ mIsBackLastUI = value; }
		}

		// 打开一个界面.
		// modal: 是否模态对话框，为true时将出现遮罩屏蔽下层UI.
		// additive: 是否叠加对话框，不会隐藏下层UI.
		// parent: 父节点，null则为UI根节点下面(SparkViewManager.root).
		public static T Open<T>(bool modal = false, bool additive = false, GameObject parent = null) where T : SparkView, new()
		{
			// The generic constraint new() guarantees the parameterless constructor that
			// Activator.CreateInstance needs in the private Open.
			SparkView view = SparkViewManager.Open(typeof(T), null, modal, additive, parent);
			return view as T;
		}

		// 用界面类型和唯一标识打开一个界面.
		// type: 类型.
		// ident: 为null则用类型打开，不为null则用类型+唯一标识打开.不建议使用，不安全.
		// modal: 是否模态对话框，为true时将出现遮罩屏蔽下层UI.
		// additive: 是否叠加对话框，不会隐藏下层UI.
		// parent: 父节点，null则为UI根节点下面(SparkViewManager.root).
		private static SparkView Open(Type type, string ident, bool modal = false, bool additive = false, GameObject parent = null)
		{
			// With neither an explicit parent nor a Canvas root there is nowhere to attach the
			// node, so callers get null.
			if(mRoot == null && parent == null)
			{
				return null;
			}

			// 先查找这个对话框是否已经打开.
			View viewObj;
			int index;
			SparkView view = null;
			// Lookup uses checkInvisible true, so a view hidden by Close(destroy: false) is found
			// and reused rather than built twice.
			if (ident != null)
				view = SparkViewManager.Get(ident, out viewObj, out index, true);
			else
				view = SparkViewManager.Get(type, out viewObj, out index, true);

			bool createWindow = false;
			if(view == null)
			{
				// 创建新的界面.

				createWindow = true;

				// 创建节点.
				GameObject go = null;
				// The new node is stretched to fill its parent: anchors 0..1 with zero offsets,
				// pivot in the centre.
				RectTransform rt = SparkTools.AddChild<RectTransform>(parent ?? mRoot);
				rt.offsetMax = rt.offsetMin = rt.anchorMin = Vector2.zero;
				rt.anchorMax = Vector2.one;
				rt.pivot = new Vector2(0.5f, 0.5f);
				go = rt.gameObject;

				// 找到对应的脚本创建实例.
				view = Activator.CreateInstance(type) as SparkView;
				view.gameObject = go;

				// 放到管理器中.
				viewObj = new View();
				viewObj.view = view;
            }
			else
			{
				// Removing and re-adding below moves a reused entry to the top of the stack;
				// clearing closing and closed lets Close act on it again.
				mViews.Remove(viewObj);
				viewObj.closing = viewObj.closed = false;
                view.transform.localPosition = Vector3.zero;
				SparkTools.SetActive(view.gameObject, true);
            }

			// Drawing order follows the stack: the opened view becomes the last sibling, and
			// SetMaskToView then slips the mask in just below it.
			view.transform.SetAsLastSibling();

            if (modal)
            {
                // 设置Mask.
                SetMaskToView(viewObj);
            }

			viewObj.modal = modal;
			viewObj.additive = additive;
			viewObj.opening = viewObj.actived = true;
			mViews.Add(viewObj);

			// InternalCreated runs only for newly built views; a reused view goes straight to the
			// focus and open steps.
			if(createWindow)
			{
				SparkView.InternalCreated(view);
			}

			// 假如并没有在此过程中跳转到了关闭.
			if(!viewObj.closing)
			{
				if (!viewObj.closing)
				{
					SparkView.InternalFocusChanged(view, viewObj.actived);

					// 发送焦点消息，通知下层前面失去了输入焦点.
					// 之前已经确认激活状态(没有在回调里打开显示新对话框).
					if(!viewObj.additive && !viewObj.closing && viewObj.actived)
					{
						// Walks down from the top: skips entries until it meets the new view, then
						// deactivates each lower one. Example with [A, B(additive), C(new)]: B is
						// deactivated and continues the walk, A is deactivated and, being
						// non-additive, stops it.
						bool find = false;
						for(int i = mViews.Count - 1; i >= 0; --i)
						{
							View v = mViews[i];

							if(!find)
							{
								// 先定位到自己.
								if(v == viewObj)
								{
									find = true;
								}
							}
							else
							{
								// 假如处于正在关闭，可能导致重复关闭.
								if(v.closing)
								{
									// A view already closing is left alone, since its Close call
									// will handle focus and hiding.
									continue;
								}

								v.actived = false;
								if(v.opened)
								{
									//这里只是为了展示PVP界面中关闭中心满屏ui
									//但是这个判断不合理,这是针对特定逻辑操作而不具有通用性
									if(!viewObj.modal && !(v.view is ScriptView && ((ScriptView)v.view).identifier == "MainUI"))
									{
										v.view.gameObject.SetActive(false);
									}

									SparkView.InternalFocusChanged(v.view, false);
								}

								if(!v.additive)
								{
									break;
								}
							}
						}
					}
				}

				// opened is set only after InternalOpened returns, and Close sends the focus-lost
				// callback only for opened views.
				SparkView.InternalOpened(view);
				viewObj.opened = true;
			}

			return view;
		}

		// 手动关闭一个界面.
		public static void Close<T>(bool destroy = true) where T : SparkView
		{
			View viewObj;
			int index;
			// Passing destroy as checkInvisible means a destroying close also finds a view that is
			// already hidden, while a hiding close skips one whose topmost match is already
			// closed.
			T view = Get<T>(out viewObj, out index, destroy);
			if(view != null)
			{
				Close(viewObj, index, destroy);
			}
		}

		// 手动关闭一个对应的view.
		public static void Close(SparkView view, bool destroy = true)
		{
			if(view == null)
			{
				return;
			}

			for(int i = mViews.Count - 1; i >= 0; --i)
			{
				View viewObj = mViews[i];
				if(viewObj.view == view)
				{
					// adjustMask is true so the mask moves to the next modal view or is hidden.
					Close(viewObj, i, destroy, true);
					break;
				}
			}
		}

		// 关闭所有界面.
		public static void CloseAll(bool destroy = true)
		{
			// Each Close may remove entries from mViews, so the next index is clamped to the
			// current last entry to stay in range.
			for(int index = mViews.Count - 1; index >= 0; index = Math.Min(index - 1, mViews.Count - 1))
			{
				Close(mViews[index], index, destroy, false);
			}

			// Per-view mask handling is turned off in the loop above; the mask is hidden once here
			// instead.
			SetMaskToView(null);
		}

		// 关闭所有模态对话框.
		public static void CloseAllModal(bool destroy = true)
		{
			// Targets are copied first because Close changes mViews; they are then closed from the
			// top of the stack downward.
			List<View> views = new List<View>();
			for(int i = 0, imax = mViews.Count; i < imax ; ++i )
			{
				if (mViews[i].modal)
				{
					views.Add(mViews[i]);
				}
			}
			while(views.Count > 0)
			{
				int index = views.Count - 1;
				Close(views[index].view, destroy);
				views.RemoveAt(index);
			}
			SetMaskToView(null);
		}

		public static void CloseAllPanel(bool destroy = true)
		{
			// Same snapshot-then-close pattern as CloseAllModal, closing every non-modal view
			// except a ScriptView with identifier "MainUI"; the mask is not touched afterwards.
			List<View> views = new List<View>();
			for(int i = 0, imax = mViews.Count; i < imax ; ++i )
			{
				if (!mViews[i].modal && !(mViews[i].view is ScriptView && ((ScriptView)mViews[i].view).identifier == "MainUI"))
				{
					views.Add(mViews[i]);
				}
			}
			while(views.Count > 0)
			{
				int index = views.Count - 1;
				Close(views[index].view, destroy);
				views.RemoveAt(index);
			}
		}
		private static void DisposeView(View view)
		{
			if (view != null && view.view != null)
			{
				// The Lua side of a ScriptView is released before its GameObject is destroyed.
				if (view.view is ScriptView)
				{
					((ScriptView)view.view).DisposeLuaObject();
				}
				UnityEngine.Object.Destroy(view.view.gameObject);
			}
		}

		/// <summary>
		/// 检测对应的view是否处于栈顶
		/// </summary>
		/// <returns>true位于栈顶,false其他情况</returns>
		private static bool CheckTop(View view)
		{
			// Compares the given record with the last entry of mViews, the top of the stack.
			int viewTop = mViews.Count - 1 <= 0 ? 0 :mViews.Count - 1;
			View topView = mViews [viewTop];
			return topView == view;
		}

		// 关闭一个对话框(内部接口).
		private static void Close(View view, int index, bool destroy = true, bool adjustMask = true)
		{
			// A view already hidden by a non-destroying close only needs removing and destroying;
			// no callbacks are sent a second time.
			if(view.closed && destroy)
			{
				// 极端情况，重复调用关闭，第一次调用完整执行.
				mViews.RemoveAt(index); 
				DisposeView(view); //销毁gameObject(Instantiate出来的景物)
				return;
			}

			// The closing flag guards against re-entry when a callback closes the same view again.
			if(view.closing)
			{
				return;
			}

			view.closing = true;

			if(adjustMask && view.modal)
			{
				// Looks for the highest modal view that is not closing. The mask moves under it
				// only if it lies below the closing view; if it lies above, the mask is already
				// under that view and stays put.
				bool find = false;
				for(int i = mViews.Count - 1; i >= 0; --i)
				{
					View v = mViews[i];
					if(v.modal && !v.closing)
					{
						find = true;
						if(i < index)
						{
							SetMaskToView(v);
						}
						break;
					}
				}

				if(!find)
				{
					SetMaskToView(null);
				}
			}

			// 从列表移除.
			if(destroy)
			{
				// A non-destroying close keeps the entry in mViews, so a later Open or destroying
				// Close can find it.
				mViews.RemoveAt(index); 
			}

			if(view.opened)
			{
				if(view.actived)
				{
					view.actived = false;
					SparkView.InternalFocusChanged(view.view, false);
				}
			}

			SparkView.InternalClosed(view.view);
			view.closed = true;

			// 销毁or隐藏.
			if(destroy)
			{
				DisposeView(view);
			}
			else
			{
				// Resetting opening, opened and actived makes a later Open treat the view as a
				// fresh open apart from InternalCreated.
				view.opening = view.opened = view.actived = false;
				SparkTools.SetActive(view.view.gameObject, false);
			}



			// 更新状态为激活状态.
			if(!view.additive)
			{
				// index - 1 is still the entry just below, whether or not the closed entry was
				// removed, because removal only shifts higher indices.
				for(int i = index - 1; i >= 0; --i)
				{
					View v = mViews[i];

					if(!v.closing)
					{
						if (mIsBackLastUI) {
							v.actived = true;

							// 假如处于正在关闭，可能导致重复关闭.
							if (v.opened) {
								// While the mask is active, a lower non-modal view is marked
								// active but not shown or refocused; a modal view, or any view
								// when there is no visible mask, is shown.
								if (mMaskLayer == null || !mMaskLayer.gameObject.activeSelf || v.modal) {    
									SparkView.InternalFocusChanged (v.view, true);
									v.view.gameObject.SetActive (true);
								}
							}
						}
						else 
						{
							mIsBackLastUI = true;
							v.actived = false;
						}

						if (!v.additive) {
							break;
						}
					}
				}
			}
		}

		// 便捷接口：关闭界面并且打开新的.
		public static U OpenAndClose<T, U>(bool modal = false, bool additive = false, bool destroy = true) where T : SparkView where U : SparkView, new()
		{
			// The old view is closed first, so the views beneath it are reactivated before the new
			// view deactivates them again.
			Close<T>(destroy);
			return Open<U>(modal, additive);
		}

		[Obsolete("use OpenAndClose instead.")]
		public static U Replace<T, U>(bool modal = false, bool additive = false, bool destroy = true) where T : SparkView where U : SparkView, new()
		{
			Close<T>(destroy);
			return Open<U>(modal, additive);
		}

		// 切换界面.
		public static void OpenOrClose<T>(bool modal = false, bool additive = false, bool destroy = true) where T : SparkView, new()
		{
			// Exist checks hidden views too. With destroy true a hidden view is then destroyed;
			// with destroy false Close<T> finds nothing and the call does nothing.
			if(Exist<T>() == true)
			{
				Close<T>(destroy);
			}
			else
			{
				Open<T>(modal, additive);
			}
		}
		[Obsolete("use OpenOrClose instead.")]
		public static void Toggle<T>(bool modal = false, bool additive = false, bool destroy = true) where T : SparkView, new()
		{
			if (Exist<T>() == true)
			{
				Close<T>(destroy);
			}
			else
			{
				Open<T>(modal, additive);
			}
		}

		// 确认一个特定的界面是否处于打开状态.
		// true : 已经打开显示.
		// false: 没有打开.
		public static bool Exist<T>(bool checkInvisible = true) where T : SparkView
		{
			return SparkViewManager.Get<T>(checkInvisible) != null;
		}

		// 获取特定类型的窗体实例.
		public static T Get<T>(bool checkInvisible = true) where T : SparkView
		{
			View view;
			int index;
			return SparkViewManager.Get<T>(out view, out index, checkInvisible);
		}

		// 获取特定类型的窗体实例.
		private static T Get<T>(out View view, out int index, bool checkInvisible = true) where T : SparkView
		{
			SparkView v = SparkViewManager.Get(typeof(T), out view, out index, checkInvisible);
			return v as T;
		}

		// 获取特定类型的窗体实例.
		private static SparkView Get(Type type, out View view, out int index, bool checkInvisible = true)
		{
			view = null;
			index = 0;
			SparkView sview = null;
			for(int i = mViews.Count - 1; i >= 0; --i)
			{
				View obj = mViews[i];
				// Only an exact type match counts, and the search stops at the topmost match even
				// when checkInvisible is false and that match is closed. Not found leaves view
				// null and index 0.
				if(obj.view.GetType() == type)
				{
					if(checkInvisible || !obj.closed)
					{
						view = obj;
						index = i;
						sview = obj.view;
					}
					break;
				}
			}
			return sview;
		}

		// 检查特定类型的界面获得焦点状态.
		public static bool IsFocused<T>() where T : SparkView
		{
			View viewObj;
			int index;
			// checkInvisible is false, so a view kept hidden after close reports not focused.
			SparkViewManager.Get<T>(out viewObj, out index, false);
			return viewObj != null ? viewObj.actived : false;
		}

		public static LuaTable Open(LuaTable openView)
		{
			return Open(openView, false, false);
		}

		public static LuaTable Open(LuaTable openView, bool modal)
		{
			return Open(openView, modal, false);
		}

		public static LuaTable Open(LuaTable openView, bool modal, bool additive)
		{
			return Open(openView, modal, additive, null);
		}

		public static LuaTable Open(LuaTable openView, bool modal, bool additive, GameObject parent)
		{
			// The Lua class table is placed in the shared static ScriptView.m_LuaObjectClass
			// before Open, and its modal field is overwritten with the value passed here.
			ScriptView.m_LuaObjectClass = openView;
			openView["modal"]= modal;

			// ScriptViews are matched by the table's name field, so two tables with the same name
			// share one view.
			ScriptView sview = Open(typeof(ScriptView), openView["name"].ToString(), modal, additive, parent) as ScriptView;
			return sview.m_LuaObject;
		}

		public static bool CheckTop(LuaTable sview)
		{
			View viewObj;
			int index;
			SparkView view = SparkViewManager.Get(sview, out viewObj, out index, true);
			if (view != null)
			{
				return CheckTop (viewObj);
			}
			return false;
		}

		public static bool CheckModelessUITop(LuaTable sview) {
			View viewObj;
			int index;
			SparkView view = SparkViewManager.Get(sview, out viewObj, out index, true);
			if (view != null)
			{
				// Returns whether the given view is the highest non-modal entry, ignoring any
				// modal views stacked above it.
				for(int i = mViews.Count - 1; i >= 0; --i)
				{
					View v = mViews[i];

					if (!v.modal) {
						return v == viewObj;
					}
				}
			}
			return false;
		}

		public static void Close(LuaTable closeView)
		{
			Close(closeView, true);
		}

		public static void Close(LuaTable closeView, bool destroy)
		{
			View viewObj;
			int index;
			SparkView view = SparkViewManager.Get(closeView, out viewObj, out index, true);
			if (view != null)
			{
				Close(viewObj, index, destroy);
			}
		}

		public static LuaTable OpenAndClose(LuaTable openView, LuaTable closeView)
		{
			return OpenAndClose(openView, closeView, false, false, true);
		}

		public static LuaTable OpenAndClose(LuaTable openView, LuaTable closeView, bool modal)
		{
			return OpenAndClose(openView, closeView, modal, false, true);
		}

		public static LuaTable OpenAndClose(LuaTable openView, LuaTable closeView, bool modal, bool additive)
		{
			return OpenAndClose(openView, closeView, modal, additive, true);
		}

		public static LuaTable OpenAndClose(LuaTable openView, LuaTable closeView, bool modal, bool additive, bool destroy)
		{
			Close(closeView, destroy);
			return Open(openView, modal, additive);
		}

		// 切换界面.
		public static void OpenOrClose(LuaTable view)
		{
			OpenOrClose(view, false, false, true);
		}

		public static void OpenOrClose(LuaTable view, bool modal)
		{
			OpenOrClose(view, modal, false, true);
		}

		public static void OpenOrClose(LuaTable view, bool modal, bool additive)
		{
			OpenOrClose(view, modal, additive, true);
		}

		public static void OpenOrClose(LuaTable view, bool modal, bool additive, bool destroy)
		{
			// A view kept hidden counts as existing, so toggling it closes it rather than showing
			// it again.
			if(Exist(view) == true)
			{
				Close(view, destroy);
			}
			else
			{
				Open(view, modal, additive);
			}
		}

		// 确认一个特定的界面是否处于打开状态.
		// true : 已经打开显示.
		// false: 没有打开.
		public static bool Exist(string ident)
		{
			return Exist(ident, true);
		}
		public static bool Exist(string ident, bool checkInvisible)
		{
			return SparkViewManager.Get(ident, checkInvisible) != null;
		}

		// 确认一个特定的界面是否处于打开状态.
		// true : 已经打开显示.
		// false: 没有打开.
		public static bool Exist(LuaTable table)
		{
			return Exist(table, true);
		}
		public static bool Exist(LuaTable table, bool checkInvisible)
		{
			return SparkViewManager.Get(table, checkInvisible) != null;
		}

		// 获取特定类型的窗体实例.
		public static SparkView Get(LuaTable table)
		{
			return SparkViewManager.Get(table, true);
		}
		public static SparkView Get(LuaTable table, bool checkInvisible)
		{
			View view;
			int index;
			return SparkViewManager.Get(table, out view, out index, checkInvisible);
		}

		// 获取特定类型的窗体实例.
		public static SparkView Get(string ident)
		{
			return SparkViewManager.Get(ident, true);
		}
		public static SparkView Get(string ident, bool checkInvisible)
		{
			View view;
			int index;
			return SparkViewManager.Get(ident, out view, out index, checkInvisible);
		}

		// 获取特定类型的窗体实例.
		private static SparkView Get(string ident, out View view, out int index, bool checkInvisible)
		{
			index = 0;
			view = null;
			SparkView sview = null;
			Type Type = typeof(ScriptView);
			// Unlike the type lookup, this search skips non-matching or closed entries and keeps
			// going down the stack until an identifier matches.
			for(int i = mViews.Count - 1; i >= 0; --i)
			{
				View obj = mViews[i];
				if(obj.view.GetType() == Type)
				{
					if(checkInvisible || !obj.closed)
					{
						ScriptView scriptView = (ScriptView)obj.view;
						if (scriptView.identifier == ident)
						{
							sview = scriptView;
							index = i;
							view = obj;
							break;
						}
					}
				}
			}
			return sview;
		}

		public static SparkView GetTopSparkView()
		{
			SparkView sview = null;
			Type Type = typeof(ScriptView);
			for(int i = mViews.Count - 1; i >= 0; --i)
			{
				View obj = mViews[i];
				// Exact type comparison, so subclasses of ScriptView are passed over when finding
				// the topmost open script view.
				if(obj.view.GetType() == Type)
				{
					if(!obj.closed)
					{
						ScriptView scriptView = (ScriptView)obj.view;
						sview = scriptView;
						break;
					}
				}
			}
			return sview;
		}

		public static View GetTopView()
		{
			View tview = null;
			Type Type = typeof(ScriptView);
			for(int i = mViews.Count - 1; i >= 0; --i)
			{
				View obj = mViews[i];
				if(obj.view.GetType() == Type)
				{
					if(!obj.closed)
					{
						tview =  obj;
						break;
					}
				}
			}
			return tview;
		}


		// 获取特定类型的窗体实例.
		private static SparkView Get(LuaTable table, out View view, out int index, bool checkInvisible)
		{
			var l = table.L;
			SparkView sview = null;
			// The stack top is saved so settop at the end removes everything pushed here,
			// whichever branch ran.
			int top = LuaDLL.lua_gettop(l);
			LuaDLL.lua_getref(l, table.Ref);
			int n = LuaDLL.lua_gettop(l);
			Type Type;
			// A table that stands for a registered C# type is searched by type; any other table is
			// treated as a Lua view.
			if (LuaObject.checkType(l, n, out Type))
			{
				SparkTools.Assert (Type.IsSubclassOf (typeof(SparkView)), "错误的界面类型：" + Type.Name);
				sview = SparkViewManager.Get(Type, out view, out index, checkInvisible);
			}
			else
			{
				string ident = null;
				LuaDLL.lua_pushstring(l, "class");
				// If the table has a class table, name is read from that; otherwise the non-table
				// result is popped and name is read from the table itself.
				LuaDLL.lua_rawget(l, -2);

				if (!LuaDLL.lua_istable(l, -1))
				{
					LuaDLL.lua_pop(l, 1);
				}
				
				LuaDLL.lua_pushstring(l, "name");
				LuaDLL.lua_rawget(l, -2);
				ident = LuaDLL.lua_tostring(l, -1);

				sview = SparkViewManager.Get(ident, out view, out index, checkInvisible);
			}
			LuaDLL.lua_settop(l, top);
			return sview;
		}

		// 检查特定类型的界面获得焦点状态.
		public static bool IsFocused(LuaTable table)
		{
			View viewObj;
			int index;
			SparkViewManager.Get(table, out viewObj, out index, false);
			return viewObj != null ? viewObj.actived : false;
        }

		// 检查特定类型的界面获得焦点状态.
		public static bool IsFocused(string ident)
		{
			View viewObj;
			int index;
			SparkViewManager.Get(ident, out viewObj, out index, false);
			return viewObj != null ? viewObj.actived : false;
		}

		// 创建一个遮罩作为背景.
		static private Transform CreateMask(GameObject parent)
		{
			GameObject mask = null;
			mask = SparkTools.AddChild(parent);
			// The RawImage stretches over the whole parent in the mask colour, so it sits over
			// everything drawn below the modal view.
			mask.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			RawImage img = mask.AddComponent<RawImage>();
			RectTransform rect = img.rectTransform;
			rect.offsetMax = rect.offsetMin = Vector2.zero;
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.pivot = new Vector2(0.5f, 0.5f);
			img.color = mMaskColor;
			// The mask starts hidden; SetMaskToView turns it on.
			SparkTools.SetActive(mask, false);
			mask.name = "_MaskLayer";
			mask.hideFlags = HideFlags.NotEditable;
			return mask.transform;
		}

		// 移动遮罩到UI的底部（改变层级）.
		static private void SetMaskToView(View view)
		{
			if(view != null)
			{
				SparkView svView = view.view;
				// The mask is re-parented to the view's parent, so it also works for views opened
				// under a custom parent, and it takes that parent's layer.
				GameObject oParent = svView.transform.parent.gameObject;
				if(mMaskLayer == null)
				{
					mMaskLayer = CreateMask(oParent);
				}
				mMaskLayer.gameObject.layer = oParent.layer;
				mMaskLayer.SetParent(oParent.transform);
				SparkTools.SetActive(mMaskLayer.gameObject, true);
				// Giving the mask the view's current sibling index puts it just under the view.
				// Example: a view at index 5 makes the mask 5 and shifts the view to 6.
				mMaskLayer.SetSiblingIndex(svView.transform.GetSiblingIndex());
			}
			else
			{
				if(mMaskLayer != null)
				{
					mMaskLayer.gameObject.SetActive(false);
				}
			}
		}

		//检查ui 是否能释放资源
		public static void DestroyUnUsedUI() {
			// Nothing is released until at least four views are open.
			if (mViews.Count < 4) {
				return;
			}
			bool hasMainUI = false;
			// Starts below the top view and walks down. Every non-modal view is closed except the
			// first MainUI ScriptView met; walking down keeps the lower indices valid as Close
			// removes entries.
			for(int i = mViews.Count - 2;  i >= 0; i--)
			{
				if (!mViews[i].modal) {
					if (!hasMainUI) {
						if (!(mViews [i].view is ScriptView && ((ScriptView)mViews [i].view).identifier == "MainUI")) {
							Close (mViews [i].view, true);
						} else {
							hasMainUI = true;
						}
					} else {
						Close (mViews [i].view, true);
					}
				}
			}

		}
	}
}
