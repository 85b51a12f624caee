namespace SolsaVel.ProjectTreeManager.Ecat
{
    /// <summary>
    /// The kinds of entry of a station's EtherCAT tree.
    /// </summary>
    public enum EcatNodeType
    {
        NetworkFolder,
        NodeFolder,
        SlotsFolder,
        Module,
    }
}
