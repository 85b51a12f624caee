/*
 * Describes one port of an EtherCAT device: which port it is, its physical layer, an optional
 * label and what it connects to. Only ConnectTo can change after construction, and only from
 * inside the assembly; it raises a property-changed notification when it does.
 */
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class PortEtherCAT : PropertyObservable
    {
        #region Constructor
        public PortEtherCAT(PhysicsType physicsType, Port port, string label = null)
        {
            PhysicsType = physicsType;
            Port = port;
            Label = label;
        }
        #endregion Constructor
        #region Method
        public override string ToString()
        {
            // For example, port A with MII physics reads "A (MII)".
            return Port + " (" + PhysicsType + ")";
        }
        #endregion Method
        #region Property
        public PhysicsType PhysicsType { get; }
        /// <summary>
        /// A port counts as input only when it is Port.A. Every other port counts as output.
        /// </summary>
        public bool Input => Port == Port.A;
        public bool IsMII => PhysicsType == PhysicsType.MII || PhysicsType == PhysicsType.MII_FastHotConnect;
        public bool IsEbus => PhysicsType == PhysicsType.EBUS;
        public bool IsAvailable => PhysicsType != PhysicsType.None;
        // Every physics of this enum (MII, E-Bus) is an EtherCAT one.
        public bool IsEtherCATPort => IsAvailable;
        public Port Port { get; }
        /// <summary>
        /// The numeric value of the Port enum.
        /// </summary>
        public int PortNo => (int)Port;
        public string Label { get; }
        public ConnectTo ConnectTo
        {
            get => _connectTo;
            internal set
            {
                // The check is by reference, so assigning a different but equal object still
                // notifies, while setting the same instance, or null over null, does not.
                if (ReferenceEquals(_connectTo, value))
                {
                    return;
                }

                _connectTo = value;
                OnPropertyChanged(nameof(ConnectTo));
            }
        }
        #endregion Property
        #region Variable
        ConnectTo _connectTo;
        #endregion Variable
    }
}
