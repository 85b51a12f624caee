/*
 * Comparison kinds: four single-value tests plus two closed-interval forms.
 */
namespace PelreLin.DranoVel.SignalIO
{
    public enum CompareOperatorType
    {
        MoreThan,
        LessThan,
        Equal,
        NotEqual,
        ClosedInterval,
        ExceptClosedInterval
    }
}
