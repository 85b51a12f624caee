/*
 * Lists the node kinds a station tree distinguishes: folders, programming blocks, tags and
 * modules.
 */
namespace SolsaVel.ProjectTreeManager.AS
{
    public enum ASStationNodeType
    {
        StationFolder,

        ProgramingBlock,

        PlcTag,

        HardwareConfigurationFolder,

        GroupFolder,

        Module
    }
}
