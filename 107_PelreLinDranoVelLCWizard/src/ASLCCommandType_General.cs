namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// AS Command Param1 type(Three main class):
    /// </summary>
    public enum ASLCCommandType_General
    {
        /// <summary>
        /// Used for module setting Download and Upload
        /// </summary>
        ModuleSettingDownloadUpload = 0x00,
        /// <summary>
        /// for module online monitor.
        /// </summary>
        ModuleOnlineMonitor = 0x01,
        /// <summary>
        /// for module calibration
        /// </summary>
        ModuleCalibrationCommand = 0x02,
    }
}
