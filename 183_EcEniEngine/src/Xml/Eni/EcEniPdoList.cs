/*
 * Writes a slave's process data section as XML. EcEniProcessData holds the send and receive bit
 * layouts, the sync managers and the PDOs, and writes them inside one ProcessData element in that
 * fixed order, passing each item to its own GenerateXml. A layout entry writes nothing when its
 * bit length is zero, so a list of layouts can produce fewer elements than it holds.
 */
using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// Process data offset/length data container
    /// </summary>
    public class EcEniProcessDataLayout
    {
        /// <summary>
        /// Accessor
        /// </summary>
        public uint BitStart { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint BitLength { get; set; }


        /// <summary>
        /// Generate XML
        /// </summary>
        /// <param name="writer">The XML writer</param>
        /// <param name="tagName">Xml tag name</param>
        public void GenerateXml(XmlWriter writer, string tagName)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(null != writer, "GenerateXml: writer is null!"))
                return;


            // A zero-length region is left out entirely; for example, BitStart 64 with BitLength 0
            // produces no Send or Recv element.
            if (0 == BitLength)
                return;          // Don't generate output, if size is 0

            // The caller chooses the tag, so the same layout type serves both Send and Recv
            // elements; both values are written as decimal bit counts.
            writer.WriteStartElement(tagName);
            writer.WriteElementString("BitStart", BitStart.ToString());
            writer.WriteElementString("BitLength", BitLength.ToString());
            writer.WriteEndElement();
        }
    }


    /// <summary>
    ///	Process data layout
    /// </summary>
    public class EcEniProcessData
    {
        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniSyncManager> SyncManagers { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniPdo> PdoList { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniProcessDataLayout> SendLayout { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniProcessDataLayout> RecvLayout { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public EcEniProcessData()
        {
            // All four collections start empty rather than null, so the null checks in GenerateXml
            // only matter once a setter has replaced a list with null.
            SyncManagers = new List<EcEniSyncManager>();
            SendLayout = new List<EcEniProcessDataLayout>();
            RecvLayout = new List<EcEniProcessDataLayout>();
            PdoList = new List<EcEniPdo>();
        }

        /// <summary>
        /// Generate XML
        /// </summary>
        /// <param name="writer">The XML writer</param>
        public void GenerateXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(null != writer, "GenerateXml: writer is null!"))
                return;


            // Nothing is written, not even an empty ProcessData element, when neither layout list
            // exists and there are no sync managers and no PDOs.
            if (    null == SendLayout 
                 && null == RecvLayout 
                 && 0 == SyncManagers.Count
                 && 0 == PdoList.Count)
                return;

            // <ProcessData>
            writer.WriteStartElement("ProcessData");

            // Children are written as send layouts, then receive layouts, then sync managers, then
            // PDOs, so element order in the output follows the order of these loops.
            if (null != SendLayout)
            {
                foreach (EcEniProcessDataLayout ioParams in SendLayout)
                {
                    ioParams.GenerateXml(writer, "Send");
                }
            }

            if (null != RecvLayout)
            {
                foreach (EcEniProcessDataLayout ioParams in RecvLayout)
                {
                    ioParams.GenerateXml(writer, "Recv");
                }
            }

            if (null != SyncManagers)
            {
                foreach (EcEniSyncManager syncManager in SyncManagers)
                {
                    syncManager.GenerateXml(writer);
                }
            }

            foreach (EcEniPdo tempPdo in PdoList)
            {
                tempPdo.GenerateXml(writer);
            }

            // </ProcessData>
            writer.WriteEndElement();
        }
    }
}
