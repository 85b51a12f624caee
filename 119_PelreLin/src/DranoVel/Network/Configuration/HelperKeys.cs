namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// Keys the network configuration passes to the topology view (its highlight refresh after an upload).
    /// </summary>
    public static class HelperKeys
    {
        public static class NetworkConfigurationKeys
        {
            public const string UploadRefreshKey = "UploadRefreshKey";
        }
    }

    /// <summary>
    /// The names of the CANopen configuration settings in the download results (REMODE: the working mode).
    /// </summary>
    public static class CANopenConfigSettingsInfo
    {
        public const string REMODE = "REMODE";
    }

    /// <summary>
    /// The controller's CANopen port parameters (DDF parameter numbers) read before a CANopen table download:
    /// its working mode and the node ID of the master, kept when no topology is open.
    /// </summary>
    public enum CanOpenBitIndex11Parameter
    {
        Mode = PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWinfo.PARAM_NO_AS_FCOPM_WORKING_MODE,
        BackupDeviceId = PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWinfo.PARAM_NO_AS_FCOPM_NODE_ID
    }
}
