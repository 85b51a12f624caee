namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The kind of an EtherCAT port, named as in the ESI file.
    /// </summary>
    public enum PortType
    {
        MII,
        Copper,
        Optical
    }
}
