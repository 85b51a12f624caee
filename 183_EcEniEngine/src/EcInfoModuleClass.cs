/*
 * Maps one ModuleClass XML element to an object and back. DeserializeXml reads the Class text, an
 * optional hex VendorId, an optional multilingual Name and a 16x14 image through EcXmlUtility.
 * SerializeToXml writes the same data as a ModuleClass element in the order Class, VendorId, Name,
 * image. Slot matching compares only the Class string of these objects.
 */
using System;
using DraneZa;
using System.Xml.XPath;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Parses the XML data for module classes.
    /// </summary>
    /// <exclude />
    internal class EcInfoModuleClass
    {
        #region Properties

        public String Class { get; set; }
        /// <summary>
        /// Null when the VendorId element is absent or failed to parse.
        /// </summary>
        public uint? VendorId { get; set; }

        public String Name { get; set; }
        public byte[] ImageData16X14 { get; set; }

        #endregion Properties

        #region Overrides

        public override string ToString()
        {
            return Name;
        }

        #endregion Overrides

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">SI serInfo information.</param>
        /// <param name="moduleClassNode">XML node with module class info.</param>
        public static EcInfoModuleClass DeserializeXml(EcSerializationInfo serInfo, XPathNavigator moduleClassNode)
        {
            // A true result from AssertArgument ends parsing with null, so no partly filled object
            // is returned.
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoModuleClass.DeserializeXml: serInfo is null."))
            {
                return null;
            }

            EcInfoModuleClass result = new EcInfoModuleClass();

            // This parameter is optional.
            String name = EcXmlUtility.ParseMultiLangText(serInfo, moduleClassNode, "Name");
            if (name != null)
            {
                result.Name = name;
            }

            // Read the Class node.
            XPathNavigator classNode = moduleClassNode.SelectSingleNode("Class");
            result.Class = classNode.Value;

            classNode = moduleClassNode.SelectSingleNode("VendorId");
            if (classNode != null)
            {
                uint uintValue = EcXmlUtility.ParseHexInt(serInfo, classNode);
                // uint.MaxValue is the parser's error marker, so a VendorId of 0xFFFFFFFF is
                // reported as an error and VendorId stays null.
                if (uintValue == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, classNode, "ModuleClass.VendorId (Tag)");
                }
                else
                {
                    result.VendorId = uintValue;
                }
            }

            result.ImageData16X14 = EcXmlUtility.ParseImage(serInfo, moduleClassNode, serInfo.CurrentXmlSource);

            return result;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("ModuleClass");

            writer.WriteElementString("Class", Class);
            if (VendorId.HasValue)
            {
                // Written with the nullable's ToString, which yields decimal digits; a VendorId of
                // 0x10 is written as 16.
                writer.WriteElementString("VendorId", VendorId.ToString());
            }

            // Output name and image data.
            if (Name != null)
            {
                writer.WriteElementString("Name", Name);
            }

            if (ImageData16X14 != null)
            {
                // A null image skips the element; otherwise the bytes are written as hex text
                // under the ImageData16x14 name.
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData16X14));
            }

            writer.WriteEndElement();
        }
    }
}
