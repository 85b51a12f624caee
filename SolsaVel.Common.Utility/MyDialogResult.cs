namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The answer of a message box (named as the buttons).
    /// </summary>
    public enum MyDialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }

    /// <summary>
    /// The buttons a message box shows.
    /// </summary>
    public enum MyMessageBoxButtons
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }

    /// <summary>
    /// The icon a message box shows.
    /// </summary>
    public enum MyMessageBoxIcon
    {
        None,
        Error,
        Question,
        Warning,
        Information
    }

    /// <summary>
    /// Which button of a message box is the default.
    /// </summary>
    public enum MyMessageBoxDefaultButton
    {
        Button1,
        Button2,
        Button3
    }
}
