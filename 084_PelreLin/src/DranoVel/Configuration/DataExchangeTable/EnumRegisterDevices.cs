namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// PLC device (register) names as a device description's register list names them: inputs X,
    /// outputs Y, relays M, data registers D and index registers E.
    /// </summary>
    public enum EnumRegisterDevices
    {
        X,
        Y,
        M,
        D,
        E
    }
}
