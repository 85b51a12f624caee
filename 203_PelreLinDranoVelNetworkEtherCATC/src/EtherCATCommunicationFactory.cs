/*
 * Builds the EtherCAT communication object for each controller family; every method simply
 * constructs one concrete implementation from its arguments and keeps no state, so calls may come
 * in any order. The EMC and ASPlus variants pass the connector setting, a module-location lookup
 * and the network. The ASFECAT and CANopenBuilder variants pass the slave ID narrowed to short,
 * the connector getter and a validity check.
 */
using System;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public static class EtherCATCommunicationFactory
    {
        public static IEtherCATCommunication GetEtherCATCommunication_EMC(ConnectorSetting connectorSetting, Func<ModuleBase, MyResult<(int locX, int locZ)>> getModuleLocationFunc, Network network)
        {
            return new EtherCATCommunication_EMC(connectorSetting, getModuleLocationFunc, network);
        }

        /// <summary>
        /// An EtherCAT master module on an AS station's rack is reached by its rack and slot through
        /// the controller, as the EMC module of an AH station is (as 039's factory does).
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_ASPlus(ConnectorSetting connectorSetting, Func<ModuleBase, MyResult<(int locX, int locZ)>> getModuleLocationFunc, Network network)
        {
            return new EtherCATCommunication_EMC(connectorSetting, getModuleLocationFunc, network);
        }

        /// <summary>
        /// Needs no connector setting; the network and the notify object are handed straight to the
        /// constructor.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_QUAMEVIK(Network network, IEtherCATQuamevikCommunicationNotify etherCATCommunicationQuamevik)
        {
            return new EtherCATCommunication_QUAMEVIK(network, etherCATCommunicationQuamevik);
        }

        public static IEtherCATCommunication GetEtherCATCommunication_ASFECAT(ConnectorSetting connectorSetting, Network_ASFECAT network)
        {
            // The lambda calls IsSettingValid each time it is invoked, so the object sees the
            // setting's current validity rather than its validity when it was built.
            return new EtherCATCommunication_AS((short)connectorSetting.SlaveID, connectorSetting.GetConnector, network, () => connectorSetting.IsSettingValid().Item1);
        }

        /// <summary>
        /// Builds the same object with the same arguments as GetEtherCATCommunication_ASFECAT.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_ASFECAT_ForDesigner(ConnectorSetting connectorSetting, Network_ASFECAT network)
        {
            return new EtherCATCommunication_AS((short)connectorSetting.SlaveID, connectorSetting.GetConnector, network, () => connectorSetting.IsSettingValid().Item1);
        }

        /// <summary>
        /// Returns the DVP50MC implementation over a limited-master network, using the same
        /// argument pattern as the ASFECAT variants.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_CANopenBuilder(ConnectorSetting connectorSetting, Network_LimitedMaster network)
        {
            return new EtherCATCommunication_DVP50MC((short)connectorSetting.SlaveID, connectorSetting.GetConnector, network, () => connectorSetting.IsSettingValid().Item1);
        }
    }
}
