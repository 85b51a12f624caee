using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Solradex.Function
{
    /// <summary>
    /// Exception Type
    /// 通訊控制碼異常類型
    /// </summary>
    public enum SolradexCommunicationExceptionType : byte
    {
        /// <summary>
        /// No exception; the request succeeded. Values 1 to 6 and 39 to 54 match the codes the
        /// drive returns, so do not renumber them.
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_NONE")]
        NONE = 0,
        /// <summary>
        /// 群組參數錯誤
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_GROUP_ERROR")]
        GROUP_ERROR = 1,

        /// <summary>
        /// 參數ID錯誤
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_ID_ERROR")]
        ID_ERROR = 2,

        /// <summary>
        /// 參數值不合理
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_VALUE_ERROR")]
        VALUE_ERROR = 3,

        /// <summary>
        /// 參數大於可設定之最大值
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_OVER_NUMBER_LIMIT")]
        OVER_NUMBER_LIMIT = 4,

        /// <summary>
        /// 參數小於可設定之最小值
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_ZERO_NUMBER_LIMIT")]
        ZERO_NUMBER_LIMIT = 5,

        /// <summary>
        /// 當使用功能碼 06 寫入EEPROM時雖然正確但寫入時失敗
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_WRITE_ERROR")]
        WRITE_ERROR = 6,

        /// <summary>
        /// 參數值不合理 (超出 Alarm Code Table 參數1最大值)
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_OUT_OF_RANGE")]
        OUT_OF_RANGE = 39,

        /// <summary>
        /// 密碼錯誤
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_PASSWORD_FAIL")]
        PASSWORD_FAIL = 40,

        /// <summary>
        /// 無法於Servo on時寫入參數
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_SERVO_ON_DISABLE")]
        SERVO_ON_DISABLE = 41,

        /// <summary>
        /// 當功能碼為 10 時寫入過多參數位址
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_DATA_NUMBER_ERROR")]
        DATA_NUMBER_ERROR = 49,

        /// <summary>
        /// 當功能碼為 11 時讀取過多參數位址
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_TASK_NUMBER_ERROR")]
        TASK_NUMBER_ERROR = 50,

        /// <summary>
        /// 功能碼為 10 時數據長度為奇數 (16 進制位為單數)
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_ADDRESS_ODD_ERROR")]
        ADDRESS_ODD_ERROR = 53,

        /// <summary>
        /// 要寫入(功能碼10)的VALUE的長度與表格內該參數長度不符
        /// </summary>
        [LanguageKey("COM_SOLRADEX_COMMUNICATION_EXCEPTION_VALUE32_ERROR")]
        VALUE32_ERROR = 54,
    }
}
