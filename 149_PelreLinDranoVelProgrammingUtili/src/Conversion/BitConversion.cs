namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    public static class BitConversion
    {
        /// <summary>
        /// Separator allowed between digit groups of binary and hex input, e.g. "1010_0101".
        /// </summary>
        public const string UNDERDASH_SYMBOL = "_";
    }
}
