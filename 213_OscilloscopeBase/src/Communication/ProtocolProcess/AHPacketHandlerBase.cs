using System;
using System.IO;
using System.Net;
using OscilloscopeBase.CustomizedException;

namespace OscilloscopeBase.Communication.ProtocolProcess
{
    /// <summary>
    /// A request packet and its length.
    /// </summary>
    public class ReqPacketInfo
    {
        public byte[] Packet { get; set; }

        public int ByteLength { get; set; }
    }

    /// <summary>
    /// Base of the handlers of one AH command. A reply is connection check word (2), slave id (1),
    /// function code (2) and sub-header (2); the controller answers an error with the function code
    /// plus 0x8000 and the error code in the sub-header.
    /// </summary>
    public abstract class AHPacketHandlerBase
    {
        protected ushort functionCode;

        protected AHPacketHandlerBase(ushort functionCode)
        {
            this.functionCode = functionCode;
        }

        /// <summary>
        /// True for a reply to this command; a link failure or an error reply throws
        /// ScopeApException.
        /// </summary>
        protected bool IsCorrectResponse(byte[] recvBuf)
        {
            if (recvBuf.Length < 2 || (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(recvBuf, 0)) >= 0x8000)
                throw new ScopeApException(ScopeBaseLangMsgKey.Msg_Connection_Error);
            if (recvBuf.Length < 7)
                return false;
            ushort respCode = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(recvBuf, 3));
            if (respCode == (ushort)(functionCode + 0x8000))
                throw new ScopeApException(ExceptionCodeToLangMsgKey((ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(recvBuf, 5))));
            return respCode == functionCode;
        }

        protected abstract ScopeBaseLangMsgKey ExceptionCodeToLangMsgKey(UInt16 exceptionCode);
    }
}
