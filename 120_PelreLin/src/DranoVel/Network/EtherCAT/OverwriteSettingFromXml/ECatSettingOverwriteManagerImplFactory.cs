/*
 * Factory for XmlCustomizedEtherCATRuleManager instances. Each constructor stores a creator
 * delegate, and CreateInstance calls that delegate with the given network. The parameterless form
 * passes false as the second argument. The other form captures a firmware version, a master
 * product code and a force-free-run flag.
 */
using System;
using PelreLin.DranoVel.Network.EtherCAT.Eni;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public class ECatSettingOverwriteManagerImplFactory : ICustomizedEtherCATRuleManagerFactory
    {
        public ECatSettingOverwriteManagerImplFactory()
        {
            ActualCreator = (network) => new XmlCustomizedEtherCATRuleManager(network, false);
        }

        public ECatSettingOverwriteManagerImplFactory(string fwVer, string masterProdCode, bool forceFreeRun)
        {
            // The three values are captured when the factory is built, so every instance it
            // creates receives the same ones.
            ActualCreator = (network) =>
                new XmlCustomizedEtherCATRuleManager(network, fwVer, masterProdCode, forceFreeRun);
        }

        private Func<Network, ICustomizedEtherCATRuleManager> ActualCreator { get; }

        public ICustomizedEtherCATRuleManager CreateInstance(Network network)
        {
            return ActualCreator(network);
        }
    }
}
