/*
 * Carries one communication request together with its outcome: module identity and register
 * addresses, the register range to refresh, outgoing and returned byte arrays, a message and two
 * status flags. The settable members such as DownloadRowData, ResultRowData, CommMsg and the flags
 * let a single instance hold both the request and what came back.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    public interface ILCCommDataInfo
    {
        bool IsControllerMatched { get; set; }
        bool IsSucsessful { get; set; }
        #region Module Info
        /// <summary>
        /// 序號，寫固定值，會在讀取時與設備的序號做比對，若一致表示連線的設備是正確，不一致則host端會詢問是否要改變
        /// </summary>
        ushort SerialNumber { get; }
        /// <summary>
        /// 序號暫存器地址，於Initialize時會把此地址內的數據讀取,並與SerialNumber做比對
        /// </summary>
        uint SerialNumAddress { get; }
        /// <summary>
        /// 韌體暫存器地址，於Initialize時會把此地址內的數據讀取,並產生文字,顯示到UI的Firmware Version的TextBlock
        /// </summary>
        uint FWVerAddress { get; }
        /// <summary>
        /// Typed as object, so consumers must know the concrete type to compare or cast it.
        /// </summary>
        object ModuleID { get; }
        int RackNo { get; }
        int SlotNo { get; }
        #endregion
        #region CR info
        /// <summary>
        /// 暫存器模組裡的此功能之起始位置
        /// </summary>
        int StartAddress { get; }
        /// <summary>
        /// 此次刷新讀寫暫存器的數據長度
        /// </summary>
        int DataLength { get; }
        #endregion
        KeyValuePair<ushort, int> BlockerFlagInfo { get; set; }
        byte[] DownloadRowData { get; set; }
        byte[] ResultRowData { get; set; }
        string CommMsg { get; set; }
    }
}
