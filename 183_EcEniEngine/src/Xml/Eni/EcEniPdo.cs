using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// EtherCAT PDO info
    /// </summary>
    public class EcEniPdo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EcEniPdo()
        {
            PdoEntries = new List<EcEniPdoEntry>();
            Exclude = new List<uint>();
            ExcludedSm = new List<uint>();
        }


        /// <summary>
        /// Accessor
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<uint> Exclude { get; set; }

        /// <summary>
        /// List of PDO entries
        /// </summary>
        public List<EcEniPdoEntry> PdoEntries { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniPdoType Type { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint? Sm { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<uint> ExcludedSm { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint? Su { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool Fixed { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool? Mandatory { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool? Virtual { get; set; }


        /// <summary>
        /// Generate XML
        /// </summary>
        /// <param name="writer">The XML writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            // AssertArgument returning true means the check failed, so nothing is written for a
            // null writer.
            if (DraneZa.Logger.InternalError.AssertArgument(null != writer, "GenerateXml: writer is null!"))
                return;


            // Stays empty for an unknown type; WriteStartElement then fails on an empty name once
            // the debug assert is passed.
            string rxType = "";
            // Character string describing the PDO data direction from the master point of view
            switch (Type)
            {
                // Direction is named from the device side: master inputs are device transmit PDOs,
                // master outputs are receive PDOs.
                case EcEniPdoType.EInput:
                    rxType = "TxPdo";
                    break;
                case EcEniPdoType.EOutput:
                    rxType = "RxPdo";
                    break;
                default:
                    Debug.Assert(false, "Unknown EcPdoType");
                    break;
            }

            writer.WriteStartElement(rxType);

            // Fixed is a plain bool, while Mandatory and Virtual are nullable and go through the
            // nullable-aware helper.
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "Mandatory", Mandatory);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "Virtual", Virtual);

            if (Sm.HasValue)
            {
                writer.WriteAttributeString("Sm", Sm.ToString());
            }

            if (Su.HasValue)
            {
                writer.WriteAttributeString("Su", Su.ToString());
            }

            // Child element order is fixed: Index, Name, Exclude entries, then the entries
            // themselves.
            writer.WriteElementString("Index", EcXmlUtility.ToHexDec(Index));
            writer.WriteElementString("Name", Name);

            // One Exclude element per excluded PDO index; an empty list writes none.
            foreach (uint i in Exclude)
            {
                writer.WriteElementString("Exclude", EcXmlUtility.ToHexDec(i));
            }

            foreach (EcEniPdoEntry entry in PdoEntries)
            {
                entry.GenerateEntryTypeXml(writer);
            }

            // </RxPdo>
            writer.WriteEndElement();

        }


        /// <summary>
        /// Override of "ToString()"
        /// </summary>
        /// <returns>Formatted string</returns>
        public override string ToString()
        {
            // Example: index 0x1A00 named "Inputs" gives "0x1A00 Inputs".
            return string.Format("0x{0:X4} {1}", Index, Name);
        }
    }
}
