namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// Keys of the UI framework's strings, passed to LanguageManager.GetString.
    /// </summary>
    public static class UIFrameworkResx
    {
        public const string BOP_EXPORT_PASSWORD_SETTING = "BOP_EXPORT_PASSWORD_SETTING";
        public const string BOP_INFORMATION = "BOP_INFORMATION";
        public const string BOP_UPDATE_SUCCESSFUL = "BOP_UPDATE_SUCCESSFUL";
        public const string BOP_Warning = "BOP_Warning";
        public const string CMS_PARAMETER_SETTING = "CMS_PARAMETER_SETTING";
        public const string CMS_PAR_FFTP_OPCUA_CLEARALL_CERT_MESSAGE = "CMS_PAR_FFTP_OPCUA_CLEARALL_CERT_MESSAGE";
        public const string COM_E_COMMUNICATION_SETTING_NOT_CONNECTED = "COM_E_COMMUNICATION_SETTING_NOT_CONNECTED";
        public const string EPT_DialogBoxQuestion = "EPT_DialogBoxQuestion";
        public const string EPT_DialogBoxWarning = "EPT_DialogBoxWarning";
        public const string HWC_MSG_RESET_BUT_KEPT_PARAMETER = "HWC_MSG_RESET_BUT_KEPT_PARAMETER";
        public const string HWC_MSG_RESET_TO_FACTORY = "HWC_MSG_RESET_TO_FACTORY";
        public const string HWC_MSG_WAIT_MINUTE = "HWC_MSG_WAIT_MINUTE";
        public const string NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE = "NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE";
    }
}
