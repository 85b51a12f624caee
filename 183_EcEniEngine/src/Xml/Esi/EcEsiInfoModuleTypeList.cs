using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;


namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Represents a list of module types as used for module bus couplers which have
    /// individual module slots.
    /// <para>
    /// The module list entries are stored as type EcEsiInfoModuleType.
    /// </para>
    /// </summary>
    public class EcEsiInfoModuleTypeList : List<EcEsiInfoModuleType>
    {
        /// <summary>
        /// Name of the XML file describing the list of module descriptions.
        /// <para>
        /// Is usally either "busclubmodules.xml" or "modulemodules.xml".
        /// </para>
        /// </summary>
        public string ModulesFilename { get; set; }       

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modulesFilename">Name of the Xml file with module descriptions.</param>
        public EcEsiInfoModuleTypeList(string modulesFilename = null)
        {
            // Null is allowed; SerializeToXml then writes the Key attribute from a null value.
            ModulesFilename = modulesFilename;
        }

        /// <summary>
        /// Returns a module with a given id.
        /// </summary>
        /// <param name="id">Id of the module.</param>
        /// <returns>
        /// First module with the searched id if present, else null.
        /// </returns>
        public EcEsiInfoModuleType GetModuleById(UInt32 id)
        {          
            // Only the first match is returned when several module types share an ident, so list
            // order decides which duplicate wins.
            return this.FirstOrDefault(module => module.ModuleIdent == id);
        }

        /// <summary>
        /// Deserializes a module list node from Xml.
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="modulesNode">Xml navigator node.</param>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator modulesNode)
        {
            // A missing Modules section simply leaves the list unchanged.
            if (null == modulesNode) return;
            
            XPathNodeIterator moduleNodeIt = modulesNode.Select("Module");

            while (moduleNodeIt.MoveNext())
            {
                EcEsiInfoModuleType newModule = new EcEsiInfoModuleType(this);
                bool result = newModule.DeserializeXml(serInfo, moduleNodeIt.Current);

                if (!result)
                {
                    // Modules that fail to parse are dropped; their error is already reported
                    // through serInfo, and the rest of the list is still read.
                    continue;
                }

                Add(newModule);
            }
        }

        /// <summary>
        /// Serializes the entire module list to Xml node.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Modules");
            // The file name is written as Key so a reader can tell which module file each list
            // came from.
            writer.WriteAttributeString("Key", ModulesFilename);

            foreach (EcEsiInfoModuleType module in this)
            {
                module.SerializeToXml(writer);
            }
            writer.WriteEndElement(); // Modules
        }
    }
}
