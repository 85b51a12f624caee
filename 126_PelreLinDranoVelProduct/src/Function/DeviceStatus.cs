namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Run state read from the device. RUN is 0, the default value.
    /// </summary>
    public enum DeviceStatus
    {
        RUN,
        STOP,
        // Members the motion controller (117) uses, beside the ones above.
        Online, Offline, Undefined,
        // used by the network topology designer (093)
        OFF, Auto_Idle
    }
}
