namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// A value checker that ValueCheckerView edits.
    /// </summary>
    public interface IValueChecker
    {
    }
}
