/*
 * Statuses passed together with a location to IDebugable.JumpToBreakPoint, covering breakpoint
 * edits, steps and hits.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public enum BreakPointStatus
    {
        Delete,
        Add,
        Paused,
        StepIn,
        StepOver,
        Cancel_RunLine,
        Clear,
        Hit,
        Jump,
        Ready,
        Set,
    }
}
