using CMEnums = PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// 實作的Hardware Class都會有的資訊，讓主機能使用查詢模組間諸多關鍵的資訊
    /// </summary>
    public interface IDataExchInfo
    {
        /// <summary>
        /// 該資訊屬於哪一個Slot是由於機構可能會裝設通訊卡，故機構模組該欄位保留沒有意義的資訊
        /// 0為機構內建
        /// 1為機構Slot_0
        /// 2為機構Slot_1
        /// 其他為留守號碼
        /// </summary>
        int CardNo { get; }

        /// <summary>
        /// 與Host Interface交互溝通的執行資訊的起始IO Address
        /// </summary>
        string DataExchExecuteStateBeginAddress { get; }

        /// <summary>
        /// /// 與Host Interface交互溝通的執行資訊的位元長度
        /// </summary>
        int DataExchExecuteStateBitLength { get; }

        /// <summary>
        /// 直接控制ExecuteMode符合使用者所需的起始點
        /// </summary>
        string ExecuteControlModeBeginAddress { get; }

        /// <summary>
        /// 直接控制ExecuteMode符合使用者所需的長度，暫定為1
        /// </summary>
        int ExecuteControlModeBitLength { get; }

        /// <summary>
        /// 與Host Interface交互溝通的觸發點Trigger的起始IO Address
        /// </summary>
        string DataExchTriggedTriggerBeginAddress { get; }

        /// <summary>
        /// 與Host Interface交互溝通的觸發點Trigger的位元長度
        /// </summary>
        int DataExchTriggedTriggerBitLength { get; }
    }
}
