namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// The kind of a tag the project keeps. It stands in this assembly because ITag names it.
    /// </summary>
    public enum TagType
    {
        Variable,
        PlcRegister,
        // Members that the network model (036) names.
        SystemTag = 10,
        IoLinkTag = 11,
        Category = 12,
        Module = 13,
        StationIO = 14,
        AsConnectorVariable = 15,
        IOLinkDeviceValue = 16,
        // Kinds of row that the PLC tag view (013) tells apart.
        RootTagNode,
        PLCDefined,
        // Members that the AH device view (005) names.
        Symbol,
    }
}
