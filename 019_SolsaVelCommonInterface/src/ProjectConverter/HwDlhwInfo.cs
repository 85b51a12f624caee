/*
 * Holds the hardware settings read from or written to the hardware file when a project is built.
 * HwDlhw.Load fills the ModuleClass values, module blocks, devices, system comments and DUP
 * values, and builds AsSeriesInfo only for files flagged as uploads. HwDlhw.Save writes these
 * back, picking its writer from DeviceType. The rack, I/O range and RTU members are neither read
 * nor written by HwDlhw.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Common.Communication.Protocol.AS;

using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HwDlhwInfo
    {
        /// <summary>
        /// Every list starts empty, not null, so readers can add to them at once; AhSeriesInfo and
        /// AsSeriesInfo start null.
        /// </summary>
        public HwDlhwInfo()
        {
            ModuleBlockList = new List<ModuleBlock>();
            DeviceList = new List<Device>();
            SysCommentList = new List<string>();
            RackList = new List<Rack>();
            IO03_IOConfigurationList = new List<string>();
            AIOList = new List<string>();
        }

        /// <summary>
        /// Set by Load from its argument; Save picks its writer from it, and only DVP has one.
        /// </summary>
        public DeviceType DeviceType { set; get; }

        public SolsaVel.Common.Communication.Protocol.AH.AhSeriesInfo AhSeriesInfo { set; get; }

        public List<ModuleBlock> ModuleBlockList { set; get; }

        public string HW_Check { set; get; }

        public List<Device> DeviceList { set; get; }
        
        public int FileVersion { set; get; }

        /// <summary>
        /// 可支援最多Module的數量，目前為63。
        /// <para>每一個Device Key(Device1, Device2 .... DeviceN)的值，都有分成固定字串來確保數量不會有誤判。</para>
        /// <para>例如：Device1, Device2原本都是無字元的固定長度，後來ModuleInst變為3，Key為 Device 001，4碼格式，不是固定長度，會出現Bug。</para>
        /// <para>目前Module最大數量為63，Key固定2碼。</para>
        /// </summary>
        public int ModuleInst { set; get; }

        /// <summary>
        /// 目前為1(Fix)，若要兼容DVP32EH時的特殊版面，需要更具體的確認此變數。
        /// </summary>
        public int RowCount { set; get; }

        /// <summary>
        /// 目前為 "00"(Fix)，"01" 為IBH(預留)，大概不會用到。
        /// </summary>
        public string OnlineCode { set; get; }

        /// <summary>
        /// 預設0，預計為擴充Module的執行順序用途。
        /// </summary>
        public int SynchId { set; get; }

        /// <summary>
        /// 系統用註解的數量
        /// </summary>
        public int SysCommentCount { set; get; }

        /// <summary>
        /// 系統用註解的清單
        /// </summary>
        public List<string> SysCommentList { set; get; }

        /// <summary>
        /// Number of hex characters in PLCParameterData; the parser decodes the blob only when half
        /// of this equals its byte count.
        /// </summary>
        public int PLCParameterSize { set; get; }

        public string PLCParameterData { set; get; }

        /// <summary>
        /// Same hex character count rule as PLCParameterSize, applied to IOModuleData.
        /// </summary>
        public int IOModuleSize { set; get; }

        public string IOModuleData { set; get; }

        /// <summary>
        /// When true, Load unpacks both hex blobs into AsSeriesInfo.
        /// </summary>
        public bool IsFromDUP { set; get; }

        public int CPUVersion { set; get; }

        /// <summary>
        /// Read from the OnlineCode key of the DUP section, separate from the ModuleClass
        /// OnlineCode string.
        /// </summary>
        public int OnlineCodeForDup { set; get; }

        public int DDFVersion { set; get; }

        public int CPUSerial { set; get; }

        /// <summary>
        /// Null unless the file was loaded with IsFromDUP set; then it holds the racks from the I/O
        /// blob and the CPU slot parameters.
        /// </summary>
        public AsSeriesInfo AsSeriesInfo { get; set; }

        #region Racks (AH)

        public List<Rack> RackList { set; get; }

        public int RackInst { set; get; }

        /// <summary>
        /// The rack numbers as the file holds them, comma separated.
        /// </summary>
        public string RackInfo { set; get; }

        /// <summary>
        /// The rack codes as the file holds them, comma separated.
        /// </summary>
        public string RackId { set; get; }

        public int NIOCount { set; get; }

        #endregion

        #region I/O range (AS)

        public int XCount { set; get; }

        public int YCount { set; get; }

        public string XAddress { set; get; }

        public string YAddress { set; get; }

        public int DStartAddress { set; get; }

        public int DFinalAddress { set; get; }

        public int XFinalAddress { set; get; }

        public int YFinalAddress { set; get; }

        #endregion

        #region RTU packet (AS RTU)

        public string RTU { set; get; }

        public bool Default { set; get; }

        public string IOLength { set; get; }

        public string RTUSetting { set; get; }

        public string RTUEthernetBasic { set; get; }

        public string RTUEthernetAdvance { set; get; }

        public int RTUSettingStartAddress { set; get; }

        public int RTUEthernetBasicStartAddress { set; get; }

        public int RTUEthernetAdvanceStartAddress { set; get; }

        public string DIOLength { set; get; }

        public string DIOConfigData { set; get; }

        public string NewDIOConfigData { set; get; }

        public string DIOHasConfigData { set; get; }

        public int AIOCount { set; get; }

        public int DIOCount { set; get; }

        public int CPUSetting { set; get; }

        public string IO01_IOTableData { set; get; }

        public List<string> IO03_IOConfigurationList { set; get; }

        public string IO16_RTUModuleCount { set; get; }

        public string IO18_ModuleChecksumAndCount { set; get; }

        public string IO22_IOTableCode { set; get; }

        public string IOTableChecksum { set; get; }

        public List<string> AIOList { set; get; }

        #endregion
    }
}
