/*
 * Holds a position as byte plus bit offsets; adding two Offsets sums each part separately, with no
 * carry from bits into bytes.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
	public class Offset
	{
		public Offset(int byteOffset = 0, int bitOffset = 0)
		{
			ByteOffset = byteOffset;
			BitOffset = bitOffset;
		}
		public int ByteOffsetInWordSize
		{
			// Integer division drops an odd byte: ByteOffset 5 reads as 2 words.
			get => ByteOffset / 2;
			set => ByteOffset = value * 2;
		}
		public int ByteOffset { get; set; }
		public int BitOffset { get; set; }
		public static Offset operator +(Offset a, Offset b)
		{
			int outByteOffset = a.ByteOffset + b.ByteOffset;
			int outBitOffset = a.BitOffset + b.BitOffset;
			return new Offset(outByteOffset, outBitOffset);
		}
	}
}
