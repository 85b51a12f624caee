/*
 * One scanned token: a byte kind, its text, an optional offset and length, a settable legality
 * flag and a Clone.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem
{
	public interface IParsingItem
	{
		byte TokenType
		{
			get;
		}

		string Word
		{
			get;
		}

		int? Offset
		{
			get;
		}

		int? Length
		{
			get;
		}

		bool IsLegal
		{
			get;
			set;
		}

		IParsingItem Clone();
	}
}
