namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// Result of a name or path check: the checks return Pass's name when the input passes, else
    /// the localized message of what is wrong.
    /// </summary>
    public enum CheckResult
    {
        Pass,
        Success,
    }
}
