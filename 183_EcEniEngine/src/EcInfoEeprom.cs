using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine {
    /// <summary>
    /// Content of the slave EEPROM
    /// </summary>
    internal class EcInfoEeprom {
        /// <summary>
        /// One parsed EEPROM category; a valid one holds at least one of the four value forms.
        /// </summary>
        public class Category {
            /// <summary>
            /// category type
            /// </summary>
            public uint CatNo { get; set; }

            /// <summary>
            /// binary data of each category
            /// </summary>
            public Byte[] Data { get; set; }

            /// <summary>
            /// string contents of each category
            /// </summary>
            public String DataString { get; set; }

            /// <summary>
            /// Workaround for proper mapping
            /// </summary>
            public Nullable<UInt16> DataUint { get; set; }

            /// <summary>
            /// Workaround for proper mapping
            /// </summary>
            public Nullable<UInt32> DataUdint { get; set; }
        }

        /// <summary>
        /// Workaround for proper mapping of back reference
        /// </summary>
        public EcInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// complete eeprom data (optional)
        /// </summary>
        public Byte[] Data { get; set; }

        /// <summary>
        /// byte size of eeprom (obligatory)
        /// </summary>
        public uint ByteSize { get; set; }

        /// <summary>
        /// initial eeprom data (obligatory)
        /// </summary>
        public Byte[] ConfigData { get; set; }

        /// <summary>
        /// initial boot mode mailbox configuration (object 8000:01 - 8000:04) see \ref cat_mailbox "Mailbox Category"
        /// </summary>
        public Byte[] BootStrap { get; set; }

        /// <summary>
        /// Workaround for proper mapping
        /// </summary>
        public Boolean DeviceEmulation {
            get {
                // Full Data takes precedence over ConfigData.
                Byte[] data = Data ?? ConfigData;
                // Without any EEPROM data emulation is assumed; otherwise bit 0 of byte 1 decides,
                // so data shorter than two bytes throws.
                return data == null || ((data[1] & (1 << 0)) != 0);
            }
        }

        /// <summary>
        /// There are slaves with optional, missing unit clock, where we need more information about the PDI
        /// </summary>
        public Boolean AssignToPdi { get; set; }

        /// <summary>
        /// Workaround for proper mapping, list of categories
        /// </summary>
        public List<Category> Categories { get; set; }

        /// <summary>
        /// Constructor for element \ref eeprom_value "Eeprom"
        /// </summary>
        /// <param name="slave">slave-object</param>
        public EcInfoEeprom(EcInfoSlave slave) {
            InformationSlave = slave;
            Categories = new List<Category>();
        }

        /// <summary>
        /// Deserializes eeprom information from xml
        /// </summary>
        /// <param name="serInfo">serialization info</param>
        /// <param name="eepromNode">xml element referencing 'Eeprom'</param>
        /// <param name="slave">slave info-object</param>
        /// <returns>deserialized object</returns>
        public static EcInfoEeprom DeserializeXml(EcSerializationInfo serInfo, XPathNavigator eepromNode, EcInfoSlave slave) {
            if (eepromNode == null) {
                return null;
            }

            // The subtree is copied into its own document so the category lookup below runs
            // against a root holding the 'Eeprom' element.
            XmlReader reader = eepromNode.ReadSubtree();
            XPathDocument doc = new XPathDocument(reader);
            XPathNavigator navigator = doc.CreateNavigator();

            EcInfoEeprom eepromInfo = new EcInfoEeprom(slave);

            // 'AssignToPdi'
            string assignToPdi = eepromNode.GetAttribute("AssignToPdi", "");
            if (assignToPdi != string.Empty) {
                eepromInfo.AssignToPdi = EcXmlUtility.ParseBoolean(assignToPdi);
            }

            // 'Data'
            XPathNavigator dataNode = eepromNode.SelectSingleNode("Data");
            // Full 'Data' and the ByteSize/ConfigData form are exclusive: when Data exists, size,
            // config, bootstrap and categories are all ignored.
            if (dataNode != null) {
                eepromInfo.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);

                if (eepromInfo.Data == null) {
                    EcXmlUtility.ReportEsiError(serInfo, dataNode, "Eeprom.Data");
                }
            } else {
                // 'ByteSize'
                XPathNavigator sizeNode = eepromNode.SelectSingleNode("ByteSize");
                // UInt32.MaxValue is the parse failure marker; the error is reported and the
                // marker value is kept.
                eepromInfo.ByteSize = EcXmlUtility.ParseUint(serInfo, sizeNode);
                if (eepromInfo.ByteSize == UInt32.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, sizeNode, "Eeprom.ByteSize");
                }

                // 'ConfigData'
                XPathNavigator configNode = eepromNode.SelectSingleNode("ConfigData");
                // ConfigData is treated as obligatory here: a missing element is reported like
                // invalid content.
                eepromInfo.ConfigData = configNode != null ? EcXmlUtility.ParseHexBinary(configNode.Value) : null;

                if (eepromInfo.ConfigData == null) {
                    EcXmlUtility.ReportEsiError(serInfo, configNode, "Eeprom.ConfigData");
                }

                // 'BootStrap'
                XPathNavigator bootNode = eepromNode.SelectSingleNode("BootStrap");
                if (bootNode != null) {
                    eepromInfo.BootStrap = EcXmlUtility.ParseHexBinary(bootNode.Value);

                    // The bootstrap must be exactly 8 bytes; a wrong length is reported but the
                    // data is still kept.
                    if (eepromInfo.BootStrap == null || eepromInfo.BootStrap.Length != 8) {
                        EcXmlUtility.ReportEsiError(serInfo, bootNode, "Eeprom.BootStrap");
                    }
                }

                XPathNavigator eepromEl = navigator.SelectSingleNode("Eeprom");
                if (eepromEl != null) {
                    XPathNodeIterator categoryIt = eepromEl.Select("Category");
                    while (categoryIt.MoveNext()) {
                        if (categoryIt.Current != null) {
                            Category eepromCat = new Category();

                            XPathNavigator categoryType = categoryIt.Current.SelectSingleNode("CatNo");
                            if (categoryType != null) {
                                eepromCat.CatNo = EcXmlUtility.ParseUint(categoryType.Value, null, null);

                                // Compared against Int32.MaxValue, not UInt32.MaxValue, so the
                                // failure check here differs from the other uint parses.
                                if (eepromCat.CatNo == Int32.MaxValue) {
                                    EcXmlUtility.ReportEsiError(serInfo, categoryType, "Eeprom.Category.CatNo");
                                    continue;
                                }
                            }

                            // 'Data'
                            XPathNavigator categoryData = categoryIt.Current.SelectSingleNode("Data");
                            if (categoryData != null) {
                                eepromCat.Data = EcXmlUtility.ParseHexBinary(categoryData.Value);
                            }

                            // 'DataString'
                            XPathNavigator categoryString = categoryIt.Current.SelectSingleNode("DataString");
                            if (categoryString != null) {
                                eepromCat.DataString = categoryString.Value;
                            }

                            // 'DataUINT'
                            XPathNavigator categoryUint = categoryIt.Current.SelectSingleNode("DataUINT");
                            if (categoryUint != null) {
                                uint categoryTypeUint = EcXmlUtility.ParseHexUInt32(serInfo, categoryUint);
                                // Values above 65535 do not fit DataUint and are silently left
                                // unset.
                                if (categoryTypeUint != UInt32.MaxValue && categoryTypeUint <= UInt16.MaxValue) {
                                    eepromCat.DataUint = (UInt16) categoryTypeUint;
                                }
                            }

                            // 'DataUDINT'
                            XPathNavigator categoryUdint = categoryIt.Current.SelectSingleNode("DataUDINT");
                            if (categoryUdint != null) {
                                uint categoryTypeUdint = EcXmlUtility.ParseHexUInt32(serInfo, categoryUdint);
                                if (categoryTypeUdint != UInt32.MaxValue) {
                                    eepromCat.DataUdint = categoryTypeUdint;
                                }
                            }

                            // at least one value must be available
                            if (eepromCat.Data == null && eepromCat.DataString == null && eepromCat.DataUint == null && eepromCat.DataUdint == null) {
                                // A category with no usable value is reported and skipped, so it
                                // never reaches Categories.
                                EcXmlUtility.ReportEsiError(serInfo, categoryType, "Eeprom.Category.Data");
                                continue;
                            }

                            eepromInfo.Categories.Add(eepromCat);
                        }
                    }
                }
            }

            return eepromInfo;
        }

        /// <summary>
        /// Serializes range to xml.
        /// </summary>
        /// <param name="writer">xml writer instance</param>
        public void SerializeToXml(XmlWriter writer) {
            writer.WriteStartElement("Eeprom");
            if (AssignToPdi) {
                writer.WriteAttributeString("AssignToPdi", "true");
            }

            // Writing mirrors reading: Data alone, or the ByteSize/ConfigData/BootStrap/Category
            // group.
            if (Data != null) {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            } else {
                writer.WriteElementString("ByteSize", ByteSize.ToString());
                writer.WriteElementString("ConfigData", EcXmlUtility.ToHexBinary(ConfigData));
                if (BootStrap != null) {
                    writer.WriteElementString("BootStrap", EcXmlUtility.ToHexBinary(BootStrap));
                }

                foreach (Category cat in Categories) {
                    writer.WriteStartElement("Category");

                    writer.WriteElementString("CatNo", cat.CatNo.ToString());

                    // Only the first non-null value form is written, in the order Data,
                    // DataString, DataUINT, DataUDINT; the rest are lost on write.
                    if (cat.Data != null) {
                        writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(cat.Data));
                    } else if (cat.DataString != null) {
                        writer.WriteElementString("DataString", cat.DataString);
                    } else if (cat.DataUint.HasValue) {
                        // Written as decimal text; ParseHexUInt32 reads text without a #x prefix
                        // as decimal, so the value round-trips.
                        writer.WriteElementString("DataUINT", cat.DataUint.ToString());
                    } else if (cat.DataUdint.HasValue) {
                        writer.WriteElementString("DataUDINT", cat.DataUdint.ToString());
                    }

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
    }
}
