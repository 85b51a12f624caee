/*
 * Exposes the name, identity and addresses of one EtherCAT device for display. Identity is read
 * from the wrapped device structure, or from fixed fallback values when that structure is null.
 * Only StationAddress raises change notifications.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.Structure;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class Information : PropertyObservable
    {
        public Information(SolsaVel.Network.EtherCAT.Structure.EtherCAT etherCAT)
        {
            _etherCAT = etherCAT;
            // VendorName is looked up once here through the ESI reader and then held; it is not
            // refreshed later.
            VendorName = _etherCAT != null ? SolsaVel.DescriptionFile.Manager.EsiReader.GetVendorNameByEsiDevice(_etherCAT.DeviceInfo.EsiDevice) : "Sample Automation Corp.";
        }

        public string Name => _etherCAT != null ? $"{_etherCAT.DeviceInfo.DeviceType.Value}[{StationAddress}]" : $"ASDA-A2-E CoE Drive[{StationAddress}]";
        public string DeviceName => _etherCAT != null ? _etherCAT.DeviceInfo.DeviceType.Value ?? "" : "ASDA-A2-E CoE Drive";
        public string Description => _etherCAT != null ? _etherCAT.DeviceInfo.DisplayName : "ASDA-A2-E EtherCAT(CoE) Drive Rev4";
        public string VendorName { get; private set; }
        public uint VendorId => _etherCAT != null ? _etherCAT.DeviceInfo.EsiDevice.VendorId : 0x000001DD;
        public uint ProductCode => _etherCAT != null ? _etherCAT.DeviceInfo.EsiDevice.ProductCode : 0x10305070;
        public uint RevisionNo => _etherCAT != null ? _etherCAT.DeviceInfo.EsiDevice.RevisionNo : 0x02040608;

        public uint StationAddress
        {
            get => _stationAddress;
            // Also notifies Name because Name embeds the address: a device type "X" at address
            // 1001 reads "X[1001]".
            internal set
            {
                _stationAddress = value;
                OnPropertyChanged(nameof(StationAddress));
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Plain property, so changing it raises no PropertyChanged.
        /// </summary>
        public uint AliasAddress { get; set; }

        private readonly SolsaVel.Network.EtherCAT.Structure.EtherCAT _etherCAT;
        private uint _stationAddress;
    }
}
