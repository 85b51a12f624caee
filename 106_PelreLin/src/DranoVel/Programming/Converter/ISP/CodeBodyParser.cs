/*
 * Routes one code-body XML element to the parser for its format, chosen by the element's local
 * name, and writes the result into the worksheet it is given. It holds no state beyond the three
 * injected parsers.
 */
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using SolsaVel.Programming.CFC;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    [Export(typeof(CodeBodyParser))]
    public class CodeBodyParser
    {
        private TextCodeParser textCodeParser;
        private LDNetworkParser ldNetworkParser;
        private SFCParser sfcParser;
        [ImportingConstructor]
        public CodeBodyParser(TextCodeParser textCodeParser, LDNetworkParser ldNetworkParser, SFCParser sfcParser)
        {
            this.textCodeParser = textCodeParser;
            this.ldNetworkParser = ldNetworkParser;
            this.sfcParser = sfcParser;
        }

        public void ParsingCodeBody(XElement element, ICodeWorkSheet codeWorkSheet)
        {
            string tag = element.Name.LocalName;
            switch (tag)
            {
                case "B_NETWORK":
                    ldNetworkParser.ParsingLDNetwork(element, codeWorkSheet);
                    break;
                case "IL_ST_CODE":
                    textCodeParser.ParsingTextCode(element, codeWorkSheet);
                    break;
                case "NODE_DATA":
                    sfcParser.ParsingSFCData(element, codeWorkSheet);
                    break;
                case "CAVCanvas":
                    // The worksheet is cast with as, so any worksheet other than CFCWorkSheetEx is
                    // passed on as null.
                    CFCParserEx.ParsingCFCGraphic(element, codeWorkSheet as CFCWorkSheetEx);
                    break;
                // Tags other than the four listed are ignored without an error.
                default:
                    break;
            }
        }
    }
}
