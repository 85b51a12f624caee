/*
 * Describes one module type: its type string, ident, class, PDO group, name, PDO lists, CoE init
 * commands, optional profile, DC operating mode name and image. It moves these between a Module
 * XML element and this object. DeserializeXml fills an instance created by the owning
 * EcInfoModuleTypeList and returns whether the module is usable, and the list adds it only on
 * true. SerializeToXml writes the fields back in a fixed element order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    using StdString = System.String;

    internal class EcInfoModuleType
    {
        /// <summary>
        /// Back reference to the list that owns this module, set once in the constructor.
        /// </summary>
        public EcInfoModuleTypeList ModuleList { get; private set; }
        public String Type { get; set; }
        public UInt32 ModuleIdent { get; set; }
        public String ModuleClass { get; set; }
        public UInt32 ModulePdoGroup { get; set; }
        public String Name { get; set; }
        public List<EcInfoPdo> RxPdo { get; set; }
        public List<EcInfoPdo> TxPdo { get; set; }
        public List<EcInfoPdo> SafetyParaMapping { get; set; }
        public List<EcInfoCoEInitCommand> CoEInitCommands { get; set; }
        public EcInfoProfile Profile { get; protected set; }
        public String DcOpModeName { get; set; }
        public Byte[] ImageData16X14 { get; set; }

        public EcInfoModuleType(EcInfoModuleTypeList modulesList)
        {
            this.ModuleList = modulesList;
            // Only CoEInitCommands is created here. RxPdo, TxPdo and SafetyParaMapping stay null
            // until DeserializeXml or a caller assigns them, and SerializeToXml iterates them
            // without a null check.
            this.CoEInitCommands = new List<EcInfoCoEInitCommand>();
        }

        public override StdString ToString()
        {
            return this.Name;
        }

        public bool DeserializeXml(EcSerializationInfo serInfo, XPathNavigator modNode)
        {
            // The multi-language name is read first but assigned only after the Type checks, so a
            // module that fails on ModuleIdent leaves Name untouched.
            StdString name = EcXmlUtility.ParseMultiLangText(serInfo, modNode, "Name");

            XPathNavigator typeNode = modNode.SelectSingleNode("Type");
            // The Type element is required, because its value and attributes are read without a
            // null check.
            this.Type = typeNode.Value;

            UInt32? moduleIdent = EcXmlUtility.ParseHexIntB(typeNode.GetAttribute("ModuleIdent", ""), serInfo, typeNode);
            // A missing or unparsable ModuleIdent reports an ESI error and returns false with the
            // object only partly filled, so the owning list discards it.
            if (moduleIdent.HasValue)
            {
                this.ModuleIdent = moduleIdent.Value;
            }
            else
            {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, "Module.Type.ModuleIdent");
                return false;
            }

            String moduleClass = typeNode.GetAttribute("ModuleClass", "");
            if (moduleClass != String.Empty)
            {
                this.ModuleClass = moduleClass;
            }

            String modulePdoGroup = typeNode.GetAttribute("ModulePdoGroup", "");
            if (modulePdoGroup != String.Empty)
            {
                this.ModulePdoGroup = EcXmlUtility.ParseUint(modulePdoGroup, serInfo, typeNode);
            }

            // When no multi-language text is found, the raw Name element's value is used, so that
            // element must then exist.
            if (name == null)
            {
                XPathNavigator nameNode = modNode.SelectSingleNode("Name");
                this.Name = nameNode.Value;
            }
            else
            {
                this.Name = name;
            }

            XPathNodeIterator rxPdoNodeIt = modNode.Select("RxPdo");
            // RxPdo entries are read as outputs and TxPdo entries as inputs. Each list is whatever
            // EcInfoPdo.DeserializeXml builds from the matching child elements.
            this.RxPdo = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.EOutput, rxPdoNodeIt);

            XPathNodeIterator txPdoNodeIt = modNode.Select("TxPdo");
            this.TxPdo = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.EInput, txPdoNodeIt);

            XPathNodeIterator safetyParaMapping = modNode.Select("SafetyParaMapping");
            this.SafetyParaMapping = EcInfoPdo.DeserializeXml(serInfo, EcPdoType.ESafetyParaMapping, safetyParaMapping);

            XPathNodeIterator coeInitCmdNodeIt = modNode.Select("Mailbox/CoE/InitCmd");
            // Commands are appended to the existing list rather than replacing it.
            EcInfoCoEInitCommand.DeserializeXml(serInfo, this.CoEInitCommands, coeInitCmdNodeIt);

            XPathNavigator profileNode = modNode.SelectSingleNode("Profile");
            if (profileNode != null)
            {
                this.Profile = EcInfoProfile.DeserializeXml(serInfo, profileNode);
            }

            XPathNavigator dcOpModeNameNode = modNode.SelectSingleNode("DcOpModeName");
            if (dcOpModeNameNode != null)
            {
                this.DcOpModeName = dcOpModeNameNode.Value;
            }

            this.ImageData16X14 = EcXmlUtility.ParseImage(serInfo, modNode, serInfo.CurrentXmlSource);

            return true;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Module");
            writer.WriteStartElement("Type");
            // ModuleIdent is written in decimal, via ToString.
            writer.WriteAttributeString("ModuleIdent", this.ModuleIdent.ToString());
            EcXmlUtility.WriteOptionalStringAttr(writer, "ModuleClass", this.ModuleClass);
            EcXmlUtility.WriteOptionalIntAttr(writer, "ModulePdoGroup", this.ModulePdoGroup);
            writer.WriteValue(this.Type);
            writer.WriteEndElement();
        
            writer.WriteStartElement("Name");
            writer.WriteCData(this.Name);
            writer.WriteEndElement();

            foreach (EcInfoPdo rxPdo in this.RxPdo)
            {
                rxPdo.SerializeToXml(writer);
            }

            foreach (EcInfoPdo txPdo in this.TxPdo)
            {
                txPdo.SerializeToXml(writer);
            }

            foreach (EcInfoPdo safetyPdo in this.SafetyParaMapping)
            {
                safetyPdo.SerializeToXml(writer);
            }

            // The Mailbox and CoE wrapper elements are written only when there is at least one
            // command, so no empty mailbox appears.
            if (this.CoEInitCommands.Count > 0)
            {
                writer.WriteStartElement("Mailbox");
                writer.WriteStartElement("CoE");
                foreach (EcInfoCoEInitCommand coeInitCmd in this.CoEInitCommands)
                {
                    coeInitCmd.SerializeToXml(writer);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            if(this.Profile != null)
            {
                this.Profile.SerializeToXml(writer);
            }

            if (this.DcOpModeName != null)
            {
                writer.WriteElementString("DcOpModeName", this.DcOpModeName);
            }

            if (this.ImageData16X14 != null)
            {
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(this.ImageData16X14));
            }

            writer.WriteEndElement();
        }
    }
}
