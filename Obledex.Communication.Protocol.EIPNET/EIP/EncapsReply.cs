namespace Obledex.Communication.Protocol.EIPNET.EIP
{
    /// <summary>
    /// A reply in EtherNet/IP encapsulation: the 24-byte header fields and the command-specific
    /// data after it.
    /// </summary>
    public class EncapsReply
    {
        public ushort Command;
        public ushort Length;
        public uint SessionHandle;
        public uint Status;
        public byte[] EncapsData;
    }
}
