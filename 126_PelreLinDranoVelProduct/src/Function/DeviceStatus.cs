namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Run state read from the device. RUN is 0, the default value.
    /// </summary>
    public enum DeviceStatus
    {
        RUN,
        STOP
    }
}
