namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Severity rises with the value, from 0 for none to 2 for error.
    /// </summary>
    public enum ModuleErrorCode : int
    {
        None = 0,
        Warning = 1,
        Error = 2,
        // used by the PLC device (123)
        Normal
    }
}
