namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The station number a request carries when it is meant for the device the connector is
    /// linked to itself rather than a station behind it.
    /// </summary>
    public enum HypervisorType
    {
        Default = 0,
    }
}
