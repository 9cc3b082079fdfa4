// Stand-in for the C# side of the ads/analytics/configuration SDK that the Ralriro wrappers derive
// from (RCSSDK, Ads, Analytics, AppConfiguration, AppTrack, Flow.Participant, NetworkCredentials,
// ByteList): each class holds a handle to its object on the SDK's native side (RCSSDKPINVOKE, see
// RalriroNative.cs), frees it on Dispose when it owns it, and rethrows an error the native side
// parked. The few calls a caller needs to make a request are here: an ad request, an analytics or
// tracking event and the events recorded, a configuration value set and requested. A callback is
// handed to the native side as a GCHandle, which the native side frees once it has answered.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ralriro
{
	/// <summary>Marks a function the SDK's native side calls back (Unity's AOT attribute).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public static class RCSSDK
	{
		/// <summary>An error of the native side, kept until the wrapper that made the call rethrows it.</summary>
		public static class SWIGPendingException
		{
			[ThreadStatic]
			static Exception pendingException;

			public static bool Pending
			{
				get { return pendingException != null; }
			}

			internal static void Set(Exception e)
			{
				if (pendingException != null)
					throw new InvalidOperationException("An earlier pending exception from the native side was not retrieved", pendingException);
				pendingException = e;
			}

			public static Exception Retrieve()
			{
				Exception e = pendingException;
				pendingException = null;
				return e;
			}
		}

		/// <summary>The handle the native side gets for a callback; zero for none.</summary>
		internal static IntPtr CallbackHandle(Delegate cb)
		{
			return cb == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(cb));
		}
	}

	/// <summary>
	/// A SWIG object: the handle of its object on the native side, which an owning wrapper deletes
	/// on Dispose; a service's last reference takes the native object with it.
	/// </summary>
	public abstract class NativeObject : IDisposable
	{
		private IntPtr swigCPtr;
		protected bool swigCMemOwn;
		private readonly Action<IntPtr> delete;

		internal NativeObject(IntPtr cPtr, bool cMemoryOwn, Action<IntPtr> delete)
		{
			swigCMemOwn = cMemoryOwn;
			swigCPtr = cPtr;
			this.delete = delete;
		}

		~NativeObject()
		{
			Dispose();
		}

		internal IntPtr Handle
		{
			get { return swigCPtr; }
		}

		public virtual void Dispose()
		{
			lock (this)
			{
				if (swigCPtr != IntPtr.Zero)
				{
					if (swigCMemOwn)
					{
						swigCMemOwn = false;
						delete(swigCPtr);
					}
					swigCPtr = IntPtr.Zero;
				}
				GC.SuppressFinalize(this);
			}
		}
	}

	public class Ads : NativeObject
	{
		public enum State
		{
			Loading,
			NoAd
		}

		/// <summary>No ad is shown here, so no reward result is ever given.</summary>
		public enum RewardResult
		{
		}

		internal Ads(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_Ads)
		{
		}


		/// <summary>
		/// Asks for an ad at the placement; the answer comes through the state-changed director to
		/// onStateChanged, a ServiceAds.StateChangedHandler.
		/// </summary>
		public void Request(string placement, Delegate onStateChanged)
		{
			RCSSDKPINVOKE.Ads_Request(Handle, placement, RCSSDK.CallbackHandle(onStateChanged));
			if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
		}
	}

	public class Analytics : NativeObject
	{
		internal Analytics(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_Analytics)
		{
		}


		public void LogEvent(string name, IDictionary<string, string> parameters)
		{
			RCSSDKPINVOKE.Analytics_LogEvent(Handle, name, Keys(parameters), Values(parameters));
			if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
		}

		/// <summary>The events logged so far, oldest first: each name with its parameters.</summary>
		public KeyValuePair<string, Dictionary<string, string>>[] events
		{
			get
			{
				KeyValuePair<string, Dictionary<string, string>>[] ret = RCSSDKPINVOKE.Analytics_events(Handle);
				if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
				return ret;
			}
		}

		internal static string[] Keys(IDictionary<string, string> parameters)
		{
			return parameters == null ? new string[0] : new List<string>(parameters.Keys).ToArray();
		}

		internal static string[] Values(IDictionary<string, string> parameters)
		{
			return parameters == null ? new string[0] : new List<string>(parameters.Values).ToArray();
		}
	}

	public class AppConfiguration : NativeObject
	{
		public enum ErrorCode
		{
			NotFound = 1
		}

		internal AppConfiguration(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_AppConfiguration)
		{
		}


		/// <summary>Sets the value (JSON text) the configuration gives for the key.</summary>
		public void SetValue(string key, string json)
		{
			RCSSDKPINVOKE.AppConfiguration_SetValue(Handle, key, json);
			if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Asks for the key's value: it comes to onSuccess (a ServiceAppConfiguration.SuccessCallback),
		/// or ErrorCode.NotFound comes to onError (a ServiceAppConfiguration.ErrorCallback).
		/// </summary>
		public void Request(string key, Delegate onSuccess, Delegate onError)
		{
			RCSSDKPINVOKE.AppConfiguration_Request(Handle, key, RCSSDK.CallbackHandle(onSuccess), RCSSDK.CallbackHandle(onError));
			if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
		}
	}

	public class AppTrack : NativeObject
	{
		internal AppTrack(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_AppTrack)
		{
		}


		public void TrackEvent(string name, IDictionary<string, string> parameters)
		{
			RCSSDKPINVOKE.AppTrack_TrackEvent(Handle, name, Analytics.Keys(parameters), Analytics.Values(parameters));
			if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
		}

		/// <summary>The events tracked so far, oldest first: each name with its parameters.</summary>
		public KeyValuePair<string, Dictionary<string, string>>[] events
		{
			get
			{
				KeyValuePair<string, Dictionary<string, string>>[] ret = RCSSDKPINVOKE.AppTrack_events(Handle);
				if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
				return ret;
			}
		}
	}

	public static class Flow
	{
		public class Participant : NativeObject
		{
			internal Participant(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_Flow_Participant)
			{
			}

			public Participant(string id) : this(RCSSDKPINVOKE.new_Flow_Participant(id), true)
			{
				if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
			}

			internal static IntPtr getCPtr(Participant obj)
			{
				return (obj == null) ? IntPtr.Zero : obj.Handle;
			}


			public string Id
			{
				get
				{
					string ret = RCSSDKPINVOKE.Flow_Participant_Id_get(Handle);
					if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
					return ret;
				}
			}
		}
	}

	public class NetworkCredentials : NativeObject
	{
		internal NetworkCredentials(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_NetworkCredentials)
		{
		}

	}

	public class ByteList : NativeObject
	{
		internal ByteList(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn, RCSSDKPINVOKE.delete_ByteList)
		{
		}

	}
}
