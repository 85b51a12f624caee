namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// How the major and minor revision of an EDS are compared with the device's.
    /// </summary>
    public enum EdsCompareRule
    {
        None,
        MajorOnly,
        BothNonZero,
        Disable,
        Strict,
    }

    /// <summary>
    /// The owner of an EtherNet/IP connection; the value is what is downloaded to the device.
    /// </summary>
    public enum Owner : ushort
    {
        ExclusiveOwner,
        TheOriginalOwner,
        TheNonOriginalOwner,
        ListenOnly
    }

    /// <summary>
    /// The direction of a data exchange row of a connection.
    /// </summary>
    public enum DataExchangeInfoRowTypeOptions
    {
        Input,
        Output,
        Local,
        Remote,
    }

    /// <summary>
    /// The connection type of an EtherNet/IP connection.
    /// </summary>
    public enum Multicast
    {
        MulticastOnly,
        PointToPointOnly
    }

    /// <summary>
    /// When the device sends the data of a connection.
    /// </summary>
    public enum TriggerMode
    {
        CyclicTransfer,
        ChangeBaseTheDataTransmission,
        StateChange
    }
}
