namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The transport class of a connection (bits 0-15 of its TriggerAndTransport).
    /// </summary>
    public enum ConnectionClassType
    {
        Class0,
        Class1,
        Class2,
        Class3
    }
}
