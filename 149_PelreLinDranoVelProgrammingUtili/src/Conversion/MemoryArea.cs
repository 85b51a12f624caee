namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    /// <summary>
    /// Device names of the controller memory areas, as they start a register address.
    /// </summary>
    public static class MemoryArea
    {
        public const string D = "D";
        public const string DX = "DX";
        public const string DY = "DY";
        public const string ST = "ST";
        public const string X = "X";
        public const string Y = "Y";
    }
}
