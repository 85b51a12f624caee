/*
 * Builds a Transition from its XML element. The language is taken from the name of the first
 * element under Body, the factory creates the transition with a matching worksheet, and the body
 * is then filled. ST bodies fill a TextWorkSheet; LD bodies fill an LDWorkSheet through a
 * LadderCodeReader, and that worksheet is then flagged as a transition. ProgrammingFactory must be
 * assigned before ReadTransitionElement is called.
 */
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Parser;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(TransitionReader))]
    public class TransitionReader
    {
        private IProgrammingFactory pouFactory;
        private TextCodeReader textCodeReader;
        private VariableReader variableReader;

        /// <summary>
        /// Created on the first LD transition and reused for later LD transitions read by this
        /// instance.
        /// </summary>
        private CodeReaderBase codeReader;
        [ImportingConstructor]
        public TransitionReader(TextCodeReader textCodeReader, VariableReader variableReader)
        {
            this.variableReader = variableReader;
            this.textCodeReader = textCodeReader;
        }

        public IProgrammingFactory ProgrammingFactory
        {
            get { return this.pouFactory; }
            set { this.pouFactory = value; }
        }

        public Transition ReadTransitionElement(XElement transitionElement)
        {
            string name = transitionElement.Attribute(PLCopenXMLTag.Name).Value;
            ProgrammingLanguage progLanguage = ReadProgLanguage(transitionElement);

            Transition transition = this.pouFactory.GetTransition(name, progLanguage);

            // Languages other than ST and LD get their worksheet from the factory, but no body
            // content is read; only the comment is set.
            if (progLanguage == ProgrammingLanguage.ST)
            {
                // The first descendant of Body is the language element, such as ST, whose text
                // becomes the worksheet text; a Body without child elements throws
                // InvalidOperationException.
                XElement body = transitionElement.Element(PLCopenXMLTag.Body).Descendants().First();
                this.textCodeReader.ReadTextWorkSheet(body, transition.CodeWorkSheet as TextWorkSheet);
            }
            else if (progLanguage == ProgrammingLanguage.LD)
            {
                XElement body = transitionElement.Element(PLCopenXMLTag.Body).Descendants().First();
                if (codeReader == null)
                {
                    codeReader = new LadderCodeReader();
                }
                codeReader.ReadLadderWorkSheet(body, transition.CodeWorkSheet as LDWorkSheet);
                (transition.CodeWorkSheet as LDWorkSheet).SetTransitionFlag();
            }

            ReadComment(transitionElement, transition);

            return transition;
        }

        private ProgrammingLanguage ReadProgLanguage(XElement transitionElement)
        {
            ProgrammingLanguage result;
            // XName.ToString puts a namespace in braces before the local name, so a namespaced
            // element like "{ns}ST" fails to parse and yields the enum's zero value.
            Enum.TryParse(transitionElement.Element(PLCopenXMLTag.Body).Descendants().First().Name.ToString(), out result);

            return result;
        }

        private void ReadComment(XElement transitionElement, Transition transition)
        {
            XElement comment = transitionElement.Element(PLCopenXMLTag.Documentation);

            if (comment != null)
            {
                transition.Comment = comment.Value;
            }
        }
    }
}
