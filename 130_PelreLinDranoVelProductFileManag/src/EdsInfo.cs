using PelreLin.DranoVel.Core.IO;
using System;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// EDS Information.
    /// </summary>
    public class EdsInfo
    {
        /// <summary>
        /// Initializes a new instance of the EdsInfo class.
        /// </summary>
        /// <param name="edsXml">EDS Xml File</param>
        public EdsInfo(XElement edsXml)
        {
            // Every attribute read is null-safe: a missing attribute leaves its property null
            // rather than throwing, and present values are trimmed.
            this.Title = edsXml.Attribute("Title")?.Value?.Trim();
            // Ancestors looks above this element, so the version comes from the nearest enclosing
            // OrigVersion if one exists, else from the first Version ancestor; with neither,
            // Version stays null.
            this.Version = edsXml.Ancestors("OrigVersion").Count() > 0 ?
                edsXml.Ancestors("OrigVersion").First()?.Attribute("FWVer")?.Value :
                edsXml.Ancestors("Version")?.FirstOrDefault()?.Attribute("FWVer")?.Value;
            // Type, ProtocolType, WorkMode and AppSeries are copied as written, trimmed, with no
            // check against a known set of values.
            this.Type = edsXml.Attribute("Type")?.Value?.Trim();
            this.ProtocolType = edsXml.Attribute("ProtocolType")?.Value?.Trim();
            this.WorkMode = edsXml.Attribute("WorkMode")?.Value?.Trim();
            this.AppSeries = edsXml.Attribute("AppSeries")?.Value?.Trim();
        }

        /// <summary>
        /// EDS Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Product SubSeries
        /// - such as
        /// "DVP-SE", "VFD-V", "VFD-Z"
        /// "MS300", "C2000", "C2000 Plus" etc.
        /// </summary>
        public string AppSeries { get; set; }

        /// <summary>
        /// Op.Card FW version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Communication Type
        /// - CANopen, EtheternetIP, etc.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Protocol Type
        /// - EtherNet/IP Adapter, Modbus Data Links, etc.
        /// </summary>
        public string ProtocolType { get; set; }

        /// <summary>
        /// EtherNet/IP Work Mode
        /// - EIP-M, EIP-S.
        /// </summary>
        public string WorkMode { get; set; }

    }
}
