using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    /// <summary>
    /// Holds settings read for project import. The constructor creates SlotInfoList and
    /// HardwareDevice, so neither is null unless a caller replaces it.
    /// </summary>
    public sealed class IspSoftIniInfo
    {
        #region Member

        public IspSoftIniInfo()
        {
            this.SlotInfoList = new List<HwSlotInfo>();
            this.HardwareDevice = new HardwareDevice();
        }

        public string Language { get; set; }

        public int CPU { get; set; }

        public string DeviceLabel { get; set; }

        public string SyncId { get; set; }

        public string PriPath { get; set; }

        public int MonitorRadix { get; set; }

        /// <summary>
        /// This is a raw int, unlike the DeviceType enum used in HwExInfo.
        /// </summary>
        public int DeviceType { get; set; }

        public int DriverId { get; set; }

        public string DriverName { get; set; }

        public string LocalIp { get; set; }

        public string TargetIp { get; set; }

        public int TargetPort { get; set; }

        public int TargetStation { get; set; }

        public int IsNnu { get; set; }

        public int ComNumber { get; set; }

        public int ConInterface { get; set; }

        public string FirstStation { get; set; }

        public string EthCardName { get; set; }

        public string EthCardMacAddress { get; set; }

        public int RackId { get; set; }

        public int EipRtuStartAddressX { get; set; }

        public int EipRtuStartAddressY { get; set; }

        public int EipRtuStartAddressD { get; set; }

        public List<HwSlotInfo> SlotInfoList { get; set; }

        public HardwareDevice HardwareDevice { get; set; }

        #endregion
    }
}
