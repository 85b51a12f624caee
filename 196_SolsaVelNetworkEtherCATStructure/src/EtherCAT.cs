using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.EtherCAT.Structure {
    public class EtherCAT {
        /// <summary>
        /// The description is looked up once here by device number; later reads of DeviceInfo reuse
        /// it.
        /// </summary>
        public EtherCAT(int deviceId) {
            _deviceId = deviceId;
            DeviceInfo = DiaReader.GetEsiDeviceInfo(deviceId);
        }

        private readonly int _deviceId;

        /// <summary>
        /// Copies the DeviceInfo reference, so a clone shares the same description object rather
        /// than looking it up again.
        /// </summary>
        private EtherCAT(EtherCAT etherCAT) {
            _deviceId = etherCAT._deviceId;
            DeviceInfo = etherCAT.DeviceInfo;
        }

        public IDevice DeviceInfo {
            get;
            private set;
        }

        /// <summary>
        /// Reads the description of the device again (after the description files changed) and
        /// returns its device number.
        /// </summary>
        public int Reload() {
            DeviceInfo = DiaReader.GetEsiDeviceInfo(_deviceId);
            return _deviceId;
        }

        public EtherCAT Clone() {
            return new EtherCAT(this);
        }
    }
}
