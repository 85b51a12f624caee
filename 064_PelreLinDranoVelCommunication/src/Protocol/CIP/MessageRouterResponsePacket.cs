/*
 * Parses a message router reply into a service code, a general status, additional status words and
 * trailing data, walking one offset through the bytes in wire order. Each reload first clears
 * AdditionalStatus and ResponseData, so a reply without status words or data leaves them null
 * instead of holding values from an earlier reply.
 */
using System;

using Conv = System.BitConverter;

namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    public class MessageRouterResponsePacket
    {
        #region Public Properties

        public CipServiceType Service { get; protected set; }

        public GeneratStatusType GeneralStatus { get; protected set; }

        public byte AdditionalStatusSize { get; protected set; }

        public ushort[] AdditionalStatus { get; protected set; }

        public byte[] ResponseData { get; protected set; }

        #endregion Public Properties

        #region CTOR

        public MessageRouterResponsePacket(byte[] response, int offset = 0)
        {
            ReloadDataFromByteArray(response, offset);
        }

        #endregion CTOR

        #region Public Methods

        /// <summary>
        /// Reload Message Router response
        /// </summary>
        /// <param name="response">Message Router response byte array</param>
        public void ReloadDataFromByteArray(byte[] response, int offset = 0)
        {
            Service = (CipServiceType)Enum.ToObject(typeof(CipServiceType), Conv.ToUInt16(response, offset));
            offset++; offset++;
            GeneralStatus = (GeneratStatusType)Enum.ToObject(typeof(GeneratStatusType), response[offset]); offset++;
            // The size byte is read with a post-increment, so offset then points at the first
            // status word, or straight at the data when the size is 0.
            AdditionalStatusSize = response[offset++];
            AdditionalStatus = null;

            if (AdditionalStatusSize > 0)
            {
                AdditionalStatus = new ushort[AdditionalStatusSize];
                for (int i = 0; i < AdditionalStatusSize; i++)
                {
                    AdditionalStatus[i] = Conv.ToUInt16(response, offset);
                    offset += 2;
                }
            }

            ResponseData = null;
            // Every byte past the status words becomes ResponseData; when none are left it stays
            // null, e.g. a four-byte reply with a size of 0 yields no data.
            int tmpDataSize = response.Length - offset;
            if (tmpDataSize > 0)
            {
                byte[] tmpResponseData = new byte[tmpDataSize];
                Buffer.BlockCopy(response, offset, tmpResponseData, 0, tmpDataSize);
                ResponseData = tmpResponseData;
            }
        }

        #endregion Public Methods
    }
}
