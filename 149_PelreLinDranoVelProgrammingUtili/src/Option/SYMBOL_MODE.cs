namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// Bit values 1, 2 and 4 can be combined, but without [Flags] a combination's ToString gives a
    /// number rather than names.
    /// </summary>
    public enum SYMBOL_MODE
    {
        SM_SYMBOL           = 0x0001,
        SM_SYMBOL_ADDRESS   = 0x0002,
        SM_ADDRESS          = 0x0004,
        ADDRESS,
        ADDRESS_AND_SYMBOL,
        ADDRESS_WITH_SPACE,
        Address,
        BOTH,
        DEVICE_COMMENT,
        Global,
        Lowercase,
        NONE,
        NO_SYMBOL,
        SHORT,
        SYMBOL,
        SYMBOL_AND_DEVICE_COMMENT,
        SYMBOL_DISPLAY_HARDWARE,
        SYMBOL_MODE_AUTO,
        SYMBOL_MODE_BOTH,
        SYMBOL_MODE_USING_SYMBOL,
        SYMBOL_W_ADDRESS,
        Symbol,
        TEXT_ONLY,
        Uppercase,
    }
}
