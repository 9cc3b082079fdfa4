/*
 * Produces NetworkCredentials from Game Center identity-verification values through one static
 * native call. The class wraps a native handle using the same ownership flag and dispose pattern
 * as the other native wrappers.
 */
using System;

namespace Ralriro
{
public class GameCenterNetworkCredentialsBuilder : IDisposable {
  private IntPtr swigCPtr;
  protected bool swigCMemOwn;

  internal GameCenterNetworkCredentialsBuilder(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  internal static IntPtr getCPtr(GameCenterNetworkCredentialsBuilder obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~GameCenterNetworkCredentialsBuilder() {
    Dispose();
  }

  /// <summary>
  /// Clearing the ownership flag and zeroing the handle make repeated calls and the later finalizer
  /// do nothing.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          RCSSDKPINVOKE.delete_GameCenterNetworkCredentialsBuilder(swigCPtr);
        }
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
    }
  }

  public static NetworkCredentials Create(string playerId, string bundleId, string salt, string publicKeyUrl, string signature, ulong timestamp) {
    // The result owns its native object. A pending native error is rethrown after the wrapper has
    // been built.
    NetworkCredentials ret = new NetworkCredentials(RCSSDKPINVOKE.GameCenterNetworkCredentialsBuilder_Create(playerId, bundleId, salt, publicKeyUrl, signature, timestamp), true);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    return ret;
  }

}
}
