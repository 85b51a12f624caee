/*
 * Builds a Method from a PLCopen method element. The language is taken from the first element
 * inside the body, and the factory creates the method. The shared PouReader then fills its code
 * body and interface, and the external-implement, access, abstract and documentation data are
 * applied last. ProgrammingFactory must be assigned before ReadMethodElement is called, since the
 * constructor does not set it.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility;
using static PelreLin.DranoVel.Programming.Utility.Access;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(MethodReader))]
    public class MethodReader
    {
        /// <summary>
        /// Assigned only through the ProgrammingFactory property.
        /// </summary>
        private IProgrammingFactory pouFactory;

        private PouReader pouReader;

        [ImportingConstructor]
        public MethodReader(PouReader pouReader)
        {
            this.pouReader = pouReader;
        }

        public IProgrammingFactory ProgrammingFactory
        {
            get => this.pouFactory;

            set => this.pouFactory = value;
        }

        public Method ReadMethodElement(XElement methodElement)
        {
            var methodName = methodElement.Attribute(PLCopenXMLTag.Name).Value;
            var programLanguage = this.ReadProgLanguage(methodElement);

            var method = this.pouFactory.GetMethod(methodName, programLanguage);
            // The body element and at least one descendant are required: a method without a body
            // throws NullReferenceException, and an empty body makes First throw. The ?. calls
            // skip code and interface reading when no pou reader is present.
            this.pouReader?.ReadCodeBody(method, methodElement.Element(PLCopenXMLTag.Body).Descendants().First());
            this.pouReader?.PouInterfaceReader?.ReadPouInterface(method, methodElement.Element(PLCopenXMLTag.Interface));
            this.ReadExternalImplement(methodElement, method);
            this.ReadAccessSpecifier(methodElement, method);
            this.ReadAbstract(methodElement, method);
            this.ReadComment(methodElement, method);

            return method;
        }

        private ProgrammingLanguage ReadProgLanguage(XElement methodElement)
        {
            ProgrammingLanguage programLanguage;
            // The enum is parsed from the body's first element name, matched case-sensitively. An
            // unknown name makes TryParse fail and leaves default(ProgrammingLanguage).
            System.Enum.TryParse(methodElement.Element(PLCopenXMLTag.Body).Descendants().First().Name.ToString(), out programLanguage);
            return programLanguage;
        }

        private void ReadExternalImplement(XElement methodElement, Method method)
        {
            var externalImplement = methodElement.Attribute(PLCopenXMLTag.ExternalImplement);
            if (externalImplement != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                // FormatException on other text.
                method.ExternalImplement = System.Convert.ToBoolean(externalImplement.Value);
            }
        }

        private void ReadAbstract(XElement methodElement, Method method)
        {
            var isAbstract = methodElement.Attribute(PLCopenXMLTag.IsAbstract);
            if (isAbstract != null)
            {
                method.IsAbstract = System.Convert.ToBoolean(isAbstract.Value);
            }
        }

        private void ReadComment(XElement methodElement, Method method)
        {
            var comment = methodElement.Element(PLCopenXMLTag.Documentation);
            if (comment != null)
            {
                method.Comment = comment.Value;
            }
        }

        private void ReadAccessSpecifier(XElement pouElement, Method method)
        {
            // PUBLIC is the default. It stays when the attribute is absent or its text is not a
            // mapped value; otherwise SpecifierMapping converts the XML text to the enum.
            method.AccessSpecifier = AccessSpecifier.PUBLIC;
            var accessSpecifier = pouElement.Attribute(PLCopenXMLTag.AccessSpecifier);
            if (accessSpecifier?.Value != null && XMLTagMapping.ContainsValue(accessSpecifier.Value))
            {
                method.AccessSpecifier = SpecifierMapping[accessSpecifier.Value];
            }
        }
    }
}
