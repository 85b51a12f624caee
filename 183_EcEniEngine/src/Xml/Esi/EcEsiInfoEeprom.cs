/*
 * Holds a slave's EEPROM description and converts it between ESI XML and objects. DeserializeXml
 * reads either a raw Data blob or, when Data is absent, ByteSize, ConfigData, an optional
 * BootStrap block and a list of Category entries. Malformed parts are reported through
 * EcXmlUtility.ReportEsiError, and the partly filled object is still returned. SerializeToXml
 * writes the same two shapes back, choosing between them by whether Data is null. DeviceEmulation
 * is not stored; it is derived from the EEPROM bytes each time it is read.
 */
using System.Collections.Generic;

using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoEeprom
    {
        // static constructor --------------------------------------------------
        //


        // enums ---------------------------------------------------------------
        //

        // structs ------------------------------------------------------------
        //

        // class data members -------------------------------------------------------
        //


        // Construction / destruction ------------------------------------------
        //
        public EcEsiInfoEeprom(EcEsiInfoSlave slave)
        {
            // The owning slave is kept only as a back reference; none of the methods in this class
            // read it.
            InformationSlave = slave;
            // Categories starts empty, so DeserializeXml can add to it and SerializeToXml can
            // iterate it without a null check.
            Categories = new List<Category>();
        }


        // class methods -------------------------------------------------------
        // public:

        public EcEsiInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// Storage for sequence of data that do not have to be decoded inside the firmware
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Size of a new created EEPROM in bytes
        /// </summary>
        public uint ByteSize { get; set; }

        /// <summary>
        /// Data stored in EEPROM
        /// </summary>
        public byte[] ConfigData { get; set; }

        /// <summary>
        /// Boot strap mail box configuration data
        /// </summary>
        public byte[] BootStrap { get; set; }

        /// <summary>
        /// Device emulation
        /// </summary>
        public bool DeviceEmulation
        {
            get
            {
                // Device emulation enabled by default
                byte[] eeprom = Data ?? ConfigData;
                // Data takes precedence over ConfigData; with neither, or fewer than two bytes,
                // the flag falls back to true.
                if (eeprom == null || eeprom.Length < 2)
                {
                    return true;
                }
                // Bit 0 of byte 1 decides: a byte 1 of 0x0D gives true, 0x0C gives false.
                return (eeprom[1] & 0x01) != 0;
            }
        }


        /// <summary>
        /// Assign EEPROM content to PDI
        /// </summary>
        public bool AssignToPdi { get; set; }

        /// <summary>
        /// Filled only from the ConfigData form of the XML; when Data is present the list stays
        /// empty and is not written.
        /// </summary>
        public List<Category> Categories { get; set; }


        /// <summary>
        /// this class represents a category of EEPROM content
        /// </summary>
        public class Category
        {
            /// <summary>
            /// Stays 0 when the XML category has no CatNo element.
            /// </summary>
            public uint CatNo { get; set; }
            /// <summary>
            /// Deserialization may fill several payload fields, but SerializeToXml writes only one
            /// of them, the first that is non-null in the order Data, DataString, DataUint,
            /// DataUdint.
            /// </summary>
            public byte[] Data { get; set; }
            public string DataString { get; set; }
            public ushort? DataUint { get; set; }
            public uint? DataUdint { get; set; }
        }




        /// <summary>
        /// Returns null for a null node; otherwise an object is always returned, even when some
        /// parts failed and were reported.
        /// </summary>
        public static EcEsiInfoEeprom DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator eepromNode, EcEsiInfoSlave slave)
        {
            if (eepromNode == null)
            {
                return null;
            }
            // Copies the element into a document of its own, whose root has the Eeprom element as
            // its child; the category query below starts from that root.
            XPathNavigator nav = new XPathDocument(eepromNode.ReadSubtree()).CreateNavigator();
            EcEsiInfoEeprom eeprom = new EcEsiInfoEeprom(slave);

            // An absent attribute leaves AssignToPdi at false.
            string assignToPdi = eepromNode.GetAttribute("AssignToPdi", "");
            if (assignToPdi != string.Empty)
            {
                eeprom.AssignToPdi = EcXmlUtility.ParseBoolean(assignToPdi);
            }

            XPathNavigator eepromDataNode = eepromNode.SelectSingleNode("Data");
            // Data and the ByteSize/ConfigData group are alternatives; BootStrap and the
            // categories are read only in the second form.
            if (eepromDataNode != null)
            {
                eeprom.Data = EcXmlUtility.ParseHexBinary(eepromDataNode.Value);
                // A null result means the hex text could not be read; it is reported and Data
                // stays null.
                if (eeprom.Data == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, eepromDataNode, "Eeprom.Data");
                }
            }
            else
            {
                XPathNavigator byteSizeNode = eepromNode.SelectSingleNode("ByteSize");
                Debug.Assert(byteSizeNode != null);
                eeprom.ByteSize = EcXmlUtility.ParseUint(serInfo, byteSizeNode);
                // uint.MaxValue is treated as the parse failure value and reported.
                if (eeprom.ByteSize == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, byteSizeNode, "Eeprom.ByteSize");
                }

                XPathNavigator configDataNode = eepromNode.SelectSingleNode("ConfigData");
                Debug.Assert(configDataNode != null);
                eeprom.ConfigData = configDataNode != null ? EcXmlUtility.ParseHexBinary(configDataNode.Value) : null;
                // Both a missing element and unreadable hex end up here; the report receives the
                // node, which may be null.
                if (eeprom.ConfigData == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, configDataNode, "Eeprom.ConfigData");
                }

                XPathNavigator bootStrapNode = eepromNode.SelectSingleNode("BootStrap");
                if (bootStrapNode != null)
                {
                    // The bootstrap block must decode to exactly 8 bytes; any other length, for
                    // example 6, is reported but the bytes are still kept.
                    eeprom.BootStrap = EcXmlUtility.ParseHexBinary(bootStrapNode.Value);

                    // Bootstrap mailbox configuration always contains 8 bytes
                    if (eeprom.BootStrap == null || eeprom.BootStrap.Length != 8)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, bootStrapNode, "Eeprom.BootStrap");
                    }
                }

                // Categories are read from the copied subtree rather than from eepromNode itself.
                XPathNavigator catNo = nav.SelectSingleNode("Eeprom");
                if (catNo != null)
                {
                    XPathNodeIterator categoryNodeIt = catNo.Select("Category");
                    while (categoryNodeIt.MoveNext())
                    {
                        if (categoryNodeIt.Current == null) continue;

                        Category category = new Category();
                        XPathNavigator categoryNoNode = categoryNodeIt.Current.SelectSingleNode("CatNo");
                        if (categoryNoNode != null)
                        {
                            // CatNo is parsed without serInfo or node; a category that fails the
                            // check below is reported and skipped entirely.
                            category.CatNo = EcXmlUtility.ParseUint(categoryNoNode.Value, null, null);
                            if (category.CatNo == int.MaxValue)
                            {
                                EcXmlUtility.ReportEsiError(serInfo, categoryNoNode, "Eeprom.Category.CatNo");
                                continue;
                            }
                        }

                        XPathNavigator categoryDataNode = categoryNodeIt.Current.SelectSingleNode("Data");
                        if (categoryDataNode != null)
                        {
                            category.Data = EcXmlUtility.ParseHexBinary(categoryDataNode.Value);
                        }

                        XPathNavigator categoryDataStringNode = categoryNodeIt.Current.SelectSingleNode("DataString");
                        if (categoryDataStringNode != null)
                        {
                            category.DataString = categoryDataStringNode.Value;
                        }

                        XPathNavigator categoryDataUintNode = categoryNodeIt.Current.SelectSingleNode("DataUINT");
                        if (categoryDataUintNode != null)
                        {
                            // DataUINT is parsed as hex and kept only if it fits 16 bits; a parsed
                            // 131071 exceeds 65535 and is dropped without a report, leaving
                            // DataUint null.
                            uint val = EcXmlUtility.ParseHexUInt32(serInfo, categoryDataUintNode);
                            if (val != uint.MaxValue && val <= ushort.MaxValue)
                            {
                                category.DataUint = (ushort)val;
                            }
                        }

                        XPathNavigator categoryDataUdint = categoryNodeIt.Current.SelectSingleNode("DataUDINT");
                        if (categoryDataUdint != null)
                        {
                            // Any parsed value except uint.MaxValue, the failure marker, is kept.
                            uint val = EcXmlUtility.ParseHexUInt32(serInfo, categoryDataUdint);
                            if (val != uint.MaxValue)
                            {
                                category.DataUdint = val;
                            }
                        }

                        // A category with no payload at all is reported and left out of the list;
                        // any single payload is enough to keep it.
                        if (category.Data == null && category.DataString == null && category.DataUint == null && category.DataUdint == null)
                        {
                            EcXmlUtility.ReportEsiError(serInfo, categoryNoNode, "Eeprom.Category.Data");
                        }
                        else eeprom.Categories.Add(category);
                    }
                }
            }

            return eeprom;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            // The method returns here, before anything is written, when AssertArgument reports the
            // null check.
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!")) return;
            writer.WriteStartElement("Eeprom");

            // The attribute is written only when true, matching the false default used when
            // reading.
            if (AssignToPdi)
            {
                writer.WriteAttributeString("AssignToPdi", "true");
            }

            if (Data != null)
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }
            else
            {
                // This branch mirrors the reader: ByteSize and ConfigData are always written,
                // BootStrap only if present.
                writer.WriteElementString("ByteSize", ByteSize.ToString());
                writer.WriteElementString("ConfigData", EcXmlUtility.ToHexBinary(ConfigData));
                if (BootStrap != null)
                {
                    writer.WriteElementString("BootStrap", EcXmlUtility.ToHexBinary(BootStrap));
                }

                // Each category becomes one Category element holding its CatNo and a single
                // payload element.
                foreach (Category category in Categories)
                {
                    writer.WriteStartElement("Category");
                    writer.WriteElementString("CatNo", category.CatNo.ToString());
                    if (category.Data != null)
                    {
                        writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(category.Data));
                    }
                    else if (category.DataString != null)
                    {
                        writer.WriteElementString("DataString", category.DataString);
                    }
                    else if (category.DataUint.HasValue)
                    {
                        writer.WriteElementString("DataUINT", category.DataUint.ToString());
                    }
                    else if (category.DataUdint.HasValue)
                    {
                        writer.WriteElementString("DataUDINT", category.DataUdint.ToString());
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

    }
}
