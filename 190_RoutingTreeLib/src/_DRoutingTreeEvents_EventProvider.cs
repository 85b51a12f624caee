/*
 * Connects managed delegates to a COM object's outgoing events through the COM connection-point
 * protocol. The constructor stores the object as an IConnectionPointContainer, and the first add_
 * call runs Init, which finds one connection point and creates the sink list. Each add_ call
 * builds its own sink holding one delegate, advises it, and keeps it with its cookie. The matching
 * remove_ finds the first sink whose delegate of that kind equals the handler, unadvises it, and
 * releases the connection point once the last sink is gone. Every accessor, and ReleaseSinks,
 * holds the lock on this instance while touching the shared fields.
 */
namespace RoutingTreeLib {
  
  
  /// <summary>
  /// m_ConnectionPoint and m_aEventSinkHelpers are null together before the first add_ and again
  /// after the last sink is removed or ReleaseSinks runs; between those points both are set. Each
  /// add_ tests the connection point for null, and each remove_ tests the list.
  /// </summary>
  internal sealed class _DRoutingTreeEvents_EventProvider : _DRoutingTreeEvents_Event, System.IDisposable {
    
    /// <summary>
    /// The COM object as given to the constructor. It is kept for the provider's whole life so that
    /// Init can run again after a full teardown.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
    
    /// <summary>
    /// Advised sinks in the order they were added. All eight event kinds share this list and are
    /// told apart only by which delegate field of a sink is set.
    /// </summary>
    private System.Collections.ArrayList m_aEventSinkHelpers;
    
    /// <summary>
    /// Connection point found by Init. Null means no sink is currently advised.
    /// </summary>
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    
    /// <summary>
    /// Runs under the lock and only when m_ConnectionPoint is null. Builds an interface ID from the
    /// fixed 16-byte array and asks the container for that connection point; if the lookup throws,
    /// both fields stay unchanged. A new empty list replaces any earlier one.
    /// </summary>
    private void Init() {
      System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
      System.Guid tempGUID = new System.Guid(new byte[] { 223, 107, 76, 118, 96, 246, 27, 66, 189, 153, 59, 207, 52, 172, 174, 126 });
      this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGUID, out tempConnectionPoint);
      this.m_ConnectionPoint = tempConnectionPoint;
      this.m_aEventSinkHelpers = new System.Collections.ArrayList();
    }
    
