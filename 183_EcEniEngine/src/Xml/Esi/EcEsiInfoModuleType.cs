using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Represents a module type of the XML module list.
    /// <para>
    /// Types can be universal, e.g. relevant to the whole device, or specific to certain
    /// module slots, as defined by the Modules.Reference sections in the device descriptor.
    /// Types are usually but not necessarily definied with the busclubmodules.xml file.
    /// There may exist additional types with the modulularmodules.xml file.
    /// </para>
    /// </summary>
    public class EcEsiInfoModuleType
    {
        /// <summary>
        /// Containing module list.
        /// </summary>
        public EcEsiInfoModuleTypeList ModuleList { get; private set; }

        /// <summary>
        /// Name of the module type as used in the module selection dialog.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// CRC32 of the module.
        /// </summary>
        public UInt32? Crc32 { get; set; }

        /// <summary>
        /// Module ident used to match revision-specific object dictionaries for a particular slave
        /// device.
        /// <para>
        /// The value is bit-coded:
        /// - the upper 16 bits represent the SlotIdent to match the
        /// "Device/Modules/Reference/@SlotIdent" attribute.
        /// - the lower 16 bits represent the IdentValue as defined by the
        /// "Device/Modules/Reference/Match/@IdentValue" attribute.
        /// </para>
        /// </summary>
        public UInt32 ModuleIdent { get; set; }

        /// <summary>
        /// Optional module class e.g. DI, RO, SI.
        /// </summary>
        public string ModuleClass { get; set; }

        /// <summary>
        /// Optional PDO group the module is assigned to by default.
        /// </summary>
        public UInt32 ModulePdoGroup { get; set; }

        /// <summary>
        /// Optional multi-language name of the PDO to identify single modules.
        /// </summary>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// List of configured Rx-PDOs.
        /// </summary>
        public List<EcEsiInfoPdo> RxPdo { get; set; }

        /// <summary>
        /// List of configured Tx-PDOs.
        /// </summary>
        public List<EcEsiInfoPdo> TxPdo { get; set; }

        /// <summary>
        /// List of configured safety parameter set mappings.
        /// </summary>
        public List<EcEsiInfoPdo> SafetyParaMapping { get; set; }

        /// <summary>
        /// List of CoE init commands of the module.
        /// </summary>
        public List<EcEsiInfoCoeInitCommand> CoEInitCommands { get; set; }

        /// <summary>
        /// Profile-specific information for devices.
        /// </summary>
        public EcEsiInfoProfile Profile { get; set; }

        /// <summary>
        /// Name of one of the distributed clock operation modes defined for the device.
        /// </summary>
        public string DcOpModeName { get; set; }

        /// <summary>
        /// Optional image data with 16x14 RGB (red, green, blue) pixels (no alpha values).
        /// <para>
        /// The first value represents the pixel at the top left corner, sequentially continuing to the
        /// right. After the last pixel of each row, the next value will be the first pixel of the neext
        /// row below. The last pixel will be the value at the bottom right.
        /// With each pixel, the following sequential order of color channel values is valid: Red,
        /// Green, Blue.
        /// </para>
        /// </summary>
        public byte[] ImageData16X14 { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modulesList">Containing module list.</param>
        public EcEsiInfoModuleType(EcEsiInfoModuleTypeList modulesList)
        {
            // The owning list is kept so a module type can reach its sibling types and the file
            // key they were read from.
            ModuleList = modulesList;
            // Only the init command list is created here; RxPdo, TxPdo and SafetyParaMapping stay
            // null until DeserializeXml assigns them, and SerializeToXml treats a null list as
            // empty.
            CoEInitCommands = new List<EcEsiInfoCoeInitCommand>();
        }

        /// <summary>
        /// Returns the object as string.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            // Always shows the name for language id 1033, falling back to an empty string when no
            // name was read.
            return null != Name ? Name.Get(1033) : "";
        }

        /// <summary>
        /// Deserializes a object node from Xml.
        /// <para>
        /// Error codes are reported to the LogManager and serInfo.
        /// </para>
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="modNode">Xml navigator to read attribute from.</param>
        /// <returns>true - success, false - error.</returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator modNode)
        {
            // AssertArgument returns true when the condition fails, so a true result means the
            // argument is invalid and parsing stops.
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
                return false;
            if (Logger.InternalError.AssertArgument(modNode != null, "DeserializeXml: modNode is null!"))
                return false;
            
            // get optional crc32
            string attrStr = modNode.GetAttribute("Crc32", "");
            // An absent attribute comes back as an empty string, so an empty check tells "not
            // given" apart from a value that needs parsing.
            if (attrStr != String.Empty)
            {
                Crc32 = EcXmlUtility.ParseHexIntB(attrStr, serInfo, modNode);

                // validate (and possibly correct) the crc32
                EcEsiInfoSlave.ValidateCrc32(serInfo, modNode, Crc32);
            }
            // get multi-language name
            Name = EcXmlUtility.ParseMultiLangText(modNode, "Name");

            // get Type    
            XPathNavigator typeNode = modNode.SelectSingleNode("Type");
            // The Type element is required; in release builds a missing element throws on the next
            // line instead of being reported.
            Debug.Assert(null != typeNode);
            Type = typeNode.Value;

            // get ModuleIdent
            string moduleIdent = typeNode.GetAttribute("ModuleIdent", "");
            // An empty ModuleIdent is not rejected here; ParseHexIntB then yields no value and the
            // error branch below reports it.
            Debug.Assert(moduleIdent != String.Empty);

            uint? moduleIdentResult = EcXmlUtility.ParseHexIntB(moduleIdent, serInfo, typeNode);

            if (moduleIdentResult.HasValue)
            {
                // The value packs SlotIdent in the upper 16 bits and IdentValue in the lower 16,
                // e.g. 0x00020005 is SlotIdent 2 with IdentValue 5.
                ModuleIdent = (uint)moduleIdentResult;
            }
            else
            {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, "Module.Type.ModuleIdent");
                // A module without a usable ident is rejected as a whole, so the caller skips it
                // rather than adding a module that GetModuleById could never match correctly.
                return false;
            }

            // get optional ModuleClass / ModulePdoGroup
            string moduleClass = typeNode.GetAttribute("ModuleClass", "");
            if (moduleClass != String.Empty)
            {
                ModuleClass = moduleClass;
            }
            
            string modulePdoGroup = typeNode.GetAttribute("ModulePdoGroup", "");
            if (modulePdoGroup != String.Empty)
            {
                // ModulePdoGroup keeps its default of 0 when the attribute is absent, so 0 also
                // means "no group".
                ModulePdoGroup = EcXmlUtility.ParseUint(modulePdoGroup, serInfo, typeNode);
            }

            // get PDOs
            XPathNodeIterator rxPdoIt = modNode.Select("RxPdo");
            // Rx-PDOs are outputs from the master's view and Tx-PDOs are inputs, hence the
            // swapped-looking type names.
            RxPdo = EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.EOutput, rxPdoIt);

            XPathNodeIterator txPdoIt = modNode.Select("TxPdo");
            TxPdo = EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.EInput, txPdoIt);

            // get safety parameter mappings
            XPathNodeIterator safetyParaMappingIt = modNode.Select("SafetyParaMapping");
            SafetyParaMapping = EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.ESafetyParaMapping, safetyParaMappingIt);

            // get Init Commands
            XPathNodeIterator coeIt = modNode.Select("Mailbox/CoE/InitCmd");
            // Commands are appended to the list created in the constructor, so repeated calls on
            // the same instance accumulate commands.
            EcEsiInfoCoeInitCommand.DeserializeXml(serInfo, CoEInitCommands, coeIt);

            // get optional Profile
            XPathNavigator profileNode = modNode.SelectSingleNode("Profile");
            if (profileNode != null)
            {
                Profile = EcEsiInfoProfile.DeserializeXml(serInfo, profileNode);
            }
            
            // get optional DcOpMode
            XPathNavigator dcOpMode = modNode.SelectSingleNode("DcOpModeName");
            if (dcOpMode != null)
            {
                DcOpModeName = dcOpMode.Value;
            }

            // get optional ImageData16x14
            ImageData16X14 = EcXmlUtility.ParseImage(serInfo, modNode, serInfo.CurrentXmlSource);

            // Errors in optional parts are only reported through serInfo; only a missing
            // ModuleIdent makes this method return false.
            return true;
        }

        /// <summary>
        /// Serializes the modules section node to Xml.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null."))
                return;

            writer.WriteStartElement("Module");

            if (Crc32 != null)
                writer.WriteAttributeString("Crc32", Crc32.ToString());

            { // Type (+ModuleIdent, ModuleClass, ModulePdoGroup)
                writer.WriteStartElement("Type");
                
                // Written in decimal via ToString(), whereas DeserializeXml reads ModuleIdent with
                // a hex parser.
                writer.WriteAttributeString("ModuleIdent", ModuleIdent.ToString());

                EcXmlUtility.WriteOptionalStringAttr(writer, "ModuleClass", ModuleClass);
                EcXmlUtility.WriteOptionalIntAttr(writer, "ModulePdoGroup", ModulePdoGroup);

                // The element text must follow the attributes; XmlWriter rejects attributes
                // written after content.
                writer.WriteValue(Type);

                writer.WriteEndElement(); // Type
            }

            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);

            // PDOs
            foreach (EcEsiInfoPdo rxPdo in RxPdo ?? Enumerable.Empty<EcEsiInfoPdo>())
            {
                rxPdo.SerializeToXml(writer);
            }

            foreach (EcEsiInfoPdo txPdo in TxPdo ?? Enumerable.Empty<EcEsiInfoPdo>())
            {
                txPdo.SerializeToXml(writer);
            }

            foreach (EcEsiInfoPdo safetyParaMapping in SafetyParaMapping ?? Enumerable.Empty<EcEsiInfoPdo>())
            {
                safetyParaMapping.SerializeToXml(writer);
            }

            // The Mailbox/CoE wrapper is written only when there are commands, matching the
            // "Mailbox/CoE/InitCmd" path used when reading.
            if (0 < CoEInitCommands.Count)
            { // CoE InitCommands
                writer.WriteStartElement("Mailbox");
                writer.WriteStartElement("CoE");

                foreach (EcEsiInfoCoeInitCommand initCmd in CoEInitCommands)
                {
                    initCmd.SerializeToXml(writer);
                }

                writer.WriteEndElement(); // Mailbox/CoE
                writer.WriteEndElement(); // Mailbox
            }

            // Profile
            if (null != Profile)
            {
                Profile.SerializeToXml(writer);
            }

            if (null != DcOpModeName)
            {
                writer.WriteElementString("DcOpModeName", DcOpModeName);
            }

            if (null != ImageData16X14)
            {
                // Serialized as a hex string, the same form ParseImage expects when reading back.
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData16X14));
            }

            writer.WriteEndElement(); // Module
        }
    }
}
