/*
 * Kinds of EtherCAT project tree node; the node base picks each node's icon from this value.
 */
namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public enum EcatNodeType
    {
        NetworkFolder,
        NodeFolder,
        SlotsFolder,
        Module,
        SingleNetworkFolder,
    }
}
