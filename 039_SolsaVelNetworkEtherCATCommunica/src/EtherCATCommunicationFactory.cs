/*
 * Maps each kind of controller or station to the EtherCAT communication object that serves it, so
 * callers get an IEtherCATCommunication without knowing the concrete class. Each method only
 * constructs and returns a new object from the arguments it is given and keeps no state, so every
 * call yields a fresh instance.
 */
using SolsaVel.Common;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT;
using System;

namespace SolsaVel.Network.EtherCAT.Communication
{
    public static class EtherCATCommunicationFactory
    {
        /// <summary>
        /// The location function is passed on, not called here, so the rack and slot are found when
        /// the communication object asks for them.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_EMC(ConnectorSetting connectorSetting, Func<ModuleBase, MyResult<(int, int)>> getModuleLocationFunc, Network network)
        {
            return new EtherCATCommunication_EMC(connectorSetting, getModuleLocationFunc, network);
        }

        /// <summary>
        /// An EtherCAT master module on an AS station's rack is reached by its rack and slot through
        /// the controller, as the EMC module of an AH station is.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_ASPlus(ConnectorSetting connectorSetting, Func<ModuleBase, MyResult<(int, int)>> getModuleLocationFunc, Network network)
        {
            return new EtherCATCommunication_EMC(connectorSetting, getModuleLocationFunc, network);
        }

        /// <summary>
        /// Needs no connector setting; the notify object is handed through unchanged.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_QUAMEVIK(Network network, IEtherCATQuamevikCommunicationNotify etherCATCommunicationQuamevik)
        {
            return new EtherCATCommunication_QUAMEVIK(network, etherCATCommunicationQuamevik);
        }
        public static IEtherCATCommunication GetEtherCATCommunication_ASFECAT(ConnectorSetting connectorSetting, Network_ASFECAT network)
        {
                // The lambda re-reads IsSettingValid on each call and keeps only its first item,
                // so later edits to connectorSetting change the answer.
                return new EtherCATCommunication_AS((short)connectorSetting.SlaveID, connectorSetting.GetConnector, network, () => connectorSetting.IsSettingValid().Item1);
        }

   
        /// <summary>
        /// Builds exactly the same object from the same arguments as the ASFECAT method above.
        /// </summary>
        public static IEtherCATCommunication GetEtherCATCommunication_ASFECAT_ForDesigner(ConnectorSetting connectorSetting, Network_ASFECAT network)
        {
            return new EtherCATCommunication_AS((short)connectorSetting.SlaveID, connectorSetting.GetConnector, network, () => connectorSetting.IsSettingValid().Item1);
        }

        public static IEtherCATCommunication GetEtherCATCommunication_CANopenBuilder(ConnectorSetting connectorSetting, Network_LimitedMaster network)
        {
            // Same pattern as the AS case, but produces a DVP50MC communication bound to a
            // limited-master network.
            return new EtherCATCommunication_DVP50MC((short)connectorSetting.SlaveID, connectorSetting.GetConnector, network, () => connectorSetting.IsSettingValid().Item1);
        }
    }
}
