/*
 * Describes one port: a fixed physical-layer type, the connector it sits on and an optional label,
 * with derived flags for direction and layer, plus a ConnectTo link that raises a property-change
 * notification whenever it is replaced.
 */
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT
{
    public class PortEtherCAT : PropertyObservable
    {
        public PortEtherCAT(PhysicsType physicsType, Port connector, string label = null)
        {
            PhysicsType = physicsType;
            Port = connector;
            Label = label;
        }

        public PhysicsType PhysicsType { get; }
        /// <summary>
        /// Only connector A counts as the input side; every other Port value reads as output.
        /// </summary>
        public bool Input => Port == Port.A;
        public bool IsMII => PhysicsType == PhysicsType.MII || PhysicsType == PhysicsType.MII_FastHotConnect;
        public bool IsEbus => PhysicsType == PhysicsType.EBUS;
        public bool IsAvailable => PhysicsType != PhysicsType.None;
        public Port Port { get; }
        public int PortNo => (int)Port;
        public string Label { get; }
        // The names the EtherCAT network view (009) reads: the port label, and whether it is the upstream (input) port.
        public string PortLabel => Label;
        public bool IsUpstream => Input;

        private ConnectTo _connectTo;

        public ConnectTo ConnectTo
        {
            get => _connectTo;
            internal set
            {
                // Assigning the current value again returns early, so observers see no spurious
                // ConnectTo change.
                if (_connectTo == value)
                    return;
                _connectTo = value;
                OnPropertyChanged(nameof(ConnectTo));
            }
        }

        public override string ToString()
        {
            // Yields for example "A (MII)" for connector A with MII physics.
            return Port.ToString() + " (" + PhysicsType.ToString() + ")";
        }
    }
}
