/*
 * Holds a slave's vendor id, vendor name and ESI file name. DeserializeXml fills them from the
 * slave configuration's ESI data, and SerializeXml writes them as an XML Id element.
 */
using System.Xml;

using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    class EcConfigSlaveId
    {
        #region Nested types
        #endregion //Nested types

        #region Constructors

        public EcConfigSlaveId()
        {
        }
        #endregion //Constructors

        #region Properties

        public uint VendorId { get; set; }
        public string VendorName { get; set; }
        public string EsiFileName { get; set; }

        #endregion //Properties

        #region Public methods

        #region Serialization

        /// <summary>
        /// Writes &lt;Id&gt;&lt;Vendor
        /// Id="n"&gt;name&lt;/Vendor&gt;&lt;EsiFileName&gt;file&lt;/EsiFileName&gt;&lt;/Id&gt;. A
        /// null name or file name is written as empty text, so both elements always appear.
        /// </summary>
        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("Id");
            writer.WriteStartElement("Vendor");
            writer.WriteAttributeString("Id", VendorId.ToString());
            writer.WriteValue(VendorName ?? "");
            writer.WriteEndElement();            
            writer.WriteElementString("EsiFileName", EsiFileName ?? "");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads from serInfo.SlaveConfiguration.EsiSlave.Id. The vendor name passes through
        /// EcEsiText.Get together with serInfo; the id and file name are copied unchanged.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo)
        {
            VendorId = serInfo.SlaveConfiguration.EsiSlave.Id.VendorId;
            VendorName = EcEsiText.Get(
                           serInfo,
                           serInfo.SlaveConfiguration.EsiSlave.Id.VendorName);

            EsiFileName = serInfo.SlaveConfiguration.EsiSlave.Id.EsiFileName;
        }
        #endregion //Serialization

        #endregion //Public methods
    }
}
