using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.EtherCAT.Structure {
    public class EtherCAT {
        /// <summary>
        /// The description is looked up once here by device number; later reads of DeviceInfo reuse
        /// it.
        /// </summary>
        public EtherCAT(int deviceId) {
            DeviceInfo = DiaReader.GetEsiDeviceInfo(deviceId);
        }

        /// <summary>
        /// Copies the DeviceInfo reference, so a clone shares the same description object rather
        /// than looking it up again.
        /// </summary>
        private EtherCAT(EtherCAT etherCAT) {
            DeviceInfo = etherCAT.DeviceInfo;
        }

        public IDevice DeviceInfo {
            get;
            private set;
        }

        public EtherCAT Clone() {
            return new EtherCAT(this);
        }
    }
}
