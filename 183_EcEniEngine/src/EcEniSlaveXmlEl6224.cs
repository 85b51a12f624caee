/*
 * Turns an IO-Link device description held as text in a slave's configuration entries into that
 * port's startup init command and its input and output PDO layout. ReadAndActivated finds the
 * port's configuration entry, loads its XML bytes into the shared static `_data` and `_stream`,
 * and hands parsing to IoLinkVm. IoLinkVm walks the document once, building PDO entries as it
 * meets process data. At the end it packs identity, revision, cycle time and process data lengths
 * into a 20-byte record through IoLinkConfigBuilder. Every IoLinkVm method reads the static
 * buffers, so ReadAndActivated must fill them first.
 */
namespace EcEniEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using EcEniEngine.EniGenerator;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Xml;

    /// <summary>
    /// Slave handler that checks whether a slave's IO-Link configuration is switched on and applies
    /// it. It keeps the owning EcEniSlaveXml so it can read configuration entries and write results
    /// back into them.
    /// </summary>
    internal class EcEniSlaveXmlEl6224 : EcEniSlaveXml.XmlSlave
    {
        /// <summary>
        /// Raw bytes of the current port's device description XML. Set only in ReadAndActivated and
        /// shared by all instances. Each helper in IoLinkVm opens its own MemoryStream over this
        /// array, so several readers can scan the document at the same time without disturbing one
        /// another.
        /// </summary>
        private static byte[] _data;
        private readonly EcEniSlaveXml _slave;
        /// <summary>
        /// Stream that ReadXml consumes from start to end. It is created once per ReadAndActivated
        /// call, so a second ReadXml on the same stream would begin at its end and find nothing.
        /// </summary>
        private static MemoryStream _stream;
        /// <summary>
        /// The remaining static streams each hold the reader of one lookup helper (names, datatype
        /// references, variants). Each lookup replaces its stream with a fresh one that starts at
        /// byte 0.
        /// </summary>
        private static MemoryStream _streamForNames;
        private static MemoryStream _streamTemp;
        private static MemoryStream _streamVariant;
        private static MemoryStream _streamVariantName;

        public EcEniSlaveXmlEl6224(EcEniSlaveXml slave)
        {
            this._slave = slave;
        }

        /// <summary>
        /// True only when entry 1, subentry 0 reads exactly "1". A missing value gives false, not
        /// an exception.
        /// </summary>
        public override bool IsActivated()
        {
            string str = this._slave.FindValue(1, 0);
            return ((str != null) && str.Equals("1"));
        }

        /// <summary>
        /// Marks the slave as using custom assignment and fixed PDOs, then always reports success.
        /// </summary>
        public override bool Read()
        {
            this._slave.Features.Add(EcEniSlaveXml.EFeature.ECustomAssignment);
            this._slave.Features.Add(EcEniSlaveXml.EFeature.EFixedPdos);
            return true;
        }

        public override void ReadSlotModData()
        {
        }

        /// <summary>
        /// Applies the IO-Link description for one port and always returns true. Entry 2 names the
        /// port. That port's configuration entry supplies the XML and a second port number. If the
        /// configuration entry is missing or its text is empty, the port's init command is reset to
        /// a zeroed record instead.
        /// </summary>
        public override bool ReadAndActivated()
        {
            // Stays 0 when entry 2 is missing. The configuration lookup then searches for index
            // 0x8000 - 0x10 = 0x7FF0.
            byte portNrToFind = 0;
            unchecked
            {
                EcEniSlaveXml.Entry portEntry = this._slave.Entries.FirstOrDefault<EcEniSlaveXml.Entry>(e => e.Index == 2);
                if (portEntry != null)
                {
                    // Convert.ToByte throws if the stored value is not a number from 0 to 255.
                    portNrToFind = Convert.ToByte(portEntry.SubEntries[0].Value);
                }

                // Each port has its own configuration entry, 0x10 apart: port 1 gives 0x8000, port
                // 2 gives 0x8010, port 4 gives 0x8030.
                EcEniSlaveXml.Entry configEntry = this._slave.Entries.FirstOrDefault<EcEniSlaveXml.Entry>(e => e.Index == 0x8000 + ((portNrToFind - 1) * 0x10));
                if (configEntry != null && !string.IsNullOrEmpty(configEntry.SubEntries[0].ValueAsString))
                {
                    // Subentry 0 holds the device description as text. It is turned into bytes,
                    // and both `_data` and `_stream` are replaced before any IoLinkVm method reads
                    // them.
                    _data = EcTypeConverter.ConvertStringToByteArray(configEntry.SubEntries[0].ValueAsString);
                    _stream = new MemoryStream(_data);
                    // Subentry 4 gives the port number that picks which Port/VendorId/DeviceId
                    // fields ReadXml fills and which PDO and init command indices it targets. It
                    // is read separately from `portNrToFind`.
                    byte num2 = Convert.ToByte(configEntry.SubEntries[4].Value);
                    EcEniSlaveXmlEl6224.IoLinkVm vm = new EcEniSlaveXmlEl6224.IoLinkVm(this._slave.Slave);
                    // Collects the product names in the description. This uses its own stream over
                    // `_data`, so `_stream` is still at its start for ReadXml below.
                    List<string> variants = vm.GetDeviceVariants();
                    if (variants.Count > 1)
                    {
                        this.selectVariants(variants);
                    }
                    // Parses the description from `_stream`, fills the PDO entries, and rewrites
                    // the init command for port `num2`.
                    vm.ReadXml(num2);
                    EcEniSlaveXml.Entry activeEntry = this._slave.Entries.FirstOrDefault<EcEniSlaveXml.Entry>(e => e.Index == 1);
                    if (activeEntry != null)
                    {
                        // Once the description has been applied, an activation value of "1" is
                        // written back as 0. Any other value, or a missing entry 1, is left as it
                        // is.
                        if (activeEntry.SubEntries[0].ValueAsString == "1")
                        {
                            this._slave.Write(activeEntry.SubEntries[0], 0, false);
                        }
                    }
                    // Copies the vendor name, device id and vendor id that ReadXml stored for this
                    // port into subentries 3, 1 and 2. A port number outside 1 to 4 writes
                    // nothing.
                    switch (num2)
                    {
                        case 1:
                            this._slave.Write(configEntry.SubEntries[3], vm.Port1, false);
                            this._slave.Write(configEntry.SubEntries[1], vm.DeviceId1, false);
                            this._slave.Write(configEntry.SubEntries[2], vm.VendorId1, false);
                            break;

                        case 2:
                            this._slave.Write(configEntry.SubEntries[3], vm.Port2, false);
                            this._slave.Write(configEntry.SubEntries[1], vm.DeviceId2, false);
                            this._slave.Write(configEntry.SubEntries[2], vm.VendorId2, false);
                            break;

                        case 3:
                            this._slave.Write(configEntry.SubEntries[3], vm.Port3, false);
                            this._slave.Write(configEntry.SubEntries[1], vm.DeviceId3, false);
                            this._slave.Write(configEntry.SubEntries[2], vm.VendorId3, false);
                            break;

                        case 4:
                            this._slave.Write(configEntry.SubEntries[3], vm.Port4, false);
                            this._slave.Write(configEntry.SubEntries[1], vm.DeviceId4, false);
                            this._slave.Write(configEntry.SubEntries[2], vm.VendorId4, false);
                            break;
                    }
                    return true;
                }

                // With no usable description, the init command of `portNrToFind` is overwritten
                // with a record whose ids, revision, frame capability, master control, cycle time
                // and lengths are all zero.
                EcEniSlaveXmlEl6224.IoLinkVm vm2 = new EcEniSlaveXmlEl6224.IoLinkVm(this._slave.Slave);
                vm2.EditInitCommand(0, 0, 0, 0, 0, 0, 0, 0, portNrToFind);
            }
            return true;
        }

        private void selectVariants(List<string> variants)
        {
        }

        /// <summary>
        /// Serialises one port's IO-Link settings into the byte layout stored as init command data.
        /// </summary>
        private class IoLinkConfigBuilder
        {
            /// <summary>
            /// Writes the Port fields in declaration order through a BinaryWriter, which uses
            /// little-endian byte order. That gives 4 + 4 + 6 single bytes + 3 × 2 = 20 bytes.
            /// Reordering these writes or changing a property's type changes the layout that
            /// EditInitCommand stores.
            /// </summary>
            public byte[] GetData(Port port)
            {
                using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
                {
                    writer.Write(port.DeviceId);
                    writer.Write(port.VendorId);
                    writer.Write(port.IoLinkRevision);
                    writer.Write(port.FrameCapability);
                    writer.Write(port.MinCycleTime);
                    writer.Write(port.OffsetTime);
                    writer.Write(port.ProcessDataInLength);
                    writer.Write(port.ProcessDataOutLength);
                    writer.Write(port.CompatibleId);
                    writer.Write(port.Reserved);
                    writer.Write(port.MasterControl);
                    if (writer.BaseStream.Length == 0L)
                    {
                        return null;
                    }
                    return ((MemoryStream)writer.BaseStream).ToArray();
                }
            }

            /// <summary>
            /// One port's settings in the form GetData writes them. The property types fix each
            /// field's width in the 20-byte record.
            /// </summary>
            public class Port
            {
                public uint DeviceId { get; set; }

                public uint VendorId { get; set; }

                public byte IoLinkRevision { get; set; }

                public byte FrameCapability { get; set; }

                /// <summary>
                /// Packed value from ReadXml: the time base sits in the top two bits and a 6-bit
                /// multiplier in the low bits.
                /// </summary>
                public byte MinCycleTime { get; set; }

                public byte OffsetTime { get; set; }

                /// <summary>
                /// Encoded by CalculateProcessDataLength, not a plain bit count.
                /// </summary>
                public byte ProcessDataInLength { get; set; }

                public byte ProcessDataOutLength { get; set; }

                public ushort CompatibleId { get; set; }

                public ushort Reserved { get; set; }

                public ushort MasterControl { get; set; }
            }
        }

        /// <summary>
        /// Parses one device description for one port and applies it to the slave's PDOs and init
        /// command. It accumulates per-port identity strings that the caller copies back into
        /// configuration entries.
        /// </summary>
        public class IoLinkVm
        {
            /// <summary>
            /// Port1 to Port4 receive the description's vendorName attribute, not a port number.
            /// ReadXml fills only the set for the port it was given.
            /// </summary>
            public string Port1;
            public string Port2;
            public string Port3;
            public string Port4;
            /// <summary>
            /// VendorIdN and DeviceIdN keep the attribute text as read. ReadXml also parses it with
            /// Convert.ToUInt32 for the init command.
            /// </summary>
            public string VendorId1;
            public string VendorId2;
            public string VendorId3;
            public string VendorId4;
            public string DeviceId1;
            public string DeviceId2;
            public string DeviceId3;
            public string DeviceId4;
            private readonly EcEniSlave _slave;
            /// <summary>
            /// Text id of the most recent ProductName element. GetDeviceVariants uses it to find
            /// matching Text elements.
            /// </summary>
            private string _deviceVariantId;
            /// <summary>
            /// Record items gathered for the current process data block, keyed by bit offset.
            /// Dictionary.Add throws if two items share an offset. WriteInputPdos and
            /// WriteOutputPdos empty these after each block.
            /// </summary>
            private readonly Dictionary<byte, EcInfoPdoEntry> _pdoInputData = new Dictionary<byte, EcInfoPdoEntry>();
            private readonly Dictionary<byte, EcInfoPdoEntry> _pdoOutputData = new Dictionary<byte, EcInfoPdoEntry>();
            /// <summary>
            /// Product names from GetDeviceVariants. The list is never cleared, so calling that
            /// method again on the same instance appends duplicates.
            /// </summary>
            private readonly List<string> _deviceVariantNames = new List<string>();

            public IoLinkVm(EcEniSlave slave)
            {
                this._slave = slave;
            }

            /// <summary>
            /// Makes one forward pass over `_stream` and reacts to specific elements.
            /// ProfileRevision sets the revision. DeviceIdentity sets the ids. Features sets master
            /// control. ProcessDataIn and ProcessDataOut build PDO entries as soon as they are met.
            /// PhysicalLayer sets cycle time and the SIO flag. Only after the pass are the lengths
            /// encoded, using the final SIO flag, and the init command written. Values whose
            /// element is absent keep the defaults below.
            /// </summary>
            public void ReadXml(byte portNr)
            {
                XmlReader reader = XmlReader.Create(EcEniSlaveXmlEl6224._stream);
                reader.MoveToContent();
                uint deviceId = 0;
                uint vendorId = 0;
                byte ioLinkRevision = 0;
                byte minCycleTime = 0;
                byte processDataInLength = 0;
                byte processDataOutLength = 0;
                // Defaults to 3 and becomes 0x23 only when the Features element reports data
                // storage.
                ushort masterControl = 3;
                byte timeBase = 0;
                byte sio = 0;
                // Datatype, name and size persist across record items. An item without its own
                // Name or datatype keeps the values from the previous item.
                string inputDatatype = string.Empty;
                string inputName = string.Empty;
                uint inputSize = 0;
                string outputDatatype = string.Empty;
                string outputName = string.Empty;
                uint outputSize = 0;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // A revision such as "1.1" becomes (1 << 4) | 1 = 0x11: major in the high
                        // nibble, minor in the low nibble. Text without a dot throws on
                        // strArray[1].
                        if (reader.LocalName.Equals("ProfileRevision"))
                        {
                            string[] strArray = reader.ReadString().Split(new char[] { '.' });
                            byte majorRevision = Convert.ToByte(strArray[0]);
                            byte minorRevision = Convert.ToByte(strArray[1]);
                            ioLinkRevision = (byte) ((majorRevision << 4) | minorRevision);
                        }
                        if (reader.LocalName.Equals("DeviceIdentity"))
                        {
                            // The vendor name is stored for any port number, but only ports 1 to 4
                            // have fields. Any other port leaves the ids at 0 in the init command.
                            string attribute = reader.GetAttribute("vendorName");
                            switch (portNr)
                            {
                                case 1:
                                    this.VendorId1 = reader.GetAttribute("vendorId");
                                    vendorId = Convert.ToUInt32(this.VendorId1);
                                    this.DeviceId1 = reader.GetAttribute("deviceId");
                                    deviceId = Convert.ToUInt32(this.DeviceId1);
                                    this.Port1 = attribute;
                                    break;

                                case 2:
                                    this.VendorId2 = reader.GetAttribute("vendorId");
                                    vendorId = Convert.ToUInt32(this.VendorId2);
                                    this.DeviceId2 = reader.GetAttribute("deviceId");
                                    deviceId = Convert.ToUInt32(this.DeviceId2);
                                    this.Port2 = attribute;
                                    break;

                                case 3:
                                    this.VendorId3 = reader.GetAttribute("vendorId");
                                    vendorId = Convert.ToUInt32(this.VendorId3);
                                    this.DeviceId3 = reader.GetAttribute("deviceId");
                                    deviceId = Convert.ToUInt32(this.DeviceId3);
                                    this.Port3 = attribute;
                                    break;

                                case 4:
                                    this.VendorId4 = reader.GetAttribute("vendorId");
                                    vendorId = Convert.ToUInt32(this.VendorId4);
                                    this.DeviceId4 = reader.GetAttribute("deviceId");
                                    deviceId = Convert.ToUInt32(this.DeviceId4);
                                    this.Port4 = attribute;
                                    break;
                            }
                        }
                        if (reader.LocalName.Equals("Features"))
                        {
                            // Any dataStorage value that ParseBoolean treats as true switches
                            // master control to 0x23.
                            if (EcXmlUtility.ParseBoolean(reader.GetAttribute("dataStorage")))
                            {
                                masterControl = 0x23;
                            }
                        }
                        if (reader.LocalName.Equals("ProcessDataIn"))
                        {
                            // The block's total bit length. It is used raw for PDO padding and the
                            // array fallback, and only encoded after the pass. Convert.ToByte
                            // throws above 255 bits.
                            processDataInLength = Convert.ToByte(reader.GetAttribute("bitLength"));
                            // The block has one of two forms. An inline Datatype holds RecordItems
                            // directly. A DatatypeRef points to a Datatype defined in the
                            // document's DatatypeCollection.
                            XmlReader dataReader = reader.ReadSubtree();
                            while (dataReader.Read())
                            {
                                byte bitOffset;
                                if (dataReader.LocalName.Equals("Datatype"))
                                {
                                    XmlReader recordReader = dataReader.ReadSubtree();
                                    while (recordReader.Read())
                                    {
                                        // Each RecordItem becomes one PDO entry at its bitOffset.
                                        // Its type comes from an inline SimpleDatatype or from a
                                        // referenced Datatype, and its name from a Text lookup.
                                        if ((recordReader.NodeType == XmlNodeType.Element) && recordReader.LocalName.Equals("RecordItem"))
                                        {
                                            bitOffset = Convert.ToByte(recordReader.GetAttribute("bitOffset"));
                                            XmlReader itemReader = recordReader.ReadSubtree();
                                            while (itemReader.Read())
                                            {
                                                if (itemReader.NodeType == XmlNodeType.Element)
                                                {
                                                    if (itemReader.LocalName.Equals("SimpleDatatype"))
                                                    {
                                                        // Only IntegerT, UIntegerT and BooleanT are renamed.
                                                        // Any other type name passes through unchanged.
                                                        // Booleans are forced to 1 bit whatever bitLength
                                                        // says.
                                                        inputDatatype = itemReader.GetAttribute("xsi:type");
                                                        inputSize = Convert.ToUInt32(recordReader.GetAttribute("bitLength"));
                                                        if (inputDatatype == "IntegerT")
                                                        {
                                                            inputDatatype = "INT";
                                                        }
                                                        if (inputDatatype == "UIntegerT")
                                                        {
                                                            inputDatatype = "UINT";
                                                        }
                                                        if (inputDatatype == "BooleanT")
                                                        {
                                                            inputDatatype = "BOOL";
                                                            inputSize = 1;
                                                        }
                                                    }
                                                    // A referenced item type is resolved by rescanning
                                                    // the whole document from byte 0 on a new stream, so
                                                    // `_stream`'s position is untouched.
                                                    if (itemReader.LocalName.Equals("DatatypeRef"))
                                                    {
                                                        string datatypeId = itemReader.GetAttribute("datatypeId");
                                                        _streamTemp = new MemoryStream(_data);
                                                        XmlReader documentReader = XmlReader.Create(_streamTemp);
                                                        documentReader.MoveToContent();
                                                        while (documentReader.Read())
                                                        {
                                                            if ((documentReader.NodeType == XmlNodeType.Element) && documentReader.LocalName.Equals("DatatypeCollection"))
                                                            {
                                                                XmlReader collectionReader = documentReader.ReadSubtree();
                                                                while (collectionReader.Read())
                                                                {
                                                                    // The matching Datatype supplies both the type name
                                                                    // and the bit length, and they are normalised as for
                                                                    // the inline form.
                                                                    if (collectionReader.LocalName.Equals("Datatype") && (collectionReader.GetAttribute("id") == datatypeId))
                                                                    {
                                                                        inputDatatype = collectionReader.GetAttribute("xsi:type");
                                                                        inputSize = Convert.ToUInt32(collectionReader.GetAttribute("bitLength"));
                                                                        if (inputDatatype == "IntegerT")
                                                                        {
                                                                            inputDatatype = "INT";
                                                                        }
                                                                        if (inputDatatype == "UIntegerT")
                                                                        {
                                                                            inputDatatype = "UINT";
                                                                        }
                                                                        if (inputDatatype == "BooleanT")
                                                                        {
                                                                            inputDatatype = "BOOL";
                                                                            inputSize = 1;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // The name is the text of the Text element whose id
                                                    // matches textId, or "error" when no such element
                                                    // exists.
                                                    if (itemReader.LocalName.Equals("Name"))
                                                    {
                                                        inputName = this.GetRealName(itemReader.GetAttribute("textId"));
                                                    }
                                                }
                                            }
                                            // Records the item under its bit offset. Nothing is
                                            // stored when the port's input PDO does not exist.
                                            this.CreatePdoInputEntry(portNr, inputName, inputDatatype, inputSize, bitOffset);
                                        }
                                    }
                                    // Lays out the items collected for this block, then empties
                                    // the collection so the output block starts fresh.
                                    this.WriteInputPdos(portNr, processDataInLength);
                                }
                                // Block-level reference: the referenced Datatype is found in
                                // DatatypeCollection, and its RecordItems are handled as in the
                                // inline form.
                                if (dataReader.LocalName.Equals("DatatypeRef"))
                                {
                                    string datatypeId = reader.GetAttribute("datatypeId");
                                    _streamTemp = new MemoryStream(_data);
                                    XmlReader documentReader = XmlReader.Create(_streamTemp);
                                    documentReader.MoveToContent();
                                    while (documentReader.Read())
                                    {
                                        if ((documentReader.NodeType == XmlNodeType.Element) && documentReader.LocalName.Equals("DatatypeCollection"))
                                        {
                                            XmlReader collectionReader = documentReader.ReadSubtree();
                                            while (collectionReader.Read())
                                            {
                                                if (collectionReader.LocalName.Equals("Datatype") && (collectionReader.GetAttribute("id") == datatypeId))
                                                {
                                                    // Walks only the matched Datatype's subtree, so
                                                    // RecordItems of other datatypes in the collection
                                                    // are not picked up.
                                                    XmlReader recordReader = collectionReader.ReadSubtree();
                                                    while (recordReader.Read())
                                                    {
                                                        if ((recordReader.NodeType == XmlNodeType.Element) && recordReader.LocalName.Equals("RecordItem"))
                                                        {
                                                            bitOffset = Convert.ToByte(recordReader.GetAttribute("bitOffset"));
                                                            XmlReader itemReader = recordReader.ReadSubtree();
                                                            while (itemReader.Read())
                                                            {
                                                                if (itemReader.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (itemReader.LocalName.Equals("SimpleDatatype"))
                                                                    {
                                                                        inputDatatype = itemReader.GetAttribute("xsi:type");
                                                                        inputSize = Convert.ToUInt32(itemReader.GetAttribute("bitLength"));
                                                                        if (inputDatatype == "IntegerT")
                                                                        {
                                                                            inputDatatype = "INT";
                                                                        }
                                                                        if (inputDatatype == "UIntegerT")
                                                                        {
                                                                            inputDatatype = "UINT";
                                                                        }
                                                                        if (inputDatatype == "BooleanT")
                                                                        {
                                                                            inputDatatype = "BOOL";
                                                                            inputSize = 1;
                                                                        }
                                                                    }
                                                                    if (itemReader.LocalName.Equals("Name"))
                                                                    {
                                                                        inputName = this.GetRealName(itemReader.GetAttribute("textId"));
                                                                    }
                                                                }
                                                            }
                                                            this.CreatePdoInputEntry(portNr, inputName, inputDatatype, inputSize, bitOffset);
                                                        }
                                                    }
                                                    // Runs once for each matching Datatype, and each run
                                                    // clears the collected items.
                                                    this.WriteInputPdos(portNr, processDataInLength);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Mirror of the ProcessDataIn handling. It fills `_pdoOutputData` and the
                        // port's output PDO instead.
                        if (reader.LocalName.Equals("ProcessDataOut"))
                        {
                            processDataOutLength = Convert.ToByte(reader.GetAttribute("bitLength"));
                            XmlReader dataReader = reader.ReadSubtree();
                            while (dataReader.Read())
                            {
                                byte bitOffset;
                                // Inline record form for outputs. Each RecordItem again becomes
                                // one entry keyed by bitOffset.
                                if (dataReader.LocalName.Equals("Datatype"))
                                {
                                    XmlReader recordReader = dataReader.ReadSubtree();
                                    while (recordReader.Read())
                                    {
                                        if ((recordReader.NodeType == XmlNodeType.Element) && recordReader.LocalName.Equals("RecordItem"))
                                        {
                                            bitOffset = Convert.ToByte(recordReader.GetAttribute("bitOffset"));
                                            XmlReader itemReader = recordReader.ReadSubtree();
                                            while (itemReader.Read())
                                            {
                                                if (itemReader.NodeType == XmlNodeType.Element)
                                                {
                                                    if (itemReader.LocalName.Equals("SimpleDatatype"))
                                                    {
                                                        outputDatatype = itemReader.GetAttribute("xsi:type");
                                                        outputSize = Convert.ToUInt32(itemReader.GetAttribute("bitLength"));
                                                        if (outputDatatype == "IntegerT")
                                                        {
                                                            outputDatatype = "INT";
                                                        }
                                                        if (outputDatatype == "UIntegerT")
                                                        {
                                                            outputDatatype = "UINT";
                                                        }
                                                        if (outputDatatype == "BooleanT")
                                                        {
                                                            outputDatatype = "BOOL";
                                                            outputSize = 1;
                                                        }
                                                    }
                                                    if (itemReader.LocalName.Equals("DatatypeRef"))
                                                    {
                                                        string datatypeId = itemReader.GetAttribute("datatypeId");
                                                        _streamTemp = new MemoryStream(_data);
                                                        XmlReader documentReader = XmlReader.Create(_streamTemp);
                                                        documentReader.MoveToContent();
                                                        while (documentReader.Read())
                                                        {
                                                            if ((documentReader.NodeType == XmlNodeType.Element) && documentReader.LocalName.Equals("DatatypeCollection"))
                                                            {
                                                                XmlReader collectionReader = documentReader.ReadSubtree();
                                                                while (collectionReader.Read())
                                                                {
                                                                    if (collectionReader.LocalName.Equals("Datatype") && (collectionReader.GetAttribute("id") == datatypeId))
                                                                    {
                                                                        outputDatatype = collectionReader.GetAttribute("xsi:type");
                                                                        outputSize = Convert.ToUInt32(collectionReader.GetAttribute("bitLength"));
                                                                        if (outputDatatype == "IntegerT")
                                                                        {
                                                                            outputDatatype = "INT";
                                                                        }
                                                                        if (outputDatatype == "UIntegerT")
                                                                        {
                                                                            outputDatatype = "UINT";
                                                                        }
                                                                        if (outputDatatype == "BooleanT")
                                                                        {
                                                                            outputDatatype = "BOOL";
                                                                            outputSize = 1;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (itemReader.LocalName.Equals("Name"))
                                                    {
                                                        outputName = this.GetRealName(itemReader.GetAttribute("textId"));
                                                    }
                                                }
                                            }
                                            this.CreatePdoOutputEntry(portNr, outputName, outputDatatype, outputSize, bitOffset);
                                        }
                                    }
                                    // Lays out the collected output items against the raw output
                                    // bit length and clears them.
                                    this.WriteOutputPdos(portNr, processDataOutLength);
                                }
                                // Referenced record form for outputs. Resolution works as for
                                // inputs.
                                if (dataReader.LocalName.Equals("DatatypeRef"))
                                {
                                    string datatypeId = reader.GetAttribute("datatypeId");
                                    _streamTemp = new MemoryStream(_data);
                                    XmlReader documentReader = XmlReader.Create(_streamTemp);
                                    documentReader.MoveToContent();
                                    while (documentReader.Read())
                                    {
                                        if ((documentReader.NodeType == XmlNodeType.Element) && documentReader.LocalName.Equals("DatatypeCollection"))
                                        {
                                            XmlReader collectionReader = documentReader.ReadSubtree();
                                            while (collectionReader.Read())
                                            {
                                                if (collectionReader.LocalName.Equals("Datatype") && (collectionReader.GetAttribute("id") == datatypeId))
                                                {
                                                    XmlReader recordReader = collectionReader.ReadSubtree();
                                                    while (recordReader.Read())
                                                    {
                                                        if ((recordReader.NodeType == XmlNodeType.Element) && recordReader.LocalName.Equals("RecordItem"))
                                                        {
                                                            bitOffset = Convert.ToByte(recordReader.GetAttribute("bitOffset"));
                                                            XmlReader itemReader = recordReader.ReadSubtree();
                                                            while (itemReader.Read())
                                                            {
                                                                if (itemReader.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (itemReader.LocalName.Equals("SimpleDatatype"))
                                                                    {
                                                                        outputDatatype = itemReader.GetAttribute("xsi:type");
                                                                        outputSize = Convert.ToUInt32(itemReader.GetAttribute("bitLength"));
                                                                        if (outputDatatype == "IntegerT")
                                                                        {
                                                                            outputDatatype = "INT";
                                                                        }
                                                                        if (outputDatatype == "UIntegerT")
                                                                        {
                                                                            outputDatatype = "UINT";
                                                                        }
                                                                        if (outputDatatype == "BooleanT")
                                                                        {
                                                                            outputDatatype = "BOOL";
                                                                            outputSize = 1;
                                                                        }
                                                                    }
                                                                    if (itemReader.LocalName.Equals("Name"))
                                                                    {
                                                                        outputName = this.GetRealName(itemReader.GetAttribute("textId"));
                                                                    }
                                                                }
                                                            }
                                                            this.CreatePdoOutputEntry(portNr, outputName, outputDatatype, outputSize, bitOffset);
                                                        }
                                                    }
                                                    this.WriteOutputPdos(portNr, processDataOutLength);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Encodes the minimum cycle time as a 2-bit time base plus a 6-bit
                        // multiplier. The attribute is divided by 1000 first.
                        if (reader.LocalName.Equals("PhysicalLayer"))
                        {
                            double cycleTime = Convert.ToDouble(reader.GetAttribute("minCycleTime"));
                            cycleTime /= 1000.0;
                            // Band 0 steps by 0.1. For example, 2300 gives 2.3, then 2.3 / 0.1 =
                            // 23, so the encoded value is 23.
                            if ((cycleTime >= 0.0) && (cycleTime <= 6.3))
                            {
                                cycleTime /= 0.1;
                                minCycleTime = Convert.ToByte(cycleTime);
                                timeBase = 0;
                            }
                            else if ((cycleTime >= 6.3) && (cycleTime <= 31.6))
                            {
                                // Band 1 starts at 6.4 and steps by 0.4. For example, 10000 gives
                                // 10.0, then (10.0 - 6.4) / 0.4 = 9, so the encoded value is (1 <<
                                // 6) | 9 = 73. Convert.ToByte rounds to the nearest integer, which
                                // absorbs small floating-point errors.
                                cycleTime -= 6.4;
                                cycleTime /= 0.4;
                                minCycleTime = Convert.ToByte(cycleTime);
                                timeBase = 1;
                            }
                            else if ((cycleTime >= 32.0) && (cycleTime <= 132.8))
                            {
                                // Band 2 starts at 32 and steps by 1.6. Its top value, 132.8,
                                // gives (132.8 - 32) / 1.6 = 63, the largest value that fits in 6
                                // bits.
                                cycleTime -= 32.0;
                                cycleTime /= 1.6;
                                minCycleTime = Convert.ToByte(cycleTime);
                                timeBase = 2;
                            }
                            else if ((cycleTime >= 134.4) && (cycleTime <= 537.6))
                            {
                                // Band 3 starts at 134.4 and steps by 6.4, up to 537.6 = 63 steps.
                                // Values between bands, below 0 or above 537.6 match no branch, so
                                // minCycleTime and timeBase keep their earlier values.
                                cycleTime -= 134.4;
                                cycleTime /= 6.4;
                                minCycleTime = Convert.ToByte(cycleTime);
                                timeBase = 3;
                            }
                            // Combines the two parts, for example timeBase 2 with multiplier 5
                            // gives 0x80 | 5 = 133.
                            minCycleTime = (byte) ((timeBase << 6) | minCycleTime);
                            // Only the exact text "true" sets the SIO flag. It is applied to both
                            // length encodings after the pass.
                            if (reader.GetAttribute("sioSupported") == "true")
                            {
                                sio = 1;
                            }
                        }
                    }
                }
                // Encoded here, after the loop, so a PhysicalLayer element that appears after the
                // process data still affects the result.
                processDataInLength = this.CalculateProcessDataLength(processDataInLength, sio);
                processDataOutLength = this.CalculateProcessDataLength(processDataOutLength, sio);
                // Frame capability is always passed as 1. OffsetTime, CompatibleId and Reserved
                // are set to 0 inside EditInitCommand.
                this.EditInitCommand(deviceId, vendorId, ioLinkRevision, 1, masterControl, minCycleTime, processDataInLength, processDataOutLength, portNr);
            }

            /// <summary>
            /// Scans the whole document from the start, on a new stream, for a Text element whose
            /// id equals the given text id, and returns its value attribute. The first match wins.
            /// "error" is returned when none matches.
            /// </summary>
            private string GetRealName(string variableNameIn)
            {
                _streamForNames = new MemoryStream(_data);
                XmlReader reader = XmlReader.Create(_streamForNames);
                reader.MoveToContent();
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName.Equals("Text") && (reader.GetAttribute("id") == variableNameIn)))
                    {
                        return reader.GetAttribute("value");
                    }
                }
                return "error";
            }

            /// <summary>
            /// Builds the 20-byte port record and stores it as the data of the port's init command
            /// at 0x8000 + (portNr - 1) × 0x10, subindex 1. If the slave has no such init command,
            /// nothing changes.
            /// </summary>
            public void EditInitCommand(uint deviceId, uint vendorId, byte ioLinkRevision, byte frameCapability, ushort masterControl, byte minCycleTime, byte processDataInLength, byte processDataOutLength, int portNr)
            {
                EcEniSlaveXmlEl6224.IoLinkConfigBuilder builder = new EcEniSlaveXmlEl6224.IoLinkConfigBuilder();
                EcEniSlaveXmlEl6224.IoLinkConfigBuilder.Port port = new EcEniSlaveXmlEl6224.IoLinkConfigBuilder.Port()
                {
                    DeviceId = deviceId,
                    VendorId = vendorId,
                    CompatibleId = 0,
                    Reserved = 0,
                    OffsetTime = 0,
                    IoLinkRevision = ioLinkRevision,
                    FrameCapability = frameCapability,
                    MasterControl = masterControl,
                    MinCycleTime = minCycleTime,
                    ProcessDataInLength = processDataInLength,
                    ProcessDataOutLength = processDataOutLength
                };
                EcEniSlaveCoe.InitCmd initCmd = this._slave.CoeData.InitCmds.FirstOrDefault<EcEniSlaveCoe.InitCmd>(ic => ic.Index == 0x8000 + ((portNr - 1) * 0x10) && (ic.SubIndex == 1));
                if (initCmd != null)
                {
                    // The whole data array is replaced, not patched, and then passed to
                    // EditInitCmd so the CoE data records the change.
                    initCmd.Data = builder.GetData(port);
                    this._slave.CoeData.EditInitCmd(initCmd);
                }
            }

            /// <summary>
            /// Adds one input item, indexed 0x6000 + (portNr - 1) × 0x10 (port 2 gives 0x6010), but
            /// only if input PDO 0x1A00 + (portNr - 1) exists. Otherwise the item is dropped.
            /// </summary>
            private void CreatePdoInputEntry(int portNr, string variableNameIn, string datatypeIn, uint sizeIn, byte bitOffsetIn)
            {
                EcInfoPdo pdo = this._slave.SlaveConfig.Information.InputPdos.FirstOrDefault<EcInfoPdo>(p => p.Index == 0x1a00 + (portNr - 1));
                if (pdo != null)
                {
                    EcInfoPdoEntry entry = new EcInfoPdoEntry {
                        Name = variableNameIn,
                        Datatype = datatypeIn,
                        BitLen = sizeIn,
                        Index = (uint) (0x6000 + ((portNr - 1) * 0x10))
                    };
                    // The bit offset is the key, so WriteInputPdos can sort items by position. A
                    // repeated offset throws.
                    this._pdoInputData.Add(bitOffsetIn, entry);
                }
            }

            /// <summary>
            /// Output counterpart: index 0x7000 + (portNr - 1) × 0x10, added only when output PDO
            /// 0x1600 + (portNr - 1) exists.
            /// </summary>
            private void CreatePdoOutputEntry(int portNr, string variableNameOut, string datatypeOut, uint sizeOut, byte bitOffsetOut)
            {
                EcInfoPdo pdo = this._slave.SlaveConfig.Information.OutputPdos.FirstOrDefault<EcInfoPdo>(p => p.Index == 0x1600 + (portNr - 1));
                if (pdo != null)
                {
                    EcInfoPdoEntry entry = new EcInfoPdoEntry {
                        Name = variableNameOut,
                        Datatype = datatypeOut,
                        BitLen = sizeOut,
                        Index = (uint) (0x7000 + ((portNr - 1) * 0x10))
                    };
                    this._pdoOutputData.Add(bitOffsetOut, entry);
                }
            }

            /// <summary>
            /// Appends the collected items to the port's input PDO in bit-offset order. If any item
            /// is neither 1 bit nor a whole number of bytes, the block is mapped as a plain byte
            /// array instead. The collection is cleared in every case.
            /// </summary>
            private void WriteInputPdos(int portNr, uint processDataInLength)
            {
                // `num` tracks how many bits have been laid out so far, and `num2` is the next
                // subindex, starting at 1.
                uint num = 0;
                uint num2 = 1;
                bool flag = false;
                EcInfoPdo pdo = this._slave.SlaveConfig.Information.InputPdos.FirstOrDefault<EcInfoPdo>(p => p.Index == 0x1a00 + (portNr - 1));
                if (pdo != null)
                {
                    // Subindices are assigned in offset order even when the byte-array fallback is
                    // used. In that case the entries are numbered but not added.
                    foreach (KeyValuePair<byte, EcInfoPdoEntry> pair in from i in this._pdoInputData orderby i.Key select i)
                    {
                        pair.Value.Subindex = new uint?(num2);
                        num2++;
                        // A 1-bit flag or an 8-, 16- or 32-bit value keeps the detailed mapping. A
                        // 4-bit or 12-bit item forces the byte-array fallback.
                        if ((pair.Value.BitLen != 1) && ((pair.Value.BitLen % 8) != 0))
                        {
                            flag = true;
                        }
                    }
                    if (flag)
                    {
                        this.CreatePdoArrayEntry(pdo, processDataInLength, portNr, true);
                    }
                    else
                    {
                        foreach (KeyValuePair<byte, EcInfoPdoEntry> pair2 in from i in this._pdoInputData orderby i.Key select i)
                        {
                            // Fills any hole before an item's offset with a gap entry. For
                            // example, items at offset 0 (8 bits) and offset 16 (16 bits) produce
                            // item 8, gap 8, item 16.
                            if (pair2.Key > num)
                            {
                                uint length = pair2.Key - num;
                                this.AddIoddAlignmentPdoEntry(pdo, length);
                                num += length;
                            }
                            pdo.PdoEntries.Add(pair2.Value);
                            // Recomputes the PDO's total bit length after every addition, so it
                            // stays current after each step.
                            pdo.CalcBitLen();
                            num += pair2.Value.BitLen;
                        }
                        // Pads the end up to the block's raw bit length. In the example above, a
                        // 40-bit block gets a final 8-bit gap after reaching 32 bits.
                        if (num < processDataInLength)
                        {
                            uint num4 = processDataInLength - num;
                            this.AddIoddAlignmentPdoEntry(pdo, num4);
                        }
                    }
                }
                this._pdoInputData.Clear();
            }

            /// <summary>
            /// Output counterpart of WriteInputPdos. It uses output PDO 0x1600 + (portNr - 1), the
            /// same layout rules and the same clearing of collected items.
            /// </summary>
            private void WriteOutputPdos(int portNr, uint processDataOutLength)
            {
                uint num = 0;
                uint num2 = 1;
                bool flag = false;
                EcInfoPdo pdo = this._slave.SlaveConfig.Information.OutputPdos.FirstOrDefault<EcInfoPdo>(p => p.Index == 0x1600 + (portNr - 1));
                if (pdo != null)
                {
                    foreach (KeyValuePair<byte, EcInfoPdoEntry> pair in from i in this._pdoOutputData orderby i.Key select i)
                    {
                        pair.Value.Subindex = new uint?(num2);
                        num2++;
                        if ((pair.Value.BitLen != 1) && ((pair.Value.BitLen % 8) != 0))
                        {
                            flag = true;
                        }
                    }
                    if (flag)
                    {
                        this.CreatePdoArrayEntry(pdo, processDataOutLength, portNr, false);
                    }
                    else
                    {
                        // Same gap-filling as for inputs: offsets in ascending order, a gap entry
                        // for each hole, and padding to the block's length afterwards.
                        foreach (KeyValuePair<byte, EcInfoPdoEntry> pair2 in from i in this._pdoOutputData orderby i.Key select i)
                        {
                            if (pair2.Key > num)
                            {
                                uint length = pair2.Key - num;
                                this.AddIoddAlignmentPdoEntry(pdo, length);
                                num += length;
                            }
                            pdo.PdoEntries.Add(pair2.Value);
                            pdo.CalcBitLen();
                            num += pair2.Value.BitLen;
                        }
                        if (num < processDataOutLength)
                        {
                            uint num4 = processDataOutLength - num;
                            this.AddIoddAlignmentPdoEntry(pdo, num4);
                        }
                    }
                }
                this._pdoOutputData.Clear();
            }

            /// <summary>
            /// Adds a placeholder entry of the given bit length with index 0, subindex 0 and no
            /// name or type. It holds space without mapping a variable.
            /// </summary>
            private void AddIoddAlignmentPdoEntry(EcInfoPdo pdo, uint length)
            {
                EcInfoPdoEntry item = new EcInfoPdoEntry {
                    Index = 0,
                    Subindex = 0,
                    BitLen = length,
                    Name = null,
                    Datatype = null,
                    SortingOrder = 0
                };
                pdo.PdoEntries.Add(item);
                pdo.CalcBitLen();
            }

            /// <summary>
            /// Fallback mapping: one USINT entry of 8 bits per whole byte of the block, named
            /// "Process Data [0]", "Process Data [1]" and so on, with subindices from 1. Integer
            /// division drops leftover bits, so a 20-bit block gets 2 entries and a block shorter
            /// than 8 bits gets none.
            /// </summary>
            private void CreatePdoArrayEntry(EcInfoPdo pdo, uint length, int portNr, bool input)
            {
                for (uint i = 0; i < (length / 8); i++)
                {
                    EcInfoPdoEntry item = new EcInfoPdoEntry {
                        Name = "Process Data [" + i.ToString() + "]",
                        Datatype = "USINT",
                        BitLen = 8,
                        Subindex = new uint?(i + 1)
                    };
                    // Inputs are indexed from 0x6000 and outputs from 0x7000, with 0x10 per port.
                    if (input)
                    {
                        item.Index = (uint) (0x6000 + ((portNr - 1) * 0x10));
                    }
                    else
                    {
                        item.Index = (uint) (0x7000 + ((portNr - 1) * 0x10));
                    }
                    pdo.PdoEntries.Add(item);
                    pdo.CalcBitLen();
                }
            }

            /// <summary>
            /// Turns a bit length into the byte sent in the init command. 0 stays 0. Lengths of 1
            /// to 16 bits keep their value, with the SIO flag in bit 6: 16 bits with SIO gives 64 |
            /// 16 = 80.
            /// </summary>
            private byte CalculateProcessDataLength(byte length, byte sio)
            {
                if ((length != 0) && (length <= 16))
                {
                    length = (byte) ((sio << 6) | length);
                    return length;
                }
                // Longer blocks set bit 7 and store the byte count minus one. For example, 32 bits
                // without SIO gives 0x80 + (32 / 8 - 1) = 131, and with SIO gives 0xC0 + 3 = 195.
                if ((length != 0) && (length > 16))
                {
                    byte num = (byte) ((length / 8) - 1);
                    length = (byte) (0x80 | (sio << 6));
                    length = (byte) (length + num);
                }
                return length;
            }

            /// <summary>
            /// Returns the product names in the description. For each ProductName element, the
            /// whole document is rescanned for PrimaryLanguage Text elements with the same id, and
            /// each match's value is collected. The returned object is the instance's own list, not
            /// a copy.
            /// </summary>
            public List<string> GetDeviceVariants()
            {
                _streamVariant = new MemoryStream(_data);
                XmlReader reader = XmlReader.Create(_streamVariant);
                reader.MoveToContent();
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && reader.LocalName.Equals("ProductName"))
                    {
                        this._deviceVariantId = reader.GetAttribute("textId");
                        // A new stream over `_data` is used for every ProductName, so each inner
                        // scan starts at byte 0 without moving the outer reader.
                        _streamVariantName = new MemoryStream(_data);
                        XmlReader nameReader = XmlReader.Create(_streamVariantName);
                        nameReader.MoveToContent();
                        while (nameReader.Read())
                        {
                            if ((nameReader.NodeType == XmlNodeType.Element) && nameReader.LocalName.Equals("PrimaryLanguage"))
                            {
                                XmlReader textReader = nameReader.ReadSubtree();
                                while (textReader.Read())
                                {
                                    // Only Text elements under PrimaryLanguage are checked, so a
                                    // name that appears only in other languages is not collected.
                                    if (textReader.LocalName.Equals("Text") && (this._deviceVariantId == textReader.GetAttribute("id")))
                                    {
                                        this._deviceVariantNames.Add(textReader.GetAttribute("value"));
                                    }
                                }
                            }
                        }
                    }
                }
                // A description with no ProductName, or with no matching text, yields an empty
                // list. The caller then skips variant selection.
                return this._deviceVariantNames;
            }
        }
    }
}
