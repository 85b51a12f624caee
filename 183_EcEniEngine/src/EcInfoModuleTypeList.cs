/*
 * A list of module types read from a Modules XML element, with a key string and a reference
 * counter. EcInfoReferenceList groups several such lists. Each module is created with this list as
 * its owner and kept only when its own DeserializeXml succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    internal class EcInfoModuleTypeList : List<EcInfoModuleType>
    {
        public String ModulesFilename
        {
            get; set;
        }

        public UInt32 ReferenceCounter
        {
            get; set;
        }

        public EcInfoModuleTypeList(String modulesFilename = null)
        {
            this.ModulesFilename = modulesFilename;
        }

        public EcInfoModuleType GetModuleById(UInt32 id)
        {
            // Returns the first module whose ModuleIdent equals id, or null when none matches.
            // With duplicate idents, the earlier one wins.
            return this.FirstOrDefault(module => (module.ModuleIdent == id));
        }

        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator modulesNode)
        {
            // optional if not availabe
            if (modulesNode == null)
            {
                return;
            }

            // Only ECustom files read the Key attribute. An absent attribute sets ModulesFilename
            // to the empty string.
            if (serInfo.FileType == EcSerializationInfo.EFileType.ECustom)
            {
                String attrKey = modulesNode.GetAttribute("Key", "");
                this.ModulesFilename = attrKey;
            }

            XPathNodeIterator moduleNodeIt = modulesNode.Select("Module");
            while (moduleNodeIt.MoveNext())
            {
                EcInfoModuleType moduleInfo = new EcInfoModuleType(this);

                if(moduleInfo.DeserializeXml(serInfo, moduleNodeIt.Current))
                {
                    Add(moduleInfo);
                }
            }
        }

        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Modules");
            // Key is always written, from ModulesFilename.
            writer.WriteAttributeString("Key", this.ModulesFilename);

            foreach (EcInfoModuleType module in this)
            {
                module.SerializeToXml(writer);
            }
            writer.WriteEndElement();
        }
    }

    internal class EcInfoReferenceList : List<EcInfoModuleTypeList>
    {
        public EcInfoReferenceList()
        {
        }
    }
}
