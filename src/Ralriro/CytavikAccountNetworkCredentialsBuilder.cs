/*
 * Wraps a native credentials-builder object held as an IntPtr and offers one static factory,
 * Create, which hands an email and password to native code and returns an owning
 * NetworkCredentials wrapper. The finalizer routes into Dispose.
 */
namespace Ralriro
{
    public class CytavikAccountNetworkCredentialsBuilder : System.IDisposable
    {
        protected bool swigCMemOwn;
        private System.IntPtr swigCPtr;

        /// <summary>
        /// cMemoryOwn decides whether Dispose deletes the native object or only forgets the
        /// pointer.
        /// </summary>
        internal CytavikAccountNetworkCredentialsBuilder(System.IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = cPtr;
        }

        ~CytavikAccountNetworkCredentialsBuilder()
        {
            Dispose();
        }

        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr != System.IntPtr.Zero)
                {
                    // Ownership is cleared before the native delete, so a later Dispose call
                    // cannot delete the same object twice.
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        RCSSDKPINVOKE.delete_CytavikAccountNetworkCredentialsBuilder(swigCPtr);
                    }

                    swigCPtr = System.IntPtr.Zero;
                }

                System.GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The result is built with ownership true, so disposing it frees the native credentials; a
        /// native exception recorded during the call is thrown instead of returning.
        /// </summary>
        public static NetworkCredentials Create(string email, string password)
        {
            var ret = new NetworkCredentials(RCSSDKPINVOKE.CytavikAccountNetworkCredentialsBuilder_Create(email, password), true);
            if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
            return ret;
        }

        internal static System.IntPtr getCPtr(CytavikAccountNetworkCredentialsBuilder obj)
        {
            return (obj == null) ? System.IntPtr.Zero : obj.swigCPtr;
        }
    }
}
