/*
 * SM_SYMBOL, SM_SYMBOL_ADDRESS and SM_ADDRESS are the single bits 1, 2 and 4; the remaining
 * members carry explicit larger values.
 */
namespace PelreLin.DranoVel.Programming.Utility.Option
{
    public enum SYMBOL_MODE
    {
        SM_SYMBOL           = 0x0001,
        SM_SYMBOL_ADDRESS   = 0x0002,
        SM_ADDRESS          = 0x0004,
        ADDRESS_WITH_SPACE = 0x0018,
        DEVICE_COMMENT = 0x0030,
        Global = 0x0038,
        Lowercase = 0x0040,
        NONE = 0x0048,
        NO_SYMBOL = 0x0050,
        SHORT = 0x0058,
        SYMBOL_AND_DEVICE_COMMENT = 0x0068,
        SYMBOL_DISPLAY_HARDWARE = 0x0070,
        SYMBOL_MODE_AUTO = 0x0078,
        TEXT_ONLY = 0x00A0,
        Uppercase = 0x00A8,
        CHINESE = 0x00B0,
        /// <summary>
        /// SYM_USER_DEFINED has no explicit value, so it is CHINESE plus one, 0xB1.
        /// </summary>
        SYM_USER_DEFINED,
    }
}
