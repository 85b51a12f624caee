using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    /// <summary>
    /// Holds settings read for project import. The constructor creates SlotInfoList, RackIdList
    /// and HardwareDevice, so none is null unless a caller replaces it.
    /// </summary>
    public sealed class IspSoftIniInfo
    {
        #region Member

        public IspSoftIniInfo()
        {
            this.SlotInfoList = new List<HwSlotInfo>();
            this.HardwareDevice = new HardwareDevice();
            this.RackIdList = new List<string>();
        }

        public string Language { get; set; }

        public string CPU { get; set; }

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

        public int ConnectInterface { get; set; }

        public string FirstStationSyncId { get; set; }

        public string EthCardName { get; set; }

        public string EthCardMacAddress { get; set; }

        public int RackId { get; set; }

        public string EipRtuStartAddressX { get; set; }

        public string EipRtuStartAddressY { get; set; }

        public string EipRtuStartAddressD { get; set; }

        /// <summary>
        /// The rack codes written to HW_CFG, main rack first.
        /// </summary>
        public List<string> RackIdList { get; set; }

        /// <summary>
        /// "1" in redundant mode, else "0", as the file holds it.
        /// </summary>
        public string IsRedundantMode { get; set; }

        public List<HwSlotInfo> SlotInfoList { get; set; }

        public HardwareDevice HardwareDevice { get; set; }

        #endregion
    }
}
