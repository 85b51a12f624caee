using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Common.Utility
{
    public static class DataConvert
    {
        /// <summary>
        /// The bytes of a hex string, two digits a byte.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex) => hex.ConvertHexStringToBytes();
    }
}
