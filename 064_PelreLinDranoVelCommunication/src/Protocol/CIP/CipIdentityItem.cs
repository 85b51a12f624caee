/*
 * Decodes a device identity record from a byte array into typed properties, then exposes bit
 * fields of the 16-bit status word through masked getters. The constructor only forwards to
 * ReloadDataFromByteArray, which checks lengths before it writes anything, so input that fails a
 * check leaves every property at its previous value, or at defaults for a new object. The status
 * getters read Status on each call, so they follow the last successful load.
 */
using System;
using System.Text;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    public class CipIdentityItem
    {
        #region constant parameter

        private const ushort OWNED_STATUS_MASK = 0x01;

        private const ushort CONFIGURED_STATUS_MASK = 0x04;

        private const ushort INTERNAL_STATE_MASK = 0xF0;

        private const ushort MINOR_FAULT = 0x0300;

        private const ushort MAJOR_FAULT = 0x0C00;

        #endregion constant parameter

        #region Public Properties

        public ushort VendorId { get; protected set; }

        public CipProductType ProductType { get; protected set; }

        public ushort ProductCode { get; protected set; }

        public string SerialNumber { get; internal set; }

        public byte MajorRevision { get; protected set; }

        public byte MinorRevision { get; protected set; }

        public ushort Status { get; protected set; }

        public string ProductName { get; protected set; }

        public byte State { get; protected set; }

        /// <summary>
        /// Each status getter ANDs Status with its mask without shifting, so the result keeps the
        /// bits in place: a Status of 0x0034 gives 0x04 for Configured and 0x30 for InternalState.
        /// </summary>
        public OwnedStatusType Owned
        {
            get { return (OwnedStatusType)(ushort)(Status & OWNED_STATUS_MASK); }
        }

        public ConfiguredStatusType Configured
        {
            get { return (ConfiguredStatusType)(ushort)(Status & CONFIGURED_STATUS_MASK); }
        }

        public InternalStateType InternalState
        {
            get { return (InternalStateType)(ushort)(Status & INTERNAL_STATE_MASK); }
        }

        public MinorFaultType MinorFault
        {
            get { return (MinorFaultType)(ushort)(Status & MINOR_FAULT); }
        }

        public MajorFaultType MajorFault
        {
            get { return (MajorFaultType)(ushort)(Status & MAJOR_FAULT); }
        }

        #endregion Public Properties

        #region CIP identity
        public CipIdentityItem(byte[] response, int offset = 0)
        {
            ReloadDataFromByteArray(response, offset);
        }

        #endregion CIP identity

        #region Public Methods

        /// <summary>
        /// 清除 Return 值, 把 Byte array 轉換為 Cip identity item
        /// </summary>
        /// <param name="response">要轉換為 Cip identity item 的 Byte array</param>
        public void ReloadDataFromByteArray(byte[] response, int offset = 0)
        {
            // Byte offset+14 holds the product name length, so 15 bytes are needed to read it; the
            // second check then requires room for the name and the trailing state byte, e.g. a
            // length of 5 needs 21 bytes, with the name at 15..19 and State at 20.
            if (response == null || offset < 0 || response.Length < offset + 15) return;

            int tmpProductNameLen = response[offset + 14];
            if (response.Length < offset + 16 + tmpProductNameLen) return;

            // BitConverter reads in the host's byte order.
            VendorId = BitConverter.ToUInt16(response, offset);
            ProductType = (CipProductType)Enum.ToObject(typeof(CipProductType), BitConverter.ToUInt16(response, offset + 2));
            ProductCode = BitConverter.ToUInt16(response, offset + 4);

            MajorRevision = response[offset + 6];
            MinorRevision = response[offset + 7];

            Status = BitConverter.ToUInt16(response, offset + 8);

            // The four serial bytes are written as hex in stored order, so bytes 78 56 34 12 give
            // "78563412".
            SerialNumber = response[offset + 10].ToString("X2")
                + response[offset + 11].ToString("X2")
                + response[offset + 12].ToString("X2")
                + response[offset + 13].ToString("X2");


            ProductName = Encoding.ASCII.GetString(response, offset + 15, tmpProductNameLen);
            State = response[offset + 15 + tmpProductNameLen];
        }

        #endregion Public Methods
    }
}
