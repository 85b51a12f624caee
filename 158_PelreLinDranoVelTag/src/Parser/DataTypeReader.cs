/*
 * Builds a DataType model from one PLCopen XML data type element. The name attribute and the
 * resolved base type form the core object, and the injected VarTypeReader resolves that type.
 * Optional access specifier, external-implement flag, code section, initial value and
 * documentation are then read in turn and overwrite the object's defaults. MEF exports one shared
 * instance.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility;
using static PelreLin.DranoVel.Programming.Utility.Access;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace PelreLin.DranoVel.Tag.Parser
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(DataTypeReader))]
    public class DataTypeReader
    {
        private VarTypeReader varTypeReader;
        private InitialValueReader initialValueReader;

        [ImportingConstructor]
        public DataTypeReader(VarTypeReader varTypeReader, InitialValueReader initialValueReader)
        {
            this.varTypeReader = varTypeReader;
            this.initialValueReader = initialValueReader;
        }

        public DataType ReadDataType(XElement dataTypeElement)
        {
            string name = dataTypeElement.Attribute(PLCopenXMLTag.Name).Value;

            XElement baseTypeElement =
                dataTypeElement.Element(PLCopenXMLTag.BaseType).Descendants().First();
            var type = varTypeReader.ReadVariableType(baseTypeElement);
            // Local and false are only placeholders here, because ReadAccessSpecifier and
            // ReadExternalImplement below reset both.
            var dataType = new DataType(name, type, AccessSpecifier.Local, false);

            ReadAccessSpecifier(dataTypeElement, dataType);
            ReadExternalImplement(dataTypeElement, dataType);
            ReadCodeSection(dataTypeElement, dataType);
            ReadInitialValue(dataTypeElement, dataType);
            ReadComment(dataTypeElement, dataType);

            return dataType;
        }



        private void ReadCodeSection(XElement dataTypeElement, DataType dataType)
        {
            // XElement.Value joins all text in the element and its descendants, so nested markup
            // in the code section is flattened to plain text.
            var xElement = dataTypeElement.Element(PLCopenXMLTag.CodeSection);
            if (xElement != null)
            {
                dataType.CodeSection = xElement.Value;
            }
        }

        private void ReadComment(XElement dataTypeElement, DataType dataType)
        {
            var xElement = dataTypeElement.Element(PLCopenXMLTag.Documentation);
            if (xElement != null)
            {
                dataType.Comment = xElement.Value;
            }
        }

        private void ReadInitialValue(XElement dataTypeElement, DataType dataType)
        {
            var xElement = dataTypeElement.Element(PLCopenXMLTag.InitialValue);
            if (xElement != null)
            {
                dataType.InitialValue = initialValueReader.ReadInitialValue(xElement);
            }
        }

        private void ReadAccessSpecifier(XElement pouElement, DataType dataType)
        {
            // Local stays when the attribute is missing or its value is not among XMLTagMapping's
            // values. Otherwise the value is looked up in SpecifierMapping.
            dataType.AccessSpecifier = AccessSpecifier.Local;

            XAttribute accessAttribute = pouElement.Attribute(PLCopenXMLTag.AccessSpecifier);
            if (accessAttribute?.Value != null)
            {
                if (XMLTagMapping.ContainsValue(accessAttribute.Value))
                {
                    dataType.AccessSpecifier = SpecifierMapping[accessAttribute.Value];
                }
            }
        }

        private void ReadExternalImplement(XElement pouElement, DataType dataType)
        {
            dataType.ExternalImplement = false; // default value false
            XAttribute externalImplementAttribute = pouElement.Attribute(PLCopenXMLTag.ExternalImplement);
            if (externalImplementAttribute != null)
            {
                // Convert.ToBoolean accepts only "true" or "false", ignoring case and surrounding
                // whitespace. Any other text, such as "1", throws FormatException.
                dataType.ExternalImplement = Convert.ToBoolean(externalImplementAttribute.Value);
            }
        }
    }
}
