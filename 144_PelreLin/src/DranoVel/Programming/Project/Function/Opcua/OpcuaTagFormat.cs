/*
 * Header values for the tag image (checksum, record count, record-area size and start offset),
 * which OpcuaTagData computes and then serializes into the buffer header.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Opcua
{
    public class OpcuaTagFormat
    {
        public OpcuaTagFormat() { }
        public char[] TagID { get; set; } = { 'T', 'A', 'G', (char)2 };

        public uint DataCheckSum { get; set; }

        public int ConsumedNum { get; set; }

        public int ConsumedDataBufSize { get; set; }

        public int ConsumedDataBufBegAddr { get; set; }

        public byte[] Reserve1 { get; set; } = new byte[16];
    }
}
