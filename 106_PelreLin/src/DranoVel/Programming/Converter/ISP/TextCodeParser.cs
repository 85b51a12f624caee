/*
 * Copies a text code element's content into a text worksheet, dropping one trailing newline.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Utility;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(TextCodeParser))]
    public class TextCodeParser
    {
        public TextCodeParser() { }

        public void ParsingTextCode(XElement textCodeElement, ICodeWorkSheet codeWorkSheet)
        {
            // The worksheet passed in is expected to be a TextWorkSheet.
            TextWorkSheet textWorkSheet = codeWorkSheet as TextWorkSheet;

            string content = textCodeElement.Value;
            // Exactly one final '\n' is removed, so "a\n\n" becomes "a\n" and "a\r\n" becomes
            // "a\r".
            if (content.Length > 0 && content.ToCharArray()[content.Length - 1] == '\n')
            {
                textWorkSheet.Text = content.Substring(0, content.Length - 1);
            }
            else
            {
                textWorkSheet.Text = content;
            }
        }
    }
}
