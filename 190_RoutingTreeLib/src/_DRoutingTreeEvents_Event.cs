namespace RoutingTreeLib {
  
  /// <summary>
  /// The events of _DRoutingTreeEvents as add and remove calls; _DRoutingTreeEvents_EventProvider
  /// turns each call into a connection-point subscription on the control.
  /// </summary>
  [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_DRoutingTreeEvents), typeof(_DRoutingTreeEvents_EventProvider))]
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public interface _DRoutingTreeEvents_Event {
    
    void add_SelChanged(_DRoutingTreeEvents_SelChangedEventHandler handler);
    
    void remove_SelChanged(_DRoutingTreeEvents_SelChangedEventHandler handler);
    
    void add_DoubleClick(_DRoutingTreeEvents_DoubleClickEventHandler handler);
    
    void remove_DoubleClick(_DRoutingTreeEvents_DoubleClickEventHandler handler);
    
    void add_Add(_DRoutingTreeEvents_AddEventHandler handler);
    
    void remove_Add(_DRoutingTreeEvents_AddEventHandler handler);
    
    void add_Delete(_DRoutingTreeEvents_DeleteEventHandler handler);
    
    void remove_Delete(_DRoutingTreeEvents_DeleteEventHandler handler);
    
    void add_Duplicate(_DRoutingTreeEvents_DuplicateEventHandler handler);
    
    void remove_Duplicate(_DRoutingTreeEvents_DuplicateEventHandler handler);
    
    void add_DisplayConfig(_DRoutingTreeEvents_DisplayConfigEventHandler handler);
    
    void remove_DisplayConfig(_DRoutingTreeEvents_DisplayConfigEventHandler handler);
    
    void add_SimulatorStart(_DRoutingTreeEvents_SimulatorStartEventHandler handler);
    
    void remove_SimulatorStart(_DRoutingTreeEvents_SimulatorStartEventHandler handler);
    
    void add_SimulatorStop(_DRoutingTreeEvents_SimulatorStopEventHandler handler);
    
    void remove_SimulatorStop(_DRoutingTreeEvents_SimulatorStopEventHandler handler);
  }
}
