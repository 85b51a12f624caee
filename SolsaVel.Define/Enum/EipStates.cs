namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The state of an EtherNet/IP module as read online.
    /// </summary>
    public enum EipModuleState
    {
        None,
        NotPowered,
        Offline,
        Online,
        Operational
    }

    /// <summary>
    /// The RUN LED of a module.
    /// </summary>
    public enum RunLedLightState
    {
        LightOff,
        Off,
        On
    }

    /// <summary>
    /// The ERROR LED of a module.
    /// </summary>
    public enum ErrorLedLightState
    {
        LightOff,
        Off,
        On
    }

    /// <summary>
    /// The module status (MS) LED of an EtherNet/IP module.
    /// </summary>
    public enum MsLedLightState
    {
        LightOff,
        Off,
        GreenOn,
        GreenFlashing,
        RedOn,
        RedFlashing,
        Orangeemerald
    }

    /// <summary>
    /// The network status (NS) LED of an EtherNet/IP module.
    /// </summary>
    public enum NsLedLightState
    {
        LightOff,
        Off,
        NotPoweredNotIp,
        OnLinePowered,
        OnlineNotConnected,
        OnlineConnectionTimedOut,
        DuplicatedAddress,
        Orangeemerald
    }
}
