/*
 * Contract for a debuggable editor. It exposes device info and flags for debug mode and continue
 * run, and it raises an event for each debug request: starting and stopping, continue run,
 * breakpoint add or delete at a ProgramLocation, clear, next, steps, going to the current step and
 * reload.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Debug;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public interface IDebugable
    {
        DeviceInfoObject DeviceInfoObject { get; }

        bool IsDebugMode { get; set; }

        bool IsContinueRun { get; set; }

        event Action StartDebugEvent;

        event Action StopDebugEvent;

        event Action StartContinueRunEvent;

        event Action StopContinueRunEvent;

        event Action ClearAllBreakPointEvent;

        event Action NextBreakPointEvent;

        event Action<ProgramLocation> AddBreakPointEvent;

        event Action<ProgramLocation> DeleteBreakPointEvent;

        event Action StepIntoBreakPointEvent;

        event Action StepOverBreakPointEvent;

        event Action StepOutBreakPointEvent;

        event Action GoToCurrentStepEvent;

        event Action ReloadBreakPointEvent;

        /// <summary>
        /// Unlike the events, which the editor raises, this method and ClearAllBreakPoint are
        /// called on the editor from outside.
        /// </summary>
        void JumpToBreakPoint(ProgramLocation location, BreakPointStatus status);

        void ClearAllBreakPoint();
    };
}
