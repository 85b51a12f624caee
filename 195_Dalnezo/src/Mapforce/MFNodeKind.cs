/*
 * Bit-flag node kinds; Children and AllChildren combine them and differ only in that AllChildren
 * includes Attribute.
 */
namespace Dalnezo.Mapforce {
	public enum MFNodeKind
	{
		Attribute = 1,
		Field = 2,
		Element = 4,
		Record = 8,
		Text = 16,
		CData = 32,
		Comment = 64,
		ProcessingInstruction = 128,
		Document = 256,
		Connection = 512,
		Children = Element | Text | CData | Comment | ProcessingInstruction,
		AllChildren = Attribute | Element | Text | CData | Comment | ProcessingInstruction
	}
}
