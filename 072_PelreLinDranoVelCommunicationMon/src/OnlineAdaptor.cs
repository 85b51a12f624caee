/*
 * Declares the delegate signatures through which debugger commands are passed on: setting and
 * clearing breakpoints at a program location, run control and stepping, reloading the breakpoint
 * list, and starting or stopping a debug session.
 */
using PelreLin.DranoVel.Programming.Utility.Debug;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// 设置断点时，若无法进入debug模式，返回false.
    /// </summary>
    public delegate bool ActionSetBreakPointHandler(ProgramLocation location);
    /// <summary>
    /// Takes the same location as the set handler and also returns a bool.
    /// </summary>
    public delegate bool ActionUnsetBreakPointHandler(ProgramLocation location);
    public delegate void ActionContinueRunHandler();
    public delegate void ActionStopContinueRunHandler();
    public delegate void ActionTraceIntoHandler();
    public delegate void ActionStepOverHandler();
    public delegate void ActionNextBreakPointHandler();
    public delegate void ActionClearAllBreakPointsHandler();
    /// <summary>
    /// Returns a list of ProgramLocationInfo entries, where set and unset each take a single
    /// ProgramLocation.
    /// </summary>
    public delegate List<ProgramLocationInfo> ReloadBreakPointsHandler();

    public delegate void ActionStartDebugHandler();
    public delegate void ActionStopDebugHandler();
}
