/*
 * Decodes a 16-byte module record into an address, a hex product code and a dotted firmware
 * version; shorter input leaves the properties unchanged.
 */
using System;

namespace PelreLin.DranoVel.Communication.Protocol.Lib.Qip
{
    public class ExtensionModule
    {
        #region Public Properties

        public const byte MODULE_DATA_WORD_LENGTH = 8;

        public ushort Address { get; protected set; }

        public String ProductCode { get; protected set; }

        public String FirmwareVersion { get; protected set; }

        #endregion Public Properties

        #region CTOR

        public ExtensionModule(byte[] response)
        {
            ReloadData(response);
        }

        #endregion CTOR

        #region Public Methods

        /// <summary>
        /// 清除 Return 值, 把 Byte array 轉換為 module 資料
        /// </summary>
        /// <param name="response">要轉換為 module 資料的 Byte array</param>
        public void ReloadData(byte[] response)
        {
            if (response.Length < 16) return;

            // Bytes 2 and 3 form the address high byte first, so 0x01 0x02 gives 258.
            Address = (ushort)((response[2] << 8) + response[3]);

            String productCode = "";
            // MODULE_DATA_WORD_LENGTH is used as a byte count here: bytes 4 to 11 become 16 hex
            // characters.
            for (int i = 0; i < MODULE_DATA_WORD_LENGTH; i++)
            {
                productCode += response[4 + i].ToString("X2");
            }

            ProductCode = productCode;
            // Each version part is printed in hex, so bytes 01 0A 03 give "01.0A.03".
            FirmwareVersion = response[12].ToString("X2") + "." + response[13].ToString("X2") + "." + response[14].ToString("X2");
        }

        #endregion Public Methods
    }
}
