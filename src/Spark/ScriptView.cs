using SLua;
using Spark.Lua;

namespace Spark
{
	/// <summary>
	/// A window written in Lua: the class table SparkViewManager hands over (its "name" is the
	/// window's identifier) gets an instance, with the window's object as gameObject, whose
	/// OnCreate, OnOpen, OnClose and OnFocus(focused) the window's life calls when defined.
	/// </summary>
	public class ScriptView : SparkView
	{
		/// <summary>
		/// The class table of the next script view to be made; SparkViewManager sets it first.
		/// </summary>
		public static LuaTable m_LuaObjectClass;

		public LuaTable m_LuaObject;
		public string identifier;

		public ScriptView()
		{
			LuaTable luaClass = m_LuaObjectClass;
			identifier = luaClass["name"].ToString();
			LuaTable meta = new LuaTable(LuaVM.luaSvr.luaState);
			meta["__index"] = luaClass;
			m_LuaObject = new LuaTable(LuaVM.luaSvr.luaState);
			LuaVM.GetFunction("setmetatable").call(m_LuaObject, meta);
			m_LuaObject["class"] = luaClass;
		}

		private void Call(string name, params object[] args)
		{
			if (m_LuaObject != null && m_LuaObject[name] is LuaFunction)
			{
				object[] all = new object[args.Length + 1];
				all[0] = m_LuaObject;
				args.CopyTo(all, 1);
				LuaVM.CallMethod(m_LuaObject, name, all);
			}
		}

		protected override void OnCreated()
		{
			m_LuaObject["gameObject"] = gameObject;
			Call("OnCreate");
		}

		protected override void OnOpened()
		{
			Call("OnOpen");
		}

		protected override void OnClosed()
		{
			Call("OnClose");
		}

		protected override void OnFocusChanged(bool focused)
		{
			Call("OnFocus", focused);
		}

		/// <summary>
		/// Lets go of the Lua instance once the window is destroyed.
		/// </summary>
		public void DisposeLuaObject()
		{
			if (m_LuaObject != null)
			{
				m_LuaObject["gameObject"] = null;
				m_LuaObject = null;
			}
		}
	}
}
