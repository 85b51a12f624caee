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
    }
}
