// Stand-in for the engine's bridge to Android's Java VM: there is no Java VM here, so calls do
#pragma warning disable CS8981
// nothing and return default values; the calls without a result are kept in AndroidJavaObject.calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct jvalue
	{
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The calls made, oldest first: "class.method" and the arguments.</summary>
		public static readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			calls.Add(new KeyValuePair<string, object[]>(className + "." + methodName, args));
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			calls.Add(new KeyValuePair<string, object[]>(className + "." + methodName, args));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void Set<FieldType>(string fieldName, FieldType val)
		{
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		public void SetStatic<FieldType>(string fieldName, FieldType val)
		{
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID) { return IntPtr.Zero; }
		public static IntPtr GetObjectClass(IntPtr obj) { return IntPtr.Zero; }
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return IntPtr.Zero; }
	}

	/// <summary>The phone's vibrator: there is none; the count of calls is kept.</summary>
	public static class Handheld
	{
		public static int vibrations;

		public static void Vibrate()
		{
			vibrations++;
		}
	}
}
