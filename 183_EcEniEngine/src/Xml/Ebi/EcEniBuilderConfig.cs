using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

using EcEniEngine;
using EcEniEngine.Xml.Esi;
using DraneZa.Logger;
using EcEniEngine.EniGenerator;
#if _ANDROID_
#endif

#if WIN32 && !_MONO_ && !_ANDROID_
// Disable "Missing XML comment" warnings for unit testing methods
#pragma warning disable 1591
#endif

namespace EcEniEngine.Xml.Ebi
{
    #region << Class EcEniBuilderConfig >>
    public class EcEniBuilderConfig
    {
        #region << Properties >>
        public System.Version CurrentVersion { get; set; }
        public string EniFileName { get; set; }
        public EcEbiDevice Device { get; private set; }
        public List<EcEbiSlave> Slaves { get; private set; }
        #endregion

		#region << Constructor >>
        public EcEniBuilderConfig()
        {
            this.Device = new EcEbiDevice();
            this.Slaves = new List<EcEbiSlave>();            
        }
        #endregion

        #region << Static methods >>
        // Create a configuration
        public static EcEniBuilderConfig CreateConfiguration(EcEniDevice device)
        {
            return EcEniBuilderConfigGenerator.Generate(device);
        }
        #endregion

        #region << Public methods >>
        // Load a configuration (config stream version)
        public bool LoadConfiguration(StringReader stringReader, bool ignoreEbiSchema = false)
        {
            var schemaErrorHandler = new EcSchemaErrorHandler();
            string configText = stringReader.ReadToEnd();
            XmlSchemaSet[] xmlSchema = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EInput);

            foreach (XmlSchemaSet schema in xmlSchema)
            {
                var settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                if (!ignoreEbiSchema)
                    settings.Schemas.Add(schema);
                XmlReader reader = null;

                try
                {
                    // Read the xml file
                    reader = XmlReader.Create(new StringReader(configText), settings);
                    reader.MoveToContent();

                    bool success = true;
                    uint slaveCnt = 0;
                    while (reader.Read() && success)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;

                        switch (reader.Name)
                        {
                            case "Info":
                                {
                                    XPathNavigator infoNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                    infoNode = infoNode.SelectSingleNode("Info");
                                    if (!ParseInfo(infoNode))
                                        success = false;
                                    break;
                                }

                            case "Master":
                                {
                                    XPathNavigator masterNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                    masterNode = masterNode.SelectSingleNode("Master");
                                    if (!ParseMaster(masterNode))
                                        success = false;
                                    break;
                                }

                            case "Slave":
                                {
                                    XPathNavigator slaveNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                    slaveNode = slaveNode.SelectSingleNode("Slave");
                                    if (!ParseSlave(slaveNode, slaveCnt))
                                        success = false;
                                    else
                                        ++slaveCnt;
                                    break;
                                }

                            default:
                                break;
                        }
                    }
                    reader.Close();

                    // Convert the groups
                    if (!ConvertHotConnectGroups()) success = false;

                    // Fix path-style (replace '\' by '/')
                    EniFileName = EcXmlUtility.FixPlatformPath(this.EniFileName);
                    // Make sure the path is absolute
                    if (!Path.IsPathRooted(EniFileName))
                    {
                        LogError("Invalid eni file name");
                        success = false;
                    }

                    return success;
                }
                catch (Exception ex)
                {
                    int errorLineNr = 0;
                    int errorColNr = 0;
                    var lineInfo = reader as IXmlLineInfo;
                    if (lineInfo != null && lineInfo.HasLineInfo())
                    {
                        errorLineNr = lineInfo.LineNumber;
                        errorColNr = lineInfo.LinePosition;
                    }
                    schemaErrorHandler.Add(errorLineNr, errorColNr, ex);

                    // is this the last schema iteration?
                    if (schema != xmlSchema[xmlSchema.Length-1] && ex is XmlSchemaValidationException)
                    {
                        // try to load with an other (hopefully older) config version
                        Slaves.Clear();
                        Device = new EcEbiDevice();
                        continue;
                    }
                    schemaErrorHandler.Get(out errorLineNr, out errorColNr, out ex);

                    LogError("Configuration couldn't be loaded:\n" + ex.Message + 
                        " (Line: " + errorLineNr + ", Position: " + errorColNr + ")");
                    return false;
                }
            }