    /// <summary>
    /// Under the instance lock, ensures a connection point exists, creates a new sink, and advises
    /// it to get a cookie. It then stores the cookie and handler and keeps the sink. Adding the
    /// same handler twice makes two sinks and two advisements, so the handler runs twice per event
    /// until it is removed twice.
    /// </summary>
    public void add_SelChanged(_DRoutingTreeEvents_SelChangedEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      // fLockTaken lets the finally block exit the monitor only if Enter really took it, so a
      // failure inside Enter never leads to an Exit on an unheld lock.
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        // Runs on the first subscription and again after the last sink was removed, because
        // removal nulls the connection point.
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        // If Advise throws, the sink never reaches the list, so no cookie is left behind to
        // unadvise later.
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_SelChangedDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Scans for the first sink whose SelChanged delegate equals handler; delegate equality
    /// compares target and method. Only that sink is removed and unadvised. Nothing happens when
    /// the list is null or no sink matches.
    /// </summary>
    public void remove_SelChanged(_DRoutingTreeEvents_SelChangedEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          // Count is the list size before removal, so Count > 1 below means other sinks remain.
          // With sinks [A, B], removing A sees Count 2 and keeps the connection point. Removing B
          // then sees Count 1 and tears it down.
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              // Sinks created for other events have a null SelChanged field and are skipped.
              if (((EventSink_Obj.m_SelChangedDelegate != null) 
                          && EventSink_Obj.m_SelChangedDelegate.Equals(handler))) {
                // Every path breaks right after RemoveAt, so the loop never reads the shifted
                // indices.
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                // The last sink is gone: release the COM connection point and null both fields so
                // the next add_ runs Init again.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged, storing the handler in the new sink's DoubleClick field.
    /// </summary>
    public void add_DoubleClick(_DRoutingTreeEvents_DoubleClickEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_DoubleClickDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same scan and teardown as remove_SelChanged, matching on the DoubleClick field; sinks made
    /// for other events keep that field null and never match.
    /// </summary>
    public void remove_DoubleClick(_DRoutingTreeEvents_DoubleClickEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_DoubleClickDelegate != null) 
                          && EventSink_Obj.m_DoubleClickDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged; the handler takes no argument because the Add event carries no
    /// id.
    /// </summary>
    public void add_Add(_DRoutingTreeEvents_AddEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_AddDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Matches on the Add field. Removing the last remaining sink of any kind releases the shared
    /// connection point, whatever event it served.
    /// </summary>
    public void remove_Add(_DRoutingTreeEvents_AddEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_AddDelegate != null) 
                          && EventSink_Obj.m_AddDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged, storing the handler in the Delete field.
    /// </summary>
    public void add_Delete(_DRoutingTreeEvents_DeleteEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_DeleteDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same scan as remove_SelChanged over the Delete field. If no sink matches, the list and
    /// connection point stay as they were.
    /// </summary>
    public void remove_Delete(_DRoutingTreeEvents_DeleteEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_DeleteDelegate != null) 
                          && EventSink_Obj.m_DeleteDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged, storing the handler in the Duplicate field.
    /// </summary>
    public void add_Duplicate(_DRoutingTreeEvents_DuplicateEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_DuplicateDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same scan and teardown as remove_SelChanged, matching on the Duplicate field; only the first
    /// equal handler is removed per call.
    /// </summary>
    public void remove_Duplicate(_DRoutingTreeEvents_DuplicateEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_DuplicateDelegate != null) 
                          && EventSink_Obj.m_DuplicateDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged, storing the handler in the DisplayConfig field.
    /// </summary>
    public void add_DisplayConfig(_DRoutingTreeEvents_DisplayConfigEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_DisplayConfigDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same scan and teardown as remove_SelChanged, matching on the DisplayConfig field.
    /// </summary>
    public void remove_DisplayConfig(_DRoutingTreeEvents_DisplayConfigEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_DisplayConfigDelegate != null) 
                          && EventSink_Obj.m_DisplayConfigDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged, storing the handler in the SimulatorStart field.
    /// </summary>
    public void add_SimulatorStart(_DRoutingTreeEvents_SimulatorStartEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_SimulatorStartDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same scan and teardown as remove_SelChanged, matching on the SimulatorStart field.
    /// </summary>
    public void remove_SimulatorStart(_DRoutingTreeEvents_SimulatorStartEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_SimulatorStartDelegate != null) 
                          && EventSink_Obj.m_SimulatorStartDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same steps as add_SelChanged, storing the handler in the SimulatorStop field.
    /// </summary>
    public void add_SimulatorStop(_DRoutingTreeEvents_SimulatorStopEventHandler handler) {
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      int EventCookie;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_ConnectionPoint == null)) {
          this.Init();
        }
        EventSink_Obj = new _DRoutingTreeEvents_SinkHelper();
        EventCookie = 0;
        this.m_ConnectionPoint.Advise(EventSink_Obj, out EventCookie);
        EventSink_Obj.m_dwCookie = EventCookie;
        EventSink_Obj.m_SimulatorStopDelegate = handler;
        this.m_aEventSinkHelpers.Add(EventSink_Obj);
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Same scan and teardown as remove_SelChanged, matching on the SimulatorStop field.
    /// </summary>
    public void remove_SimulatorStop(_DRoutingTreeEvents_SimulatorStopEventHandler handler) {
      int I;
      int Count;
      _DRoutingTreeEvents_SinkHelper EventSink_Obj;
      bool fLockTaken = false;
      try {
        System.Threading.Monitor.Enter(this, ref fLockTaken);
        if ((this.m_aEventSinkHelpers != null)) {
          Count = this.m_aEventSinkHelpers.Count;
          I = 0;
          if ((0 < Count)) {
            do {
              EventSink_Obj = ((_DRoutingTreeEvents_SinkHelper)(this.m_aEventSinkHelpers[I]));
              if (((EventSink_Obj.m_SimulatorStopDelegate != null) 
                          && EventSink_Obj.m_SimulatorStopDelegate.Equals(handler))) {
                this.m_aEventSinkHelpers.RemoveAt(I);
                this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
                if ((Count > 1)) {
                  break;
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
                break;
              }
              I = (I + 1);
            }
            while ((I < Count));
          }
        }
      }
      finally {
        if (fLockTaken) {
          System.Threading.Monitor.Exit(this);
        }
      }
    }
    
    /// <summary>
    /// Only stores the container; no connection point is looked up until the first add_. The cast
    /// queries the object for IConnectionPointContainer and throws InvalidCastException if the
    /// object does not support it.
    /// </summary>
    public _DRoutingTreeEvents_EventProvider(object ContainerObject) {
      this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ContainerObject));
    }
    
    /// <summary>
    /// Unadvises every sink still connected and releases the connection point.
    /// </summary>
    private void ReleaseSinks() {
      // lock(this) takes the same monitor the accessors enter, so teardown cannot interleave with
      // a subscription or removal.
      lock (this) {
        // The null check turns a repeated call into a no-op, as it does after the last remove_ has
        // already torn everything down.
        if ((this.m_ConnectionPoint != null)) {
          foreach (_DRoutingTreeEvents_SinkHelper EventSink_Obj in this.m_aEventSinkHelpers) {
            this.m_ConnectionPoint.Unadvise(EventSink_Obj.m_dwCookie);
          }
          // After every cookie is unadvised, the connection point is released and both fields are
          // nulled, matching the state before the first add_.
          System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
          this.m_ConnectionPoint = null;
          this.m_aEventSinkHelpers = null;
        }
      }
    }
    
    /// <summary>
    /// Runs only when Dispose was not called, unadvising any remaining sinks so the COM object no
    /// longer calls into them.
    /// </summary>
    ~_DRoutingTreeEvents_EventProvider() {
      this.ReleaseSinks();
    }
    
    public void Dispose() {
      this.ReleaseSinks();
      // ReleaseSinks has already cleaned up, so the finalizer would have nothing left to do.
      System.GC.SuppressFinalize(this);
    }
  }
}
