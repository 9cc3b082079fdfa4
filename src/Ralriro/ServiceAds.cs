/*
 * Binds a native ads service to C#. The constructor stores the native pointer, registers six
 * static callback trampolines with native code, then calls the native AddRef. When an event fires,
 * native code passes a GCHandle pointer to a caller's delegate. Each trampoline recovers that
 * delegate, converts int and pointer arguments to enum and ByteList values, and forwards them to
 * the matching public On...Handler method. Dispose only clears this class's pointer and leaves the
 * rest to the base Ads.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralriro
{
    public class ServiceAds : Ads
    {
        /// <summary>
        /// The pointer exactly as received; the base class holds the pointer returned by
        /// ServiceAds_Upcast instead.
        /// </summary>
        private IntPtr swigCPtr;
        /// <summary>
        /// The delegates live in fields because Marshal.GetFunctionPointerForDelegate does not keep
        /// a delegate alive; held only as locals, they could be collected while native code still
        /// holds their function pointers.
        /// </summary>
        private SwigDelegateServiceAds_0 swigDelegate0;
        private SwigDelegateServiceAds_1 swigDelegate1;
        private SwigDelegateServiceAds_2 swigDelegate2;
        private SwigDelegateServiceAds_3 swigDelegate3;
        private SwigDelegateServiceAds_4 swigDelegate4;
        private SwigDelegateServiceAds_5 swigDelegate5;

        /// <summary>
        /// swigCPtr must be assigned before SwigDirectorConnect and AddRef, because both send it to
        /// native code and would otherwise send IntPtr.Zero.
        /// </summary>
        internal ServiceAds(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceAds_Upcast(cPtr), cMemoryOwn)
        {
            swigCPtr = cPtr;
            SwigDirectorConnect();
            AddRef();
        }

        ~ServiceAds()
        {
            Dispose();
        }

        /// <summary>
        /// No native delete happens here: the local pointer is zeroed and releasing is left to
        /// base.Dispose. A repeated call finds the pointer already zero and simply reaches the base
        /// again.
        /// </summary>
        public override void Dispose()
        {
            lock (this)
            {
                if (swigCPtr != IntPtr.Zero)
                {
                    swigCPtr = IntPtr.Zero;
                }

                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        internal void AddRef()
        {
            RCSSDKPINVOKE.ServiceAds_AddRef(swigCPtr);
        }

        internal static IntPtr getCPtr(ServiceAds obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }

        /// <summary>
        /// Each On...Handler first throws any exception left pending by an earlier native call. It
        /// then rejects a null delegate with ArgumentNullException and finally invokes the
        /// delegate.
        /// </summary>
        public static void OnSizeChangedHandler(SizeChangedHandler cb, string placement, int width, int height)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            cb(placement, width, height);
        }

        public static bool OnActionInvokedHandler(ActionInvokedHandler cb, string placement, string action)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            return cb(placement, action);
        }

        public static bool OnRendererHandler(RendererHandler cb, string placement, string contentType, ByteList content)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            return cb(placement, contentType, content);
        }

        public static void OnStateChangedHandler(StateChangedHandler cb, string placement, State state)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            cb(placement, state);
        }

        public static void OnNewContentHandler(NewContentHandler cb, string placement, int numberOfNewItems)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            cb(placement, numberOfNewItems);
        }

        public static void OnRewardResultHandler(RewardResultHandler cb, string placement, RewardResult result, string voucherId)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            cb(placement, result, voucherId);
        }

        private void SwigDirectorConnect()
        {
            swigDelegate0 = new SwigDelegateServiceAds_0(SwigDirectorOnSizeChangedHandler);
            swigDelegate1 = new SwigDelegateServiceAds_1(SwigDirectorOnActionInvokedHandler);
            swigDelegate2 = new SwigDelegateServiceAds_2(SwigDirectorOnRendererHandler);
            swigDelegate3 = new SwigDelegateServiceAds_3(SwigDirectorOnStateChangedHandler);
            swigDelegate4 = new SwigDelegateServiceAds_4(SwigDirectorOnNewContentHandler);
            swigDelegate5 = new SwigDelegateServiceAds_5(SwigDirectorOnRewardResultHandler);
            // The six function pointers are passed positionally, delegate 0 through 5.
            RCSSDKPINVOKE.ServiceAds_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1), Marshal.GetFunctionPointerForDelegate(swigDelegate2), Marshal.GetFunctionPointerForDelegate(swigDelegate3), Marshal.GetFunctionPointerForDelegate(swigDelegate4), Marshal.GetFunctionPointerForDelegate(swigDelegate5));
        }

        private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes)
        {
            // Searches the runtime type for an instance method, public or not, with exactly these
            // parameter types. It returns true only when that method is declared in a class
            // derived from ServiceAds; a method declared on ServiceAds itself gives false.
            var methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance, null, methodTypes, null);
            var hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceAds));
            return hasDerivedMethod;
        }

        /// <summary>
        /// MonoPInvokeCallback marks these static methods as entry points that native code can call
        /// under ahead-of-time compilation.
        /// </summary>
        [MonoPInvokeCallback(typeof(SwigDelegateServiceAds_0))]
        private static void SwigDirectorOnSizeChangedHandler(global::System.IntPtr cb, string placement, int width, int height)
        {
            // cb is a GCHandle in IntPtr form, and its Target is cast to the handler type, so a
            // handle to another delegate type throws InvalidCastException. The handle is not
            // freed, so the same delegate can fire again.
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAds.SizeChangedHandler)cb_handle.Target;
            ServiceAds.OnSizeChangedHandler(cb_target, placement, width, height);
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAds_1))]
        private static bool SwigDirectorOnActionInvokedHandler(global::System.IntPtr cb, string placement, string action)
        {
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAds.ActionInvokedHandler)cb_handle.Target;
            var returnValue = ServiceAds.OnActionInvokedHandler(cb_target, placement, action);
            return returnValue;
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAds_2))]
        private static bool SwigDirectorOnRendererHandler(global::System.IntPtr cb, string placement, string contentType, global::System.IntPtr content)
        {
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAds.RendererHandler)cb_handle.Target;
            // ByteList is built with false as its ownership flag, the kind of flag that decides in
            // CytavikAccountNetworkCredentialsBuilder whether Dispose deletes native memory.
            var returnValue = ServiceAds.OnRendererHandler(cb_target, placement, contentType, new ByteList(content, false));
            return returnValue;
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAds_3))]
        private static void SwigDirectorOnStateChangedHandler(global::System.IntPtr cb, string placement, int state)
        {
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAds.StateChangedHandler)cb_handle.Target;
            // The int is cast to Ads.State without a range check, so a value with no named member
            // arrives as an unnamed enum value.
            ServiceAds.OnStateChangedHandler(cb_target, placement, (Ads.State)state);
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAds_4))]
        private static void SwigDirectorOnNewContentHandler(global::System.IntPtr cb, string placement, int numberOfNewItems)
        {
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAds.NewContentHandler)cb_handle.Target;
            ServiceAds.OnNewContentHandler(cb_target, placement, numberOfNewItems);
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAds_5))]
        private static void SwigDirectorOnRewardResultHandler(global::System.IntPtr cb, string placement, int result, string voucherId)
        {
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAds.RewardResultHandler)cb_handle.Target;
            // The same unchecked cast, here to Ads.RewardResult.
            ServiceAds.OnRewardResultHandler(cb_target, placement, (Ads.RewardResult)result, voucherId);
        }

        /// <summary>
        /// Callers supply these public handler types, wrapped in GCHandles.
        /// </summary>
        public delegate void SizeChangedHandler(string placement, int width, int height);

        public delegate bool ActionInvokedHandler(string placement, string action);

        public delegate bool RendererHandler(string placement, string contentType, ByteList content);

        public delegate void StateChangedHandler(string placement, State state);

        public delegate void NewContentHandler(string placement, int numberOfNewItems);

        public delegate void RewardResultHandler(string placement, RewardResult result, string voucherId);

        /// <summary>
        /// The SwigDelegate types carry the same events as native code sees them: a leading IntPtr
        /// for the handle, ints in place of enums, and an IntPtr in place of ByteList.
        /// </summary>
        public delegate void SwigDelegateServiceAds_0(global::System.IntPtr cb, string placement, int width, int height);

        public delegate bool SwigDelegateServiceAds_1(global::System.IntPtr cb, string placement, string action);

        public delegate bool SwigDelegateServiceAds_2(global::System.IntPtr cb, string placement, string contentType, global::System.IntPtr content);

        public delegate void SwigDelegateServiceAds_3(global::System.IntPtr cb, string placement, int state);

        public delegate void SwigDelegateServiceAds_4(global::System.IntPtr cb, string placement, int numberOfNewItems);

        public delegate void SwigDelegateServiceAds_5(global::System.IntPtr cb, string placement, int result, string voucherId);
    }
}
