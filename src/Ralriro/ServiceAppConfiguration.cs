/*
 * Binds a native app-configuration service to C#. The constructor stores the native pointer,
 * registers two static trampolines for success and error events, then calls the native AddRef.
 * Native code calls a trampoline with a GCHandle pointer to a caller's delegate. The trampoline
 * recovers that delegate, converts the int status to ErrorCode where needed, and forwards to
 * OnSuccessCallback or OnErrorCallback. Dispose zeroes only the local pointer before calling
 * base.Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralriro
{
    public class ServiceAppConfiguration : AppConfiguration
    {
        private IntPtr swigCPtr;
        /// <summary>
        /// Kept in fields so both delegates stay reachable as long as this object does, since
        /// native code holds only their raw function pointers.
        /// </summary>
        private SwigDelegateServiceAppConfiguration_0 swigDelegate0;
        private SwigDelegateServiceAppConfiguration_1 swigDelegate1;

        internal ServiceAppConfiguration(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceAppConfiguration_Upcast(cPtr), cMemoryOwn)
        {
            // Must be set before SwigDirectorConnect and AddRef, which both send it to native
            // code.
            swigCPtr = cPtr;
            SwigDirectorConnect();
            AddRef();
        }

        ~ServiceAppConfiguration()
        {
            Dispose();
        }

        /// <summary>
        /// There is no native delete here; the local pointer is zeroed and base.Dispose does the
        /// releasing, under the same lock.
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
            RCSSDKPINVOKE.ServiceAppConfiguration_AddRef(swigCPtr);
        }

        internal static IntPtr getCPtr(ServiceAppConfiguration obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }

        /// <summary>
        /// Throws any exception pending from an earlier native call before invoking, and throws
        /// ArgumentNullException when cb is null.
        /// </summary>
        public static void OnSuccessCallback(SuccessCallback cb, string json)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            cb(json);
        }

        public static void OnErrorCallback(ErrorCallback cb, ErrorCode status, string message)
        {
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            if (cb == null) throw new System.ArgumentNullException("cb");
            cb(status, message);
        }

        private void SwigDirectorConnect()
        {
            swigDelegate0 = new SwigDelegateServiceAppConfiguration_0(SwigDirectorOnSuccessCallback);
            swigDelegate1 = new SwigDelegateServiceAppConfiguration_1(SwigDirectorOnErrorCallback);
            RCSSDKPINVOKE.ServiceAppConfiguration_director_connect(swigCPtr, Marshal.GetFunctionPointerForDelegate(swigDelegate0), Marshal.GetFunctionPointerForDelegate(swigDelegate1));
        }

        /// <summary>
        /// True only when the instance method with exactly these parameter types is declared by a
        /// subclass of ServiceAppConfiguration, not by ServiceAppConfiguration itself.
        /// </summary>
        private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes)
        {
            var methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance, null, methodTypes, null);
            var hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ServiceAppConfiguration));
            return hasDerivedMethod;
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAppConfiguration_0))]
        private static void SwigDirectorOnSuccessCallback(global::System.IntPtr cb, string json)
        {
            // cb is a GCHandle in IntPtr form; the handle stays allocated after the call, so the
            // delegate can be called again.
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAppConfiguration.SuccessCallback)cb_handle.Target;
            ServiceAppConfiguration.OnSuccessCallback(cb_target, json);
        }

        [MonoPInvokeCallback(typeof(SwigDelegateServiceAppConfiguration_1))]
        private static void SwigDirectorOnErrorCallback(global::System.IntPtr cb, int status, string message)
        {
            var cb_handle = GCHandle.FromIntPtr(cb);
            var cb_target = (ServiceAppConfiguration.ErrorCallback)cb_handle.Target;
            // status is cast to ErrorCode without a check, so unknown codes arrive as unnamed enum
            // values.
            ServiceAppConfiguration.OnErrorCallback(cb_target, (AppConfiguration.ErrorCode)status, message);
        }

        public delegate void SuccessCallback(string json);

        public delegate void ErrorCallback(ErrorCode status, string message);

        public delegate void SwigDelegateServiceAppConfiguration_0(global::System.IntPtr cb, string json);

        public delegate void SwigDelegateServiceAppConfiguration_1(global::System.IntPtr cb, int status, string message);
    }
}
