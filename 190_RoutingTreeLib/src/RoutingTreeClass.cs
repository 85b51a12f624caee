/*
 * Declares the managed side of a COM control. It has a dispatch interface of commands and queries,
 * a creatable class that binds those calls to the COM object, an outgoing event interface, and two
 * enums with the same three values. A caller creates the class, either directly or through the
 * RoutingTree interface. Its method calls travel through IDispatch by dispatch ID, with strings
 * crossing the boundary as BSTRs. Events are exposed as add_/remove_ pairs for the interface named
 * in ComSourceInterfaces. No method body is written here; the runtime supplies each one from the
 * COM object.
 */
namespace RoutingTreeLib {
  
  
  /// <summary>
  /// Shares its GUID with _DRoutingTree and adds no members. The CoClass attribute lets C# code
  /// write new RoutingTree() and get a RoutingTreeClass instance, so callers can hold the interface
  /// type while the class does the creation.
  /// </summary>
  [System.Runtime.InteropServices.ComImportAttribute()]
  [System.Runtime.InteropServices.CoClassAttribute(typeof(RoutingTreeClass))]
  [System.Runtime.InteropServices.GuidAttribute("2FE2E189-9CA5-4AE0-9DFD-A6D0E06D31C7")]
  public interface RoutingTree : _DRoutingTree {
  }
  
  /// <summary>
  /// The values 0, 1 and 2 are the same as those of __MIDL___MIDL_itf_RoutingTree_0000_0000_0001
  /// below, so a value converts between the two enums by cast without change.
  /// </summary>
  public enum OperationMode {
    
    MODE_SELECT = 0,
    
    MODE_EDIT = 1,
    
    MODE_OFFLINE = 2,
  }
  
