/*
 * Creates a rule manager for the given network.
 */
namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public interface ICustomizedEtherCATRuleManagerFactory
    {
        ICustomizedEtherCATRuleManager CreateInstance(Network network);
    }
}
