namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    /// <summary>The severity of an error list item; the error list counts and filters by it.</summary>
    public enum ErrorListItemType
    {
        Error,
        Warning,
        Info,
        Information,
        Message,
        Failed,
        Success,
        // A message without severity (the EtherCAT adapter's ComponentErrorListItemType.None maps to it).
        None,
        // added for 117 (motion controller)
        IO_MAPPING,
        // used by the PLC parameter setting (123)
        Normal,
        // used by the data exchange tables (084)
        CUSTOM_DIALOG, Level0,
        // used by the network topology designer (093)
        Output, Warnings_PS001,
        // used by 119 (network configuration)
        DataView, Exception
    }
}
