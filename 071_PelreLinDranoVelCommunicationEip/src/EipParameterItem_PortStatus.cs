/*
 * Stores a fixed snapshot of one network port's status, with every field kept as the string passed
 * to the constructor and the read-only flag held constant.
 */
using SolsaVel.Network.EtherNetIP.Structure;
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.Eip
{
    public class EipParameterItem_PortStatus : IEipParameterItem_PortStatus
    {
        /// <summary>
        /// Arguments map to properties in order, and the sixth one fills NegotiationStatus.
        /// </summary>
        public EipParameterItem_PortStatus(string id, string port, string linkStatus, string speed, string duplex, string negatiationStatus, string hardwareFault)
        {
            Id = id;
            Port = port;
            LinkStatus = linkStatus;
            Speed = speed;
            Duplex = duplex;
            NegotiationStatus = negatiationStatus;
            HardwareFault = hardwareFault;
        }
        public string Id { get; }

        public string Port { get; }
        public string LinkStatus { get; }
        public string Speed { get; }
        public string Duplex { get; }
        public string NegotiationStatus { get; }
        public string HardwareFault { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fixed at true; there is no way to change it.
        /// </summary>
        public bool IsReadOnly { get { return true; } }
    }
}
