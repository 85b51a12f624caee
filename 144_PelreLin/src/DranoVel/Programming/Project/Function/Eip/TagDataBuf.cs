/*
 * Holds the generated byte image and its length; TagData sets CodeData and CodeLen on each build.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Eip
{
    public class TagDataBuf
    {
        public TagDataBuf()
        {
        }

        public byte[] CodeData { get; set; }

        public int CodeLen { get; set; }

        public uint Number { get; set; }

        public byte[] ProgramType { get; set; } = new byte[] { 0x00, 0x06 };
    }
}
