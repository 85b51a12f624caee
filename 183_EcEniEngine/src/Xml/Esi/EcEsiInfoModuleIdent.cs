using System;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// ESI-File allows multiple Idents per slot.
    /// This is used by PCP gateway to specify a default module and different alternatives.
    /// </summary>
    /// <remarks>
    /// This relation is not based on any standard IEC xml schema and was defined solely for ET90xx CP Gateway.
    /// </remarks>
    public class EcEsiInfoModuleIdent
    {
        /// <summary>
        /// The module ident number (unique in scope of an esi file).
        /// </summary>
        public UInt32 Ident { get; set; }

        /// <summary>
        /// Indicates if the module specified by the ident should be used as default for the slot
        /// that references it. (PCP Gateway Specific!)
        /// </summary>
        public bool Default { get; set; }

        /// <summary>
        /// Reads one ModuleIdent element. Returns null when an argument is missing or the element
        /// text is not a hex number; the caller then drops the entry instead of adding it to the
        /// slot.
        /// </summary>
        public static EcEsiInfoModuleIdent DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator moduleIdentNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoModuleIdent.DeserializeXml: serInfo is null."))
                return null;
            if (Logger.InternalError.AssertArgument(moduleIdentNode != null, "EcInfoModuleIdent.DeserializeXml: moduleIdentNode is null!"))
                return null;


            EcEsiInfoModuleIdent result = new EcEsiInfoModuleIdent();

            string defaultAttr = moduleIdentNode.GetAttribute("Default", "");
            // Any parsed value above zero counts as true, so "1" and "#x1" both set Default. An
            // absent attribute leaves Default false.
            if (defaultAttr != String.Empty && EcXmlUtility.ParseHexInt(defaultAttr, serInfo, moduleIdentNode) > 0u) 
                result.Default = true;

            // Note: For ET90xx this information is contained within bit 30 EAL - Extension Indicator
            //       and not in Bit 0. However this has no impact on the XML descripion

            uint? idValue = EcXmlUtility.ParseHexIntB(serInfo, moduleIdentNode);
            // A missing or unparsable ident is reported as an ESI error and the whole entry is
            // discarded, so a slot never holds an ident without a number.
            if (!idValue.HasValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, moduleIdentNode, "Slot.ModuleIdent (Tag)");
                return null;
            }
            result.Ident = idValue.Value;

            return result;
        }

        /// <summary>
        /// Writes the ident as element text. The Default attribute is only written through the
        /// optional helper, so a false value may be left out and read back as false.
        /// </summary>
        public void SerializeToXml (XmlWriter writer) {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null.")) 
                return;

            writer.WriteStartElement("ModuleIdent");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "Default", Default);
            
            // Note: ET90xx EAL format will be enforced in XML creator
            writer.WriteValue(Ident);

            writer.WriteEndElement();
        }
    }
}
