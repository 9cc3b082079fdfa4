/*
 * Wraps a native analytics service. The constructor gives the base Analytics the upcast pointer,
 * keeps its own pointer and passes it to the native AddRef. Dispose only clears that pointer and
 * leaves releasing to base.Dispose.
 */
using System;

namespace Ralriro
{
    public class ServiceAnalytics : Analytics
    {
        private IntPtr swigCPtr;

        internal ServiceAnalytics(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceAnalytics_Upcast(cPtr), cMemoryOwn)
        {
            // Assigned before AddRef, which reads it.
            swigCPtr = cPtr;
            AddRef();
        }

        ~ServiceAnalytics()
        {
            Dispose();
        }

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
            RCSSDKPINVOKE.ServiceAnalytics_AddRef(swigCPtr);
        }

        internal static IntPtr getCPtr(ServiceAnalytics obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }
    }
}
