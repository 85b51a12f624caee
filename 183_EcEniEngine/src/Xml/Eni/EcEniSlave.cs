/*
 * Builds the XML for one EtherCAT slave from its settings. EcEniSlave.GenerateXml writes the Slave
 * element's children in a fixed order: info block, process data, mailbox, init commands, previous
 * port, hot-connect and DC data. It passes each part to its own generator and skips any that are
 * null. Invisible slaves keep their name and identity but lose their physical address,
 * auto-increment address, physics and init commands. EcEniPreviousPort records which port and
 * upstream address a slave hangs off, and the slave generator resolves that address past invisible
 * slaves using the file's slave list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// Previous Port
    /// </summary>
    public class EcEniPreviousPort
    {
        /// <summary>
        /// Accessor
        /// </summary>
        public uint PhysAddr { get; set; }


        /// <summary>
        /// This property is internal, so only this assembly sets the port; ToString and the
        /// PreviousPort element both print it as a letter through GetName.
        /// </summary>
        internal EcEniPortNumber EniPort { get; set; }


        /// <summary>
        /// Text representation
        /// </summary>
        /// <returns>Formatted string output</returns>
        public override string ToString()
        {
            // For example, PhysAddr 1001 on port B gives "1001, Port B", and an unset port prints
            // "Undef".
            return PhysAddr + ", Port " + EniPort.GetName();
        }
    }

    /// <summary>
    ///	EtherCAT Slave
    /// </summary>
    public class EcEniSlave
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EcEniSlave()
        {
            // Init commands and process data are created up front so a new slave can be generated
            // without extra setup. Mailbox, DC, hot-connect and previous port stay null until
            // assigned, and while null they are left out of the output.
            InitCommands = new List<EcEniInitCommand>();
            ProcessData = new EcEniProcessData();
        }


        /// <summary>
        /// Accessor
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public int AutoIncrementAddress { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint PhysAddr { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public string Physics { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool Invisible { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint VendorId { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint ProductCode { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint? RevisionNo { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint SerialNo { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public List<EcEniInitCommand> InitCommands { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniPreviousPort PreviousPort { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniMailbox Mailbox { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniProcessData ProcessData { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniHotConnect HotConnect { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public EcEniDc Dc { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public uint IdentificationValue { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public bool IdentificationActive { get; set; }

        /// <summary>
        /// Accessor
        /// </summary>
        public ushort IdentificationAdo { get; set; }


        /// <summary>
        /// Generate "slave Info" tree branch
        /// </summary>
        /// <param name="writer">The XML writer</param>
        private void GenerateSlaveInfoXml(XmlWriter writer)
        {
            // <Info>
            writer.WriteStartElement("Info");

            // In either TwinCat compatibility mode no leading XML comment is written. Otherwise a
            // visible slave gets its name with the address padded to four digits (Name "Drive" at
            // address 5 gives "Drive (0005)"), and an invisible slave gets the bare name.
            if (   EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat2
                && EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
            {
                if (!Invisible)
                {
                    EcXmlUtility.WriteXmlComment(writer, string.Format("{0} ({1:D4})", Name, PhysAddr));
                }
                else
                {
                    EcXmlUtility.WriteXmlComment(writer, Name);
                }
            }

            {
                writer.WriteStartElement("Name");
                // The name goes into a CDATA section, so characters such as < or & need no
                // escaping.
                writer.WriteCData(Name);
                writer.WriteEndElement();
            }

            if (!Invisible)
            {
                writer.WriteElementString("PhysAddr", PhysAddr.ToString());
                // The signed auto-increment address is cast to ushort and written in its 16-bit
                // unsigned form; for example, -1 becomes 65535 and -3 becomes 65533.
                writer.WriteElementString("AutoIncAddr", ((ushort)AutoIncrementAddress).ToString());
            }

            // <Identification Value="0">
            if (IdentificationActive)
            {
                writer.WriteStartElement("Identification");
                writer.WriteAttributeString("Value", IdentificationValue.ToString());
                writer.WriteElementString("Ado", EcXmlUtility.ToHexDec(IdentificationAdo));

                // </Identification>
                writer.WriteEndElement();
            }

            if (!Invisible)
                writer.WriteElementString("Physics", Physics);

            // By default the identifiers are cast to int, so values above int.MaxValue print as
            // negative numbers; for example, VendorId 0x80000001 becomes -2147483647. With the
            // unsigned option they print as plain unsigned decimals. RevisionNo is written only
            // when it has a value.
            if (!EcEniEngineDefaults.ProcessDeviceIdentifierAsUnsignedInEni)
            {
                writer.WriteElementString("VendorId", ((int)VendorId).ToString());
                writer.WriteElementString("ProductCode", ((int)ProductCode).ToString());
                if (RevisionNo.HasValue)
                {
                    writer.WriteElementString("RevisionNo", ((int)RevisionNo).ToString());
                }
                writer.WriteElementString("SerialNo", ((int)SerialNo).ToString());
            }
            else
            {
                writer.WriteElementString("VendorId", VendorId.ToString());
                writer.WriteElementString("ProductCode", ProductCode.ToString());
                if (RevisionNo.HasValue)
                {
                    writer.WriteElementString("RevisionNo", RevisionNo.ToString());
                }
                writer.WriteElementString("SerialNo", SerialNo.ToString());
            }
            // </Info>
            writer.WriteEndElement();
        }


        /// <summary>
        /// Generate Slave XML
        /// </summary>
        /// <param name="eniFile">The ENI file</param>
        /// <param name="writer">The XML writer</param>
        public void GenerateXml(EcEniFile eniFile, XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(null != writer, "GenerateXml: writer is null!"))
                return;

            // <Slave>
            writer.WriteStartElement("Slave");

            GenerateSlaveInfoXml(writer);

            if (null != ProcessData)
            {
                ProcessData.GenerateXml(writer);
            }

            if (null != Mailbox)
            {
                Mailbox.GenerateXml(writer);
            }

            // only visible slaves getting init commands
            if (!Invisible)
            {
                // <InitCmds>
                writer.WriteStartElement("InitCmds");

                foreach (EcEniInitCommand initCmd in InitCommands)
                {
                    initCmd.GenerateXml(eniFile, writer, "InitCmd");
                }

                // </InitCmds>
                writer.WriteEndElement();
            }

            // <PreviousPort></PreviousPort>
            if (null != PreviousPort)
            {
                uint prevPortPhysAddr = PreviousPort.PhysAddr;
                // This resolves the upstream address. Starting from the recorded neighbour, it
                // walks the PreviousPort chain upwards while the slave found is invisible, so the
                // output points to the nearest visible ancestor; for example, 1003 → 1002
                // (invisible) → 1001 gives 1001.
                EcEniSlave parentSlave = eniFile.Slaves.FirstOrDefault(s => s.PhysAddr == prevPortPhysAddr);
                // If no slave in the file has the address, FirstOrDefault yields null and the last
                // address looked up is written unchanged.
                while (null != parentSlave && parentSlave.Invisible)
                {
                    if (null == parentSlave.PreviousPort)
                    {
                        // An invisible ancestor that has no previous port of its own ends the
                        // walk, and address 0 is written.
                        prevPortPhysAddr = 0;
                        break;
                    }
                    prevPortPhysAddr = parentSlave.PreviousPort.PhysAddr;
                    parentSlave = eniFile.Slaves.FirstOrDefault(s => s.PhysAddr == parentSlave.PreviousPort.PhysAddr);
                }

                writer.WriteStartElement("PreviousPort");
                EcXmlUtility.WriteOptionalBoolAttr2(writer, "Selected", true);
                // The port letter always comes from this slave's own previous port, even when the
                // address was moved up to a visible ancestor.
                writer.WriteElementString("Port", PreviousPort.EniPort.GetName());
                writer.WriteElementString("PhysAddr", prevPortPhysAddr.ToString());
                writer.WriteEndElement();
            }

            if (null != HotConnect)
            {
                HotConnect.GenerateXml(eniFile, writer);
            }

            if (null != Dc)
            {
                Dc.GenerateXml(eniFile, writer);
            }

            // </Slave>
            writer.WriteEndElement();
        }
    }
}
