/*
 * Wraps a native list of Flow.Participant in a managed list-style API, forwarding every operation
 * through RCSSDKPINVOKE to the native object held in swigCPtr. Calls that can fail on the native
 * side check RCSSDK.SWIGPendingException afterwards and rethrow the stored error in managed code.
 * The swigCMemOwn flag decides whether Dispose or the finalizer deletes the native list. The
 * indexer hands out non-owning element wrappers, while CopyTo hands out owning copies. The nested
 * enumerator records Count when it is created and stops advancing once the live count differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ralriro {
    public class FlowParticipants : IDisposable, IEnumerable<Flow.Participant>
 {
        /// <summary>
        /// Native handle for the list. It is reset to IntPtr.Zero by Dispose, and getCPtr passes it
        /// into other native calls such as AddRange or the copy constructor.
        /// </summary>
        private IntPtr swigCPtr;
        /// <summary>
        /// When true, Dispose frees the native list. Wrappers built with false leave freeing to
        /// whichever side owns the memory.
        /// </summary>
        protected bool swigCMemOwn;

        internal FlowParticipants(IntPtr cPtr, bool cMemoryOwn) {
swigCMemOwn = cMemoryOwn;
swigCPtr = cPtr;
}
/// <summary>
/// Starts from a new empty native list and adds the elements one at a time. The foreach casts each
/// element, so anything that is not a Flow.Participant throws InvalidCastException.
/// </summary>
public FlowParticipants(ICollection c) : this() {
  if (c == null)
    throw new ArgumentNullException("c");
  foreach (Flow.Participant element in c) {
      Add(element);
  }
}

public FlowParticipants() : this(RCSSDKPINVOKE.new_FlowParticipants_0(), true) {
}

/// <summary>
/// The native side builds a new owned list from the other list's handle. Any native error is
/// rethrown only after the wrapper has been constructed.
/// </summary>
public FlowParticipants(FlowParticipants other) : this(RCSSDKPINVOKE.new_FlowParticipants_1(FlowParticipants.getCPtr(other)), true) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
}

public FlowParticipants(int capacity) : this(RCSSDKPINVOKE.new_FlowParticipants_2(capacity), true) {
  if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
}

    System.Collections.Generic.IEnumerator<Flow.Participant> System.Collections.Generic.IEnumerable<Flow.Participant>.GetEnumerator() {
      return new FlowParticipantsEnumerator(this);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new FlowParticipantsEnumerator(this);
    }

    /// <summary>
    /// Maps a null wrapper to IntPtr.Zero so a null argument can be passed straight to native
    /// calls.
    /// </summary>
    internal static IntPtr getCPtr(FlowParticipants obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~FlowParticipants() {
    Dispose();
  }

  /// <summary>
  /// Clearing swigCMemOwn before the delete and zeroing the handle make repeated calls, including
  /// the later finalizer, do nothing. The native list is therefore freed at most once.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          RCSSDKPINVOKE.delete_FlowParticipants(swigCPtr);
        }
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool IsFixedSize {
    get {
      return false;
    }
  }

  public bool IsReadOnly {
    get {
      return false;
    }
  }

  /// <summary>
  /// The getter returns a wrapper built with ownership false, so the element still lives in native
  /// storage. CopyTo uses owning copies instead.
  /// </summary>
  public Flow.Participant this[int index]  {
    get {
      return getitem(index);
    }
    set {
      setitem(index, value);
    }
  }

  public int Capacity {
    get {
      return (int) capacity();
    }
    // Rejects values below the current count and otherwise reserves native space. With 5 elements,
    // setting 3 throws, while setting 10 calls reserve(10).
    set {
      if (value < size())
        throw new ArgumentOutOfRangeException("Capacity");
      reserve((uint)value);
    }
  }

  public int Count {
    get {
      return (int) size();
    }
  }

  public bool IsSynchronized {
    get {
      return false;
    }
  }

  public void CopyTo(Flow.Participant[] array)
  {
    CopyTo(0, array, 0, this.Count);
  }

  public void CopyTo(Flow.Participant[] array, int arrayIndex)
  {
    CopyTo(0, array, arrayIndex, this.Count);
  }

  /// <summary>
  /// Checks every argument before copying anything, so a failing call leaves the array untouched.
  /// With Count 4, index 2 and count 3, 2+3 &gt; 4 throws. Each slot receives an independently
  /// owned copy from getitemcopy.
  /// </summary>
  public void CopyTo(int index, Flow.Participant[] array, int arrayIndex, int count)
  {
    if (array == null)
      throw new ArgumentNullException("array");
    if (index < 0)
      throw new ArgumentOutOfRangeException("index", "Value is less than zero");
    if (arrayIndex < 0)
      throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
    if (count < 0)
      throw new ArgumentOutOfRangeException("count", "Value is less than zero");
    if (array.Rank > 1)
      throw new ArgumentException("Multi dimensional array.", "array");
    if (index+count > this.Count || arrayIndex+count > array.Length)
      throw new ArgumentException("Number of elements to copy is too large.");
    for (int i=0; i<count; i++) 
      array.SetValue(getitemcopy(index+i), arrayIndex+i);
  }

  // Type-safe enumerator
  /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
  /// whenever the collection is modified. This has been done for changes in the size of the
  /// collection but not when one of the elements of the collection is modified as it is a bit
  /// tricky to detect unmanaged code that modifies the collection under our feet.
  public FlowParticipantsEnumerator GetEnumerator() {
    return new FlowParticipantsEnumerator(this);
  }
  public sealed class FlowParticipantsEnumerator : System.Collections.IEnumerator, IDisposable, System.Collections.Generic.IEnumerator<Flow.Participant> {
    private FlowParticipants collectionRef;
    private int currentIndex;
    private object currentObject;
    /// <summary>
    /// Count recorded at construction. MoveNext refuses to advance whenever the live Count no
    /// longer matches it.
    /// </summary>
    private int currentSize;

    public FlowParticipantsEnumerator(FlowParticipants collection) {
      collectionRef = collection;
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    // Type-safe iterator Current
    object IEnumerator.Current {
      get {
        return Current;
      }
    }

    public Flow.Participant Current {
      get {
        if (currentIndex == -1)
          throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
          throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
          throw new InvalidOperationException("Collection modified.");
        return (Flow.Participant)currentObject;
      }
    }

    // Type-safe iterator MoveNext
    public bool MoveNext() {
      int size = collectionRef.Count;
      // Example with a recorded size of 3: the calls move to indexes 0, 1 and 2, then the fourth
      // call finds 3 < 3 false, returns false and clears currentObject, so Current throws
      // afterwards.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        // Goes through the indexer, so Current is a non-owning wrapper over the native element.
        currentObject = collectionRef[currentIndex];
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    // Type-safe iterator Reset
    public void Reset() {
      // The position is cleared before the count check, so Reset still rewinds even when it then
      // throws.
      currentIndex = -1;
      currentObject = null;
      if (collectionRef.Count != currentSize) {
        throw new InvalidOperationException("Collection modified.");
      }
    }

    /// <summary>
    /// Only rewinds the enumerator. The collection it walks over is neither disposed nor released.
    /// </summary>
    public void Dispose() {
        currentIndex = -1;
        currentObject = null;
    }
  }

  public void Clear() {
    RCSSDKPINVOKE.FlowParticipants_Clear(swigCPtr);
  }

  public void Add(Flow.Participant x) {
    RCSSDKPINVOKE.FlowParticipants_Add(swigCPtr, Flow.Participant.getCPtr(x));
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native size is unsigned, and Count and Capacity cast it to int.
  /// </summary>
  private uint size() {
    uint ret = RCSSDKPINVOKE.FlowParticipants_size(swigCPtr);
    return ret;
  }

  private uint capacity() {
    uint ret = RCSSDKPINVOKE.FlowParticipants_capacity(swigCPtr);
    return ret;
  }

  private void reserve(uint n) {
    RCSSDKPINVOKE.FlowParticipants_reserve(swigCPtr, n);
  }

  private Flow.Participant getitemcopy(int index) {
    // Ownership true: this wrapper frees its native copy when it is disposed, independent of the
    // list.
    Flow.Participant ret = new Flow.Participant(RCSSDKPINVOKE.FlowParticipants_getitemcopy(swigCPtr, index), true);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    return ret;
  }

  private Flow.Participant getitem(int index) {
    // Ownership false: disposing this wrapper leaves the list's native element alone.
    Flow.Participant ret = new Flow.Participant(RCSSDKPINVOKE.FlowParticipants_getitem(swigCPtr, index), false);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, Flow.Participant val) {
    RCSSDKPINVOKE.FlowParticipants_setitem(swigCPtr, index, Flow.Participant.getCPtr(val));
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public void AddRange(FlowParticipants values) {
    RCSSDKPINVOKE.FlowParticipants_AddRange(swigCPtr, FlowParticipants.getCPtr(values));
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public FlowParticipants GetRange(int index, int count) {
    IntPtr cPtr = RCSSDKPINVOKE.FlowParticipants_GetRange(swigCPtr, index, count);
    // A zero handle from the native side becomes null. Any other handle becomes a new list that
    // owns its memory.
    FlowParticipants ret = (cPtr == IntPtr.Zero) ? null : new FlowParticipants(cPtr, true);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Insert(int index, Flow.Participant x) {
    RCSSDKPINVOKE.FlowParticipants_Insert(swigCPtr, index, Flow.Participant.getCPtr(x));
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, FlowParticipants values) {
    RCSSDKPINVOKE.FlowParticipants_InsertRange(swigCPtr, index, FlowParticipants.getCPtr(values));
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    RCSSDKPINVOKE.FlowParticipants_RemoveAt(swigCPtr, index);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    RCSSDKPINVOKE.FlowParticipants_RemoveRange(swigCPtr, index, count);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public static FlowParticipants Repeat(Flow.Participant value, int count) {
    // Static factory that builds a new native list holding count entries of value. It is wrapped
    // as owned unless the returned handle is zero.
    IntPtr cPtr = RCSSDKPINVOKE.FlowParticipants_Repeat(Flow.Participant.getCPtr(value), count);
    FlowParticipants ret = (cPtr == IntPtr.Zero) ? null : new FlowParticipants(cPtr, true);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Reverse() {
    RCSSDKPINVOKE.FlowParticipants_Reverse_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    RCSSDKPINVOKE.FlowParticipants_Reverse_1(swigCPtr, index, count);
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

  public void SetRange(int index, FlowParticipants values) {
    RCSSDKPINVOKE.FlowParticipants_SetRange(swigCPtr, index, FlowParticipants.getCPtr(values));
    if (RCSSDK.SWIGPendingException.Pending) throw RCSSDK.SWIGPendingException.Retrieve();
  }

    }
}
