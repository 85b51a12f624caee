namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    /// <summary>
    /// 參數operation_mode的value
    /// </summary>
    public enum ASCANopenMode
    {
        /// <summary>
        /// These are the values of the operation_mode parameter, so the order fixes their numbers
        /// from 0 to 3.
        /// </summary>
        RemoteMode,

        RemoteAndSpecialMode,

        DS301Mode,

        DS301AndSpecialAndRemoteMode,
        // used by the network topology designer (093)
        SPECIAL, MASTER, Disable
    }
}
