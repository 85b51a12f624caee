/*
 * Two shifting modes exist: Absolute and Relative.
 */
namespace PelreLin.DIAStudio.SignalIO.Oscilloscope.Behavior
{
    public enum ShiftingMode
    {
        Absolute,
        Relative
    }
}
