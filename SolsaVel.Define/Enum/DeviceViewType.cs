namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Which device view a station's main module opens in (209 HWCONFIG chooses by it).
    /// </summary>
    public enum DeviceViewType
    {
        None,
        MainController,
        AXC,
        IFD,
        MainControllerWithFen02,
        SubControllerWithFen02,
    }
}
