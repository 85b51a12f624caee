/*
 * Writes one sync manager of a slave as an XML element named after its index (Index 2 gives Sm2).
 * The element holds the type, optional sizes, start address, control byte, the enable and virtual
 * flags, and the list of assigned PDO indices.
 */
using System.Collections.Generic;
using System.Xml;
using EcEniEngine.Xml.Eni;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// EtherCAT Sync Manager
    /// </summary>
    public class EcEniSyncManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EcEniSyncManager()
        {
            // The PDO index list starts empty, so a sync manager with no assignments writes no Pdo
            // elements.
            PdoList = new List<uint>();
        }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniSyncManagerType Type { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint? MinSize { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint? MaxSize { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint? DefaultSize { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint StartAddress { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public byte ControlByte { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool? Enable { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool? Virtual { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<uint> PdoList { get; set; }



        /// <summary>
        /// Generate XML
        /// </summary>
        /// <param name="writer">The XML writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(null != writer, "GenerateXml: writer is null!"))
                return;

            // <SyncManagerKind>
            writer.WriteStartElement("Sm" + Index.ToString());

            string type = "";
            // Mailbox and process data sync managers share the same two type strings: both
            // outgoing kinds write Outputs and both incoming kinds write Inputs. Any other type
            // leaves the string empty, and an empty Type element is still written.
            switch (Type)
            {
                case EcEniSyncManagerType.EMboxOut:
                case EcEniSyncManagerType.EOutputs:
                    type = "Outputs";
                    break;
                case EcEniSyncManagerType.EMboxIn:
                case EcEniSyncManagerType.EInputs:
                    type = "Inputs";
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false, "Unknown EcSyncManagerType");
                    break;
            }
            writer.WriteElementString("Type", type);

            if (MinSize.HasValue)
            {
                writer.WriteElementString("MinSize", MinSize.ToString());
            }

            if (MaxSize.HasValue)
            {
                writer.WriteElementString("MaxSize", MaxSize.ToString());
            }

            // A DefaultSize of zero is treated like an unset one and left out. MinSize and
            // MaxSize, by contrast, are written whenever they have a value, including zero.
            if (DefaultSize.HasValue && 0 != DefaultSize)
            {
                writer.WriteElementString("DefaultSize", DefaultSize.ToString());
            }

            writer.WriteElementString("StartAddress", StartAddress.ToString());
            writer.WriteElementString("ControlByte", ControlByte.ToString());
            // Enable is always written, and an unset value is written as 0; Virtual, by contrast,
            // is left out when unset.
            writer.WriteElementString("Enable", Enable.HasValue ? (Enable.Value ? "1" : "0") : "0");

            if (Virtual.HasValue)
            {
                writer.WriteElementString("Virtual", Virtual.Value ? "1" : "0");
            }

            foreach (uint pdoIdx in PdoList)
            {
                // PDO indices are written in decimal, one Pdo element per entry, in list order
                // with duplicates kept.
                writer.WriteElementString("Pdo", pdoIdx.ToString());
            }

            // </SyncManagerKind>
            writer.WriteEndElement();
        }
    }
}
