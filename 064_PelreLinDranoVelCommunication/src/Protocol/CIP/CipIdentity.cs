using System;
using System.Text;

using Conv = System.BitConverter;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    public class CipIdentity
    {
        #region Public Properties

        /// <summary>
        /// Should be 0x0001 for CIP Identity
        /// </summary>
        public ushort ItemTypeCode { get; internal set; }

        public ushort ItemLength { get; internal set; }

        /// <summary>
        /// This value is the version of the protocol, intended to be 1.
        /// </summary>
        public ushort EncapsulatedProtocolVersion { get; internal set; }

        /// <summary>
        /// Listening port is 0xAF12(44818)
        /// </summary>
        public ushort SinPort { get; internal set; }

        /// <summary>
        /// Array of 4 values with IP for this device
        /// </summary>
        public byte[] SinAddress { get; internal set; }

        public ushort VendorId { get; internal set; }

        public ushort DeviceType { get; internal set; }

        public ushort ProductCode { get; internal set; }

        /// <summary>
        /// Array of 2 values for major and minor product revision, eg for 2.16 would be {2, 16}
        /// </summary>
        public byte[] Revision { get; internal set; }

        /// <summary>
        /// Device status, internal, 2 bytes
        /// </summary>
        public short Status { get; internal set; }

        /// <summary>
        /// Serial number in reverse order with least significant byte first, HEX(12 34) is for a real value 1234
        /// </summary>
        public string SerialNumber { get; internal set; }

        public string ProductName { get; internal set; }

        /// <summary>
        /// Device state, internal, 1 byte
        /// - 0x00 Nonexistent
        /// - 0x01 Device Self Testing
        /// - 0x02 Standby(Not configured)
        /// - 0x03 Operational
        /// - 0x04 MajorRecoverableFault
        /// - 0x05 MajorUnrecoverableFault
        /// - 0xFF Default for Get_And_Clear
        /// </summary>
        public byte State { get; internal set; }

        #endregion Public Properties

        #region CTOR

        public CipIdentity(byte[] encapsulatedData, int offset = 0)
        {
            ReloadDataFromByteArray(encapsulatedData, offset);
        }

        #endregion CTOR

        #region Public Methods

        /// <summary>
        /// 清除 Return 值, 把 Byte array 轉換為 CIP identity
        /// </summary>
        /// <param name="encapsulatedData">要轉換為 CIP identity 的 Byte array</param>
        public void ReloadDataFromByteArray(byte[] encapsulatedData, int offset = 0)
        {
            if (encapsulatedData == null || offset < 0 || encapsulatedData.Length < offset + 39) return;

            int tmpProductNameLen = encapsulatedData[offset + 38];
            if (encapsulatedData.Length < offset + 40 + tmpProductNameLen) return;

            ItemTypeCode = Conv.ToUInt16(encapsulatedData, offset + 2);
            ItemLength = Conv.ToUInt16(encapsulatedData, offset + 4);
            EncapsulatedProtocolVersion = Conv.ToUInt16(encapsulatedData, offset + 6);
            SinPort = (ushort)((encapsulatedData[offset + 10] << 8) | encapsulatedData[offset + 11]);

            SinAddress = new byte[4];
            Array.Copy(encapsulatedData, offset + 12, SinAddress, 0, 4);

            VendorId = Conv.ToUInt16(encapsulatedData, offset + 24);
            DeviceType = Conv.ToUInt16(encapsulatedData, offset + 26);
            ProductCode = Conv.ToUInt16(encapsulatedData, offset + 28);

            Revision = new byte[2];
            Revision[0] = encapsulatedData[offset + 30];
            Revision[1] = encapsulatedData[offset + 31];

            Status = Conv.ToInt16(encapsulatedData, offset + 32);

            //Serial number value is little endian, we need to reverse.
            //Ex. HEX(34 12) is a real value 0x1234
            SerialNumber = encapsulatedData[offset + 37].ToString("X2")
                + encapsulatedData[offset + 36].ToString("X2")
                + encapsulatedData[offset + 35].ToString("X2")
                + encapsulatedData[offset + 34].ToString("X2");

            ProductName = Encoding.ASCII.GetString(encapsulatedData, offset + 39, tmpProductNameLen);
            State = encapsulatedData[offset + 39 + tmpProductNameLen];
        }

        #endregion Public Methods
    }
}
