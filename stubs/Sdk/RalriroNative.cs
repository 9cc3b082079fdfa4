// Stand-in for the native side of the ads/analytics/configuration SDK (the RCSSDKPINVOKE entry
// points the Ralriro wrappers call): there is no ad, analytics, tracking or sign-in service here.
// Each native object lives in a table behind a handle made here, and goes when its owner deletes
// it; the services count references (AddRef, and the owning wrapper's delete gives one back) and
// have their base part behind a handle of its own (Upcast). An ad request answers at once through
// the state-changed director that no ad is available; analytics and tracking keep the events they
// are given; the app configuration answers from the values set on it, or with ErrorCode.NotFound;
// FlowParticipants is a list of participants. The directors are called through the function
// pointers given to director_connect, with the callback's GCHandle as cb. An error is parked as
// RCSSDK.SWIGPendingException where the wrapper looks for one after the call, and thrown where it
// does not.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ralriro
{
	public sealed partial class RCSSDKPINVOKE
	{
		abstract class Service
		{
			public IntPtr self;
			public IntPtr basePart;
			public int refs;
		}

		class AdsService : Service
		{
			/// <summary>size changed, action invoked, renderer, state changed, new content, reward result.</summary>
			public IntPtr[] directors = new IntPtr[6];
		}

		class EventLog : Service
		{
			public readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();
		}

		class AnalyticsService : EventLog
		{
		}

		class AppTrackService : EventLog
		{
		}

		class AppConfigurationService : Service
		{
			public readonly Dictionary<string, string> values = new Dictionary<string, string>();
			public IntPtr onSuccess;
			public IntPtr onError;
		}

		class Participant
		{
			public IntPtr handle;
			public string id;
			/// <summary>The list whose storage holds this participant, if any.</summary>
			public ParticipantList owner;
		}

		class ParticipantList
		{
			public List<Participant> items = new List<Participant>();
		}

		class Credentials
		{
			public string provider;
			public Dictionary<string, string> fields = new Dictionary<string, string>();
		}

		/// <summary>The builders are only used through their static Create: none is ever made.</summary>
		class CredentialsBuilder
		{
		}

		// The layouts of the directors called here; the pointers come from director_connect.
		delegate void StateChangedDirector(IntPtr cb, string placement, int state);
		delegate void SuccessDirector(IntPtr cb, string json);
		delegate void ErrorDirector(IntPtr cb, int status, string message);

		static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
		static long lastHandle;

		static IntPtr Register(object o)
		{
			lock (objects)
			{
				// Handles here count up from 16 in steps of 16, so none is ever zero, which the
				// wrappers read as no object; in this stub a handle is a number, where a SWIG
				// native side passes the native object's address.
				lastHandle += 16;
				IntPtr handle = new IntPtr(lastHandle);
				objects.Add(handle, o);
				return handle;
			}
		}

		static void Unregister(IntPtr handle)
		{
			lock (objects)
				objects.Remove(handle);
		}

		/// <summary>The object behind a wrapper's own handle; a disposed wrapper passes zero.</summary>
		static T Self<T>(IntPtr handle, string type) where T : class
		{
			object o;
			lock (objects)
				objects.TryGetValue(handle, out o);
			if (o == null)
				throw new ObjectDisposedException(type);
			T t = o as T;
			if (t == null)
				throw new ArgumentException("not a " + type);
			return t;
		}

		/// <summary>The object behind an argument's handle; zero is a null argument.</summary>
		static T Arg<T>(IntPtr handle, string name, string type) where T : class
		{
			if (handle == IntPtr.Zero)
				throw new ArgumentNullException(name, type + " is null");
			return Self<T>(handle, type);
		}

		static void Required(string value, string name)
		{
			if (value == null)
				throw new ArgumentNullException(name);
			if (value.Length == 0)
				throw new ArgumentException("empty", name);
		}

		static void Parked(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				RCSSDK.SWIGPendingException.Set(e);
			}
		}

		static T Parked<T>(Func<T> call)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				RCSSDK.SWIGPendingException.Set(e);
				return default(T);
			}
		}

		/// <summary>Calls a director with the callback's handle; nothing when either is missing.</summary>
		static void CallBack(IntPtr director, Type layout, IntPtr cb, params object[] args)
		{
			if (director == IntPtr.Zero || cb == IntPtr.Zero)
				return;
			object[] all = new object[args.Length + 1];
			all[0] = cb;
			args.CopyTo(all, 1);
			try
			{
				Marshal.GetDelegateForFunctionPointer(director, layout).DynamicInvoke(all);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		/// <summary>The native side is done with a callback once it has answered.</summary>
		static void FreeCallback(IntPtr cb)
		{
			if (cb != IntPtr.Zero)
				GCHandle.FromIntPtr(cb).Free();
		}

		// Services

		static IntPtr NewService(Service service)
		{
			service.self = Register(service);
			service.basePart = Register(service);
			return service.self;
		}

		static IntPtr Upcast<T>(IntPtr self, string type) where T : Service
		{
			return self == IntPtr.Zero ? IntPtr.Zero : Self<T>(self, type).basePart;
		}

		static void AddRef<T>(IntPtr self, string type) where T : Service
		{
			lock (objects)
				Self<T>(self, type).refs++;
		}

		static void Release<T>(IntPtr self, string type) where T : Service
		{
			lock (objects)
			{
				T service = Self<T>(self, type);
				if (--service.refs > 0)
					return;
				Unregister(service.self);
				Unregister(service.basePart);
			}
		}

		public static IntPtr new_ServiceAds()
		{
			return NewService(new AdsService());
		}

		public static IntPtr ServiceAds_Upcast(IntPtr self)
		{
			return Upcast<AdsService>(self, "ServiceAds");
		}

		public static void ServiceAds_AddRef(IntPtr self)
		{
			AddRef<AdsService>(self, "ServiceAds");
		}

		public static void ServiceAds_director_connect(IntPtr self, IntPtr sizeChanged, IntPtr actionInvoked, IntPtr renderer, IntPtr stateChanged, IntPtr newContent, IntPtr rewardResult)
		{
			Self<AdsService>(self, "ServiceAds").directors = new[] { sizeChanged, actionInvoked, renderer, stateChanged, newContent, rewardResult };
		}

		public static void delete_Ads(IntPtr self)
		{
			Release<AdsService>(self, "Ads");
		}

		/// <summary>Reports the load, then that no ad is available, and lets the callback go.</summary>
		public static void Ads_Request(IntPtr self, string placement, IntPtr cb)
		{
			AdsService ads;
			try
			{
				ads = Self<AdsService>(self, "Ads");
				Required(placement, "placement");
			}
			catch (Exception e)
			{
				FreeCallback(cb);
				RCSSDK.SWIGPendingException.Set(e);
				return;
			}
			try
			{
				IntPtr stateChanged = ads.directors[3];
				CallBack(stateChanged, typeof(StateChangedDirector), cb, placement, (int)Ads.State.Loading);
				CallBack(stateChanged, typeof(StateChangedDirector), cb, placement, (int)Ads.State.NoAd);
			}
			finally
			{
				FreeCallback(cb);
			}
		}

		public static IntPtr new_ServiceAnalytics()
		{
			return NewService(new AnalyticsService());
		}

		public static IntPtr ServiceAnalytics_Upcast(IntPtr self)
		{
			return Upcast<AnalyticsService>(self, "ServiceAnalytics");
		}

		public static void ServiceAnalytics_AddRef(IntPtr self)
		{
			AddRef<AnalyticsService>(self, "ServiceAnalytics");
		}

		public static void delete_Analytics(IntPtr self)
		{
			Release<AnalyticsService>(self, "Analytics");
		}

		public static void Analytics_LogEvent(IntPtr self, string name, string[] keys, string[] values)
		{
			Parked(() => Record(Self<AnalyticsService>(self, "Analytics"), name, keys, values));
		}

		public static KeyValuePair<string, Dictionary<string, string>>[] Analytics_events(IntPtr self)
		{
			return Parked(() => Events(Self<AnalyticsService>(self, "Analytics")));
		}

		public static IntPtr new_ServiceAppTrack()
		{
			return NewService(new AppTrackService());
		}

		public static IntPtr ServiceAppTrack_Upcast(IntPtr self)
		{
			return Upcast<AppTrackService>(self, "ServiceAppTrack");
		}

		public static void ServiceAppTrack_AddRef(IntPtr self)
		{
			AddRef<AppTrackService>(self, "ServiceAppTrack");
		}

		public static void delete_AppTrack(IntPtr self)
		{
			Release<AppTrackService>(self, "AppTrack");
		}

		public static void AppTrack_TrackEvent(IntPtr self, string name, string[] keys, string[] values)
		{
			Parked(() => Record(Self<AppTrackService>(self, "AppTrack"), name, keys, values));
		}

		public static KeyValuePair<string, Dictionary<string, string>>[] AppTrack_events(IntPtr self)
		{
			return Parked(() => Events(Self<AppTrackService>(self, "AppTrack")));
		}

		static void Record(EventLog log, string name, string[] keys, string[] values)
		{
			Required(name, "name");
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			for (int i = 0; i < keys.Length; i++)
				parameters[keys[i]] = values[i];
			lock (log.events)
				log.events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, parameters));
		}

		static KeyValuePair<string, Dictionary<string, string>>[] Events(EventLog log)
		{
			lock (log.events)
				return log.events.ConvertAll(e => new KeyValuePair<string, Dictionary<string, string>>(e.Key, new Dictionary<string, string>(e.Value))).ToArray();
		}

		public static IntPtr new_ServiceAppConfiguration()
		{
			return NewService(new AppConfigurationService());
		}

		public static IntPtr ServiceAppConfiguration_Upcast(IntPtr self)
		{
			return Upcast<AppConfigurationService>(self, "ServiceAppConfiguration");
		}

		public static void ServiceAppConfiguration_AddRef(IntPtr self)
		{
			AddRef<AppConfigurationService>(self, "ServiceAppConfiguration");
		}

		public static void ServiceAppConfiguration_director_connect(IntPtr self, IntPtr onSuccess, IntPtr onError)
		{
			AppConfigurationService configuration = Self<AppConfigurationService>(self, "ServiceAppConfiguration");
			configuration.onSuccess = onSuccess;
			configuration.onError = onError;
		}

		public static void delete_AppConfiguration(IntPtr self)
		{
			Release<AppConfigurationService>(self, "AppConfiguration");
		}

		public static void AppConfiguration_SetValue(IntPtr self, string key, string json)
		{
			Parked(() =>
			{
				AppConfigurationService configuration = Self<AppConfigurationService>(self, "AppConfiguration");
				Required(key, "key");
				if (json == null)
					throw new ArgumentNullException("json");
				lock (configuration.values)
					configuration.values[key] = json;
			});
		}

		/// <summary>Answers with the key's value through the success director, else NotFound through the error director.</summary>
		public static void AppConfiguration_Request(IntPtr self, string key, IntPtr onSuccess, IntPtr onError)
		{
			AppConfigurationService configuration;
			try
			{
				configuration = Self<AppConfigurationService>(self, "AppConfiguration");
				Required(key, "key");
			}
			catch (Exception e)
			{
				FreeCallback(onSuccess);
				FreeCallback(onError);
				RCSSDK.SWIGPendingException.Set(e);
				return;
			}
			try
			{
				string json;
				bool found;
				lock (configuration.values)
					found = configuration.values.TryGetValue(key, out json);
				if (found)
					CallBack(configuration.onSuccess, typeof(SuccessDirector), onSuccess, json);
				else
					CallBack(configuration.onError, typeof(ErrorDirector), onError, (int)AppConfiguration.ErrorCode.NotFound, "no value for " + key);
			}
			finally
			{
				FreeCallback(onSuccess);
				FreeCallback(onError);
			}
		}

		// Flow participants

		public static IntPtr new_Flow_Participant(string id)
		{
			return Parked(() =>
			{
				Required(id, "id");
				return NewParticipant(id, null);
			});
		}

		public static void delete_Flow_Participant(IntPtr self)
		{
			Participant participant = Self<Participant>(self, "Flow.Participant");
			if (participant.owner != null)
				throw new InvalidOperationException("the participant is held by a FlowParticipants");
			Unregister(self);
		}

		public static string Flow_Participant_Id_get(IntPtr self)
		{
			return Parked(() => Self<Participant>(self, "Flow.Participant").id);
		}

		static IntPtr NewParticipant(string id, ParticipantList owner)
		{
			Participant participant = new Participant { id = id, owner = owner };
			participant.handle = Register(participant);
			return participant.handle;
		}

		/// <summary>A copy of the participant in the list's storage.</summary>
		static Participant Element(ParticipantList list, Participant value)
		{
			return Self<Participant>(NewParticipant(value.id, list), "Flow.Participant");
		}

		static List<Participant> Elements(ParticipantList list, List<Participant> values)
		{
			return values.ConvertAll(p => Element(list, p));
		}

		static void Drop(ParticipantList list, int index, int count)
		{
			for (int i = index; i < index + count; i++)
			{
				list.items[i].owner = null;
				Unregister(list.items[i].handle);
			}
			list.items.RemoveRange(index, count);
		}

		static ParticipantList List(IntPtr self)
		{
			return Self<ParticipantList>(self, "FlowParticipants");
		}

		static ParticipantList ListArg(IntPtr handle, string name)
		{
			return Arg<ParticipantList>(handle, name, "FlowParticipants");
		}

		static Participant ParticipantArg(IntPtr handle, string name)
		{
			return Arg<Participant>(handle, name, "Flow.Participant");
		}

		static IntPtr NewList(List<Participant> values, int capacity)
		{
			ParticipantList list = new ParticipantList { items = new List<Participant>(capacity) };
			list.items.AddRange(Elements(list, values));
			return Register(list);
		}

		static void CheckIndex(ParticipantList list, int index)
		{
			if (index < 0 || index >= list.items.Count)
				throw new ArgumentOutOfRangeException("index", "Index out of range");
		}

		static void CheckRange(ParticipantList list, int index, int count)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", "Value is less than zero");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count", "Value is less than zero");
			if (index + count > list.items.Count)
				throw new ArgumentException("Invalid range");
		}

		public static IntPtr new_FlowParticipants_0()
		{
			return NewList(new List<Participant>(), 0);
		}

		public static IntPtr new_FlowParticipants_1(IntPtr other)
		{
			return Parked(() =>
			{
				ParticipantList list = ListArg(other, "other");
				return NewList(list.items, list.items.Count);
			});
		}

		public static IntPtr new_FlowParticipants_2(int capacity)
		{
			return Parked(() =>
			{
				if (capacity < 0)
					throw new ArgumentOutOfRangeException("capacity", "Value is less than zero");
				return NewList(new List<Participant>(), capacity);
			});
		}

		public static void delete_FlowParticipants(IntPtr self)
		{
			ParticipantList list = List(self);
			Drop(list, 0, list.items.Count);
			Unregister(self);
		}

		public static void FlowParticipants_Clear(IntPtr self)
		{
			ParticipantList list = List(self);
			Drop(list, 0, list.items.Count);
		}

		public static void FlowParticipants_Add(IntPtr self, IntPtr x)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				list.items.Add(Element(list, ParticipantArg(x, "x")));
			});
		}

		public static uint FlowParticipants_size(IntPtr self)
		{
			return (uint)List(self).items.Count;
		}

		public static uint FlowParticipants_capacity(IntPtr self)
		{
			return (uint)List(self).items.Capacity;
		}

		public static void FlowParticipants_reserve(IntPtr self, uint n)
		{
			ParticipantList list = List(self);
			if (n > list.items.Capacity)
				list.items.Capacity = checked((int)n);
		}

		public static IntPtr FlowParticipants_getitemcopy(IntPtr self, int index)
		{
			return Parked(() =>
			{
				ParticipantList list = List(self);
				CheckIndex(list, index);
				return NewParticipant(list.items[index].id, null);
			});
		}

		public static IntPtr FlowParticipants_getitem(IntPtr self, int index)
		{
			return Parked(() =>
			{
				ParticipantList list = List(self);
				CheckIndex(list, index);
				return list.items[index].handle;
			});
		}

		public static void FlowParticipants_setitem(IntPtr self, int index, IntPtr val)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				CheckIndex(list, index);
				list.items[index].id = ParticipantArg(val, "val").id;
			});
		}

		public static void FlowParticipants_AddRange(IntPtr self, IntPtr values)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				list.items.AddRange(Elements(list, ListArg(values, "values").items));
			});
		}

		public static IntPtr FlowParticipants_GetRange(IntPtr self, int index, int count)
		{
			return Parked(() =>
			{
				ParticipantList list = List(self);
				CheckRange(list, index, count);
				return NewList(list.items.GetRange(index, count), count);
			});
		}

		public static void FlowParticipants_Insert(IntPtr self, int index, IntPtr x)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				Participant value = ParticipantArg(x, "x");
				if (index < 0 || index > list.items.Count)
					throw new ArgumentOutOfRangeException("index", "Index out of range");
				list.items.Insert(index, Element(list, value));
			});
		}

		public static void FlowParticipants_InsertRange(IntPtr self, int index, IntPtr values)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				ParticipantList other = ListArg(values, "values");
				if (index < 0 || index > list.items.Count)
					throw new ArgumentOutOfRangeException("index", "Index out of range");
				list.items.InsertRange(index, Elements(list, other.items));
			});
		}

		public static void FlowParticipants_RemoveAt(IntPtr self, int index)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				CheckIndex(list, index);
				Drop(list, index, 1);
			});
		}

		public static void FlowParticipants_RemoveRange(IntPtr self, int index, int count)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				CheckRange(list, index, count);
				Drop(list, index, count);
			});
		}

		public static IntPtr FlowParticipants_Repeat(IntPtr value, int count)
		{
			return Parked(() =>
			{
				Participant participant = ParticipantArg(value, "value");
				if (count < 0)
					throw new ArgumentOutOfRangeException("count", "Value is less than zero");
				List<Participant> values = new List<Participant>();
				for (int i = 0; i < count; i++)
					values.Add(participant);
				return NewList(values, count);
			});
		}

		public static void FlowParticipants_Reverse_0(IntPtr self)
		{
			List(self).items.Reverse();
		}

		public static void FlowParticipants_Reverse_1(IntPtr self, int index, int count)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				CheckRange(list, index, count);
				list.items.Reverse(index, count);
			});
		}

		public static void FlowParticipants_SetRange(IntPtr self, int index, IntPtr values)
		{
			Parked(() =>
			{
				ParticipantList list = List(self);
				List<Participant> other = new List<Participant>(ListArg(values, "values").items);
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "Value is less than zero");
				if (index + other.Count > list.items.Count)
					throw new ArgumentOutOfRangeException("index", "Index out of range");
				for (int i = 0; i < other.Count; i++)
					list.items[index + i].id = other[i].id;
			});
		}

		// Network credentials

		public static IntPtr CytavikAccountNetworkCredentialsBuilder_Create(string email, string password)
		{
			return Parked(() =>
			{
				Required(email, "email");
				Required(password, "password");
				Credentials credentials = new Credentials { provider = "CytavikAccount" };
				credentials.fields["email"] = email;
				credentials.fields["password"] = password;
				return Register(credentials);
			});
		}

		public static IntPtr GameCenterNetworkCredentialsBuilder_Create(string playerId, string bundleId, string salt, string publicKeyUrl, string signature, ulong timestamp)
		{
			return Parked(() =>
			{
				Required(playerId, "playerId");
				Required(bundleId, "bundleId");
				Required(salt, "salt");
				Required(publicKeyUrl, "publicKeyUrl");
				Required(signature, "signature");
				Credentials credentials = new Credentials { provider = "GameCenter" };
				credentials.fields["playerId"] = playerId;
				credentials.fields["bundleId"] = bundleId;
				credentials.fields["salt"] = salt;
				credentials.fields["publicKeyUrl"] = publicKeyUrl;
				credentials.fields["signature"] = signature;
				credentials.fields["timestamp"] = timestamp.ToString();
				return Register(credentials);
			});
		}

		public static void delete_NetworkCredentials(IntPtr self)
		{
			Self<Credentials>(self, "NetworkCredentials");
			Unregister(self);
		}

		public static void delete_CytavikAccountNetworkCredentialsBuilder(IntPtr self)
		{
			Self<CredentialsBuilder>(self, "CytavikAccountNetworkCredentialsBuilder");
			Unregister(self);
		}

		public static void delete_GameCenterNetworkCredentialsBuilder(IntPtr self)
		{
			Self<CredentialsBuilder>(self, "GameCenterNetworkCredentialsBuilder");
			Unregister(self);
		}

		public static void delete_ByteList(IntPtr self)
		{
			Self<byte[]>(self, "ByteList");
			Unregister(self);
		}
	}
}
