namespace EcEniEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// The EcDependencySyncManager represents a SyncManager by it's index and configured PDOs.
    /// The configuration objects for the SyncManager are accessed by a reference internal to EcInfoSyncManager.
    /// </summary>
    internal class EcDependencySyncManager
    {
        /// <summary>
        /// Specify to which related as EcInfoSyncManager this EcDependencySyncManager relates.
        /// </summary>
        public EcInfoSyncManager Information { get; set; }

        /// <summary>
        /// Index of the SyncManager
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// List of EcInfoPdo objects
        /// </summary>
        public List<EcInfoPdo> PdoList { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info">Instance of EcInfoSyncManager, where the current instance takes the configuration from.</param>
        public EcDependencySyncManager(EcInfoSyncManager info)
        {
            this.Information = info;
            this.PdoList = new List<EcInfoPdo>();
        }

        /// <summary>
        /// Write the XML code for the EcDependencySyncManager to the given XmlWriter object.
        /// </summary>
        /// <param name="writer">Instance of the xml writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            // The element name carries the index, so Index 2 gives an element named Sm2.
            writer.WriteStartElement("Sm" + Index);

            string smType = "";
            // Mailbox types fold into the process data directions. EUndefined or any other type
            // leaves an empty Type element.
            switch (this.Information.Type)
            {
                // either Outputs or MBoxOut --> Outputs
                case EcSyncManagerType.EMboxOut:
                case EcSyncManagerType.EOutputs:
                    smType = "Outputs";
                    break;

                // either Inputs or MboxIn --> Inputs
                case EcSyncManagerType.EMboxIn:
                case EcSyncManagerType.EInputs:
                    smType = "Inputs";
                    break;
            }

            writer.WriteElementString("Type", smType);

            if (this.Information.MinSize.HasValue)
            {
                writer.WriteElementString("MinSize", this.Information.MinSize.ToString());
            }

            if (this.Information.MaxSize.HasValue)
            {
                writer.WriteElementString("MaxSize", this.Information.MaxSize.ToString());
            }

            // A default size of zero is treated as absent and not written.
            if (this.Information.DefaultSize.HasValue && this.Information.DefaultSize != 0)
            {
                writer.WriteElementString("DefaultSize", this.Information.DefaultSize.ToString());
            }

            writer.WriteElementString("StartAddress", this.Information.StartAddress.ToString());
            writer.WriteElementString("ControlByte", this.Information.ControlByte.ToString());
            // A missing Enable is written as "0", so this element is always present.
            writer.WriteElementString("Enable", this.Information.Enable.HasValue ? this.Information.Enable.Value ? "1" : "0" : "0");
            if (this.Information.Virtual.HasValue)
            {
                writer.WriteElementString("Virtual", this.Information.Virtual.Value ? "1" : "0");
            }

            // Only PDO indexes are written here, in list order.
            foreach (var pdo in PdoList)
            {
                writer.WriteElementString("Pdo", pdo.Index.ToString());
            }

            writer.WriteEndElement();
        }
    }
}
