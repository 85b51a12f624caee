using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Network.EtherCAT.SlaveOptions
{
    /// <summary>
    /// Implementations raise PropertyChanged on every setter so bound settings views refresh; a
    /// setter that skips the event leaves the view showing a stale value.
    /// </summary>
    public interface ISlaveOptions : INotifyPropertyChanged
    {
        #region StartupChecking

        /// <summary>
        /// 啟動時檢查 VendorId
        /// </summary>
        bool StartupChecking_CheckVendorId { get; set; }

        /// <summary>
        /// 啟動時檢查 ProductCode
        /// </summary>
        bool StartupChecking_CheckProductCode { get; set; }

        /// <summary>
        /// 啟動時檢查 RevisionNumber
        /// </summary>
        RevisionNumberCheckType StartupChecking_CheckRevisionNumber { get; set; }

        /// <summary>
        /// 啟動時檢查 SerialNumber
        /// </summary>
        bool StartupChecking_CheckSerialNumber { get; set; }

        #endregion

        #region Identification Checking

        /// <summary>
        /// 身份檢查
        /// </summary>
        bool IdentificationChecking_CheckIdentification { get; set; }

        /// <summary>
        /// 身份檢查值
        /// </summary>
        uint IdentificationChecking_CheckIdentificationValue { get; set; }

        #endregion

        #region ProcessDataMode
        /// <summary>
        /// 啟動時取消透過 LRW命令 做Outpuit and Input
        /// </summary>
        bool ProcessDataMode_DisableLrw { get; set; }

        #endregion

        #region OverwriteWatchdog
        /// <summary>
        /// 啟動時[是否]要覆寫 Watchdog
        /// </summary>
        bool OverwriteWatchdog_SetMultiplier { get; set; }
        /// <summary>
        /// Each Set flag only decides whether the matching Value property below is applied; the
        /// value is kept even while its flag is false.
        /// </summary>
        bool OverwriteWatchdog_SetPdiWatchdog { get; set; }
        /// <summary>
        /// Same pairing as the PDI flag: this flag and OverwriteWatchdog_SetSmWatchdogValue work
        /// together, and the value has no effect on its own.
        /// </summary>
        bool OverwriteWatchdog_SetSmWatchdog { get; set; }

        /// <summary>
        /// Multiplier Watchdog 覆蓋值
        /// </summary>
        uint OverwriteWatchdog_SetMultiplierValue { get; set; }

        /// <summary>
        /// PDI Watchdog 覆蓋值
        /// </summary>
        uint OverwriteWatchdog_SetPdiWatchdogValue { get; set; }

        /// <summary>
        /// SM Watchdog 覆蓋值
        /// </summary>
        uint OverwriteWatchdog_SetSmWatchdogValue { get; set; }
        #endregion

        #region Distributed Clocks

        /// <summary>
        /// DC 潛在可能的 Reference clock
        /// </summary>
        bool DistributedClocks_PotentialReferenceClock { get; set; }
        #endregion

        #region Timeouts
        /// <summary>
        /// SDO 的存取訊息的 Timeout值
        /// </summary>
        int Timeouts_SdoAccess { get; set; }

        /// <summary>
        /// 啟動時從 INIT 轉換到 PreOperational 的 Timeout值
        /// </summary>
        int Timeouts_InitToPreOp { get; set; }

        /// <summary>
        /// 轉換至 SafeOperation 以上的 Timeout值
        /// PreOperational to safeoperation , safeoperations to Operational
        /// </summary>
        int Timeouts_PreOpToSafeOp_SafeOpToOp { get; set; }

        /// <summary>
        /// 轉回 到 INIT or PreOp 的 Timeout值
        /// </summary>
        int Timeouts_BackToPreOp_Init { get; set; }

        /// <summary>
        /// 從 Operational 轉換至 SafeOp 的 Timeout值
        /// </summary>
        int Timeouts_OpToSafeOp { get; set; }
        #endregion

        #region OverwriteMailboxSize

        /// <summary>
        /// 啟動時覆寫Mailbox Size-- OutputSize
        /// </summary>
        bool OverwriteMailboxSize_OutputSize { get; set; }
        /// <summary>
        /// 啟動時覆寫Mailbox Size -- InputSize
        /// </summary>
        bool OverwriteMailboxSize_InputSize { get; set; }

        /// <summary>
        /// 啟動時覆寫Mailbox Size-- OutputSize的 值
        /// </summary>
        uint OverwriteMailboxSize_OutputSizeValue { get; set; }

        /// <summary>
        /// 啟動時覆寫Mailbox Size-- InputSize的 值
        /// </summary>
        uint OverwriteMailboxSize_InputSizeValue { get; set; }
        #endregion
        /// <summary>
        /// Cyclic Polling : 以設定的週期卻詢 Slave 是否有 mailbox 資訊
        ///       需要自行維護 mailbox 狀態
        ///       EcMasterGetStatus 會回傳所有 slave 數 mailbox lost ，若要確認每個 slave 的狀態須自行維護
        /// State Change Polling : Slave 會通知 Master 那 slave 有 Mailbox
        ///       AL Status 1 bit 的資料犧牲掉會有訊息通知
        /// </summary>
        MailboxMode MailboxMode { get; set; }
        /// <summary>
        /// 以設定週期執行 Cyclic Polling 是否有 mailbox 資訊
        /// </summary>
        uint MailboxMode_CyclicPollingInterval { get; set; }
    }

    /// <summary>
    /// 啟動時檢查 RevisionNumber
    /// </summary>
    public enum RevisionNumberCheckType
    {
        /// <summary>
        /// Values are paired as plain, or-greater and low/high-word variants; only members carrying
        /// a Display attribute get a readable label, so the others show under their member names.
        /// </summary>
        [Display(Name = "Do not check")]
        ENone = 0,
        /// <summary>
        /// Both 16-bit halves of the 32-bit revision number must match; ELwEq (3) and EHwEq (5)
        /// compare one half only.
        /// </summary>
        [Display(Name = "Check high word and low word")]
        EEq = 1,
        /// <summary>
        /// Value 2 sits between the equality checks and has no Display name, so any list built from
        /// the attributes alone will not offer it.
        /// </summary>
        EEqOrG = 2,
        [Display(Name = "Check low word only")]
        ELwEq = 3,
        /// <summary>
        /// Combines an equal low word with a high word that is equal or greater; like 2 and 6 it
        /// has no Display name.
        /// </summary>
        ELwEqHwEqOrG = 4,
        [Display(Name = "Check high word only")]
        EHwEq = 5,
        /// <summary>
        /// Mirror of 4 with the words swapped: the high word must match and the low word may be
        /// equal or greater.
        /// </summary>
        EHwEqLwEqOrG = 6
    }

    /// <summary>
    /// There are two mode of operation.
    /// </summary>
    public enum MailboxMode
    {
        /// <summary>
        /// Cyclic Polling : 以設定的週期卻詢 Slave 是否有 mailbox 資訊
        ///       需要自行維護 mailbox 狀態
        ///       EcMasterGetStatus 會回傳所有 slave 數 mailbox lost ，若要確認每個 slave 的狀態須自行維護
        /// </summary>
        [Display(Name = "Cyclic")]
        Cyclic = 0,
        /// <summary>
        /// State Change Polling : Slave 會通知 Master 那 slave 有 Mailbox
        ///       AL Status 1 bit 的資料犧牲掉會有訊息通知
        /// </summary>
        [Display(Name = "State Change")]
        StateChange = 1
    }
}
