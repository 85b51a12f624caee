/*
 * Copies an element's full text, with all descendant text nodes concatenated, into a text
 * worksheet, replacing what it held.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(TextCodeReader))]
    public class TextCodeReader
    {
        public TextCodeReader() { }

        public void ReadTextWorkSheet(XElement codeElement, TextWorkSheet textWorkSheet)
        {
            textWorkSheet.Text = codeElement.Value;
        }
    }
}
