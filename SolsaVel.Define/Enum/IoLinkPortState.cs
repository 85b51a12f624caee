namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// How an IO-Link master port is driven.
    /// </summary>
    public enum IoLinkPortType
    {
        Others = 0,
        IOLink = 1,
        Sio = 2,
        // Members that the AS device view (006) names.
        ClassA,
        ClassAWithDataStorage,
        ClassB,
        Class_B,
        IoLinkA,
        IoLinkB,
        Reserve,
    }

    /// <summary>
    /// The state of an IO-Link port as the controller reports it online.
    /// </summary>
    public enum IOLinkPortOnlineStatus
    {
        Normal = 0,
        Warning = 1,
        Error = 2,
        // Members that the AS device view (006) names.
        Available,
        Invalid,
        NotAvailable,
    }
}
