/*
 * Lists the two IFD tree node kinds: station folder and module.
 */
namespace SolsaVel.ProjectTreeManager.IFD
{
    public enum IfdStationNodeType
    {
        StationFolder,
        Module,
    }
}
