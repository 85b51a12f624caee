/*
 * Four single-value comparison kinds for a value check, with no interval forms.
 */
namespace PelreLin.DranoVel.SignalIO
{
    public enum ValueCheckerOperatorType
    {
        MoreThan,
        LessThan,
        Equal,
        NotEqual
    }
}
