/*
 * Header values for the tag image. TagData fills in the counts, buffer sizes, start offsets and
 * checksum here, then writes them into the first 32 bytes of its buffer.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Eip
{
    public class TagFormat
    {
        public TagFormat()
        {
        }

        public char[] TagID { get; set; } = new char[] { 'T', 'A', 'G', (char)1 };

        public byte[] Reserve1 { get; set; } = new byte[8];

        public uint DataCheckSum { get; set; }

        public int ConsumedNum { get; set; }

        public int ConsumedDataBufSize { get; set; }

        public int ConsumedDataBufBegAddr { get; set; }

        public int ProducedNum { get; set; }

        public int ProducedDataBufSize { get; set; }

        public int ProducedDataBufBegAddr { get; set; }
    }
}
