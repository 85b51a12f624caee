namespace SolsaVel.Tools.LCWizard.Common
{
    using System;
    using SolsaVel.Common.Communication.Connector;

    /// <summary>
    /// The static utility class for current project
    /// </summary>
    internal static class Tool
    {
        /// <summary>
        /// Combine DWORD to FLOAT
        /// </summary>
        /// <param name="highWord">High word (U16)</param>
        /// <param name="lowWord">Low word (U16)</param>
        /// <returns>The object of Float about old version</returns>
        public static float ConvertUshortToFloat(ushort highWord, ushort lowWord)
        {
            // The low word fills bytes 0-1 and the high word bytes 2-3, low byte first.
            // BitConverter reads them in machine order, so on little-endian Windows high 0x3F80
            // and low 0x0000 give 1.0f.
            byte[] source = new byte[4] { 0x00, 0x00, (byte)(highWord & 0xFF), (byte)(highWord >> 8) };
            source[0] = (byte)(lowWord & 0xFF);
            source[1] = (byte)(lowWord >> 8);

            return BitConverter.ToSingle(source, 0);
        }

        /// <summary>
        /// Get a bit of the byte data.
        /// </summary>
        /// <param name="thebyte">Source data byte.</param>
        /// <param name="position">The position index of the data.</param>
        /// <returns>True meas the data was 1, false means the data was 0.</returns>
        public static bool GetBit(byte thebyte, int position)
        {
            // Position 0 is the least significant bit, so 0x05 at position 2 gives true.
            if (((thebyte >> position) & 1) != 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
