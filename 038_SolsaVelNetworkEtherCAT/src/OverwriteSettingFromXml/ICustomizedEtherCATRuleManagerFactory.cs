/*
 * Creates a customized rule manager bound to one given network.
 */
namespace SolsaVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public interface ICustomizedEtherCATRuleManagerFactory
    {
        ICustomizedEtherCATRuleManager CreateInstance(Network network);
    }
}
