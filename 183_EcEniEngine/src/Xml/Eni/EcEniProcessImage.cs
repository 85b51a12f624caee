using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using EcEniEngine.Xml.Eni;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// Process image entry
    /// </summary>
    public class EcEniProcessVariable
    {
        /// <summary>
        /// Accessor
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint BitLen { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public string Comment { get; set; }


        /// <summary>
        /// Accessor
        /// </summary>
        public string Datatype { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint BitOffs { get; set; }
    }

    /// <summary>
    /// Process image
    /// </summary>
    public class EcEniProcessImage
    {
        /// <summary>
        /// Accessor
        /// </summary>
        public uint ImageInByteSize { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint ImageOutByteSize { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniProcessVariable> Inputs { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniProcessVariable> Outputs { get; set; }


        /// <summary>
        /// Generate XML structure
        /// </summary>
        /// <param name="writer">The XML writer</param>
        /// <param name="type">Input/Output</param>
        private void GenerateProcessImageXml(XmlWriter writer, EcEniPdoType type)
        {
            // Any type other than input is treated as output once the debug assert is passed.
            Debug.Assert(type == EcEniPdoType.EInput || type == EcEniPdoType.EOutput, "Unknown EcPdoType");

            uint tempSize;
            if (type == EcEniPdoType.EInput)
            {
                writer.WriteStartElement("Inputs");
                tempSize = ImageInByteSize;
            }
            else
            {
                writer.WriteStartElement("Outputs");
                tempSize = ImageOutByteSize;
            }
            // ByteSize comes from the stored image size, not from the variables, so the two can
            // differ.
            writer.WriteElementString("ByteSize", tempSize.ToString());

            // Inputs or Outputs must be assigned before GenerateXml is called; nothing here
            // initialises them.
            List<EcEniProcessVariable> list = type == EcEniPdoType.EInput ? this.Inputs : this.Outputs;
            // One for each variable...
            foreach (EcEniProcessVariable variable in list)
            {
                GenerateVariableXml(writer, variable);
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Generate variable information in XML format
        /// </summary>
        /// <param name="writer">The XML writer</param>
        /// <param name="variable">The variable</param>
        private void GenerateVariableXml(XmlWriter writer, EcEniProcessVariable variable)
        {
            writer.WriteStartElement("Variable");
            writer.WriteElementString("Name", variable.Name);
            // Comment and DataType are left out when null or empty; the other fields are always
            // written.
            if (!string.IsNullOrEmpty(variable.Comment))
            {
                writer.WriteElementString("Comment", variable.Comment);
            }
            if (!string.IsNullOrEmpty(variable.Datatype))
            {
                writer.WriteElementString("DataType", variable.Datatype);
            }
            // BitLen is written under the element name BitSize.
            writer.WriteElementString("BitSize", variable.BitLen.ToString());
            writer.WriteElementString("BitOffs", variable.BitOffs.ToString());
            writer.WriteEndElement();
        }


        /// <summary>
        /// Generate XML
        /// </summary>
        /// <param name="writer">The XML writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            // AssertArgument returns true on failure, so a null writer writes nothing.
            if (DraneZa.Logger.InternalError.AssertArgument(null != writer, "GenerateXml: writer is null!"))
                return;


            // <ProcessImage>
            writer.WriteStartElement("ProcessImage");

            // Inputs are always written before Outputs, even if either list is empty.
            GenerateProcessImageXml(writer, EcEniPdoType.EInput);
            GenerateProcessImageXml(writer, EcEniPdoType.EOutput);

            // </ProcessImage>
            writer.WriteEndElement();
        }
    }
}
