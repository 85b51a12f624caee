/*
 * Contract for turning a whole text into a list of IParsingItem tokens in one call.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser.ParsingItem;

using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Scanner
{
	public interface ITextScanner
	{
		List<IParsingItem> Scan(string text);
	}
}
