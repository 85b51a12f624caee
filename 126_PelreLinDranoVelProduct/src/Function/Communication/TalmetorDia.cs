/*
 * Defines two enums used in device communication. The first is the outcome of checking a device.
 * The second lists the Modbus exception codes a device can return, each tagged with the
 * localization key that has its name. Because the second enum is byte-backed and its values equal
 * the codes themselves, a received exception byte can be cast straight to it.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    /// <summary>
    /// 驗證 Device 後的回傳結果
    /// </summary>
    public enum VerifyDeviceResultType
    {
        NotFound,
        NotMatched,
        /// <summary>
        /// Matched is 2, so the members that follow it take 3 and 4.
        /// </summary>
        Matched,
        // added for 117 (motion controller)
        SUSPECT, VerifyIP
    }

    /// <summary>
    /// Modbus 錯誤訊息定義
    /// </summary>
    public enum TalmetorModbusExceptionType : byte
    {
        // Communication

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_NONE))]
        NONE = 0X00, // 無錯誤訊息

        /// <summary>
        /// Each attribute holds the language key named after its member, so renaming a member in
        /// one place without the other separates the code from its message.
        /// </summary>
        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_FUNCTION))]
        ILLEGAL_FUNCTION = 0x01,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_DATA_ADDRESS))]
        ILLEGAL_DATA_ADDRESS = 0x02,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_DATA_VALUE))]
        ILLEGAL_DATA_VALUE = 0x03,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_SLAVE_DEVICE_FAILURE))]
        SLAVE_DEVICE_FAILURE = 0x04,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_ACKNOWLEDGE))]
        ACKNOWLEDGE = 0x05,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_SLAVE_DEVICE_BUSY))]
        SLAVE_DEVICE_BUSY = 0x06,

        /// <summary>
        /// Codes 0x07 and 0x09 have no member, so casting either byte gives an unnamed value.
        /// </summary>
        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_MEMORY_PARITY_ERROR))]
        MEMORY_PARITY_ERROR = 0x08,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_GATEWAY_PATH_UNAVAILABLE))]
        GATEWAY_PATH_UNAVAILABLE = 0x0A,

        [LanguageKey(nameof(LanguageKeyConstant.COM_TALMETOR_COMMUNICATION_EXCEPTION_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND))]
        GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND = 0x0B,
    }
}
