namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// Result of a name or path check: the checks return the name of one of these members when the
    /// input passes (each checker names the one it uses), else the localized message of what is wrong.
    /// </summary>
    public enum CheckResult
    {
        Pass,
        Success,
        Successful,
        Succeeded,
        None,
    }
}
