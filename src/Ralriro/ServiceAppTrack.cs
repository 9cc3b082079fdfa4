/*
 * Wraps a native app-track service. The base AppTrack receives the upcast pointer, while this
 * class keeps the original pointer for the native AddRef made in the constructor. Dispose zeroes
 * that pointer before handing off to base.Dispose.
 */
using System;

namespace Ralriro
{
    public class ServiceAppTrack : AppTrack
    {
        private IntPtr swigCPtr;

        internal ServiceAppTrack(IntPtr cPtr, bool cMemoryOwn) : base(RCSSDKPINVOKE.ServiceAppTrack_Upcast(cPtr), cMemoryOwn)
        {
            // Assigned before AddRef, which sends it to native code.
            swigCPtr = cPtr;
            AddRef();
        }

        ~ServiceAppTrack()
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
            RCSSDKPINVOKE.ServiceAppTrack_AddRef(swigCPtr);
        }

        internal static IntPtr getCPtr(ServiceAppTrack obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }
    }
}
