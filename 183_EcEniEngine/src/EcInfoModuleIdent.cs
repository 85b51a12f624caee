using System;
using DraneZa;
using System.Xml.XPath;

namespace EcEniEngine
{
    /// <summary>
    /// Parses the XML data for module idents.
    /// </summary>
    /// <exclude />
    internal class EcInfoModuleIdent
    {
        #region Properties

        /// <summary>
        /// The ident is compared against a module type's ident in EcInfoSlot.ModuleAllowed.
        /// </summary>
        public UInt32 Ident { get; set; }
        public bool Default { get; set; }

        #endregion Properties

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">SI serInfo information.</param>
        /// <param name="moduleIdentNode">XML node with module ident info.</param>
        public static EcInfoModuleIdent DeserializeXml(EcSerializationInfo serInfo, XPathNavigator moduleIdentNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoModuleIdent.DeserializeXml: serInfo is null."))
            {
                return null;
            }

            EcInfoModuleIdent result = new EcInfoModuleIdent();

            // Default attribute
            String defaultAttr = moduleIdentNode.GetAttribute("Default", "");
            if (defaultAttr != String.Empty)
            {
                // Any nonzero numeric value marks the ident as default; a parse error result is
                // also nonzero and so counts as default.
                if (EcXmlUtility.ParseHexInt(defaultAttr, serInfo, moduleIdentNode) != 0)
                {
                    result.Default = true;
                }
            }

            // Module ident
            uint? ident = EcXmlUtility.ParseHexIntB(serInfo, moduleIdentNode);
            // A missing or unparsable ident drops the whole entry, and the slot skips null
            // results.
            if (!ident.HasValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, moduleIdentNode, "Slot.ModuleIdent (Tag)");
                return null;
            }
            result.Ident = ident.Value;

            return result;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        public void SerializeToXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("ModuleIdent");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Default", Default);
            // The cast to long writes the full unsigned range as a plain number.
            writer.WriteValue((long)Ident);
            writer.WriteEndElement();
        }
    }
}
