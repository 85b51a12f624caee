/*
 * Holds the generated byte image and its length; OpcuaTagData sets CodeData and CodeLen on each
 * build.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Opcua
{
    public class OpcuaTagDataBuf
    {
        public OpcuaTagDataBuf() { }

        public byte[] CodeData { get; set; }

        public byte[] ProgramType { get; set; } = { 0x00, 0x08 };

        public int CodeLen { get; set; }

        public uint Number { get; set; }
    }
}
