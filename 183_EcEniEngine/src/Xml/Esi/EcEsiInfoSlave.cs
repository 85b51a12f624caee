using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>Represents a slave as defined in an ESI file.</summary>
    /// <remarks>This class allows to load/save ESI data from/to different sources.
    /// ESI data can be loaded/saved from XML source from the ESI file
    /// or from a EniConfig-specific XML file</remarks>
    public class EcEsiInfoSlave
    {
        #region IDevice attributes

        public EcEsiConfigSlave Configuration { get; protected set; }

        #region Type

        /// <summary>
        /// ProductCode Value (XML Type.ProductCode): EtherCAT Product Code. Mandatory
        /// </summary>
        public uint ProductCode { get; set; }

        /// <summary>
        ///  RevisionNo Value (XML Type.RevisionNo): EtherCAT Revision Number. Mandatory
        /// </summary>
        public uint? RevisionNo { get; set; }

        /// <summary>
        ///  SerialNumber Value (XML Type.SerialNo): EtherCAT Serial Number. Optional, default 0x00000000
        /// </summary>
        /// <remarks>Zero means not assigned. Revision 1.09 of the standard says:
        /// The special value 0x00000000 may be used when no dedicated serial number is provided.</remarks>
        public uint SerialNo { get; set; }

        /// <summary>
        ///  CheckProductCode Value (XML Type.CheckProductCode): Check mode for ProductCode. Default true
        /// </summary>
        public bool CheckProductCode { get; set; }
        /// <summary>
        ///  CheckRevisionNo Value (XML Type.CheckRevisionNo): Check mode for RevisionNo. Default ENone
        /// </summary>
        public EcEsiVersionCheckType CheckRevisionNo { get; set; }
        /// <summary>
        ///  CheckSerialNumber Value (XML Type.CheckSerialNo): Check mode for SerialNo. Default false
        /// </summary>
        public bool CheckSerialNo { get; set; }

        /// <summary>
        /// UseLrdLwr Value (XML Type.UseLrdLwr): If true Write_IO_Data uses LRD/LWR instead of APRD/APWR and FRMW command, default false
        /// </summary>
        /// <remarks>
        ///  Optional. Type: boolean. Default: false
        /// </remarks>
        private bool _useLrdLwr = false;
        public bool UseLrdLwr
        {
            get
            {
                return _useLrdLwr;
            }
            set
            {
                _useLrdLwr = value;
            }
        }

        /// <summary>
        /// Module PDO Group (XML Type.ModulePdoGroup): Preset the PDO Group of Modules
        /// </summary>
        /// <remarks>
        /// This Type setting works for modular devices such as the Bk1350/Bk1250 bus couplers.
        /// In some special cases this Type setting is required because the bus coupler is
        /// not  able to read the Module ID List from the FlashPROM of a HotConnect-Group.
        /// </remarks>
        public uint ModulePdoGroup { get; set; }

        public string Type { get; set; }

        #endregion

        #region Header

        /// <summary>
        /// Name Value (XML Name.Value)
        /// </summary>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// URL Value (XML URL.Value)
        /// </summary>
        public EcEsiText Url { get; set; }

        /// <summary>
        /// If True, this slave is a CoE slave of Class 'Specific Clock Interface'.
        /// </summary>
        public bool IsSci { get; set; }

        /// <summary>
        /// SCI 'Name' Value (XML SCI/Name.Value)
        /// </summary>
        public EcEsiText SciName { get; set; }

        /// <summary>
        /// If this slave is a CoE slave of Class 'Specific Clock Interface', this list contains
        /// a sub-device placeholder describing the SCI slave ports.
        /// </summary>
        public List<EcEsiInfoSubDevice> SubDevices { get; set; }

        /// <summary>
        /// Port information (physics). Direct settings are for '1K'.
        /// </summary>
        public string Physics { get; set; }

        /// <summary>
        /// <see cref="EcEsiPortInfo"/> deserialized as port information from the <see cref="Physics"/> string.
        /// </summary>
        public EcEsiPortInfo PortPhysics
        {
            // A new port-info object is parsed from Physics on every read, so changes to the
            // returned object are not kept.
            get
            {
                var portInfo = new EcEsiPortInfo();
                portInfo.Parse(Physics);
                return portInfo;
            }
        }

        /// <summary>
        /// Don't show this slave in the hardware list of TwinCAT if true
        /// </summary>
        public bool Invisible { get; set; }

        public uint? Crc32 { get; set; }

        public byte[] IconAsBytes { get; set; }
        #endregion


        #region Information

        public EcEsiInfo Info { get; set; }

        public EcEsiEsc Esc { get; set; }

        /// <summary>
        /// Returns the first profile of the Profiles list.
        /// If no profile has been defined, the function returns null.
        /// </summary>
        public EcEsiInfoProfile FirstProfile
        {
	        get { return (Profiles != null && Profiles.Count > 0) ? Profiles[0] : null; }
        }

        internal List<EcEsiInfoProfile> Profiles { get; set; }

        public List<EcEsiInfoFmmu> Fmmus { get; protected set; }

        public List<EcEsiInfoSyncManager> SyncManagers { get; protected set; }

        public List<EcEsiInfoSyncUnit> SyncUnits { get; protected set; }

        #endregion

        #region PDO

        /// <summary>
        /// Stores all PDOs with a type <c>IsOutput = True</c>.
        /// </summary>
        /// <remarks>A PDO can be both IsInput and IsOutput.</remarks>
        public List<EcEsiInfoPdo> OutputPdos { get; protected set; }

        /// <summary>
        /// Stores all PDOs with a type <c>IsInput = True</c>.
        /// </summary>
        /// <remarks>A PDO can be both IsInput and IsOutput.</remarks>
        public List<EcEsiInfoPdo> InputPdos { get; protected set; }

        #endregion

        #region Used for CoE

        public EcEsiInfoMailbox Mailbox { get; set; }

        #endregion

        #region Used for OverSampling and DC mode

        public EcEsiInfoDc Dc { get; set; }

        #endregion

        #region DS-402

        public EcEsiInfoSlotList Slots { get; set; }

        #endregion

        #region EEPROM

        public EcEsiInfoEeprom Eeprom { get; set; }
        #endregion

        /// <summary>
        /// VendorSpecific Value (XML VendorSpecific): Data Blob for vendor-specific data. Not supported by TcModuleManager
        /// </summary>
        public XmlDocument VendorSpecific { get; set; }

        public EcEsiInfoReferenceList InfoReferenceList { get; set; }

        /// <summary>
        ///  Modules Cache (XML ModulesCache)
        /// </summary>
        public EcEsiConfigModulesCache ModulesCache { get; set; }

        /// <summary>
        /// True when any input or output PDO defines both an oversampling factor and an index
        /// increment.
        /// </summary>
        public bool DcWithOversampling
        {
        	get
            {
                return 
                (InputPdos != null && InputPdos.Any(pdo => pdo.OsFac.HasValue && pdo.OsIndexInc.HasValue)) ||
                (OutputPdos != null && OutputPdos.Any(pdo => pdo.OsFac.HasValue && pdo.OsIndexInc.HasValue));
	        }
        }

        public bool DcSupported
        {
	        get { return Dc != null && Dc.OpModes != null && Dc.OpModes.Count > 0; }
        }

        public bool MailboxSupported
        {
        	get { return Mailbox != null; }
        }
        #endregion

        #region Helper

        /// <summary>
        /// Check if terminal info has been fully loaded.
        /// </summary>
        public bool InfoLoaded()
        {
            // InputPdos is null until loaded only if a caller or subclass resets it, since the
            // constructor and the deserializer both assign a list.
            return InputPdos != null;
        }
        #endregion

        #region Constructors and serialization
        /// <summary>
        /// Sets the defaults that apply when the matching XML attributes are absent. They match the
        /// values SerializeTypeToXml leaves out.
        /// </summary>
        public EcEsiInfoSlave(EcEsiConfigSlave esiConfig)
        {
            Configuration = esiConfig;

            // default Values
            Type = "";
            CheckProductCode = true;
            CheckRevisionNo = EcEsiVersionCheckType.ENone;
            CheckSerialNo = false;
            UseLrdLwr = false;
            ModulePdoGroup = 0;

            Fmmus = new List<EcEsiInfoFmmu>();
            InputPdos = new List<EcEsiInfoPdo>();
            OutputPdos = new List<EcEsiInfoPdo>();
            SyncManagers = new List<EcEsiInfoSyncManager>();
            SyncUnits = new List<EcEsiInfoSyncUnit>();
            SubDevices = new List<EcEsiInfoSubDevice>();
            InfoReferenceList = new EcEsiInfoReferenceList();
            ModulesCache = new EcEsiConfigModulesCache();
            Profiles = new List<EcEsiInfoProfile>();
        }

        private void DeserializeTypeXml(EcEsiSerializationInfo serInfo, XPathNavigator typeNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null,"EcEsiInfoSlave.DeserializeTypeXml: serInfo is null.")) { return; }

            // Assign the type information
            string strProductCode = typeNode.GetAttribute("ProductCode", "");
            string name = typeNode.TypedValue.ToString();
            // Invisible EL9xxx terminals may omit ProductCode. This only works because
            // DeserializeHeaderXml reads Invisible before it calls this method. The digits after
            // "EL" are taken as decimal, written as hex, and "3050" is appended. For example,
            // "EL9011" gives 9011 = 0x2333, so the result is "#x23333050".
            if (strProductCode == string.Empty && name.StartsWith("EL9") && this.Invisible)
            {
                // WORKAROUND: derive the product code from the type name of invisible EL9xxx terminals.
                string productCode = name.Substring(2);
                // Throws FormatException if the name has anything other than digits after "EL",
                // such as "EL9011-0010".
                uint numericProductCode = Convert.ToUInt32(productCode);
                productCode = string.Format("{0:X}", numericProductCode);
                strProductCode = "#x" + productCode + "3050";
            }
            if (strProductCode == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.ProductCode (Attribute)");
            }
            else
            {
                ProductCode = EcXmlUtility.ParseHexInt(strProductCode, serInfo, typeNode);
                // uint.MaxValue is the parser's failure marker, so a real product code of
                // 0xFFFFFFFF is also reported as an error.
                if (ProductCode == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.ProductCode (Attribute)");
                }
            }

            string revisionNo = typeNode.GetAttribute("RevisionNo", "");
            // For invisible EL9xxx terminals the revision is always forced to zero, even when the
            // file supplies one.
            if (name.StartsWith("EL9") && this.Invisible)
            {
                revisionNo = "0";
            }
            if (revisionNo == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.RevisionNo (Attribute)");
            }
            else
            {
                RevisionNo = EcXmlUtility.ParseHexInt(revisionNo, serInfo, typeNode);
                if (RevisionNo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.RevisionNo (Attribute)");
                }
            }

            string strSerialNo = typeNode.GetAttribute("SerialNo", "");
            if (strSerialNo != string.Empty)
            {
                SerialNo = EcXmlUtility.ParseHexInt(strSerialNo, serInfo, typeNode);
                if (SerialNo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.SerialNo (Attribute)");
                }
            }

            string strCheckProductCode = typeNode.GetAttribute("CheckProductCode", "");
            if (strCheckProductCode != string.Empty)
            {
                // Any value other than "EQ" turns the check off. When the attribute is absent, the
                // constructor default of true is kept.
                CheckProductCode = false;
                if (strCheckProductCode.Equals("EQ"))
                    CheckProductCode = true;
            }

            string strCheckRevisionNo = typeNode.GetAttribute("CheckRevisionNo", "");
            if (strCheckRevisionNo != string.Empty)
            {
                // The current value is passed in, presumably as the fallback when the text is not
                // recognised.
                CheckRevisionNo = EcEsiVersionCheckTypeHelper.Parse(CheckRevisionNo, strCheckRevisionNo);
            }

            string strCheckSerialNo = typeNode.GetAttribute("CheckSerialNo", "");
            if (strCheckSerialNo != string.Empty)
            {
                CheckSerialNo = false;
                if (strCheckSerialNo.Equals("EQ"))
                    CheckSerialNo = true;
            }

            string useLrdLwr = typeNode.GetAttribute("UseLrdLwr", "");
            if (useLrdLwr != string.Empty)
            {
                UseLrdLwr = EcXmlUtility.ParseBoolean(serInfo, useLrdLwr);
            }
            string modulePdoGroupStr = typeNode.GetAttribute("ModulePdoGroup", "");
            if (modulePdoGroupStr != string.Empty)
            {
                ModulePdoGroup = EcXmlUtility.ParseUint(modulePdoGroupStr, serInfo, typeNode);
                if (ModulePdoGroup == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, typeNode, "Type.ModulePdoGroup");
                }
            }
            // Type receives the full text value of the Type element, which is the string the EL9
            // checks above are made against.
            Type = typeNode.Value;
        }

        private void SerializeTypeToXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null,"SerializeTypeToXml: writer is null.")) { return; }

            writer.WriteStartElement("Type");
            // Written in decimal, with no "#x" prefix, although the ESI reader above parses these
            // attributes with ParseHexInt.
            writer.WriteAttributeString("ProductCode", ProductCode.ToString());
            // A null RevisionNo is written as an empty attribute.
            writer.WriteAttributeString("RevisionNo", RevisionNo.ToString());
            writer.WriteAttributeString("SerialNo", SerialNo.ToString());
            writer.WriteAttributeString("CheckProductCode", CheckProductCode ? "EQ" : "NEQ");
            if (CheckRevisionNo != EcEsiVersionCheckType.ENone)
            {
                writer.WriteAttributeString("CheckRevisionNo", EcEsiVersionCheckTypeHelper.GetName(CheckRevisionNo));
            }
            if (CheckSerialNo)
            {
                writer.WriteAttributeString("CheckSerialNo", "EQ");
            }
            if (UseLrdLwr)
            {
                writer.WriteAttributeString("UseLrdLwr", "true");
            }
            if (ModulePdoGroup != 0)
            {
                writer.WriteAttributeString("ModulePdoGroup", ModulePdoGroup.ToString());
            }
            writer.WriteValue(Type);
            writer.WriteEndElement();
        }

        #region Header
        private void DeserializeHeaderXml(EcEsiSerializationInfo serInfo, XPathNavigator deviceNode)
        {
            // Store important attributes of the device node
            Physics = deviceNode.GetAttribute("Physics", "");
            string strInvisible = deviceNode.GetAttribute("Invisible", "");
            if (strInvisible != string.Empty)
            {
                Invisible = EcXmlUtility.ParseBoolean(strInvisible);
            }
            string strCrc32 = deviceNode.GetAttribute("Crc32", "");
            if (strCrc32 != string.Empty)
            {
                Crc32 = EcXmlUtility.ParseHexIntB(strCrc32, serInfo, deviceNode);
                // The checksum is verified here, while the navigator still points at the Device
                // node, because the node's line number locates the text that is hashed.
                ValidateCrc32(serInfo, deviceNode, Crc32);
            }

            // The Sci element is looked up before the Type element is read, so IsSci is already
            // set when it is needed.
            XPathNavigator sciNode = deviceNode.SelectSingleNode("Sci");
            if (sciNode != null)
            {
                IsSci = true;
                SciName = EcXmlUtility.ParseMultiLangText(sciNode, "Name");
            }

            XPathNavigator typeNode = deviceNode.SelectSingleNode("Type");
            Debug.Assert(typeNode != null);
            DeserializeTypeXml(serInfo, typeNode);

            // A missing Physics attribute is reported, then replaced with "YY" so that PortPhysics
            // still has something to parse. EL9011 is exempt and always gets "K", even when the
            // file gives a value.
            if (Physics == string.Empty && !typeNode.TypedValue.Equals("EL9011"))
            {
                EcXmlUtility.ReportEsiError(serInfo, deviceNode, "Physics (Attribute)");
                Physics = "YY";
            }
            else if (typeNode.TypedValue.Equals("EL9011"))
                Physics = "K";   // EL9011 has no "physics-information"

            // From here the navigator is moved in place. It must be returned to the Device node at
            // the end, because the caller goes on to select child elements from the same
            // navigator.
            if (!deviceNode.MoveToFirstChild())
                return;
            do
            {
                string name = deviceNode.Name;
                if (name.Equals("Type"))
                {
                    // Already read, but necessary for loop control
                }
                else if (name.Equals("Name"))
                {
                    string lcTag = deviceNode.GetAttribute("LcId", "");
                    string value = deviceNode.Value;
                    // Repeated Name elements, one per language, are merged into one EcEsiText
                    // keyed by LcId.
                    if (Name==null) Name = new EcEsiText();
                    Name.Set(value, lcTag);
                }
                else if (name.Equals("URL"))
                {
                    string lcTag = deviceNode.GetAttribute("LcId", "");
                    string value = deviceNode.Value;
                    if (Url == null) Url = new EcEsiText();
                    Url.Set(value, lcTag);
                }
                else if (name.Equals("Info"))
                {
                    Info = EcEsiInfo.DeserializeXml(serInfo, deviceNode);
                }
                else if (name.Equals("ESC"))
                {
                    Esc = EcEsiEsc.DeserializeXml(serInfo, deviceNode);
                }
            } while (deviceNode.MoveToNext());
            deviceNode.MoveToParent(); //>>Description
        }

        private void SerializeHeaderToXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Physics", Physics);
            if (Invisible)
            {
                writer.WriteAttributeString("Invisible", Invisible.ToString());
            }
            if (Crc32 != null) writer.WriteAttributeString("Crc32", Crc32.ToString());
            SerializeTypeToXml(writer);
            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);
            EcXmlUtility.WriteMultiLangText(writer, "URL", Url);
            if (Info != null) Info.SerializeXml(writer);
            if (Esc != null) Esc.SerializeXml(writer);
        }
        #endregion

        /// <summary>
        /// De-serialize terminal data from an XML node.
        /// </summary>
        /// <remarks>This routine is used with vendor XML files and EniConfig-specific terminal XML files.
        /// The XML root node to be passed is the Device node "EtherCATInfo/Descriptions/Devices/Device".</remarks>
        internal void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator devNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null,"DeserializeXml: serInfo is null!")) { return; }
            if (DraneZa.Logger.InternalError.AssertArgument(devNode != null,"DeserializeXml: devNode is null!")) { return; }

            // The header must be read first. It fills RevisionNo, which the module-cache keys
            // below depend on, and it runs the CRC check while the navigator is still on the
            // Device node.
            DeserializeHeaderXml(serInfo, devNode);

            XPathNodeIterator subDevNodeIt = devNode.Select("SubDevice");
            SubDevices = EcEsiInfoSubDevice.DeserializeXml(serInfo, subDevNodeIt);

            XPathNodeIterator profileNodeIt = devNode.Select("Profile");
            Profiles = EcEsiInfoProfile.DeserializeXml(serInfo, profileNodeIt);

            XPathNodeIterator fmmiNodeIt = devNode.Select("Fmmu");
            Fmmus = EcEsiInfoFmmu.DeserializeXml(serInfo, fmmiNodeIt, this);

            XPathNodeIterator smNodeIt = devNode.Select("Sm");
            SyncManagers = EcEsiInfoSyncManager.DeserializeXml(serInfo, smNodeIt);

            XPathNodeIterator suNodeIt = devNode.Select("Su");
            SyncUnits = EcEsiInfoSyncUnit.DeserializeXml(serInfo, suNodeIt, this);

            XPathNodeIterator outputNodeIt = devNode.Select("RxPdo");
            OutputPdos = EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.EOutput, outputNodeIt);

            XPathNodeIterator inputNodeIt = devNode.Select("TxPdo");
            InputPdos = EcEsiInfoPdo.DeserializeXml(serInfo, EcEsiPdoType.EInput, inputNodeIt);

            XPathNavigator mailboxNode = devNode.SelectSingleNode("Mailbox");
            Mailbox = EcEsiInfoMailbox.DeserializeXml(serInfo, mailboxNode);

            XPathNavigator dcNode = devNode.SelectSingleNode("Dc");
            Dc = EcEsiInfoDc.DeserializeXml(serInfo, dcNode, this);

            XPathNavigator slotsNode = devNode.SelectSingleNode("Slots");
            Slots = EcEsiInfoSlotList.DeserializeXml(serInfo, slotsNode);

            XPathNavigator eepromNode = devNode.SelectSingleNode("Eeprom");
            Eeprom = EcEsiInfoEeprom.DeserializeXml(serInfo, eepromNode, this);

            // The list is cleared so that reloading, for example through LoadEsiDefaults, does not
            // duplicate references. The cache itself is kept and reused.
            InfoReferenceList.Clear();

            // Project files carry the module lists inline in a ModulesCache element. Vendor files
            // resolve the references collected for the device and load each referenced file at
            // most once per revision.
            if (serInfo.FileType == EcEsiSerializationInfo.EFileType.ECustom)
            {
                XPathNavigator cacheNode = devNode.SelectSingleNode("ModulesCache");
                if (cacheNode != null)
                {
                    ModulesCache.LoadConfiguration(serInfo, cacheNode);
                    XPathNodeIterator infoRefNodeIt = devNode.Select("InfoReference");
                    while (infoRefNodeIt.MoveNext())
                    {
                        Logger.InternalError.DebugAssert(infoRefNodeIt.Current != null, "infoRefNodeIt.Current != null");
                        string infoRef = infoRefNodeIt.Current.Value;

                        // Check if a matching module type list stored in the cache
                        if (!ModulesCache.ModulesCache.ContainsKey(infoRef))
                        {
                            string fileNameInfoRef = Path.GetFileName(infoRef);
                            if (fileNameInfoRef != null && ModulesCache.ModulesCache.ContainsKey(fileNameInfoRef))
                            {
                                infoRef = fileNameInfoRef;
                            }
                            string fileNameInfoRefRev = infoRef + (RevisionNo.HasValue ? "." + RevisionNo.ToString() : "");
                            if (fileNameInfoRef != null && ModulesCache.ModulesCache.ContainsKey(fileNameInfoRefRev))
                            {
                                infoRef = fileNameInfoRefRev;
                            }
                        }

                        // A reference that still cannot be found is skipped, so InfoReferenceList
                        // can hold fewer entries than the file lists.
                        if (Logger.InternalError.DebugAssert(ModulesCache.ModulesCache.ContainsKey(infoRef),
                                                             string.Format("InfoRef '{0}' not found in ModulesCache", infoRef)))
                        {
                            continue;
                        }
                        EcEsiInfoModuleTypeList modList = ModulesCache.ModulesCache[infoRef];

                        InfoReferenceList.Add(modList);
                    }
                }
            }
            else
            {
                List<EcEsiReference> refs = Configuration.Id.DeviceData.ModulesReferences;
                string currXmlSourceBak = serInfo.CurrentXmlSource;
                string sourceDir = Path.GetDirectoryName(serInfo.CurrentXmlSource);
                
                foreach (EcEsiReference infoRef in refs)
                {
                    string includeRef = infoRef.Filename;
                    // The cache key includes the revision, because the same module file can be
                    // parsed differently for each device revision.
                    string cacheRef = includeRef + (RevisionNo != null ? "." + RevisionNo.ToString() : "");
                    EcEsiInfoModuleTypeList modList;

                    // Cut out included modules info to accelerate file IO
                    if (ModulesCache.ModulesCache.ContainsKey(cacheRef))
                    {
                        modList = ModulesCache.ModulesCache[cacheRef];
                    }
                    else
                    {
                        // CurrentXmlSource is switched to the included file while it is parsed, so
                        // errors and checksums point at that file. The path is relative to the
                        // directory of the including file.
                        serInfo.CurrentXmlSource = Path.Combine(sourceDir ?? "", includeRef);
                        modList = new EcEsiInfoModuleTypeList(cacheRef);
                        modList.DeserializeXml(serInfo, infoRef.XmlNode);
                        ModulesCache.ModulesCache.Add(cacheRef, modList);
                    }

                    InfoReferenceList.Add(modList);
                }
                // The original source is restored, because later steps and callers still refer to
                // the device's own file.
                serInfo.CurrentXmlSource = currXmlSourceBak;
            }

            XPathNavigator vendorNode = devNode.SelectSingleNode("VendorSpecific");
            if (vendorNode != null)
            {
                VendorSpecific = new XmlDocument();
                // The VendorSpecific subtree is copied into a separate document, so it can be
                // written back verbatim without being interpreted.
                using (XmlWriter writer = VendorSpecific.CreateNavigator().AppendChild())
                {
                    vendorNode.WriteSubtree(writer);
                }
            }

            XPathNavigator xpImage16x14 = devNode.SelectSingleNode("ImageData16x14");
            if (xpImage16x14 != null)
                IconAsBytes = EcXmlUtility.ParseHexBinary(serInfo, xpImage16x14.Value);
        }

        /// <summary>
        /// Serialize terminal data to an XML node.
        /// </summary>
        internal void SerializeXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null,"SerializeXml: writer is null!")) { return; }

            writer.WriteStartElement("Information");

            SerializeHeaderToXml(writer);

            if (SubDevices != null)
            {
                EcEsiInfoSubDevice.SerializeToXml(writer, SubDevices);
            }
            
            if (Profiles != null)
            {
                EcEsiInfoProfile.SerializeToXml(writer, Profiles);
            }

            if ( Fmmus != null )
            {
                EcEsiInfoFmmu.SerializeToXml( writer, Fmmus );
            }

            if ( SyncManagers != null )
            {
                EcEsiInfoSyncManager.SerializeToXml( writer, SyncManagers );
            }

            if (SyncUnits != null)
            {
                EcEsiInfoSyncUnit.SerializeToXml(writer, SyncUnits);
            }

            if ( OutputPdos != null )
            {
                EcEsiInfoPdo.SerializeToXml( writer, OutputPdos );
            }

            if ( InputPdos != null )
            {
                EcEsiInfoPdo.SerializeToXml( writer, InputPdos );
            }

            // Used for CoE
            if ( Mailbox != null )
            {
                Mailbox.SerializeToXml( writer );
            }

            // Used for oversampling (only products with all distributed clock-capable axes)
            if ( Dc != null )
            {
                Dc.SerializeToXml( writer );
            }

            // DS slot
            if ( Slots != null )
            {
                Slots.SerializeToXml( writer );
            }

            if ( Eeprom != null )
            {
                Eeprom.SerializeToXml( writer );
            }

            // Include list of module definitions
            foreach (EcEsiInfoModuleTypeList modList in InfoReferenceList)
            {
                writer.WriteElementString("InfoReference", modList.ModulesFilename);
            }

            // Vendor-specific data
            if (VendorSpecific != null)
            {
                XPathNavigator vendorNodeNav = VendorSpecific.CreateNavigator();
                vendorNodeNav.WriteSubtree(writer);
            }

            // The whole modules cache is written with every device, so a project file can resolve
            // its InfoReference entries without the vendor files.
            ModulesCache.SaveConfiguration(writer);

            writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(IconAsBytes));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reload terminal descriptions from ESI templates.
        /// </summary>
        internal void LoadEsiDefaults(string languageTag)
        {
            Debug.Assert(Configuration != null, "cfg != null");

            var serInfo = new EcEsiSerializationInfo
            {
                SlaveConfiguration = Configuration,
                DeviceConfiguration = Configuration.ConfigurationDevice,
                FileType = EcEsiSerializationInfo.EFileType.EEsi,
                CurrentXmlSource = Configuration.Id.EsiFileName,
                LanguageTag = languageTag
            };
            DeserializeXml(serInfo, Configuration.Id.DeviceData.DeviceNode);
        }

        /// <summary>Calculates CRC32 Big Endian for info for device</summary>
        /// <remarks>EtherCATInfo Crc32 = ModuleProfileHeaderCrc32||ISO 3309(ProfilesPart)</remarks>
        internal static void ValidateCrc32(EcEsiSerializationInfo serInfo, XPathNavigator node, uint? crc32)
        {
            if (EcEniEngineDefaults.DisableCrc32Validation) return;
            // Zero and uint.MaxValue are skipped because ParseHexIntB and the other parsers use
            // uint.MaxValue to flag a failed parse, so such a value carries no checksum to
            // compare.
            if (crc32 == null || crc32.Value == 0 || crc32.Value == uint.MaxValue) return;
            // The check only runs for vendor ESI files with a known source path; project files
            // hold a rewritten description whose text no longer matches the stored checksum.
            if (serInfo == null || serInfo.FileType != EcEsiSerializationInfo.EFileType.EEsi || String.IsNullOrEmpty(serInfo.CurrentXmlSource)) return;
            var ixmlLineInfo = node as IXmlLineInfo;
            // The node must carry line information, because the checksummed text is located by
            // re-reading the source file from the node's line number.
            if (ixmlLineInfo == null) return;
            
            byte[] data;
            try
            {
                Stream sreader = EcEniFile.GlobalIoManager.GetReadEsiStream(serInfo.CurrentXmlSource);
                if (sreader == null) { return; }

                using (var reader = new StreamReader(sreader))
                {
                    int lineNo = 0;
                    var sb = new StringBuilder();
                    string tabString = null;
                    while (reader.Peek() >= 0)
                    {
                        string line = reader.ReadLine();                        

                        // Lines before the node's line are skipped. The counter is incremented
                        // after the comparison, so the first line kept is the one at index
                        // LineNumber (zero-based), which is the line just after the line
                        // IXmlLineInfo reports, since that number is one-based.
                        if (lineNo++ < ixmlLineInfo.LineNumber) continue;
                        
                        // The indentation is fixed once, from the first kept line. Tabs are added
                        // so that the text appears nested four tabs deep; a line already indented
                        // by two tabs gets two more, and one with four or more tabs gets none.
                        if (tabString == null)
                        {
                            tabString = "";
                            string tmp = line;
                            if (tmp.IndexOf('<') != -1) tmp = tmp.Substring(0, tmp.IndexOf('<'));
                            var tabLength = tmp.ToCharArray().Where(c => c == '\t').Count();
                            for (int i = tabLength; i < 4; i++) tabString += "\t";
                        }
                        // Each line is prefixed with CRLF and the padding, so the checksum covers
                        // a canonical layout rather than the file's own line endings and
                        // indentation depth.
                        sb.Append("\r\n" + tabString + line);

                        // end if this is the last line
                        const string moduleEnd = "</Module>";
                        // Collection stops at the first line containing the closing Module tag; if
                        // none is found, everything up to the end of the file is hashed.
                        if (line.IndexOf(moduleEnd) != -1)
                        {
                            break;
                        }
                    }
                    
                    // Bytes are taken as ASCII, so any non-ASCII character becomes '?' before
                    // hashing.
                    data = Encoding.ASCII.GetBytes(sb.ToString());
                }
                EcEniFile.GlobalIoManager.ReleaseStream(sreader);
            }
            catch (Exception)
            {
                // Any failure while reading the file ends the validation silently, with no ESI
                // error reported.
                return;
            }

            uint crc32Generated = Iso3309Crc32.Compute(data);

            if (crc32 == crc32Generated) return;
            
            EcXmlUtility.ReportEsiError(serInfo, node, string.Format("Crc32 (Invalid: 0x{0:X8} != 0x{1:X8})", crc32, crc32Generated));
        }
        /// <summary>
        /// CRC-32 with polynomial 0x04C11DB7, zero initial value, zero final XOR and no bit
        /// reflection in either direction.
        /// </summary>
        private static readonly EcCrc32 Iso3309Crc32 = new EcCrc32(0x04c11db7U, 0U, 0U, false, false);
        #endregion
        #region Classes
        /// <summary>Contains information about a specific port.</summary>
        public class Port
        {
            /// <summary>Type of port</summary>
            public string Type { get; set; }
            /// <summary>Label of port</summary>
            public string Label { get; set; }
            /// <summary>Current according UK-side at this port</summary>
            public double MaxCurrentUs { get; set; }
            /// <summary>Resistance according UK-side at this port</summary>
            public double ResistanceUs { get; set; }
            /// <summary>Current according UP-side at this port</summary>
            public double MaxCurrentUp { get; set; }
            /// <summary>Resistance according UP-side at this port</summary>
            public double ResistanceUp { get; set; }
        }
        #endregion
        #region Enums
        public enum CurrentTypes
        {
            /// <summary>Switching controller</summary>
            ESwRegulator,
            /// <summary>Low drop-out controller</summary>
            ELdo,
            EResistor
        }
        #endregion
    }
}
