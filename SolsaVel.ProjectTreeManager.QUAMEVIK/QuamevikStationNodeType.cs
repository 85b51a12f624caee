namespace SolsaVel.ProjectTreeManager.QUAMEVIK
{
    /// <summary>
    /// Kinds of node under a QUAMEVIK station in the project tree.
    /// </summary>
    public enum QuamevikStationNodeType
    {
        StationFolder,

        HardwareConfigurationFolder,

        GroupFolder,

        Module
    }

    /// <summary>
    /// Actions a node menu can ask the station manager to carry out.
    /// </summary>
    public enum BarButtonActionType
    {
        Remove_Controller,

        Open_Hardware_Config,
    }
}
