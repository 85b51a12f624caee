using SolsaVel.Define.Enum;
using SolsaVel.Common.Communication.Protocol.AS;

using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HwDlhwInfo
    {
        public HwDlhwInfo()
        {
            ModuleBlockList = new List<ModuleBlock>();
            DeviceList = new List<Device>();
            SysCommentList = new List<string>();
        }

        public DeviceType DeviceType { set; get; }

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

        public int PLCParameterSize { set; get; }

        public string PLCParameterData { set; get; }

        public int IOModuleSize { set; get; }

        public string IOModuleData { set; get; }

        public bool IsFromDUP { set; get; }

        public int CPUVersion { set; get; }

        public int OnlineCodeForDup { set; get; }

        public int DDFVersion { set; get; }

        public int CPUSerial { set; get; }

        public AsSeriesInfo AsSeriesInfo { get; set; }
    }
}
