using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Result of a check. None means no check has been done.
    /// </summary>
    public enum CheckStatus
    {
        None,
        Warning,
        Success,
        Failure,
        Invalid,
        FatalError,
        // Members the motion controller (117) uses, beside the ones above.
        Normal, Correcting
    }
}
