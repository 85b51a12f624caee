/*
 * Defines one delegate type per event of _DRoutingTreeEvents and the sink object that the COM
 * source calls. As built by the event provider, each sink holds one delegate plus the cookie from
 * its advisement. Each event method forwards its arguments to the matching delegate when it is set
 * and otherwise ignores the call, so a sink advised for one event drops the other seven.
 */
namespace RoutingTreeLib {
  /// <summary>
  /// ComVisible(false) keeps these delegate types out of what COM sees; they are used only on the
  /// managed side.
  /// </summary>
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_SelChangedEventHandler(uint id);
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_DoubleClickEventHandler(uint id);
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_AddEventHandler();
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_DeleteEventHandler(uint id);
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_DuplicateEventHandler(uint id);
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_DisplayConfigEventHandler(uint id);
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_SimulatorStartEventHandler(uint id);
  
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public delegate void _DRoutingTreeEvents_SimulatorStopEventHandler(uint id);
  
  /// <summary>
  /// ClassInterfaceType.None means COM reaches this object only through _DRoutingTreeEvents.
  /// FHidden marks the type as hidden in a type library.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
  public sealed class _DRoutingTreeEvents_SinkHelper : _DRoutingTreeEvents {
    
    public _DRoutingTreeEvents_SelChangedEventHandler m_SelChangedDelegate;
    
    public _DRoutingTreeEvents_DoubleClickEventHandler m_DoubleClickDelegate;
    
    public _DRoutingTreeEvents_AddEventHandler m_AddDelegate;
    
    public _DRoutingTreeEvents_DeleteEventHandler m_DeleteDelegate;
    
    public _DRoutingTreeEvents_DuplicateEventHandler m_DuplicateDelegate;
    
    public _DRoutingTreeEvents_DisplayConfigEventHandler m_DisplayConfigDelegate;
    
    public _DRoutingTreeEvents_SimulatorStartEventHandler m_SimulatorStartDelegate;
    
    public _DRoutingTreeEvents_SimulatorStopEventHandler m_SimulatorStopDelegate;
    
    /// <summary>
    /// Cookie returned by Advise; Unadvise takes it back to disconnect exactly this sink. It stays
    /// zero until the provider assigns it.
    /// </summary>
    public int m_dwCookie;
    
    /// <summary>
    /// Called by the COM object with the item id, which is passed on unchanged.
    /// </summary>
    public void SelChanged(uint id) {
      if ((this.m_SelChangedDelegate != null)) {
        this.m_SelChangedDelegate(id);
        return;
      }
    }
    
    public void DoubleClick(uint id) {
      if ((this.m_DoubleClickDelegate != null)) {
        this.m_DoubleClickDelegate(id);
        return;
      }
    }
    
    /// <summary>
    /// Add carries no argument, so the delegate is invoked with none.
    /// </summary>
    public void Add() {
      if ((this.m_AddDelegate != null)) {
        this.m_AddDelegate();
        return;
      }
    }
    
    public void Delete(uint id) {
      if ((this.m_DeleteDelegate != null)) {
        this.m_DeleteDelegate(id);
        return;
      }
    }
    
    public void Duplicate(uint id) {
      if ((this.m_DuplicateDelegate != null)) {
        this.m_DuplicateDelegate(id);
        return;
      }
    }
    
    public void DisplayConfig(uint id) {
      if ((this.m_DisplayConfigDelegate != null)) {
        this.m_DisplayConfigDelegate(id);
        return;
      }
    }
    
    public void SimulatorStart(uint id) {
      if ((this.m_SimulatorStartDelegate != null)) {
        this.m_SimulatorStartDelegate(id);
        return;
      }
    }
    
    /// <summary>
    /// Like every other event method here, a null delegate makes the call a no-op rather than an
    /// error.
    /// </summary>
    public void SimulatorStop(uint id) {
      if ((this.m_SimulatorStopDelegate != null)) {
        this.m_SimulatorStopDelegate(id);
        return;
      }
    }
    
    /// <summary>
    /// Being internal, only code in this assembly can create sinks. All fields start null or zero,
    /// so a new sink ignores every event until a delegate is assigned.
    /// </summary>
    internal _DRoutingTreeEvents_SinkHelper() {
      this.m_dwCookie = 0;
      this.m_SelChangedDelegate = null;
      this.m_DoubleClickDelegate = null;
      this.m_AddDelegate = null;
      this.m_DeleteDelegate = null;
      this.m_DuplicateDelegate = null;
      this.m_DisplayConfigDelegate = null;
      this.m_SimulatorStartDelegate = null;
      this.m_SimulatorStopDelegate = null;
    }
  }
}
