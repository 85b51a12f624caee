namespace SolsaVel.Common.Utility.Extension
{
    public static class IntExtension
    {
        /// <summary>
        /// The address held with its first octet in the highest byte, e.g. 0xC0A80001 gives
        /// "192.168.0.1".
        /// </summary>
        public static string ToIpAddressString(this uint value)
        {
            return $"{value >> 24}.{(value >> 16) & 0xFF}.{(value >> 8) & 0xFF}.{value & 0xFF}";
        }

        /// <summary>
        /// The value in binary, padded with zeros to digits, e.g. 2 with 4 digits gives "0010".
        /// </summary>
        public static string IntToBinString(this int value, int digits)
        {
            return System.Convert.ToString(value, 2).PadLeft(digits, '0');
        }
    }
}
