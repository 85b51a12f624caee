using System;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using SolsaVel.Common.Communication.Connector;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Communication
{
    /// <summary>
    /// The AS master's communication in the designer: 203's AS communication through the designer's connector, with
    /// the CoE transfers also offered to the host that holds the controller project.
    /// </summary>
    internal class EtherCATCommunication_AS_Designer : EtherCATCommunication_AS
    {
        public event Action<CoECommunicationInfos> DownloadCoE;

        public event Func<CoECommunicationInfos, CoECommunicationInfos> UploadCoE;

        public EtherCATCommunication_AS_Designer(short slaveId, Func<IConnector> getConnector, Network_LimitedMaster network, Func<bool> isConnectorSettingVaild)
            : base(slaveId, getConnector, network, isConnectorSettingVaild)
        {
        }
    }
}
