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
        Normal, Correcting,
        // used by the PLC devices (123) download/upload item checks
        Cancel, DoubleConfirm, FatherItemNoCheckbox, HaveOtherChecks, NoCheckSize,
        // used by the data exchange tables (084): online state of a slave
        Coding, Connected, LinkingFailed,
        // used by the shell's download manager (182): check state of a download item and its children
        HasData, HasNoData, Checked, PartialChecked
    }
}
