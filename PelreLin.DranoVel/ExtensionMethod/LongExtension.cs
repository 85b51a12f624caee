namespace PelreLin.DranoVel.ExtensionMethod
{
    public static class LongExtension
    {
        /// <summary>
        /// The number with a comma between each group of three digits: 1234567 gives "1,234,567".
        /// </summary>
        public static string ToStringAndAddCommaToDigit(this long value)
        {
            return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
