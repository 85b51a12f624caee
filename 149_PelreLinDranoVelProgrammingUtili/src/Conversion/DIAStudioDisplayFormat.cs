namespace PelreLin.DIAStudio.Programming.Utility.Conversion
{
    /// <summary>
    /// Display formats of the DIAStudio tag types (PelreLin.DIAStudio.Tag.Type.TypePattern picks
    /// one per type).
    /// </summary>
    public enum DisplayFormat
    {
        MODERN,
        SIGNED,
        UNSIGNED,
        HEXADECIMAL,
        EXPONENT,
        ASCII
    }

    /// <summary>
    /// Display widths in bits that go with DisplayFormat.
    /// </summary>
    public enum DisplayBit
    {
        BIT1,
        BIT8,
        BIT16,
        BIT32,
        BIT64
    }
}
