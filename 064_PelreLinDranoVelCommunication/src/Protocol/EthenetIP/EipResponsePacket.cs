/*
 * Parses the 24-byte encapsulation header of a reply into the inherited command, length, session,
 * status, sender context and options fields. It then copies the Length bytes that follow the
 * header into EncapsulatedData.
 */
using System;

using Conv = System.BitConverter;

namespace PelreLin.DranoVel.Communication.Protocol.EthenetIP
{
    public class EipResponsePacket : EipRequestPacket
    {
        #region CTOR

        public EipResponsePacket(byte[] response, int offset = 0)
        {
            ReloadDataFromByteArray(response, offset);
        }

        #endregion CTOR

        #region Public Methods

        public void ReloadDataFromByteArray(byte[] response, int offset = 0)
        {
            if (response == null || response.Length < offset + 24) return;

            Command = (EipCommandType)Enum.ToObject(typeof(EipCommandType), Conv.ToUInt16(response, offset));
            Length = Conv.ToUInt16(response, offset + 2);
            SessionHandle = Conv.ToUInt32(response, offset + 4);
            Status = (EipStatusType)Enum.ToObject(typeof(EipStatusType), Conv.ToUInt32(response, offset + 8));

            SenderContext = new byte[8];
            Array.Copy(response, offset + 12, SenderContext, 0, 8);

            OptionsFlags = Conv.ToUInt32(response, offset + 20);

            // The header is stored even when the body is short; the body is copied only when all
            // Length bytes are present, e.g. Length 30 needs 54 bytes from offset, otherwise
            // EncapsulatedData keeps its earlier value.
            if (response.Length < offset + 24 + Length) return;

            if (Length > 0)
            {
                byte[] tmpEncDetail = new byte[Length];
                Array.Copy(response, offset + 24, tmpEncDetail, 0, Length);
                EncapsulatedData = tmpEncDetail;
            }
        }

        #endregion Public Methods
    }
}
