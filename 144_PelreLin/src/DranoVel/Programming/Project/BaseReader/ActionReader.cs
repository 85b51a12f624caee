/*
 * Turns one SFC action element of the project XML into an SfcAction. The action is obtained from
 * the injected programming factory, so ProgrammingFactory must be set before ReadActionElement is
 * called. The first element under the body gives the language. ST bodies go to the TextCodeReader
 * and LD bodies go to a ladder reader that is created on first use. The action's parameter and
 * documentation are read last.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag.Parser;
using System.ComponentModel.Composition;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    /// <summary>
    /// 动作块解析器(从Project的xml获取信息)
    /// </summary>
    [Export(typeof(ActionReader)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActionReader
    {
        private IProgrammingFactory pouFactory;
        private TextCodeReader textCodeReader;
        private VariableReader variableReader;

        /// <summary>
        /// Created lazily as a LadderCodeReader and reused for every later LD action this instance
        /// reads.
        /// </summary>
        private CodeReaderBase codeReader;

        [ImportingConstructor]
        public ActionReader(TextCodeReader textCodeReader, VariableReader variableReader)
        {
            this.variableReader = variableReader;
            this.textCodeReader = textCodeReader;
        }

        public IProgrammingFactory ProgrammingFactory
        {
            get
            {
                return pouFactory;
            }
            set
            {
                pouFactory = value;
            }
        }

        public SfcAction ReadActionElement(XElement actionElement)
        {
            // The action element must carry a name attribute and a body with at least one child
            // element, or these lookups throw.
            string name = actionElement.Attribute(PLCopenXMLTag.Name).Value;
            ProgrammingLanguage plLanguage = ReadProgLanguage(actionElement);
            // pouFactory is null until the ProgrammingFactory setter runs, so this call needs that
            // setter to have run first.
            SfcAction act = pouFactory.GetAction(name, plLanguage);
            if (plLanguage == ProgrammingLanguage.ST)
            {
                XElement textElement =
                    actionElement.Element(PLCopenXMLTag.Body).Descendants().First();
                // The as cast passes null if the factory's worksheet for this language is not a
                // TextWorkSheet.
                this.textCodeReader.ReadTextWorkSheet(
                    textElement, act.CodeWorkSheet as TextWorkSheet);
            }
            else if (plLanguage == ProgrammingLanguage.LD)
            {
                XElement ldElement =
                    actionElement.Element(PLCopenXMLTag.Body).Descendants().First();
                if (codeReader == null)
                {
                    codeReader = new LadderCodeReader();
                }
                codeReader.ReadLadderWorkSheet(ldElement, act.CodeWorkSheet as LDWorkSheet);
            }

            this.ReadParameter(actionElement, act);
            this.ReadComment(actionElement, act);
            return act;
        }

        private ProgrammingLanguage ReadProgLanguage(XElement actionElement)
        {
            ProgrammingLanguage lanType;
            // The body's first element name, such as ST or LD, is parsed as an enum name. XName
            // text includes any namespace in braces, and a failed parse leaves the enum's zero
            // value.
            System.Enum.TryParse(actionElement.Element(PLCopenXMLTag.Body).
                Descendants().First().Name.ToString(), out lanType);
            return lanType;
        }

        private void ReadParameter(XElement actionElement, SfcAction action)
        {
            XElement parameter = actionElement.Element(PLCopenXMLTag.Parameter);
            if (parameter != null)
            {
                XAttribute resetDisableAttr = parameter.Attribute(PLCopenXMLTag.ResetDisable);
                if (resetDisableAttr != null)
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case and throws
                    // FormatException on other text. If the attribute is missing, ResetDisable
                    // keeps the factory's value.
                    action.ResetDisable = Convert.ToBoolean(resetDisableAttr.Value);
                }
            }
        }

        private void ReadComment(XElement actionElement, SfcAction action)
        {
            XElement commentElement = actionElement.Element(PLCopenXMLTag.Documentation);
            if (commentElement != null)
            {
                // Value joins all text inside documentation, and with no such element the existing
                // comment is kept.
                action.Comment = commentElement.Value;
            }
        }
    }
}
