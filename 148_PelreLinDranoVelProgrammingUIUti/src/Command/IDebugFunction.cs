/*
 * Contract for a debugger front end: implementers carry out each debug action, answer whether each
 * is enabled, and expose the breakpoint collection they keep.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Module;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public interface IDebugFunction
    {
        BreakPointCollection BreakPointCollection { get; }
        void OnDebugStart();
        void OnDebugClearBreakpoint();
        void OnDebugNextBreakpoint();
        void OnDebugStepOver();
        void OnDebugTraceInto();
        void OnDebugStepOut();
        void OnDebugGoToCurrentStep();
        void OnDebugContinueRun();
        void OnDebugStopContinueRun();
        bool DebugStartIsEnabled();
        bool DebugIsEnabled();
        /// <summary>
        /// Callers may leave out IsStepInCommand, in which case it is false.
        /// </summary>
        bool DebugStartContinueRunIsEnabled(bool IsStepInCommand = false);
        bool DebugStopContinueRunIsEnabled();
    }
}