            return false;
        }
        // Load a configuration
        public bool LoadConfiguration(string filename, bool ignoreEbiSchema = false)
        {
            var schemaErrorHandler = new EcSchemaErrorHandler();
            XmlSchemaSet[] xmlSchema = EcSchema.Instance.GetSchema(EcSchema.ESchemaType.EInput);

            foreach (XmlSchemaSet schema in xmlSchema)
            {
                var settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                if (!ignoreEbiSchema)
                    settings.Schemas.Add(schema);
                XmlReader reader = null;

                try
                {
                    // Read the xml file
                    reader = XmlReader.Create(filename, settings);
                    reader.MoveToContent();

                    bool success = true;
                    uint slaveCnt = 0;
                    while (reader.Read() && success)
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;

                        switch (reader.Name)
                        {
                            case "Info":
                                {
                                    XPathNavigator infoNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                    infoNode = infoNode.SelectSingleNode("Info");
                                    if (!ParseInfo(infoNode))
                                        success = false;
                                    break;
                                }

                            case "Master":
                                {
                                    XPathNavigator masterNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                    masterNode = masterNode.SelectSingleNode("Master");
                                    if (!ParseMaster(masterNode))
                                        success = false;
                                    break;
                                }

                            case "Slave":
                                {
                                    XPathNavigator slaveNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                    slaveNode = slaveNode.SelectSingleNode("Slave");
                                    if (!ParseSlave(slaveNode, slaveCnt))
                                        success = false;
                                    else
                                        ++slaveCnt;
                                    break;
                                }

                            default:
                                break;
                        }
                    }
                    reader.Close();

                    // Convert the groups
                    if (!ConvertHotConnectGroups()) success = false;

                    // Fix path-style (replace '\' by '/')
                    EniFileName = EcXmlUtility.FixPlatformPath(this.EniFileName);
                    // Make the path absolute
                    if (!Path.IsPathRooted(EniFileName))
                    {
                        string directory = Path.GetDirectoryName(filename);
                        EniFileName = Path.Combine(directory, EniFileName);
                    }

                    return success;
                }
                catch (Exception ex)
                {
                    int errorLineNr = 0;
                    int errorColNr = 0;
                    var lineInfo = reader as IXmlLineInfo;
                    if (lineInfo != null && lineInfo.HasLineInfo())
                    {
                        errorLineNr = lineInfo.LineNumber;
                        errorColNr = lineInfo.LinePosition;
                    }
                    schemaErrorHandler.Add(errorLineNr, errorColNr, ex);

                    // is this the last schema iteration?
                    if (schema != xmlSchema[xmlSchema.Length - 1] && ex is XmlSchemaValidationException)
                    {
                        // try to load with an other (hopefully older) config version
                        Slaves.Clear();
                        Device = new EcEbiDevice();
                        continue;
                    }
                    schemaErrorHandler.Get(out errorLineNr, out errorColNr, out ex);

                    LogError("Configuration couldn't be loaded:\n" + ex.Message +
                        " (Line: " + errorLineNr + ", Position: " + errorColNr + ")");
                    return false;
                }
            }

            return false;
        }
        #endregion

        #region << Private methods >>
        // parse slave description
        private bool ParseSlaveDescription(EcEbiSlave slave, XPathNavigator slaveNode)
        {
            XPathNavigator node = slaveNode.SelectSingleNode("VendorId");
            if (node == null)
            {
                LogTagExpected(slave, "Description/VendorId");
                return false;
            }
            slave.VendorId = EcXmlUtility.ParseHexInt(node.Value);
            if (slave.VendorId == uint.MaxValue)
            {
                LogSlaveWrongTagFormat(slave, "Description/VendorId");
                return false;
            }

            node = slaveNode.SelectSingleNode("ProductCode");
            if (node == null)
            {
                LogTagExpected(slave, "Description/ProductCode");
                return false;
            }
            slave.ProductCode = EcXmlUtility.ParseHexInt(node.Value);
            if (slave.ProductCode == uint.MaxValue)
            {
                LogSlaveWrongTagFormat(slave, "Description/ProductCode");
                return false;
            }

            node = slaveNode.SelectSingleNode("RevisionNo");
            if (node == null)
            {
                LogTagExpected(slave, "Description/RevisionNo");
                return false;
            }
            slave.RevisionNo = EcXmlUtility.ParseHexInt(node.Value);
            if (slave.RevisionNo == uint.MaxValue)
            {
                LogSlaveWrongTagFormat(slave, "Description/RevisionNo");
                return false;
            }

            return true;
        }

        // parse slave
        private bool ParseSlave(XPathNavigator slaveNode, uint slaveCnt)
        {
            var slave = new EcEbiSlave() { Index = slaveCnt };

            // station address
            string strPhysAddr = slaveNode.GetAttribute("PhysAddr", "");
            uint? physAddr = EcXmlUtility.ParseHexIntB(strPhysAddr);
            if (physAddr == null)
            {
                LogSlaveWrongTagFormat(slave, "PhysAddr", true);
                return false;
            }

            // name
            string name = slaveNode.GetAttribute("Name", "");
            if (string.IsNullOrEmpty(name))
            {
                name = string.Format("Slave_{0:D3}", physAddr.Value);
            }

            // description
            XPathNavigator node = slaveNode.SelectSingleNode("Description");
            if (node == null)
            {
                LogSlaveWrongTagFormat(slave, "Description");
                return false;
            }
            if (!ParseSlaveDescription(slave, node))
                return false;

            slave.Name = name;
            slave.StationAddress = physAddr.Value;

            // parse..
            if (!ParsePreviousPort(slave, slaveNode)) return false;
            if (!ParseHotConnect(slave, slaveNode)) return false;
            if (!ParseDc(slave, slaveNode)) return false;
            if (!ParseListEntries(slaveNode, "Pdo",           new string[] { "Name", "Index", "SlotNr", "Type" }, new string[] { "Sorting" }, slave.Pdos)) return false;
            if (!ParseListEntries(slaveNode, "PdoEntry",      new string[] { "PdoIndex", "SlotNr", "Name", "Comment", "Index", "SubIndex", "DataType", "Size" }, slave.PdoEntries)) return false;
            if (!ParseListEntries(slaveNode, "AliasVariables",new string[] { "PdoIndex", "PdoEntryIndex", "PdoEntrySubIndex", "Direction", "Offset", "Name", "Size", "DataType" }, slave.AliasVariables)) return false;
            if (!ParseListEntries(slaveNode, "ExcludePdo",    new string[] { "Index", "SlotNr", "SyncManager" }, slave.ExcludePdos)) return false;
            if (!ParseListEntries(slaveNode, "Mdp",           new string[] { "SlotNr", "ModuleIdent", "Name" }, slave.Mdp)) return false;
            if (!ParseListEntries(slaveNode, "InitCmd",       new string[] { "Index", "SlotNr", "SubIndex", "Ccs", "Transitions", "Data", "Comment", "CompleteAccess" }, slave.InitCmds)) return false;
            if (!ParseListEntries(slaveNode, "SoeInitCmd",    new string[] { "Idn", "Chn", "Transitions", "Data", "Comment" }, slave.SoeInitCmds)) return false;
            if (!ParseListEntries(slaveNode, "CopyLink",      new string[] { "PhysAddr", "BitSize", "SrcBitOffs", "DstBitOffs", "SrcPdoIndex", "SrcPdoEntryIndex", "SrcPdoEntrySubIndex", "SrcAliasOffset", "DstPdoIndex","DstPdoEntryIndex", "DstPdoEntrySubIndex", "DstAliasOffset", "InCycle" }, slave.CopyLinks)) return false;
            if (!ParseParameterList(slaveNode, "EoE",         new string[] { "Enable","VirtualMacAddress","TimeStampRequested","PortMode","OverwriteIpSettings","IpAddress","SubnetMask","DefaultGateway", "DnsServer", "DnsName" }, slave.Eoe)) return false;
            if (!ParseParameterList(slaveNode, "Settings",    new string[] { "DisableLRW", "CheckVendorId", "CheckProductCode", "CheckRevisionNo", "CheckSerialNo", "IdentificationAdo", "WatchdogMultiplier", "PdiWatchdog", "SmWatchdog", "PotentialRefClock", "MailboxAccessTimout", "PreopTimeout", "SafeopOpTimeout", "BackToInitTimeout", "BackToSafeopTimeout", "MailBoxOutputSize","MailBoxInputSize" }, slave.Settings)) return false;
            if (!ParseTypeSpecificListEntries(slaveNode, "TypeSpecific", slave.TypeSpecific)) return false;

            // Insert slave into list
            Slaves.Add(slave);
            return true;
        }

        // parse list entries: Add, Edit, Remove..
        private bool ParseListEntries(XPathNavigator slaveNode, string nodeName, string[] fieldNames, EcEbiSlave.GenericDataList dataList)
        {
            var node = slaveNode.SelectSingleNode(nodeName);
            if (node == null) return true;
            return ParseListEntries(slaveNode, nodeName, fieldNames, null, dataList);
        }

        // parse list entries: Add, Edit, Remove..
        private bool ParseListEntries(XPathNavigator slaveNode, string nodeName, string[] fieldNames, string[] attrNames, EcEbiSlave.GenericDataList dataList)
        {
            var node = slaveNode.SelectSingleNode(nodeName);
            if (node == null) return true;

            if (attrNames != null && attrNames.Length > 0)
            {
                foreach (string s in attrNames)
                {
                    string attr = node.GetAttribute(s, "");
                    if (!string.IsNullOrEmpty(attr))
                    {
                        dataList.Settings[s] = attr;
                    }
                }                
            }

            ParseListEntry(node, "Add", fieldNames, dataList.DataToAdd);
            ParseListEntry(node, "Edit", fieldNames, dataList.DataToEdit);
            ParseListEntry(node, "Remove", fieldNames, dataList.DataToRemove);
            return true;
        }

        // parse list entry
        private void ParseListEntry(XPathNavigator node, string nodeName, string[] fieldNames, List<Dictionary<string, string>> dataList)
        {
            var daddEdit = node.SelectSingleNode(nodeName);
            if (daddEdit == null)
                return;

            var entryIter = daddEdit.Select("Entry");
            while (entryIter.MoveNext())
            {
                if (entryIter.Current == null)
                    continue;
                
                var dict = new Dictionary<string, string>();
                foreach (string s in fieldNames)
                {
                    string data = entryIter.Current.GetAttribute(s, "");
                    if (!string.IsNullOrEmpty(data))
                    {
                        dict[s] = data;
                    }
                }
                dataList.Add(dict);
            }
        }

        // parse lists like slave/settings, master/dc, etc. (the "simple" configurations without attributes)
        public bool ParseParameterList(XPathNavigator node, string nodeName, string[] fieldNames, Dictionary<string, string> dataList)
        {
            if (InternalError.AssertArgument(node != null, "EcEniBuilderConfig.ParseParameterList(): node is null"))
                return false;

            var daddEdit = node.SelectSingleNode(nodeName);
            if (daddEdit == null)
                return true; // optional

            foreach (var s in fieldNames)
            {
                var entryIter = daddEdit.SelectSingleNode(s);
                if (entryIter == null)
                    continue;

                dataList[s] = entryIter.Value;
            }
            return true;
        }
        

        // parse type specific
        private bool ParseTypeSpecificListEntries(XPathNavigator slaveNode, string nodeName, EcEbiSlave.TypeSpecificDataList dataList)
        {
            var node = slaveNode.SelectSingleNode(nodeName);
            if (node == null)
                return true;

            var settingsFieldNames = new [] {"Name", "SubName", "Value"};
            ParseListEntry(node, "Settings", settingsFieldNames, dataList.Settings);

            var ioFieldNames = new[] { "Name", "Type", "Count" };
            ParseListEntry(node, "Inputs", ioFieldNames, dataList.Inputs);
            ParseListEntry(node, "Outputs", ioFieldNames, dataList.Outputs);

            return true;
        }

        // parse hot-connect (configured slave)
        private bool ParseHotConnect(EcEbiSlave slave, XPathNavigator slaveNode)
        {
            var hcNode = slaveNode.SelectSingleNode("HotConnect");
            if (hcNode == null)
                return true;
            LogTagDeprecated(slave, "HotConnect");

            var node = hcNode.SelectSingleNode("GroupMemberCount");
            if (node == null)
            {
                LogTagExpected(slave, "HotConnect/GroupMemberCount");
                return false;
            }
            uint memberCnt = EcXmlUtility.ParseHexInt(node.Value);
            if (memberCnt == uint.MaxValue)
            {
                LogSlaveWrongTagFormat(slave, "HotConnect/GroupMemberCount");
                return false;
            }

            ushort? identificationAdo = null;
            node = hcNode.SelectSingleNode("IdentificationAdo");
            if (node != null)
            {
                uint tmp = EcXmlUtility.ParseHexInt(node.Value);
                if (tmp > UInt16.MaxValue)
                {
                    LogSlaveWrongTagFormat(slave, "HotConnect/IdentificationAdo");
                    return false;
                }
                identificationAdo = (UInt16)tmp;
            }

            node = hcNode.SelectSingleNode("IdentificationValue");
            if (node == null)
            {
                LogTagExpected(slave, "HotConnect/IdentificationValue");
                return false;
            }
            uint identificationValue = EcXmlUtility.ParseHexInt(node.Value);
            if (identificationValue > UInt16.MaxValue)
            {
                LogSlaveWrongTagFormat(slave, "HotConnect/IdentificationValue");
                return false;
            }

            slave.HotConnectInfo = new EcEbiSlave.SlaveHotConnectInfo()
            {
                MemberCnt = memberCnt,
                IdentificationAdo = identificationAdo,
                IdentificationValue = (UInt16)identificationValue
            };

            return true;
        }

        private bool CollectHotConnectGroupMembers(EcEbiSlave headSlave, uint memberCnt, List<EcEbiSlave> members)
        {
            // count head as well
            members.Add(headSlave);
            memberCnt--;

            if (memberCnt == 0)
                return true;

            foreach (EcEbiSlave tSlave in Slaves)
            {
                if (tSlave.PreviousPort == null || tSlave.PreviousPort.PhysAddr != headSlave.StationAddress)
                    continue;
                if (!CollectHotConnectGroupMembers(tSlave, memberCnt, members))
                    return false;
                return true;
            }
            return false;
        }

        // Convert hot-connect slaves to groups
        private bool ConvertHotConnectGroups()
        {
            // collect slaves
            int slaveIdx = 0;
            while (slaveIdx < Slaves.Count)
            {
                EcEbiSlave slave = Slaves[slaveIdx];
                if (slave.HotConnectInfo == null)
                {
                    ++slaveIdx;
                    continue;
                }

                // only use identification-ado, when there is no definition
                // in settings already, to avoid double configs
                if (slave.HotConnectInfo.IdentificationAdo != null)
                {
                    if (!slave.Settings.ContainsKey("IdentificationAdo"))
                        slave.Settings["IdentificationAdo"] = "" + slave.HotConnectInfo.IdentificationAdo.Value;
                }

                Dictionary<string, string> dict = new Dictionary<string,string>();
                dict.Add("HcIdentificationValue", "" + slave.HotConnectInfo.IdentificationValue);

                // Get group members
                List<EcEbiSlave> members = new List<EcEbiSlave>();
                if (!CollectHotConnectGroupMembers(slave, slave.HotConnectInfo.MemberCnt, members))
                {
                    LogSlaveWrongTagFormat(slave, "HotConnect/GroupMemberCount");
                    return false;
                }

                // prepare list
                string memberList = "";
                foreach (EcEbiSlave tSlave in members)
                {
                    if (memberList.Length > 0) memberList += ";";
                    memberList += tSlave.StationAddress;
                }
                dict.Add("Members", memberList);
                Device.Groups.Add(dict);
                ++slaveIdx;
                continue;
            }
            return true;
        }

        // parse previous port info
        private bool ParsePreviousPort(EcEbiSlave slave, XPathNavigator slaveNode)
        {
            var node = slaveNode.SelectSingleNode("PreviousPort");
            if (node == null)
                return true;

            var tmpNode = node.SelectSingleNode("PhysAddr");
            if (tmpNode == null)
            {
                LogTagExpected(slave, "PreviousPort/PhysAddr");
                return false;
            }
            uint? physAddr = EcXmlUtility.ParseHexIntB(tmpNode.Value);
            if (physAddr == null)
            {
                LogSlaveWrongTagFormat(slave, "PreviousPort/PhysAddr");
                return false;
            }

            tmpNode = node.SelectSingleNode("Port");
            if (tmpNode == null)
            {
                LogTagExpected(slave, "PreviousPort/Port");
                return false;
            }
            string port = tmpNode.Value;

            slave.PreviousPort = new EcEbiSlave.SlavePreviousPort()
            {
                PhysAddr = physAddr.Value,
                Port = port
            };
            return true;
        }

        // parse dc info
        private bool ParseDc(EcEbiSlave slave, XPathNavigator slaveNode)
        {
            var dcNode = slaveNode.SelectSingleNode("Dc");
            if (dcNode == null)
                return true;

            string dcId = dcNode.GetAttribute("Id", "");
            if (!string.IsNullOrEmpty(dcId))
            {
                slave.DcInfo = new EcEbiSlave.SlaveDcInfo()
                {
                    OperationMode = dcId
                };
            }
            return true;
        }

        // parse file format version
        private Version ParseFileFormatVersion(XPathNavigator infoNode)
        {
            XPathNavigator formatVersionNode = infoNode.SelectSingleNode("FileFormatVersion");
            if (formatVersionNode == null)
            {
                LogError("Expected tag Info/FileFormatVersion");
                return null;
            }

            try
            {
                string versionText = formatVersionNode.Value;
                if (!string.IsNullOrEmpty(versionText))
                {
                    var versionParts = versionText.Split('.');
                    if (versionParts.Length == 2)
                    {
                        var version = new Version(Int32.Parse(versionParts[0]), Int32.Parse(versionParts[1]));
                        return version; 
                    }
                }

                return new Version();
            }
            catch (Exception)
            {
                LogError("Wrong format for tag Info/FileFormatVersion");
                return null;
            }
        }

        // parse's ebi's info node
        private bool ParseInfo(XPathNavigator infoNode)
        {
            CurrentVersion = ParseFileFormatVersion(infoNode);
            if (CurrentVersion == null)
            {
                return false;
            }

            // get name of the eni 
            XPathNavigator subNode = infoNode.SelectSingleNode("EniFileName");
            if (subNode == null)
            {
                LogError("Expected tag Info/EniFileName");
                return false;
            }
            this.EniFileName = subNode.Value;

            // optional
            subNode = infoNode.SelectSingleNode("WriteVersionStringToEni");
            if (subNode != null && !string.IsNullOrEmpty(subNode.Value))
            {
                EcEniEngineDefaults.WriteVersionStringToEni = EcXmlUtility.ParseBoolean(subNode.Value);
            }

            return true;
        }

        // parse's mode dc info
        private bool ParseMasterDc(XPathNavigator dcNode)
        {
            var dcInfo = new EcEbiDevice.DeviceDcInfo();

            string attr = dcNode.GetAttribute("Mode", "");
            if (!string.IsNullOrEmpty(attr))
            {
                dcInfo.DcMode = attr;
            }
            attr = dcNode.GetAttribute("SyncWindowMonitoring", "");
            if (!string.IsNullOrEmpty(attr))
            {
                dcInfo.SyncWindowMonitoring = EcXmlUtility.ParseBoolean(attr);
            }
            attr = dcNode.GetAttribute("SystemTime64Bit", "");
            if (!string.IsNullOrEmpty(attr))
            {
                dcInfo.SystemTime64Bit = EcXmlUtility.ParseBoolean(attr);
            }

            this.Device.DcInfo = dcInfo;

            return true;
        }

        // parse's ebi's master
        private bool ParseMaster(XPathNavigator masterNode)
        {
            if (masterNode == null)
                return true; // optional

            this.Device.Name = masterNode.GetAttribute("Name", "");

            // cycle time
            XPathNavigator node = masterNode.SelectSingleNode("CycleTime");
            if (node != null)
            {
                this.Device.CycleTimeUs = EcXmlUtility.ParseUint(node.Value);
            }

            // Dc ..
            XPathNavigator dcNode = masterNode.SelectSingleNode("Dc");
            if (dcNode != null)
            {
                if (!ParseMasterDc(dcNode)) return false;
            }

            ParseListEntry(masterNode, "Groups", new string[] { "Name", "TaskId", "Members", "PinInputOffset", "PinOutputOffset", "HcIdentificationValue" }, Device.Groups);
            ParseListEntry(masterNode, "CyclicTasks", new string[] { "TaskId", "CycleTime", "Comment", "SlaveSyncUnits" }, Device.CyclicTasks);
            ParseListEntry(masterNode, "MasterSyncUnits", new string[] { "MsuId", "TaskId", "Name", "InputOffset", "OutputOffset" }, Device.MasterSyncUnits);
            ParseListEntry(masterNode, "SyncUnitPairs", new string[] { "MsuId", "PhysAddr", "SlaveSu" }, Device.SyncUnitPairs);
            ParseListEntry(masterNode, "TraceVariables", new string[] { "Name", "DataType", "BitSize" }, Device.TraceVariables);
            ParseListEntry(masterNode, "CopyLinks", new string[] { "TraceVariableIdx", "DstPhysAddr", "DstPdoIndex", "DstPdoEntryIndex", "DstPdoEntrySubIndex", "DstAliasOffset" }, Device.CopyLinks);

            return true;
        }

        // log helpers
        static private void LogSlaveWrongTagFormat(EcEbiNode node, string tagname, bool attr = false)
        {
            LogError(node, "Wrong format for {0} {1}", (attr) ? "attribute" : "tag", tagname);
        }
        static private void LogTagExpected(EcEbiNode node, string tagname, bool attr = false)
        {
            LogError(node, "{0} {1} expected", (attr) ? "attribute" : "tag", tagname);
        }
        static private void LogTagDeprecated(EcEbiNode node, string tagname, bool attr = false)
        {
            LogWarn(node, "Deprecated {0} '{1}' found", (attr) ? "attribute" : "tag", tagname);
        }

        // xml value readers
        static public bool ReadValue(EcEbiNode node, Dictionary<string, string> dictionary, string path, string name, bool optional, out string val)
        {
            val = null;
            if (!dictionary.ContainsKey(name))
            {
                if (!optional)
                {
                    LogError(node, "Attribute not found [{0}][{1}]@{2}", path, DictionaryIndexOf(dictionary, name), name);
                }
                return false;
            }
            val = dictionary[name];
            return true;
        }
        static public bool ReadValueAsHexInt(EcEbiNode node, Dictionary<string, string> dictionary, string path, string name, bool optional, out uint val)
        {
            val = 0u;

            string strVal;
            if(!ReadValue(node, dictionary, path, name, optional, out strVal))
                return false;

            val = EcXmlUtility.ParseHexInt(strVal);
            if(val >= uint.MaxValue)
            {
                if (!optional)
                {
                    LogError(node, "Wrong format for attribute [{0}][{1}]@{2}", path, DictionaryIndexOf(dictionary, name), name);
                }
                
                return false;
            }

            return true;
        }
        static public bool ReadValueAsHexIntB(EcEbiNode node, Dictionary<string, string> dictionary, string path, string name, bool optional, out uint val)
        {
            val = 0u;

            string strVal;
            if (!ReadValue(node, dictionary, path, name, optional, out strVal))
                return false;

            uint? value = EcXmlUtility.ParseHexIntB(strVal);
            if (value == null)
            {
                if (!optional)
                {
                    LogError(node, "Wrong format for attribute [{0}][{1}]@{2}", path, DictionaryIndexOf(dictionary, name), name);
                }

                return false;
            }

            val = value.Value;
            return true;
        }
        static public bool ReadValueAsBoolean(EcEbiNode node, Dictionary<string, string> dictionary, string path, string name, bool optional, out bool val)
        {
            val = false;

            string strVal;
            if (!ReadValue(node, dictionary, path, name, optional, out strVal))
                return false;

            val = EcXmlUtility.ParseBoolean(strVal);
            return true;
        }
        static int DictionaryIndexOf(Dictionary<string, string> dictionary, string name)
        {
            int iter = 0;
            foreach (var kvp in dictionary)
            {
                if (kvp.Key.Equals(name))
                    return iter;
                ++iter;
            }
            return 0;
        }

        // log methods
        static public void LogWarn(EcEbiNode node, string msg, params object[] args)
        {
            LogWarn(string.Format("{0}: {1}", node.GetNodeName(), string.Format(msg, args)));
        }
        static public void LogError(EcEbiNode node, string msg, params object[] args)
        {
            LogError(string.Format("{0}: {1}", node.GetNodeName(), string.Format(msg, args)));
        }
        static public void LogWarn(string msg)
        {
            LogManager.GlobalLogger.LogWarn(msg);
        }
        static public void LogError(string msg)
        {
            LogManager.GlobalLogger.LogError(msg);
        }
        #endregion

        #region << Serialization >>
        // save this configuration to a file
        public void SaveConfiguration(string filename)
        {
            try
            {
                using (this._xmlWriter = XmlWriter.Create(filename, new XmlWriterSettings { Indent = true, IndentChars = "  " }))
                {
                    EcEbiDevice device = this.Device;
                    EcEbiDevice.DeviceDcInfo devicedc = this.Device.DcInfo;


                    this._xmlWriter.WriteStartDocument();
                    this._xmlWriter.WriteStartElement("Config");


                    // write info
                    this._xmlWriter.WriteStartElement("Info");
                    this._xmlWriter.WriteElementString("EniFileName", this.EniFileName);
                    this._xmlWriter.WriteElementString("FileFormatVersion", "1.1");
                    this._xmlWriter.WriteEndElement();


                    // write master
                    this._xmlWriter.WriteStartElement("Master");
                    if (device.Name != "")
                    {
                        this._xmlWriter.WriteAttributeString("Name", device.Name);
                    }
                    // basic master configuration
                    this._xmlWriter.WriteElementString("CycleTime", device.CycleTimeUs.ToString());
                    this._xmlWriter.WriteStartElement("Dc");
                    this._xmlWriter.WriteAttributeString("Mode", device.DcInfo.DcMode);
                    this._xmlWriter.WriteAttributeString("SyncWindowMonitoring", devicedc.SyncWindowMonitoring ? "1" : "0");
                    this._xmlWriter.WriteAttributeString("SystemTime64Bit", devicedc.SystemTime64Bit ? "1" : "0");
                    this._xmlWriter.WriteEndElement();

                    // groups
                    if (device.Groups.Count > 0)
                    {
                        this._xmlWriter.WriteStartElement("Groups");
                        foreach (var node in device.Groups)
                        {
                            this._xmlWriter.WriteStartElement("Entry");
                            this._xmlWriter.WriteAttributeString("Members", node["Members"]);
                            if (node.ContainsKey("Name")) this._xmlWriter.WriteAttributeString("Name", node["Name"]);
                            if (node.ContainsKey("TaskId")) this._xmlWriter.WriteAttributeString("TaskId", node["TaskId"]);
                            if (node.ContainsKey("PinInputOffset") || node.ContainsKey("PinOutputOffset"))
                            {
                                this._xmlWriter.WriteAttributeString("PinInputOffset", node["PinInputOffset"]);
                                this._xmlWriter.WriteAttributeString("PinOutputOffset", node["PinOutputOffset"]);
                            }
                            if (node.ContainsKey("HcIdentificationValue"))
                                this._xmlWriter.WriteAttributeString("HcIdentificationValue", node["HcIdentificationValue"]);
                            this._xmlWriter.WriteEndElement();
                        }
                        this._xmlWriter.WriteEndElement();
                    }

                    // cyclic tasks
                    if (device.CyclicTasks.Count > 0)
                    {
                        this._xmlWriter.WriteStartElement("CyclicTasks");
                        foreach (var node in device.CyclicTasks)
                        {
                            this._xmlWriter.WriteStartElement("Entry");
                            this._xmlWriter.WriteAttributeString("TaskId", node["TaskId"]);
                            if (node.ContainsKey("Comment")) this._xmlWriter.WriteAttributeString("Comment", node["Comment"]);
                            if (node.ContainsKey("CycleTime")) this._xmlWriter.WriteAttributeString("CycleTime", node["CycleTime"]);
                            this._xmlWriter.WriteEndElement();
                        }
                        this._xmlWriter.WriteEndElement();
                    }

                    // master sync units
                    if (device.MasterSyncUnits.Count > 0)
                    {
                        this._xmlWriter.WriteStartElement("MasterSyncUnits");
                        foreach (var node in device.MasterSyncUnits)
                        {
                            this._xmlWriter.WriteStartElement("Entry");
                            this._xmlWriter.WriteAttributeString("MsuId", node["MsuId"]);
                            if (node.ContainsKey("TaskId")) this._xmlWriter.WriteAttributeString("TaskId", node["TaskId"]);
                            if (node.ContainsKey("Name")) this._xmlWriter.WriteAttributeString("Name", node["Name"]);
                            if (node.ContainsKey("InputOffset") && node.ContainsKey("OutputOffset"))
                            {
                                this._xmlWriter.WriteAttributeString("InputOffset", node["InputOffset"]);
                                this._xmlWriter.WriteAttributeString("OutputOffset", node["OutputOffset"]);
                            }
                            this._xmlWriter.WriteEndElement();
                        }
                        this._xmlWriter.WriteEndElement();
                    }

                    // sync unit pairs
                    if (device.SyncUnitPairs.Count > 0)
                    {
                        this._xmlWriter.WriteStartElement("SyncUnitPairs");
                        foreach (var node in device.SyncUnitPairs)
                        {
                            this._xmlWriter.WriteStartElement("Entry");
                            this._xmlWriter.WriteAttributeString("MsuId", node["MsuId"]);
                            this._xmlWriter.WriteAttributeString("PhysAddr", node["PhysAddr"]);
                            if (node.ContainsKey("SlaveSu")) this._xmlWriter.WriteAttributeString("SlaveSu", node["SlaveSu"]);
                            this._xmlWriter.WriteEndElement();
                        }
                        this._xmlWriter.WriteEndElement();
                    }

                    // trace variables
                    if (device.TraceVariables.Count > 0)
                    {
                        this._xmlWriter.WriteStartElement("TraceVariables");
                        foreach (var node in device.TraceVariables)
                        {
                            this._xmlWriter.WriteStartElement("Entry");
                            this._xmlWriter.WriteAttributeString("Name", node["Name"]);
                            this._xmlWriter.WriteAttributeString("DataType", node["DataType"]);
                            this._xmlWriter.WriteAttributeString("BitSize", node["BitSize"]);
                            this._xmlWriter.WriteEndElement();
                        }
                        this._xmlWriter.WriteEndElement();
                    }

                    // copy links
                    if (device.CopyLinks.Count > 0)
                    {
                        this._xmlWriter.WriteStartElement("CopyLinks");
                        foreach (var node in device.CopyLinks)
                        {
                            this._xmlWriter.WriteStartElement("Entry");
                            this._xmlWriter.WriteAttributeString("TraceVariableIdx", node["TraceVariableIdx"]);
                            this._xmlWriter.WriteAttributeString("DstPhysAddr", node["DstPhysAddr"]);
                            if (node.ContainsKey("DstPdoIndex")) this._xmlWriter.WriteAttributeString("DstPdoIndex", node["DstPdoIndex"]);
                            if (node.ContainsKey("DstPdoEntryIndex")) this._xmlWriter.WriteAttributeString("DstPdoEntryIndex", node["DstPdoEntryIndex"]);
                            if (node.ContainsKey("DstPdoEntrySubIndex")) this._xmlWriter.WriteAttributeString("DstPdoEntrySubIndex", node["DstPdoEntrySubIndex"]);
                            if (node.ContainsKey("DstAliasOffset")) this._xmlWriter.WriteAttributeString("DstAliasOffset", node["DstAliasOffset"]);
                            this._xmlWriter.WriteEndElement();
                        }
                        this._xmlWriter.WriteEndElement();
                    }

                    this._xmlWriter.WriteEndElement();



                    // write slave
                    this._xmlWriter.WriteStartElement("Slaves");

                    foreach (EcEbiSlave node in this.Slaves)
                    {
                        WriteNode(node);
                    }
                    this._xmlWriter.WriteEndElement();


                    this._xmlWriter.WriteEndElement();
                }
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException("Configuration couldn't be saved", ex);
            }
        }
        private XmlWriter _xmlWriter;
        #endregion
        #region << Private serialization methods >>
        // write's the configuration
        private void WriteNode(EcEbiSlave slave)
        {
            var name = slave.Name;
            var staAddr = slave.StationAddress;
            var esiProdCode = slave.ProductCode;
            var esiRevNo = slave.RevisionNo;

            this._xmlWriter.WriteStartElement("Slave");
            if (name != "")
            {
                this._xmlWriter.WriteAttributeString("Name", name);
            }
            this._xmlWriter.WriteAttributeString("PhysAddr", staAddr.ToString());
            if (!string.IsNullOrEmpty(slave.Comment))
                EcXmlUtility.WriteXmlComment(_xmlWriter, slave.Comment);

            #region << description > >

            this._xmlWriter.WriteStartElement("Description");
            this._xmlWriter.WriteElementString("VendorId", slave.VendorId.ToString());
            this._xmlWriter.WriteElementString("ProductCode", EcXmlUtility.ToHexDec(esiProdCode));
            this._xmlWriter.WriteElementString("RevisionNo", EcXmlUtility.ToHexDec(esiRevNo));
            this._xmlWriter.WriteEndElement();

            #endregion

            #region << Previous port information >>
            if (slave.PreviousPort != null)
            {
                var prevPort = slave.PreviousPort;
                this._xmlWriter.WriteStartElement("PreviousPort");
                this._xmlWriter.WriteElementString("PhysAddr", prevPort.PhysAddr.ToString());
                this._xmlWriter.WriteElementString("Port", prevPort.Port);
                this._xmlWriter.WriteEndElement();
            }

            var dcInfo = slave.DcInfo;
            if (dcInfo != null)
            {
                this._xmlWriter.WriteStartElement("Dc");
                this._xmlWriter.WriteAttributeString("Id", dcInfo.OperationMode);
                this._xmlWriter.WriteEndElement();
            }
            #endregion

            WritePdos(slave);
            WritePdoEntries(slave);
            WriteAliasVariables(slave);
            WritePdoExclude(slave);
            WriteInitCmds(slave);
            WriteSoeInitCmds(slave);
            WriteMdps(slave);
            WriteCopyLink(slave);
            WriteEoe(slave);
            WriteSettings(slave);
            WriteTypeSpecific(slave);

            this._xmlWriter.WriteEndElement();
        }

        private void WritePdos(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.Pdos.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string>();
                if (i.ContainsKey("Name")) { dataAdd.Add("Name", i["Name"]); }
                dataAdd.Add("Index", i["Index"]);
                if (i.ContainsKey("Type")) { dataAdd.Add("Type", i["Type"]); }
                if (i.ContainsKey("SlotNr")) { dataAdd.Add("SlotNr", i["SlotNr"]); }
                add.Add(dataAdd);
            }

            var remove = new List<Dictionary<string, string>>();
            foreach (var i in slave.Pdos.DataToRemove)
            {
                var dataRemove = new Dictionary<string, string> { { "Index", i["Index"] } };
                if (i.ContainsKey("SlotNr")) { dataRemove.Add("SlotNr", i["SlotNr"]); }
                remove.Add(dataRemove);
            }

            var edit = new List<Dictionary<string, string>>();
            foreach (var i in slave.Pdos.DataToEdit)
            {
                var dataEdit = new Dictionary<string, string> { { "Index", i["Index"] } };
                if (i.ContainsKey("SlotNr")) { dataEdit.Add("SlotNr", i["SlotNr"]); }
                if (i.ContainsKey("Name")) { dataEdit.Add("Name", i["Name"]); }
                if (i.ContainsKey("Type")) { dataEdit.Add("Type", i["Type"]); }
                edit.Add(dataEdit);
            }

            if (slave.Pdos.Settings.ContainsKey("Sorting"))
            {
                this._xmlWriter.WriteStartElement("Pdo");
                this._xmlWriter.WriteAttributeString("Sorting", slave.Pdos.Settings["Sorting"]);
                WriteListEntry("Add", add);
                WriteListEntry("Edit", edit);
                WriteListEntry("Remove", remove);
                this._xmlWriter.WriteEndElement();
            }
            else
            {
                WriteListNode("Pdo", add, remove, edit);
            }
        }
        private void WritePdoEntries(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.PdoEntries.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string> { { "PdoIndex", i["PdoIndex"] } };
                if (i.ContainsKey("Name"))
                {
                    dataAdd.Add("Name", i["Name"]);
                }
                if (i.ContainsKey("Comment"))
                {
                    dataAdd.Add("Comment", i["Comment"]);
                }
                dataAdd.Add("Index", i["Index"]);
                dataAdd.Add("SubIndex", i["SubIndex"]);
                dataAdd.Add("DataType", i["DataType"]);
                dataAdd.Add("Size", i["Size"]);
                if (i.ContainsKey("SlotNr")) dataAdd.Add("SlotNr", i["SlotNr"]);
                add.Add(dataAdd);
            }

            var remove = new List<Dictionary<string, string>>();
            foreach (var i in slave.PdoEntries.DataToRemove)
            {
                var dataRemove = new Dictionary<string, string>
                                     {
                                         {"PdoIndex", i["PdoIndex"]},
                                         {"Index", i["Index"]},
                                         {"SubIndex", i["SubIndex"]}
                                     };
                if (i.ContainsKey("SlotNr")) dataRemove.Add("SlotNr", i["SlotNr"]);
                remove.Add(dataRemove);
            }

            var edit = new List<Dictionary<string, string>>();
            foreach (var i in slave.PdoEntries.DataToEdit)
            {
                var dataEdit = new Dictionary<string, string>
                                   {
                                       {"PdoIndex", i["PdoIndex"]},
                                       {"Index", i["Index"]},
                                       {"SubIndex", i["SubIndex"]},
                                       {"Name", i["Name"]}
                                   };
                if (i.ContainsKey("Comment")) dataEdit.Add("Comment", i["Comment"]);
                if (i.ContainsKey("SlotNr")) dataEdit.Add("SlotNr", i["SlotNr"]);
                edit.Add(dataEdit);
            }

            WriteListNode("PdoEntry", add, remove, edit);
        }

        private void WriteAliasVariables(EcEbiSlave slave)
        {
            var dataAdd = new List<Dictionary<string, string>>();
            foreach (var i in slave.AliasVariables.DataToAdd)
            {
                var dataAliasVar = new Dictionary<string, string> {{"PdoIndex", i["PdoIndex"]}};
                dataAliasVar.Add("PdoEntryIndex", i["PdoEntryIndex"]);
                dataAliasVar.Add("PdoEntrySubIndex", i["PdoEntrySubIndex"]);
                dataAliasVar.Add("Direction", i["Direction"]);
                dataAliasVar.Add("Offset", i["Offset"]);
                dataAliasVar.Add("Name", i["Name"]);
                dataAliasVar.Add("Size", i["Size"]);
                if (i.ContainsKey("DataType")) dataAliasVar.Add("DataType", i["DataType"]);
                dataAdd.Add(dataAliasVar);
            }

            WriteListNode("AliasVariables", dataAdd, null, null);
        }

        private void WritePdoExclude(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.ExcludePdos.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string> { { "Index", i["Index"] } };
                if (i.ContainsKey("SlotNr")) dataAdd.Add("SlotNr", i["SlotNr"]);
                add.Add(dataAdd);
            }

            var remove = new List<Dictionary<string, string>>();
            foreach (var i in slave.ExcludePdos.DataToRemove)
            {
                var dataRemove = new Dictionary<string, string> { { "Index", i["Index"] } };
                if (i.ContainsKey("SyncManager"))
                {
                    dataRemove.Add("SyncManager", i["SyncManager"]);
                }
                if (i.ContainsKey("SlotNr")) dataRemove.Add("SlotNr", i["SlotNr"]);
                remove.Add(dataRemove);
            }

            WriteListNode("ExcludePdo", add, remove, null);
        }
        private void WriteInitCmds(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.InitCmds.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string>
                                  {
                                      {"Index", i["Index"]},
                                      {"SubIndex", i["SubIndex"]},
                                      {"Ccs", i["Ccs"]}
                                  };
                if (i.ContainsKey("CompleteAccess"))
                {
                    dataAdd.Add("CompleteAccess", i["CompleteAccess"]);
                }
                dataAdd.Add("Transitions", i["Transitions"]);
                if (i.ContainsKey("Data"))
                {
                    dataAdd.Add("Data", i["Data"]);
                }
                if (i.ContainsKey("Comment"))
                {
                    dataAdd.Add("Comment", i["Comment"]);
                }
                add.Add(dataAdd);
            }

            var remove = new List<Dictionary<string, string>>();
            foreach (var i in slave.InitCmds.DataToRemove)
            {
                var dataRemove = new Dictionary<string, string> { { "Index", i["Index"] }, { "SubIndex", i["SubIndex"] }, { "Ccs", i["Ccs"] } };
                if (i.ContainsKey("SlotNr"))
                {
                    dataRemove.Add("SlotNr", i["SlotNr"]);
                }
                remove.Add(dataRemove);
            }

            var edit = new List<Dictionary<string, string>>();
            foreach (var i in slave.InitCmds.DataToEdit)
            {
                var dataEdit = new Dictionary<string, string>
                                   {
                                       {"Index", i["Index"]},
                                       {"SubIndex", i["SubIndex"]},
                                       {"Ccs", i["Ccs"]},
                                       {"Data", i["Data"]}
                                   };
                if (i.ContainsKey("SlotNr"))
                {
                    dataEdit.Add("SlotNr", i["SlotNr"]);
                }
                edit.Add(dataEdit);
            }

            WriteListNode("InitCmd", add, remove, edit);
        }
        private void WriteSoeInitCmds(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.SoeInitCmds.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string> { { "Idn", i["Idn"] }, { "Chn", i["Chn"] } };
                dataAdd.Add("Transitions", i["Transitions"]);
                if (i.ContainsKey("Data"))
                {
                    dataAdd.Add("Data", i["Data"]);
                }
                if (i.ContainsKey("Comment"))
                {
                    dataAdd.Add("Comment", i["Comment"]);
                }
                add.Add(dataAdd);
            }

            var remove = new List<Dictionary<string, string>>();
            foreach (var i in slave.SoeInitCmds.DataToRemove)
            {
                var dataRemove = new Dictionary<string, string> { { "Idn", i["Idn"] }, { "Chn", i["Chn"] } };
                remove.Add(dataRemove);
            }

            var edit = new List<Dictionary<string, string>>();
            foreach (var i in slave.SoeInitCmds.DataToEdit)
            {
                var dataEdit = new Dictionary<string, string>
                                   {
                                       {"Idn", i["Idn"]},
                                       {"Chn", i["Chn"]},
                                       {"Data", i["Data"]}
                                   };
                edit.Add(dataEdit);
            }

            WriteListNode("SoeInitCmd", add, remove, edit);
        }

        private void WriteMdps(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.Mdp.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string>() { { "SlotNr", i["SlotNr"] } };
                if (i.ContainsKey("Name")) { dataAdd.Add("Name", i["Name"]); }
                dataAdd.Add("ModuleIdent", i["ModuleIdent"]);
                add.Add(dataAdd);
            }

            var remove = new List<Dictionary<string, string>>();
            foreach (var i in slave.Mdp.DataToRemove)
            {
                var dataRemove = new Dictionary<string, string> { { "SlotNr", i["SlotNr"] } };
                remove.Add(dataRemove);
            }

            WriteListNode("Mdp", add, remove);
        }
        private void WriteCopyLink(EcEbiSlave slave)
        {
            var add = new List<Dictionary<string, string>>();
            foreach (var i in slave.CopyLinks.DataToAdd)
            {
                var dataAdd = new Dictionary<string, string> { { "PhysAddr", i["PhysAddr"] } };
                if (i.ContainsKey("BitSize")) dataAdd.Add("BitSize", i["BitSize"]);
                if (i.ContainsKey("SrcBitOffs")) dataAdd.Add("SrcBitOffs", i["SrcBitOffs"]);
                if (i.ContainsKey("DstBitOffs")) dataAdd.Add("DstBitOffs", i["DstBitOffs"]);

                if (i.ContainsKey("SrcPdoIndex")) dataAdd.Add("SrcPdoIndex", i["SrcPdoIndex"]);
                if (i.ContainsKey("SrcPdoEntryIndex")) dataAdd.Add("SrcPdoEntryIndex", i["SrcPdoEntryIndex"]);
                if (i.ContainsKey("SrcPdoEntrySubIndex")) dataAdd.Add("SrcPdoEntrySubIndex", i["SrcPdoEntrySubIndex"]);
                if (i.ContainsKey("SrcAliasOffset")) dataAdd.Add("SrcAliasOffset", i["SrcAliasOffset"]);
                
                if (i.ContainsKey("DstPdoIndex")) dataAdd.Add("DstPdoIndex", i["DstPdoIndex"]);
                if (i.ContainsKey("DstPdoEntryIndex")) dataAdd.Add("DstPdoEntryIndex", i["DstPdoEntryIndex"]);
                if (i.ContainsKey("DstPdoEntrySubIndex")) dataAdd.Add("DstPdoEntrySubIndex", i["DstPdoEntrySubIndex"]);
                if (i.ContainsKey("DstAliasOffset")) dataAdd.Add("DstAliasOffset", i["DstAliasOffset"]);

                if (i.ContainsKey("InCycle")) dataAdd.Add("InCycle", i["InCycle"]);
                add.Add(dataAdd);
            }

            WriteListNode("CopyLink", add, null);
        }
        private void WriteEoe(EcEbiSlave slave)
        {
            var eoe = slave.Eoe;
            if (eoe.Count == 0) return;

            var dataAdd = new Dictionary<string, string>();
            if (eoe.ContainsKey("Enable"))
            {
                dataAdd.Add("Enable", eoe["Enable"]);
            }
            if (eoe.ContainsKey("VirtualMacAddress"))
            {
                dataAdd.Add("VirtualMacAddress", eoe["VirtualMacAddress"]);
            }
            if (eoe.ContainsKey("TimeStampRequested"))
            {
                dataAdd.Add("TimeStampRequested", eoe["TimeStampRequested"]);
            }
            if (eoe.ContainsKey("PortMode"))
            {
                dataAdd.Add("PortMode", eoe["PortMode"]);
            }
            if (eoe.ContainsKey("OverwriteIpSettings"))
            {
                dataAdd.Add("OverwriteIpSettings", eoe["OverwriteIpSettings"]);
            }
            if (eoe.ContainsKey("IpAddress"))
            {
                dataAdd.Add("IpAddress", eoe["IpAddress"]);
            }
            if (eoe.ContainsKey("SubnetMask"))
            {
                dataAdd.Add("SubnetMask", eoe["SubnetMask"]);
            }
            if (eoe.ContainsKey("DefaultGateway"))
            {
                dataAdd.Add("DefaultGateway", eoe["DefaultGateway"]);
            }
            if (eoe.ContainsKey("DnsServer"))
            {
                dataAdd.Add("DnsServer", eoe["DnsServer"]);
            }
            if (eoe.ContainsKey("DnsName"))
            {
                dataAdd.Add("DnsName", eoe["DnsName"]);
            }
            WriteParameterList("EoE", dataAdd);
        }

        private void WriteSettings(EcEbiSlave slave)
        {
            var dataAdd = new Dictionary<string, string>();
            if (slave.Settings.ContainsKey("DisableLRW")) dataAdd.Add("DisableLRW", slave.Settings["DisableLRW"]);
            if (slave.Settings.ContainsKey("CheckVendorId")) dataAdd.Add("CheckVendorId", slave.Settings["CheckVendorId"]);
            if (slave.Settings.ContainsKey("CheckProductCode")) dataAdd.Add("CheckProductCode", slave.Settings["CheckProductCode"]);
            if (slave.Settings.ContainsKey("CheckRevisionNo")) dataAdd.Add("CheckRevisionNo", slave.Settings["CheckRevisionNo"]);
            if (slave.Settings.ContainsKey("CheckSerialNo")) dataAdd.Add("CheckSerialNo", slave.Settings["CheckSerialNo"]);
            if (slave.Settings.ContainsKey("IdentificationAdo")) dataAdd.Add("IdentificationAdo", slave.Settings["IdentificationAdo"]);
            if (slave.Settings.ContainsKey("WatchdogMultiplier")) dataAdd.Add("WatchdogMultiplier", slave.Settings["WatchdogMultiplier"]);
            if (slave.Settings.ContainsKey("PdiWatchdog")) dataAdd.Add("PdiWatchdog", slave.Settings["PdiWatchdog"]);
            if (slave.Settings.ContainsKey("SmWatchdog")) dataAdd.Add("SmWatchdog", slave.Settings["SmWatchdog"]);
            if (slave.Settings.ContainsKey("PotentialRefClock")) dataAdd.Add("PotentialRefClock", slave.Settings["PotentialRefClock"]);
            if (slave.Settings.ContainsKey("MailboxAccessTimout")) dataAdd.Add("MailboxAccessTimout", slave.Settings["MailboxAccessTimout"]);
            if (slave.Settings.ContainsKey("PreopTimeout")) dataAdd.Add("PreopTimeout", slave.Settings["PreopTimeout"]);
            if (slave.Settings.ContainsKey("SafeopOpTimeout")) dataAdd.Add("SafeopOpTimeout", slave.Settings["SafeopOpTimeout"]);
            if (slave.Settings.ContainsKey("BackToInitTimeout")) dataAdd.Add("BackToInitTimeout", slave.Settings["BackToInitTimeout"]);
            if (slave.Settings.ContainsKey("BackToSafeopTimeout")) dataAdd.Add("BackToSafeopTimeout", slave.Settings["BackToSafeopTimeout"]);
            if (slave.Settings.ContainsKey("MailBoxOutputSize")) dataAdd.Add("MailBoxOutputSize", slave.Settings["MailBoxOutputSize"]);
            if (slave.Settings.ContainsKey("MailBoxInputSize")) dataAdd.Add("MailBoxInputSize", slave.Settings["MailBoxInputSize"]);
            WriteParameterList("Settings", dataAdd);
        }

        private void WriteTypeSpecific(EcEbiSlave slave)
        {
            var settings = new List<Dictionary<string, string>>();
            foreach (var i in slave.TypeSpecific.Settings)
            {
                var dataAdd = new Dictionary<string, string> {{"Name", i["Name"]}, {"SubName", i["SubName"]}, {"Value", i["Value"]}};
                settings.Add(dataAdd);
            }

            var inputs = new List<Dictionary<string, string>>();
            foreach (var i in slave.TypeSpecific.Inputs)
            {
                var dataAdd = new Dictionary<string, string> { {"Name", i["Name"]}, {"Type", i["Type"]} };
                if (i.ContainsKey("Count")) { dataAdd.Add("Count", i["Count"]); }
                inputs.Add(dataAdd);
            }

            var outputs = new List<Dictionary<string, string>>();
            foreach (var i in slave.TypeSpecific.Outputs)
            {
                var dataAdd = new Dictionary<string, string> { { "Name", i["Name"] }, { "Type", i["Type"] } };
                if (i.ContainsKey("Count")) { dataAdd.Add("Count", i["Count"]); }
                outputs.Add(dataAdd);
            }
            WriteTypeSpecificNode("TypeSpecific", settings, inputs, outputs);
        }

        // Helpers
        public static string ConvertCheckType(EcEniSlaveSettings.CheckType checkType)
        {
            var verCheckType = EcEniSlaveSettings.ConvertCheckType(checkType);
            return EcVersionCheckTypeHelper.GetName(verCheckType);
        }
        public static EcEniSlaveSettings.CheckType ConvertCheckType(string checkTypeStr)
        {
            var def = EcVersionCheckType.ENone;
            return EcEniSlaveSettings.ConvertCheckType(EcVersionCheckTypeHelper.Parse(def, checkTypeStr));
        }

        private void WriteListNode(string name, List<Dictionary<string, string>> add, List<Dictionary<string, string>> remove, List<Dictionary<string, string>> edit = null)
        {
            if ((add == null || add.Count == 0) &&
                (remove == null || remove.Count == 0) &&
                (edit == null || edit.Count == 0))
                return; // empty node

            this._xmlWriter.WriteStartElement(name);
            WriteListEntry("Add", add);
            WriteListEntry("Edit", edit);
            WriteListEntry("Remove", remove);
            this._xmlWriter.WriteEndElement();
        }
        private void WriteListEntry(string name, List<Dictionary<string, string>> add)
        {
            if (add == null || add.Count == 0)
                return;
            this._xmlWriter.WriteStartElement(name);
            foreach (var i in add)
            {
                this._xmlWriter.WriteStartElement("Entry");
                foreach (var d in i)
                {
                    this._xmlWriter.WriteAttributeString(d.Key, d.Value);
                }
                this._xmlWriter.WriteEndElement();
            }
            this._xmlWriter.WriteEndElement();
        }
        private void WriteParameterList(string name, Dictionary<string, string> add)
        {
            if (add == null || add.Count == 0)
                return;
            this._xmlWriter.WriteStartElement(name);
            foreach (var d in add)
            {
                this._xmlWriter.WriteStartElement(d.Key);
                this._xmlWriter.WriteString(d.Value);
                this._xmlWriter.WriteEndElement();
            }
            this._xmlWriter.WriteEndElement();
        }

        private void WriteTypeSpecificNode(string name, List<Dictionary<string, string>> settings, List<Dictionary<string, string>> inputs, List<Dictionary<string, string>> outputs)
        {
            if ((settings == null || settings.Count == 0) &&
                (inputs == null || inputs.Count == 0) &&
                (outputs == null || outputs.Count == 0))
                return; // empty node

            this._xmlWriter.WriteStartElement(name);
            WriteListEntry("Settings", settings);
            WriteListEntry("Inputs", inputs);
            WriteListEntry("Outputs", outputs);
            this._xmlWriter.WriteEndElement();
        }
        #endregion
    }
    #endregion
}
