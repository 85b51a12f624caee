namespace PelreLin.DranoVel.UIFramework.Modules.MessageBox
{
    /// <summary>
    /// 錯誤訊息對象的預設選項。
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// The button that takes the initial focus in a message box.
        /// </summary>
        OK = 0,
        /// <summary>
        /// Focus the Yes button.
        /// </summary>
        Yes = 1,
        /// <summary>
        /// Focus the No button.
        /// </summary>
        No = 2,
        /// <summary>
        /// Focus the Cancel button.
        /// </summary>
        Cancel = 3,
        /// <summary>
        /// No button named: the message box focuses OK.
        /// </summary>
        Default,
        /// <summary>
        /// No button named: the message box focuses OK.
        /// </summary>
        System,
        /// <summary>
        /// A plain message (load-cell wizard): focused like Default.
        /// </summary>
        Normal,
        /// <summary>
        /// A question to confirm (load-cell wizard): focused like Default.
        /// </summary>
        Confirm,
        None, Retry, YesNo, Standard,
        /// <summary>
        /// An information or question box: focused like Default.
        /// </summary>
        Info,
        NoButtonMapping = 13,
        OkCancel,
        // used by the ISP (VFD) programming (106)
        Ignorable,
        // added for 117 (motion controller)
        Delete, ForceSetEN, IDevMoreInfor,
        // used by the PLC device (123)
        Right,
        ConfirmYNC,
        AosoLab,
        // used by the PLC parameter setting (123)
        KeepHideTimeSecond,
        // used by the data exchange tables (084)
        Unknown,
        // used by 119 (network configuration)
        Cancel_Ok, DefaultButton, NoFirst
    }
}
