using PelreLin.DranoVel.ProjectHandler;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DIAStudio.ProjectHandler
{
    /// <summary>
    /// ProjectConverterBase
    /// </summary>
    public class ProjectConverterBase : IPrjConvertData
    {
        /// <summary>
        /// Temp network xml file.
        /// </summary>
        private XmlDocument _NetworkTopology;

        /// <summary>
        /// Temp hardware config xml file.
        /// </summary>
        private XmlDocument _HardwareConfiguration;

        /// <summary>
        /// Temp PLCopen xml file.
        /// </summary>
        private XDocument _ProgrammingData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectConverterBase"/> class.
        /// </summary>
        /// <param name="fullPath">Converter project file path</param>
        public ProjectConverterBase(string fullPath)
        {
        }

        /// <summary>
        /// Gets the transferred network topology.
        /// </summary>
        /// <param name="amtomationML">network xml file</param>
        /// <returns>success</returns>
        public virtual bool GetTransferredNetworkTopology(out XmlDocument amtomationML)
        {
            // Returns whatever the field holds, which may be null, and always reports success;
            // subclasses override it to supply real data.
            amtomationML = _NetworkTopology;

            return true;
        }

        /// <summary>
        /// Gets the transferred hardware configuration.
        /// </summary>
        /// <param name="ddfXML">hardware xml file</param>
        /// <returns>success</returns>
        public virtual bool GetTransferredHardwareConfiguration(out XmlDocument ddfXML)
        {
            // Always reports true, even when the document is null.
            ddfXML = _HardwareConfiguration;

            return true;
        }

        /// <summary>
        /// Gets the transferred programming data.
        /// </summary>
        /// <param name="PLCopenXML">programming xml file</param>
        /// <returns>success</returns>
        public virtual bool GetTransferredProgrammingData(out XDocument PLCopenXML)
        {
            // Same contract as the other getters: the field as it stands, with true.
            PLCopenXML = _ProgrammingData;

            return true;
        }
    }
}