  /// <summary>
  /// Every member is extern. With ComImport and InternalCall, the runtime routes each call to the
  /// underlying COM object instead of running managed code. ClassInterfaceType.None stops the class
  /// from exposing an extra class interface. ComSourceInterfaces names _DRoutingTreeEvents as the
  /// outgoing interface its events come from; the attribute takes a NUL-separated list, hence the
  /// trailing NUL characters.
  /// </summary>
  [System.Runtime.InteropServices.ComImportAttribute()]
  [System.Runtime.InteropServices.GuidAttribute("21472A03-E2F3-49F5-B6E9-0C9BE7BEEB35")]
  [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
  [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.ComSourceInterfacesAttribute("RoutingTreeLib._DRoutingTreeEvents\0\0")]
  public class RoutingTreeClass : _DRoutingTree, RoutingTree, _DRoutingTreeEvents_Event {
    
    /// <summary>
    /// -552 is the standard dispatch ID for an ActiveX control's about box, so a host that invokes
    /// that ID reaches this method. It takes no arguments and returns nothing.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(-552)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern void AboutBox();
    
    /// <summary>
    /// The bool result is passed back from the COM object unchanged; what true and false mean is
    /// decided on the COM side.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(1)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool Open();
    
    /// <summary>
    /// bSave is passed through to the COM object as the only argument of dispatch ID 2.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(2)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern void Close(bool bSave);
    
    /// <summary>
    /// The COM object returns a BSTR, which the marshaller turns into a managed string.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(3)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    public virtual extern string GetSelection();
    
    /// <summary>
    /// bstrPath is marshaled as a BSTR for the call, and the bool result comes back unchanged from
    /// the COM object.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(4)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    public virtual extern bool SetSelection([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPath);
    
    /// <summary>
    /// The dispatch IDs jump from 4 to 6, so no member here uses 5. Calls are resolved by number,
    /// so each ID must match the COM object's own type information, not merely the member name.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(6)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    public virtual extern string GetProductFWVer();
    
    [System.Runtime.InteropServices.DispIdAttribute(7)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    public virtual extern string GetProductCode();
    
    /// <summary>
    /// GetParentFWVer and GetParentCode use IDs 8 and 9 and, like the two product getters, return
    /// BSTR strings converted to managed strings.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(8)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    public virtual extern string GetParentFWVer();
    
    [System.Runtime.InteropServices.DispIdAttribute(9)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    public virtual extern string GetParentCode();
    
    /// <summary>
    /// Each add_/remove_ pair attaches or detaches one managed delegate for one member of
    /// _DRoutingTreeEvents. The delegate type fixes the argument list the handler receives.
    /// </summary>
    public virtual extern void add_SelChanged(_DRoutingTreeEvents_SelChangedEventHandler handler);
    
    public virtual extern void remove_SelChanged(_DRoutingTreeEvents_SelChangedEventHandler handler);
    
    public virtual extern void add_DoubleClick(_DRoutingTreeEvents_DoubleClickEventHandler handler);
    
    public virtual extern void remove_DoubleClick(_DRoutingTreeEvents_DoubleClickEventHandler handler);
    
    /// <summary>
    /// Add is the only event whose handler takes no argument, matching the parameterless Add member
    /// of the event interface.
    /// </summary>
    public virtual extern void add_Add(_DRoutingTreeEvents_AddEventHandler handler);
    
    public virtual extern void remove_Add(_DRoutingTreeEvents_AddEventHandler handler);
    
    public virtual extern void add_Delete(_DRoutingTreeEvents_DeleteEventHandler handler);
    
    public virtual extern void remove_Delete(_DRoutingTreeEvents_DeleteEventHandler handler);
    
    public virtual extern void add_Duplicate(_DRoutingTreeEvents_DuplicateEventHandler handler);
    
    public virtual extern void remove_Duplicate(_DRoutingTreeEvents_DuplicateEventHandler handler);
    
    public virtual extern void add_DisplayConfig(_DRoutingTreeEvents_DisplayConfigEventHandler handler);
    
    public virtual extern void remove_DisplayConfig(_DRoutingTreeEvents_DisplayConfigEventHandler handler);
    
    public virtual extern void add_SimulatorStart(_DRoutingTreeEvents_SimulatorStartEventHandler handler);
    
    public virtual extern void remove_SimulatorStart(_DRoutingTreeEvents_SimulatorStartEventHandler handler);
    
    public virtual extern void add_SimulatorStop(_DRoutingTreeEvents_SimulatorStopEventHandler handler);
    
    public virtual extern void remove_SimulatorStop(_DRoutingTreeEvents_SimulatorStopEventHandler handler);
  }
  
  /// <summary>
  /// Dispatch-only interface: every call goes through IDispatch::Invoke using the DispId on each
  /// member. The order of members does not matter, but each ID does.
  /// </summary>
  [System.Runtime.InteropServices.ComImportAttribute()]
  [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
  [System.Runtime.InteropServices.GuidAttribute("2FE2E189-9CA5-4AE0-9DFD-A6D0E06D31C7")]
  [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface _DRoutingTree {
    
    /// <summary>
    /// The members, dispatch IDs and marshaling attributes match those on RoutingTreeClass one for
    /// one, and the class implements this interface.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(-552)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void AboutBox();
    
    [System.Runtime.InteropServices.DispIdAttribute(1)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool Open();
    
    [System.Runtime.InteropServices.DispIdAttribute(2)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Close(bool bSave);
    
    [System.Runtime.InteropServices.DispIdAttribute(3)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetSelection();
    
    [System.Runtime.InteropServices.DispIdAttribute(4)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    bool SetSelection([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPath);
    
    [System.Runtime.InteropServices.DispIdAttribute(6)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetProductFWVer();
    
    [System.Runtime.InteropServices.DispIdAttribute(7)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetProductCode();
    
    [System.Runtime.InteropServices.DispIdAttribute(8)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetParentFWVer();
    
    [System.Runtime.InteropServices.DispIdAttribute(9)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetParentCode();
  }
  
  /// <summary>
  /// Has the same three members and values as OperationMode.
  /// </summary>
  public enum __MIDL___MIDL_itf_RoutingTree_0000_0000_0001 {
    
    MODE_SELECT = 0,
    
    MODE_EDIT = 1,
    
    MODE_OFFLINE = 2,
  }
  
  /// <summary>
  /// Outgoing event interface: the COM object calls these members on each connected sink, using
  /// dispatch IDs 1 to 8 with no gaps. Every member except Add passes a uint id, which the code
  /// gives no meaning beyond passing it on.
  /// </summary>
  [System.Runtime.InteropServices.ComImportAttribute()]
  [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
  [System.Runtime.InteropServices.GuidAttribute("764C6BDF-F660-421B-BD99-3BCF34ACAE7E")]
  [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface _DRoutingTreeEvents {
    
    [System.Runtime.InteropServices.DispIdAttribute(1)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void SelChanged(uint id);
    
    [System.Runtime.InteropServices.DispIdAttribute(2)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void DoubleClick(uint id);
    
    /// <summary>
    /// Add passes no id, unlike every other event here.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(3)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Add();
    
    [System.Runtime.InteropServices.DispIdAttribute(4)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Delete(uint id);
    
    [System.Runtime.InteropServices.DispIdAttribute(5)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Duplicate(uint id);
    
    [System.Runtime.InteropServices.DispIdAttribute(6)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void DisplayConfig(uint id);
    
    /// <summary>
    /// SimulatorStart and SimulatorStop each pass a uint id through to the sink, like the other
    /// id-carrying events.
    /// </summary>
    [System.Runtime.InteropServices.DispIdAttribute(7)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void SimulatorStart(uint id);
    
    [System.Runtime.InteropServices.DispIdAttribute(8)]
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void SimulatorStop(uint id);
  }
}
