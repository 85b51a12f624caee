/*
 * Carries the assembled initial-value image bytes and the length they were allocated with.
 */
namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
	public class InitialValueBuf
	{
		public byte[] CodeData { get; set; }

		public int CodeLen { get; set; }
	}
}
