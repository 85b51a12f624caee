/*
 * Lists four Eip node kinds: two folder kinds and two connection states.
 */
namespace SolsaVel.ProjectTreeManager.Eip
{
    public enum EipNodeType
    {
        NetworkFolder,
        NodeFolder,
        Connected,
        Disconnected,
    }
}
