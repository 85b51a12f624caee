namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// Product series whose name a slave's product type contains; an AH CPU counts lengths in
    /// units of two.
    /// </summary>
    public enum PSDevice
    {
        AHCPU
    }
}
