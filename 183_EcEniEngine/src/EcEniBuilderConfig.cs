/*
 * Holds a network build configuration, made of one device with its group, task and sync-unit lists
 * plus a list of slaves, and moves it between that object form and an XML file. LoadConfiguration
 * tries the file against each input schema set from EcEsiCache in turn and streams through it.
 * Each Info, Master and Slave element goes to its own parser, and the parsers append to the shared
 * Device and Slaves collections. ConvertHotConnectGroups then turns per-slave HotConnect data into
 * device groups. SaveConfiguration writes the same structure back through the _xmlWriter field,
 * which WriteNode and every Write* helper use, so those helpers work only while
 * SaveConfiguration's writer is open.
 */
namespace EcEniEngine
{
  using DraneZa.Logger;
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Xml;
  using System.Xml.Schema;
  using System.Xml.XPath;

  /// <summary>
  /// Contains the configuration used to build the current network including the master.
  /// </summary>
  public class EcEniBuilderConfig
  {
    /** The device configuration. */
    public EcEbiDevice Device { get; private set; }

    /** The list of device order translation configurations. */
    public List<EcEbiSlave> Slaves { get; private set; }

    /** Writer for saving configuration in an xml document. */
    private XmlWriter _xmlWriter;

    /// <summary>
    /// Current version that @c EcEniBuilder supports.
    /// </summary>
    public Version CurrentVersion { get; set; }

    /// <summary>
    /// File name of the generated Eni file.
    /// </summary>
    public string EniFileName { get; set; }

    /// <summary>
    /// Starts with an empty device and an empty slave list. LoadConfiguration appends to these
    /// lists rather than replacing them, so a second load adds to whatever the first one left.
    /// </summary>
    public EcEniBuilderConfig()
    {
      Device = new EcEbiDevice();
      Slaves = new List<EcEbiSlave>();
    }

    /// <summary>
    /// Creates the configuration with the data from a master.
    /// </summary>
    /// <param name="device">The device to convert.</param>
    public static EcEniBuilderConfig CreateConfiguration(EcEniDevice device)
    {
      // Building from an existing device is handed entirely to EcEniBuilderConfigGenerator, and
      // the method uses no instance state.
      return EcEniBuilderConfigGenerator.Generate(device);
    }

    /// <summary>
    /// Parses an xml file and loads the configuration within a @c Data instance. It checks the
    /// validity with schema files that have to be in the same folder if setting a flag.
    /// </summary>
    /// <param name="filename">Path to the configuration file.</param>
    /// <param name="ignoreEbiSchema">Flag indicating whether ECI specific elements should be checked.</param>
    /// <returns>Indication of success.</returns>
    public bool LoadConfiguration(string filename, bool ignoreEbiSchema = false)
    {
      // Each failed pass records its line, position and exception here, and the final error
      // message takes its values from this handler's Get.
      EcSchemaErrorHandler xsdHandling = new EcSchemaErrorHandler();
      // One pass is made per schema set in this array, in order. Passing stops when a pass
      // succeeds, when it fails for a reason other than schema validation, or when the last set
      // has been tried.
      var xsdList = EcEsiCache.Instance.GetSchema(EcEsiCache.ESchemaType.EInput);
      // Remember the current list sizes so that a failed pass can cut the lists back to exactly
      // their state before this call, since the parsers only append. Example: with 2 slaves
      // already loaded and a pass that added 3 before failing, RemoveRange(2, 3) restores the
      // original 2.
      int slaveCount = Slaves.Count;
      int groupCount = Device.Groups.Count;
      int cyclicTaskCount = Device.CyclicTasks.Count;
      int masterSyncUnitCount = Device.MasterSyncUnits.Count;
      int syncUnitPairCount = Device.SyncUnitPairs.Count;

      foreach (XmlSchemaSet xsd in xsdList)
      {
        // Fresh settings are built for each pass, so each attempt validates against at most one
        // schema set.
        XmlReaderSettings xmlReaderSettings = new XmlReaderSettings()
        {
          ValidationType = ValidationType.Schema,
          ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
          IgnoreWhitespace = true,
          IgnoreComments = true,
        };

        // When ignoreEbiSchema is set, no schema is attached and no XmlSchemaValidationException
        // can occur. The first pass then either returns its parse result or ends in the catch with
        // a non-schema error, which returns false.
        if (!ignoreEbiSchema)
        {
          xmlReaderSettings.Schemas.Add(xsd);
        }

        XmlReader xmlInStream = null;
        try
        {
          // The settings carry no ValidationEventHandler, so a schema violation surfaces as an
          // XmlSchemaValidationException thrown from a later Read call. The catch below depends on
          // that exception.
          xmlInStream = XmlReader.Create(filename, xmlReaderSettings);

          // Parse the xml content and fill the configuration dictionaries
          xmlInStream.MoveToContent();

          // readFine gathers every parser's result with &=, so one failure keeps it false.
          // curSlaveCounter is the zero-based position of the Slave element in the file and
          // appears in log messages.
          bool readFine       = true;
          uint curSlaveCounter = 0;

          // The loop ends at the end of the file or once a parser has failed. Because & evaluates
          // both operands, Read is still called one more time before the false flag stops the
          // loop.
          while (xmlInStream.Read() & readFine)
          {
            if (xmlInStream.NodeType == XmlNodeType.Element)
            {
              // Elements are matched by name at whatever depth they occur, and all other elements
              // are stepped over. The contents of a matched element are consumed by its subtree
              // reader, so they are not matched again.
              switch (xmlInStream.Name)
              {
                case "Info":
                  // ReadSubtree loads just this element into an XPathDocument whose navigator
                  // starts at the document root. SelectSingleNode is therefore needed to step onto
                  // the element itself before it is parsed.
                  XPathNavigator infoNode = new XPathDocument(xmlInStream.ReadSubtree()).CreateNavigator();
                  infoNode = infoNode.SelectSingleNode("Info");
                  readFine &= ParseInfo(infoNode);
                  break;

                case "Master":
                  XPathNavigator masterNode = new XPathDocument(xmlInStream.ReadSubtree()).CreateNavigator();
                  masterNode = masterNode.SelectSingleNode("Master");
                  readFine &= ParseMaster(masterNode);
                  break;

                case "Slave":
                  XPathNavigator slaveNode = new XPathDocument(xmlInStream.ReadSubtree()).CreateNavigator();
                  slaveNode = slaveNode.SelectSingleNode("Slave");
                  // The counter advances even when parsing fails, so it stays equal to the
                  // element's index. A slave that fails to parse is never added to Slaves.
                  readFine &= ParseSlave(slaveNode, curSlaveCounter);
                  curSlaveCounter++;
                  break;
              }
            }
          }

          // Hot-connect conversion runs after the whole file is read, because a group spans a
          // slave and the slaves that follow it. It runs even when a parser has failed, and its
          // result is folded into readFine.
          xmlInStream.Close();
          readFine &= ConvertHotConnectGroups();

          // Relative ENI names are resolved against the configuration file's directory, not the
          // working directory. Example: filename "cfg/net.xml" with EniFileName "out.eni" becomes
          // cfg joined to out.eni with the platform separator, while an absolute name is kept as
          // it is.
          EniFileName = EcXmlUtility.FixPlatformPath(EniFileName);
          if (!Path.IsPathRooted(EniFileName))
          {
            // Create an absolute path when the user entered a relative to the config file.
            string configDir = Path.GetDirectoryName(filename);
            EniFileName = Path.Combine(configDir, EniFileName);
          }

          // A pass that gets this far returns readFine even when it is false. Later schema sets
          // are therefore tried only after a schema exception, never after a parser has reported
          // an error.
          return readFine;
        }
        catch (Exception e)
        {
          // Line and position stay 0 when Create itself threw, leaving the reader null, or when
          // the reader carries no line information.
          int lineNum = 0;
          int linePos = 0;
          if (xmlInStream is IXmlLineInfo)
          {
            if (((IXmlLineInfo)xmlInStream).HasLineInfo())
            {
              lineNum = ((IXmlLineInfo)xmlInStream).LineNumber;
              linePos = ((IXmlLineInfo)xmlInStream).LinePosition;
            }
          }

          xsdHandling.Add(lineNum, linePos, e);

          // A retry happens only when the failure came from validation and xsd is not the array's
          // last element, compared by reference. The RemoveRange calls undo every list append made
          // by the failed pass, so the next pass starts from the sizes taken before the loop.
          if (xsd != xsdList[xsdList.Length - 1] && e is XmlSchemaValidationException)
          {
            // try again with next schema file if not the last one and XSD error
            Slaves.RemoveRange(slaveCount, Slaves.Count - slaveCount);
            Device.Groups.RemoveRange(groupCount, Device.Groups.Count - groupCount);
            Device.CyclicTasks.RemoveRange(cyclicTaskCount, Device.CyclicTasks.Count - cyclicTaskCount);
            Device.MasterSyncUnits.RemoveRange(masterSyncUnitCount, Device.MasterSyncUnits.Count - masterSyncUnitCount);
            Device.SyncUnitPairs.RemoveRange(syncUnitPairCount, Device.SyncUnitPairs.Count - syncUnitPairCount);
            continue;
          }

          // From here the load has failed for good, and the logged line, position and message are
          // the ones returned by the handler's Get.
          xsdHandling.Get(out lineNum, out linePos, out e);

          LogManager.GlobalLogger.LogError("Configuration couldn't be loaded:\n" + e.Message +
              " (Line: " + lineNum + ", Position: " + linePos + ")");
          return false;
        }
      }

      // Reached only when the schema array is empty: every pass otherwise returns, or continues to
      // the next set when it is not the last one.
      return false;
    }

    /// <summary>
    /// Reads the three required identity values from Description. Each value must exist and must
    /// not come back from ParseHexInt as uint.MaxValue, the value these checks treat as a failed
    /// parse, so a real value of uint.MaxValue is refused. The first problem is logged with the
    /// slave's file index and ends parsing with false. Values are stored into slave as they are
    /// read, so a failed slave holds partial data before it is discarded.
    /// </summary>
    private bool ParseSlaveDescription(EcEbiSlave slave, XPathNavigator slaveNode, uint slaveCnt)
    {
      XPathNavigator node = slaveNode.SelectSingleNode("VendorId");
      if (node == null)
      {
        LogSlaveTagExpected(slaveCnt, "Description/VendorId");
        return false;
      }

      slave.VendorId = EcXmlUtility.ParseHexInt(node.Value);
      if (slave.VendorId == uint.MaxValue)
      {
        LogSlaveWrongTagFormat(slaveCnt, "Description/VendorId");
        return false;
      }

      node = slaveNode.SelectSingleNode("ProductCode");
      if (node == null)
      {
        LogSlaveTagExpected(slaveCnt, "Description/ProductCode");
        return false;
      }

      slave.ProductCode = EcXmlUtility.ParseHexInt(node.Value);
      if (slave.ProductCode == uint.MaxValue)
      {
        LogSlaveWrongTagFormat(slaveCnt, "Description/ProductCode");
        return false;
      }

      node = slaveNode.SelectSingleNode("RevisionNo");
      if (node == null)
      {
        LogSlaveTagExpected(slaveCnt, "Description/RevisionNo");
        return false;
      }

      slave.RevisionNo = EcXmlUtility.ParseHexInt(node.Value);
      if (slave.RevisionNo == uint.MaxValue)
      {
        LogSlaveWrongTagFormat(slaveCnt, "Description/RevisionNo");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Builds one EcEbiSlave from a Slave element and appends it to Slaves only when every step
    /// succeeds; the first failing step returns false and the partly built slave is dropped. Steps
    /// run in a fixed order, and StationAddress is assigned before the helpers whose log messages
    /// report it.
    /// </summary>
    private bool ParseSlave(XPathNavigator slaveNode, uint slaveCnt)
    {
      // PhysAddr must fit in 16 bits because it is stored as a ushort. The same check also refuses
      // uint.MaxValue, the value the other parsers treat as a failed parse.
      uint physAddr = EcXmlUtility.ParseHexInt(slaveNode.GetAttribute("PhysAddr", ""));
      if (physAddr > 0xFFFF)
      {
        LogSlaveWrongTagFormat(slaveCnt, "PhysAddr", true);
        return false;
      }

      // A missing or empty Name falls back to the address in decimal, padded to at least three
      // digits. Example: PhysAddr 5 gives "Slave_005", and 1001 gives "Slave_1001".
      string name = slaveNode.GetAttribute("Name", "");
      if (string.IsNullOrEmpty(name))
      {
        // default
        name = string.Format("Slave_{0:D3}", physAddr);
      }

      // Description is mandatory, and its absence is reported through the wrong-format message
      // rather than the tag-expected one.
      XPathNavigator descNode = slaveNode.SelectSingleNode("Description");
      if (descNode == null)
      {
        LogSlaveWrongTagFormat(slaveCnt, "Description");
        return false;
      }

      var newSlave = new EcEbiSlave();
      if (!ParseSlaveDescription(newSlave, descNode, slaveCnt))
      {
        return false;
      }

      newSlave.Name = name;
      newSlave.StationAddress = (ushort)physAddr;

      if (!ParsePreviousPort(newSlave, slaveNode))
      {
        return false;
      }

      if (!ParseHotConnect(newSlave, slaveNode))
      {
        return false;
      }

      if (!ParseDc(newSlave, slaveNode))
      {
        return false;
      }

      // Each list section is read with the field names it accepts, and attributes outside these
      // arrays are ignored. Pdo is the only section that also reads an attribute of its own
      // element, Sorting, so it calls the five-argument overload directly.
      string[] pdoFieldsToAdd = new string[] { "Name", "Index", "SlotNr", "Type" };
      string[] pdoAttrNames = new string[] { "Sorting" };
      if (!ParseListEntries(slaveNode, "Pdo", pdoFieldsToAdd, pdoAttrNames, newSlave.Pdos))
      {
        return false;
      }

      string[] pdoEntryFieldsToAdd = new string[] { "PdoIndex", "SlotNr", "Name", "Index", "SubIndex", "DataType", "Size" };
      if (!ParseListEntries(slaveNode, "PdoEntry", pdoEntryFieldsToAdd, newSlave.PdoEntries))
      {
        return false;
      }

      string[] excludeFieldsToAdd = new string[] { "Index", "SlotNr", "SyncManager" };
      if (!ParseListEntries(slaveNode, "ExcludePdo", excludeFieldsToAdd, newSlave.ExcludePdos))
      {
        return false;
      }

      string[] mdpFieldsToAdd = new string[] { "SlotNr", "ModuleIdent", "Name" };
      if (!ParseListEntries(slaveNode, "Mdp", mdpFieldsToAdd, newSlave.Mdp))
      {
        return false;
      }

      string[] initCmdFieldsToAdd = new string[] { "Index", "SlotNr", "SubIndex", "Ccs", "Transitions", "Data", "Comment", "CompleteAccess" };
      if (!ParseListEntries(slaveNode, "InitCmd", initCmdFieldsToAdd, newSlave.InitCmds))
      {
        return false;
      }

      string[] soeInitCmdFieldsToAdd = new string[] { "Idn", "Chn", "Transitions", "Data", "Comment" };
      if (!ParseListEntries(slaveNode, "SoeInitCmd", soeInitCmdFieldsToAdd, newSlave.SoeInitCmds))
      {
        return false;
      }

      string[] copyLinkFieldsToAdd = new string[] { "PhysAddr", "BitSize", "SrcBitOffs", "DstBitOffs" };
      if (!ParseListEntries(slaveNode, "CopyLink", copyLinkFieldsToAdd, newSlave.CopyLinks))
      {
        return false;
      }

      // EoE and Settings are single parameter blocks. They are read as child elements into a
      // dictionary instead of as Add, Edit and Remove lists.
      string[] eoeFields = new string[] { "Enable", "VirtualMacAddress", "TimeStampRequested", "PortMode", "OverwriteIpSettings", "IpAddress", "SubnetMask", "DefaultGateway", "DnsServer", "DnsName" };
      if (!ParseParameterList(slaveNode, "EoE", eoeFields, newSlave.Eoe))
      {
        return false;
      }

      string[] settingFields = new string[] { "DisableLRW", "CheckVendorId", "CheckProductCode", "CheckRevisionNo", "CheckSerialNo", "IdentificationAdo",
        "WatchdogMultiplier", "PdiWatchdog", "SmWatchdog", "PotentialRefClock", "MailboxAccessTimout", "PreopTimeout", "SafeopOpTimeout", "BackToInitTimeout", "BackToSafeopTimeout",
        "MailBoxOutputSize", "MailBoxInputSize" };
      if (!ParseParameterList(slaveNode, "Settings", settingFields, newSlave.Settings))
      {
        return false;
      }

      if (!ParseTypeSpecificListEntries(slaveNode, "TypeSpecific", newSlave.TypeSpecific))
      {
        return false;
      }

      // Add the slave to the list when all is fine
      Slaves.Add(newSlave);
      return true;
    }

    /// <summary>
    /// Overload for sections that have no element attributes. An absent section counts as success;
    /// otherwise the call is forwarded with null attribute names.
    /// </summary>
    private bool ParseListEntries(XPathNavigator slaveNode, string nodeName, string[] fieldNames, EcEbiSlave.GenericDataList dataList)
    {
      // Ignore non existing node
      if (slaveNode.SelectSingleNode(nodeName) == null)
      {
        return true;
      }

      return ParseListEntries(slaveNode, nodeName, fieldNames, null, dataList);
    }

    /// <summary>
    /// Copies the listed attributes of the section element into dataList.Settings, then fills the
    /// Add, Edit and Remove entry lists. Empty attribute values are not stored, so a later
    /// ContainsKey check can tell whether a value is present. The method returns true whenever it
    /// is called, and entries missing fields are kept as partial dictionaries.
    /// </summary>
    private bool ParseListEntries(XPathNavigator slaveNode, string nodeName, string[] fieldNames, string[] attrNames, EcEbiSlave.GenericDataList dataList)
    {
      XPathNavigator syncMansNode = slaveNode.SelectSingleNode(nodeName);
      if (syncMansNode == null)
      {
        return true;
      }

      if (attrNames != null && attrNames.Length > 0)
      {
        foreach (string attrName in attrNames)
        {
          string value = syncMansNode.GetAttribute(attrName, "");
          if (!string.IsNullOrEmpty(value))
          {
            dataList.Settings[attrName] = value;
          }
        }
      }

      ParseListEntry(syncMansNode, "Add", fieldNames, dataList.DataToAdd);
      ParseListEntry(syncMansNode, "Edit", fieldNames, dataList.DataToEdit);
      ParseListEntry(syncMansNode, "Remove", fieldNames, dataList.DataToRemove);

      return true;
    }

    /// <summary>
    /// Parses a list entry(Add, Edit or Remove) and fills the dictionary list with data entries.
    /// </summary>
    /// <param name="node">The node where to find the tags.</param>
    /// <param name="nodeName">The name of the tag to read.</param>
    /// <param name="fieldNames">The data fields to parse for.</param>
    /// <param name="dataList">The data list to fill.</param>
    private void ParseListEntry(XPathNavigator node, string nodeName, string[] fieldNames, List<Dictionary<string, string>> dataList)
    {
      // Only the first child with this name is read, so a second Add element under the same
      // section would be ignored.
      XPathNavigator valueNode = node.SelectSingleNode(nodeName);
      if (valueNode == null)
      {
        return;
      }

      // Each Entry child becomes one dictionary, in file order, holding only the listed attributes
      // that are present and non-empty. Example: an Entry with Index="7" and Name="" read with the
      // fields Name and Index gives a dictionary containing only Index.
      var entryNodes = valueNode.Select("Entry");
      while (entryNodes.MoveNext())
      {
        if (entryNodes.Current == null)
        {
          continue;
        }

        var data = new Dictionary<string, string>();
        foreach (string fieldName in fieldNames)
        {
          string value = entryNodes.Current.GetAttribute(fieldName, "");
          if (!string.IsNullOrEmpty(value))
          {
            data[fieldName] = value;
          }
        }

        dataList.Add(data);
      }
    }

    /// <summary>
    /// Parses a list of settings
    /// </summary>
    /// <param name="node">The node where to find the tags.</param>
    /// <param name="nodeName">The name of the tag to read.</param>
    /// <param name="fieldNames">The data fields to parse for.</param>
    /// <param name="dataList">The data list to fill.</param>
    public bool ParseParameterList(XPathNavigator node, string nodeName, string[] fieldNames, Dictionary<string, string> dataList)
    {
      // A true result from AssertArgument on the condition node != null makes this method fail
      // with false.
      if (InternalError.AssertArgument(node != null,
        "EcEniBuilderConfig.ParseParameterList(): node is null"))
      {
        return false;
      }

      // An absent block counts as success and leaves dataList unchanged. Listed fields are read as
      // child element text and overwrite any value already stored under the same key, and children
      // not in fieldNames are ignored.
      XPathNavigator parameterNode = node.SelectSingleNode(nodeName);
      if (parameterNode == null)
      {
        return true;
      }
      foreach (string fieldName in fieldNames)
      {
        var valueNode = parameterNode.SelectSingleNode(fieldName);
        if (valueNode != null)
        {
          dataList[fieldName] = valueNode.Value;
        }
      }
      return true;
    }

    /// <summary>
    /// Reads the Settings, Inputs and Outputs entry lists of a TypeSpecific section. An absent
    /// section and incomplete entries both count as success.
    /// </summary>
    private bool ParseTypeSpecificListEntries(XPathNavigator slaveNode, string nodeName,
      EcEbiSlave.TypeSpecificDataList dataList)
    {
      XPathNavigator typeNode = slaveNode.SelectSingleNode(nodeName);
      if (typeNode == null)
      {
        return true;
      }

      string[] settingsFields = new string[] { "Name", "SubName", "Value" };
      ParseListEntry(typeNode, "Settings", settingsFields, dataList.Settings);

      string[] otherFields = new string[] { "Name", "Type", "Count" };
      ParseListEntry(typeNode, "Inputs", otherFields, dataList.Inputs);
      ParseListEntry(typeNode, "Outputs", otherFields, dataList.Outputs);

      return true;
    }

    /// <summary>
    /// Reads the optional HotConnect block into slave.HotConnectInfo and logs a warning that the
    /// tag is deprecated; ConvertHotConnectGroups later turns this into a device group.
    /// GroupMemberCount and IdentificationValue are required, while IdentificationAdo is optional
    /// and stays null when absent. Both identification values must fit in 16 bits because they are
    /// stored as ushort.
    /// </summary>
    private bool ParseHotConnect(EcEbiSlave slave, XPathNavigator slaveNode)
    {
      XPathNavigator hotConnectNode = slaveNode.SelectSingleNode("HotConnect");
      if (hotConnectNode == null)
      {
        // Not mandatory
        return true;
      }

      LogSlaveTagDeprecated(slave, "HotConnect");

      XPathNavigator valNode = hotConnectNode.SelectSingleNode("GroupMemberCount");
      if (valNode == null)
      {
        LogSlaveTagExpected(slave, "HotConnect/GroupMemberCount");
        return false;
      }

      // uint.MaxValue is treated as a failed parse, so it is refused as a member count.
      uint memberCnt = EcXmlUtility.ParseHexInt(valNode.Value);
      if (memberCnt == uint.MaxValue)
      {
        LogSlaveWrongTagFormat(slave, "HotConnect/GroupMemberCount");
        return false;
      }

      ushort? idAdo = null;
      valNode = hotConnectNode.SelectSingleNode("IdentificationAdo");
      if (valNode != null)
      {
        uint tmp = EcXmlUtility.ParseHexInt(valNode.Value);
        if (tmp > 0xFFFF)
        {
          LogSlaveWrongTagFormat(slave, "HotConnect/IdentificationAdo");
          return false;
        }
        idAdo = (ushort)tmp;
      }

      valNode = hotConnectNode.SelectSingleNode("IdentificationValue");
      if (valNode == null)
      {
        LogSlaveTagExpected(slave, "HotConnect/IdentificationValue");
        return false;
      }
      uint idVal = EcXmlUtility.ParseHexInt(valNode.Value);
      if (idVal > 0xFFFF)
      {
        LogSlaveWrongTagFormat(slave, "HotConnect/IdentificationValue");
        return false;
      }

      slave.HotConnectInfo = new EcEbiSlave.SlaveHotConnectInfo()
      {
        MemberCnt = memberCnt,
        IdentificationAdo = idAdo,
        IdentificationValue = (ushort)idVal,
      };

      return true;
    }

    /// <summary>
    /// Each slave with HotConnectInfo starts a group made of itself and the slaves that follow it
    /// in list order, MemberCnt slaves in all. Example: slaves at 1001, 1002 and 1003, where the
    /// first has MemberCnt 3, give Members "1001;1002;1003" and take HcIdentificationValue from the
    /// first slave. A count that reaches past the end of Slaves logs an error and returns false,
    /// and groups already added for earlier slaves stay in place.
    /// </summary>
    private bool ConvertHotConnectGroups()
    {
      for (int i = 0; i < Slaves.Count; i++)
      {
        EcEbiSlave curSlave = Slaves[i];
        if (curSlave.HotConnectInfo == null)
        {
          continue;
        }

        // An IdentificationAdo from HotConnect is copied into Settings only when Settings has no
        // value of its own, so an explicit setting wins. The copy is stored as the decimal text of
        // the ushort.
        if (curSlave.HotConnectInfo.IdentificationAdo != null && !curSlave.Settings.ContainsKey("IdentificationAdo"))
        {
          curSlave.Settings["IdentificationAdo"] = curSlave.HotConnectInfo.IdentificationAdo.Value.ToString();
        }

        var newHotConnectGroup = new Dictionary<string, string>()
        {
          { "HcIdentificationValue", curSlave.HotConnectInfo.IdentificationValue.ToString() },
        };

        string membersList = "";

        // Members are decimal station addresses joined with ';'. A MemberCnt of 0 runs no
        // iterations and produces a group with an empty Members string.
        for (int slaveIdx = i; slaveIdx < i + curSlave.HotConnectInfo.MemberCnt; slaveIdx++)
        {
          if (slaveIdx >= Slaves.Count)
          {
            LogSlaveWrongTagFormat(curSlave, "HotConnect/GroupMemberCount");
            return false;
          }

          if (membersList.Length > 0)
          {
            membersList += ";";
          }
          membersList += Slaves[slaveIdx].StationAddress;
        }

        newHotConnectGroup.Add("Members", membersList);

        // These groups are appended after any groups read from Master/Groups, in slave order.
        Device.Groups.Add(newHotConnectGroup);
      }

      return true;
    }

    /// <summary>
    /// Reads the optional PreviousPort block. PhysAddr is required and must fit in 16 bits, while
    /// Port is required but stored as raw text without further checks.
    /// </summary>
    private bool ParsePreviousPort(EcEbiSlave slave, XPathNavigator slaveNode)
    {
      // Not mandatory
      XPathNavigator prevPortNode = slaveNode.SelectSingleNode("PreviousPort");
      if (prevPortNode == null)
      {
        return true;
      }

      XPathNavigator valNode = prevPortNode.SelectSingleNode("PhysAddr");
      if (valNode == null)
      {
        LogSlaveTagExpected(slave, "PreviousPort/PhysAddr");
        return false;
      }

      uint physAddr = EcXmlUtility.ParseHexInt(valNode.Value);
      if (physAddr > 0xFFFF)
      {
        LogSlaveWrongTagFormat(slave, "PreviousPort/PhysAddr");
        return false;
      }

      valNode = prevPortNode.SelectSingleNode("Port");
      if (valNode == null)
      {
        LogSlaveTagExpected(slave, "PreviousPort/Port");
        return false;
      }

      slave.PreviousPort = new EcEbiSlave.SlavePreviousPort()
      {
        PhysAddr = physAddr,
        Port = valNode.Value,
      };

      return true;
    }

    /// <summary>
    /// DcInfo is set only when the Dc element has a non-empty Id attribute. A Dc element without
    /// one is accepted and leaves DcInfo as it was.
    /// </summary>
    private bool ParseDc(EcEbiSlave slave, XPathNavigator slaveNode)
    {
      // Not mandatory
      XPathNavigator dcNode = slaveNode.SelectSingleNode("Dc");
      if (dcNode == null)
      {
        return true;
      }

      var opMode = dcNode.GetAttribute("Id", "");
      if (!string.IsNullOrEmpty(opMode))
      {
        slave.DcInfo = new EcEbiSlave.SlaveDcInfo()
        {
          OperationMode = opMode,
        };
      }

      return true;
    }

    /// <summary>
    /// Returns the major.minor version from Info/FileFormatVersion, or null when the tag is missing
    /// or a part is not an integer. Only a value with exactly two dot-separated parts is parsed:
    /// "1.1" gives 1.1, while "1", "1.2.3" or an empty value give new Version(), which is 0.0 and
    /// is still accepted by ParseInfo.
    /// </summary>
    private Version ParseFileFormatVersion(XPathNavigator infoNode)
    {
      XPathNavigator valNode = infoNode.SelectSingleNode("FileFormatVersion");
      if (valNode == null)
      {
        LogManager.GlobalLogger.LogError("Expected tag Info/FileFormatVersion");
        return null;
      }

      try
      {
        string val = valNode.Value;
        if (!string.IsNullOrEmpty(val))
        {
          string[] numStrings = val.Split(new char[] { '.' });
          if (numStrings.Length == 2)
          {
            return new Version(int.Parse(numStrings[0]), int.Parse(numStrings[1]));
          }
        }

        return new Version();
      }
      catch (Exception)
      {
        LogManager.GlobalLogger.LogError("Wrong format for tag Info/FileFormatVersion");
      }

      return null;
    }

    /// <summary>
    /// Sets CurrentVersion and EniFileName from the Info element, and both are required;
    /// LoadConfiguration later turns EniFileName into an absolute path. CurrentVersion is assigned
    /// before the null check, so a failed version parse leaves it null.
    /// </summary>
    private bool ParseInfo(XPathNavigator infoNode)
    {
      CurrentVersion = ParseFileFormatVersion(infoNode);
      if (CurrentVersion == null)
      {
        return false;
      }

      var node = infoNode.SelectSingleNode("EniFileName");
      if (node == null)
      {
        LogManager.GlobalLogger.LogError("Expected tag Info/EniFileName");
        return false;
      }
      EniFileName = node.Value;

      node = infoNode.SelectSingleNode("WriteVersionStringToEni");
      if (node != null && !string.IsNullOrEmpty(node.Value))
      {
        // The flag is stored on the EcEniEngineDefaults type rather than on this instance, so the
        // value outlives this configuration object.
        EcEniEngineDefaults.WriteVersionStringToEni = EcXmlUtility.ParseBoolean(node.Value);
      }

      return true;
    }

    /// <summary>
    /// Builds a new DcInfo from the Mode, SyncWindowMonitoring and SystemTime64Bit attributes and
    /// replaces Device.DcInfo with it. Absent or empty attributes keep the new object's defaults,
    /// not the values of the previous DcInfo. The method has no failure path and returns true.
    /// </summary>
    private bool ParseMasterDc(XPathNavigator dcNode)
    {
      EcEbiDevice.DeviceDcInfo newDcInfo = new EcEbiDevice.DeviceDcInfo();

      string tmp = dcNode.GetAttribute("Mode", "");
      if (!string.IsNullOrEmpty(tmp))
      {
        newDcInfo.DcMode = tmp;
      }

      tmp = dcNode.GetAttribute("SyncWindowMonitoring", "");
      if (!string.IsNullOrEmpty(tmp))
      {
        newDcInfo.SyncWindowMonitoring = EcXmlUtility.ParseBoolean(tmp);
      }

      tmp = dcNode.GetAttribute("SystemTime64Bit", "");
      if (!string.IsNullOrEmpty(tmp))
      {
        newDcInfo.SystemTime64Bit = EcXmlUtility.ParseBoolean(tmp);
      }

      Device.DcInfo = newDcInfo;

      return true;
    }

    /// <summary>
    /// Fills the device from a Master element. Name becomes an empty string when the attribute is
    /// absent, and CycleTimeUs is overwritten only when CycleTime is present. The four list
    /// sections append to the existing Device lists, which is what LoadConfiguration's rollback
    /// counts on.
    /// </summary>
    private bool ParseMaster(XPathNavigator masterNode)
    {
      if (masterNode == null)
      {
        // Not mandatory?
        return true;
      }

      Device.Name = masterNode.GetAttribute("Name", "");

      var valNode = masterNode.SelectSingleNode("CycleTime");
      if (valNode != null)
      {
        Device.CycleTimeUs = EcXmlUtility.ParseUint(valNode.Value);
      }

      var dcNode = masterNode.SelectSingleNode("Dc");
      if (dcNode != null && !ParseMasterDc(dcNode))
      {
        return false;
      }

      string[] groupFields = new string[] { "Name", "TaskId", "Members", "PinInputOffset", "PinOutputOffset", "HcIdentificationValue" };
      ParseListEntry(masterNode, "Groups", groupFields, Device.Groups);

      string[] cyclicTaskFields = new string[] { "TaskId", "CycleTime", "Comment", "SlaveSyncUnits" };
      ParseListEntry(masterNode, "CyclicTasks", cyclicTaskFields, Device.CyclicTasks);

      string[] masterSyncUnitFields = new string[] { "MsuId", "TaskId", "Name", "InputOffset", "OutputOffset" };
      ParseListEntry(masterNode, "MasterSyncUnits", masterSyncUnitFields, Device.MasterSyncUnits);

      string[] syncUnitPairsFields = new string[] { "MsuId", "PhysAddr", "SlaveSu" };
      ParseListEntry(masterNode, "SyncUnitPairs", syncUnitPairsFields, Device.SyncUnitPairs);

      return true;
    }

    /// <summary>
    /// The helpers taking a slave report its StationAddress and are used once that address is set,
    /// while those taking a counter report the Slave element's index in the file. The attr flag
    /// only chooses the word "attribute" or "tag" in the message.
    /// </summary>
    private void LogSlaveWrongTagFormat(EcEbiSlave slave, string tagname, bool attr = false)
    {
      LogManager.GlobalLogger.LogError(string.Format("Slave PhysAddr={0}: Wrong format for tag {1} {2}",
        slave.StationAddress, attr ? "attribute" : "tag", tagname));
    }

    private void LogSlaveWrongTagFormat(uint slaveCnt, string tagname, bool attr = false)
    {
      LogManager.GlobalLogger.LogError(string.Format("Slave[{0}]: Wrong format for {1} {2}",
        slaveCnt, attr ? "attribute" : "tag", tagname));
    }

    private void LogSlaveTagExpected(EcEbiSlave slave, string tagname, bool attr = false)
    {
      LogManager.GlobalLogger.LogError(string.Format("Slave PhysAddr={0}: {1} {2} expected",
        slave.StationAddress, attr ? "attribute" : "tag", tagname));
    }

    private void LogSlaveTagExpected(uint slaveCnt, string tagname, bool attr = false)
    {
      LogManager.GlobalLogger.LogError(string.Format("Slave[{0}]: {1} {2} expected",
        slaveCnt, attr ? "attribute" : "tag", tagname));
    }

    /// <summary>
    /// This is logged as a warning, and parsing of the deprecated tag continues afterwards.
    /// </summary>
    private void LogSlaveTagDeprecated(EcEbiSlave slave, string tagname, bool attr = false)
    {
      LogManager.GlobalLogger.LogWarn(string.Format("Slave PhysAddr={0}: Deprecated {1} '{2}' found",
        slave.StationAddress, attr ? "attribute" : "tag", tagname));
    }

    /// <summary>
    /// Writes Info, Master and Slaves, in that order, to filename. Any exception, including one
    /// from a required dictionary key that is missing, is caught and logged. The method has no
    /// result value, so a failure shows only in the log, and the file may be left incomplete.
    /// </summary>
    public void SaveConfiguration(string filename)
    {
      try
      {
        var dev = Device;
        var dcInfo = Device.DcInfo;

        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
        xmlWriterSettings.Indent = true;
        xmlWriterSettings.IndentChars = "  ";

        // _xmlWriter is assigned here and disposed at the end of this block. WriteNode and every
        // Write* helper write through it, so they may only run inside this block.
        using (_xmlWriter = XmlWriter.Create(filename, xmlWriterSettings))
        {
          _xmlWriter.WriteStartDocument();
          _xmlWriter.WriteStartElement("Config");

          _xmlWriter.WriteStartElement("Info");
          _xmlWriter.WriteElementString("EniFileName", this.EniFileName);
          // The format version is always written as "1.1", whatever CurrentVersion holds, and
          // ParseFileFormatVersion reads it back as Version(1, 1).
          _xmlWriter.WriteElementString("FileFormatVersion", "1.1");
          _xmlWriter.WriteEndElement();

          _xmlWriter.WriteStartElement("Master");
          // Name is omitted when it is empty, and reading it back yields an empty string again, so
          // an empty name survives a save and reload.
          if (dev.Name != "")
          {
            _xmlWriter.WriteAttributeString("Name", dev.Name);
          }

          _xmlWriter.WriteElementString("CycleTime", dev.CycleTimeUs.ToString());

          // Note that the Dc section can't be missing
          _xmlWriter.WriteStartElement("Dc");
          // Device.DcInfo must be set before saving because its fields are read without a null
          // check. The two booleans are written as "1" or "0".
          _xmlWriter.WriteAttributeString("Mode", dev.DcInfo.DcMode);
          _xmlWriter.WriteAttributeString("SyncWindowMonitoring", dcInfo.SyncWindowMonitoring ? "1" : "0");
          _xmlWriter.WriteAttributeString("SystemTime64Bit", dcInfo.SystemTime64Bit ? "1" : "0");
          _xmlWriter.WriteEndElement();   // Dc

          // Each Master list section is written only when it has entries. Every group dictionary
          // must contain Members, since that key is indexed directly; the other attributes are
          // written only when they are present.
          if (dev.Groups.Count > 0)
          {
            _xmlWriter.WriteStartElement("Groups");
            foreach (var curGroup in dev.Groups)
            {
              _xmlWriter.WriteStartElement("Entry");
              _xmlWriter.WriteAttributeString("Members", curGroup["Members"]);

              if (curGroup.ContainsKey("Name"))
              {
                _xmlWriter.WriteAttributeString("Name", curGroup["Name"]);
              }
              if (curGroup.ContainsKey("TaskId"))
              {
                _xmlWriter.WriteAttributeString("TaskId", curGroup["TaskId"]);
              }
              if (curGroup.ContainsKey("PinInputOffset") || curGroup.ContainsKey("PinOutputOffset"))
              {
                _xmlWriter.WriteAttributeString("PinInputOffset", curGroup["PinInputOffset"]);
                _xmlWriter.WriteAttributeString("PinOutputOffset", curGroup["PinOutputOffset"]);
              }
              if (curGroup.ContainsKey("HcIdentificationValue"))
              {
                _xmlWriter.WriteAttributeString("HcIdentificationValue", curGroup["HcIdentificationValue"]);
              }

              _xmlWriter.WriteEndElement(); // Entry
            }
            _xmlWriter.WriteEndElement(); // Groups
          }

          if (dev.CyclicTasks.Count > 0)
          {
            _xmlWriter.WriteStartElement("CyclicTasks");
            foreach (var curTask in dev.CyclicTasks)
            {
              _xmlWriter.WriteStartElement("Entry");
              // TaskId is indexed directly, so every cyclic task must have one.
              _xmlWriter.WriteAttributeString("TaskId", curTask["TaskId"]);

              if (curTask.ContainsKey("Comment"))
              {
                _xmlWriter.WriteAttributeString("Comment", curTask["Comment"]);
              }
              if (curTask.ContainsKey("CycleTime"))
              {
                _xmlWriter.WriteAttributeString("CycleTime", curTask["CycleTime"]);
              }

              _xmlWriter.WriteEndElement(); // Entry
            }
            _xmlWriter.WriteEndElement(); // CyclicTasks
          }

          if (dev.MasterSyncUnits.Count > 0)
          {
            _xmlWriter.WriteStartElement("MasterSyncUnits");
            foreach (var curUnit in dev.MasterSyncUnits)
            {
              _xmlWriter.WriteStartElement("Entry");
              _xmlWriter.WriteAttributeString("MsuId", curUnit["MsuId"]);

              if (curUnit.ContainsKey("TaskId"))
              {
                _xmlWriter.WriteAttributeString("TaskId", curUnit["TaskId"]);
              }
              if (curUnit.ContainsKey("Name"))
              {
                _xmlWriter.WriteAttributeString("Name", curUnit["Name"]);
              }
              // The input and output offsets are written only when both keys exist.
              if (curUnit.ContainsKey("InputOffset") && curUnit.ContainsKey("OutputOffset"))
              {
                _xmlWriter.WriteAttributeString("InputOffset", curUnit["InputOffset"]);
                _xmlWriter.WriteAttributeString("OutputOffset", curUnit["OutputOffset"]);
              }

              _xmlWriter.WriteEndElement(); // Entry
            }
            _xmlWriter.WriteEndElement(); // MasterSyncUnits
          }

          if (dev.SyncUnitPairs.Count > 0)
          {
            _xmlWriter.WriteStartElement("SyncUnitPairs");
            foreach (var curPair in dev.SyncUnitPairs)
            {
              _xmlWriter.WriteStartElement("Entry");
              // MsuId and PhysAddr are indexed directly, so every sync-unit pair must have both.
              _xmlWriter.WriteAttributeString("MsuId", curPair["MsuId"]);
              _xmlWriter.WriteAttributeString("PhysAddr", curPair["PhysAddr"]);

              if (curPair.ContainsKey("SlaveSu"))
              {
                _xmlWriter.WriteAttributeString("SlaveSu", curPair["SlaveSu"]);
              }

              _xmlWriter.WriteEndElement(); // Entry
            }
            _xmlWriter.WriteEndElement(); // SyncUnitPairs
          }

          _xmlWriter.WriteEndElement(); // Master

          // All slaves go under a Slaves wrapper. The loader matches Slave elements by name at any
          // depth, so the wrapper does not get in the way when the file is read back.
          _xmlWriter.WriteStartElement("Slaves");
          foreach (var curSlave in Slaves)
          {
            WriteNode(curSlave);
          }
          _xmlWriter.WriteEndElement(); // Slaves

          _xmlWriter.WriteEndElement();   // Config
        }
      }
      catch (Exception e)
      {
        LogManager.GlobalLogger.LogError("Configuration couldn't be saved:\n" + e.Message);
      }
    }

    /// <summary>
    /// Writes one Slave element: attributes first, then an optional comment, then Description, the
    /// optional PreviousPort and Dc, and finally each list and parameter section in a fixed order.
    /// XmlWriter needs attributes before any child content, so Name and PhysAddr are written before
    /// the comment.
    /// </summary>
    private void WriteNode(EcEbiSlave slave)
    {
      string name = slave.Name;
      uint physAddr = slave.StationAddress;
      uint productCode = slave.ProductCode;
      uint revisionNo = slave.RevisionNo;

      _xmlWriter.WriteStartElement("Slave");

      if (name != "")
      {
        _xmlWriter.WriteAttributeString("Name", name);
      }

      // The station address is written as decimal text and is read back through ParseHexInt.
      _xmlWriter.WriteAttributeString("PhysAddr", physAddr.ToString());

      if (!string.IsNullOrEmpty(slave.Comment))
      {
        // Written as an XML comment, which LoadConfiguration skips through IgnoreComments, so the
        // comment does not survive a load.
        _xmlWriter.WriteComment(slave.Comment);
      }

      _xmlWriter.WriteStartElement("Description");
      // VendorId is written as plain decimal text, while ProductCode and RevisionNo go through
      // ToHexDec. All three are read back by ParseHexInt.
      _xmlWriter.WriteElementString("VendorId", slave.VendorId.ToString());
      _xmlWriter.WriteElementString("ProductCode", EcXmlUtility.ToHexDec(productCode));
      _xmlWriter.WriteElementString("RevisionNo", EcXmlUtility.ToHexDec(revisionNo));
      _xmlWriter.WriteEndElement();

      var prevPort = slave.PreviousPort;
      if (prevPort != null)
      {
        _xmlWriter.WriteStartElement("PreviousPort");
        _xmlWriter.WriteElementString("PhysAddr", prevPort.PhysAddr.ToString());
        _xmlWriter.WriteElementString("Port", prevPort.Port);
        _xmlWriter.WriteEndElement();
      }

      var dcInfo = slave.DcInfo;
      if (dcInfo != null)
      {
        _xmlWriter.WriteStartElement("Dc");
        _xmlWriter.WriteAttributeString("Id", dcInfo.OperationMode);
        _xmlWriter.WriteEndElement();
      }

      WritePdos(slave);
      WritePdoEntries(slave);
      WritePdoExclude(slave);
      WriteInitCmds(slave);
      WriteSoeInitCmds(slave);
      WriteMdps(slave);
      WriteCopyLink(slave);
      WriteEoe(slave);
      WriteSettings(slave);
      WriteTypeSpecific(slave);

      _xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Rebuilds each Pdo entry with only the attributes written for that list. Add needs Index and
    /// may carry Name, SlotNr and Type; Remove keeps only Index; Edit keeps Index plus an optional
    /// SlotNr, Name and Type. A missing Index throws, which aborts the whole save through
    /// SaveConfiguration's catch.
    /// </summary>
    private void WritePdos(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.Pdos.DataToAdd)
      {
        var addItem = new Dictionary<string, string>();
        if (curItem.ContainsKey("Name"))
        {
          addItem.Add("Name", curItem["Name"]);
        }
        addItem.Add("Index", curItem["Index"]);
        if (curItem.ContainsKey("SlotNr"))
        {
          addItem.Add("SlotNr", curItem["SlotNr"]);
        }
        if (curItem.ContainsKey("Type"))
        {
          addItem.Add("Type", curItem["Type"]);
        }

        addItems.Add(addItem);
      }

      // Write the remove list
      var removeItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.Pdos.DataToRemove)
      {
        var removeItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
        };
        removeItems.Add(removeItem);
      }

      // Write the edit list
      var editItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.Pdos.DataToEdit)
      {
        var editItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
        };
        if (curItem.ContainsKey("SlotNr"))
        {
          editItem.Add("SlotNr", curItem["SlotNr"]);
        }
        if (curItem.ContainsKey("Name"))
        {
          editItem.Add("Name", curItem["Name"]);
        }
        if (curItem.ContainsKey("Type"))
        {
          editItem.Add("Type", curItem["Type"]);
        }
        editItems.Add(editItem);
      }

      // With a Sorting setting, the Pdo element is written even when all three lists are empty so
      // that it can carry the attribute. Without one, WriteListNode skips the element when there
      // is nothing to write.
      if (slave.Pdos.Settings.ContainsKey("Sorting"))
      {
        _xmlWriter.WriteStartElement("Pdo");
        _xmlWriter.WriteAttributeString("Sorting", slave.Pdos.Settings["Sorting"]);
        WriteListEntry("Add", addItems);
        WriteListEntry("Edit", editItems);
        WriteListEntry("Remove", removeItems);
        _xmlWriter.WriteEndElement();
      }
      else
      {
        WriteListNode("Pdo", addItems, removeItems, editItems);
      }
    }

    /// <summary>
    /// An added entry needs PdoIndex, Index, SubIndex, DataType and Size; a removal needs PdoIndex,
    /// Index and SubIndex; an edit needs those three plus Name. SlotNr is optional throughout.
    /// </summary>
    private void WritePdoEntries(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.PdoEntries.DataToAdd)
      {
        var addItem = new Dictionary<string, string>()
        {
          { "PdoIndex", curItem["PdoIndex"] },
        };
        if (curItem.ContainsKey("Name"))
        {
          addItem.Add("Name", curItem["Name"]);
        }
        addItem.Add("Index", curItem["Index"]);
        addItem.Add("SubIndex", curItem["SubIndex"]);
        addItem.Add("DataType", curItem["DataType"]);
        addItem.Add("Size", curItem["Size"]);
        if (curItem.ContainsKey("SlotNr"))
        {
          addItem.Add("SlotNr", curItem["SlotNr"]);
        }

        addItems.Add(addItem);
      }

      // Write the remove list
      var removeItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.PdoEntries.DataToRemove)
      {
        var removeItem = new Dictionary<string, string>()
        {
          { "PdoIndex", curItem["PdoIndex"] },
          { "Index", curItem["Index"] },
          { "SubIndex", curItem["SubIndex"] },
        };
        if (curItem.ContainsKey("SlotNr"))
        {
          removeItem.Add("SlotNr", curItem["SlotNr"]);
        }
        removeItems.Add(removeItem);
      }

      // Write the edit list
      var editItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.PdoEntries.DataToEdit)
      {
        var editItem = new Dictionary<string, string>()
        {
          { "PdoIndex", curItem["PdoIndex"] },
          { "Index", curItem["Index"] },
          { "SubIndex", curItem["SubIndex"] },
          { "Name", curItem["Name"] },
        };
        if (curItem.ContainsKey("SlotNr"))
        {
          editItem.Add("SlotNr", curItem["SlotNr"]);
        }
        editItems.Add(editItem);
      }

      WriteListNode("PdoEntry", addItems, removeItems, editItems);
    }

    /// <summary>
    /// Only the Add and Remove lists are written for excluded PDOs, and SyncManager is kept only on
    /// removals.
    /// </summary>
    private void WritePdoExclude(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.ExcludePdos.DataToAdd)
      {
        var addItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
        };
        if (curItem.ContainsKey("SlotNr"))
        {
          addItem.Add("SlotNr", curItem["SlotNr"]);
        }
        addItems.Add(addItem);
      }

      // Write the remove list
      var removeItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.ExcludePdos.DataToRemove)
      {
        var removeItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
        };
        if (curItem.ContainsKey("SyncManager"))
        {
          removeItem.Add("SyncManager", curItem["SyncManager"]);
        }
        if (curItem.ContainsKey("SlotNr"))
        {
          removeItem.Add("SlotNr", curItem["SlotNr"]);
        }
        removeItems.Add(removeItem);
      }

      WriteListNode("ExcludePdo", addItems, removeItems);
    }

    /// <summary>
    /// Required keys by list: an addition needs Index, SubIndex, Ccs and Transitions; a removal
    /// needs Index, SubIndex and Ccs; an edit needs those three plus Data.
    /// </summary>
    private void WriteInitCmds(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.InitCmds.DataToAdd)
      {
        var addItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
          { "SubIndex", curItem["SubIndex"] },
          { "Ccs", curItem["Ccs"] },
        };
        if (curItem.ContainsKey("CompleteAccess"))
        {
          addItem.Add("CompleteAccess", curItem["CompleteAccess"]);
        }
        addItem.Add("Transitions", curItem["Transitions"]);
        if (curItem.ContainsKey("Data"))
        {
          addItem.Add("Data", curItem["Data"]);
        }
        if (curItem.ContainsKey("Comment"))
        {
          addItem.Add("Comment", curItem["Comment"]);
        }
        addItems.Add(addItem);
      }

      // Write the remove list
      var removeItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.InitCmds.DataToRemove)
      {
        var removeItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
          { "SubIndex", curItem["SubIndex"] },
          { "Ccs", curItem["Ccs"] },
        };
        if (curItem.ContainsKey("SlotNr"))
        {
          removeItem.Add("SlotNr", curItem["SlotNr"]);
        }
        removeItems.Add(removeItem);
      }

      // Write the edit list
      var editItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.InitCmds.DataToEdit)
      {
        var editItem = new Dictionary<string, string>()
        {
          { "Index", curItem["Index"] },
          { "SubIndex", curItem["SubIndex"] },
          { "Ccs", curItem["Ccs"] },
          { "Data", curItem["Data"] },
        };
        if (curItem.ContainsKey("SlotNr"))
        {
          editItem.Add("SlotNr", curItem["SlotNr"]);
        }
        editItems.Add(editItem);
      }

      WriteListNode("InitCmd", addItems, removeItems, editItems);
    }

    /// <summary>
    /// Follows the same pattern, keyed on Idn and Chn. Additions also need Transitions, and edits
    /// also need Data.
    /// </summary>
    private void WriteSoeInitCmds(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.SoeInitCmds.DataToAdd)
      {
        var addItem = new Dictionary<string, string>()
        {
          { "Idn", curItem["Idn"] },
          { "Chn", curItem["Chn"] },
        };
        addItem.Add("Transitions", curItem["Transitions"]);
        if (curItem.ContainsKey("Data"))
        {
          addItem.Add("Data", curItem["Data"]);
        }
        if (curItem.ContainsKey("Comment"))
        {
          addItem.Add("Comment", curItem["Comment"]);
        }
        addItems.Add(addItem);
      }

      // Write the remove list
      var removeItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.SoeInitCmds.DataToRemove)
      {
        var removeItem = new Dictionary<string, string>()
        {
          { "Idn", curItem["Idn"] },
          { "Chn", curItem["Chn"] },
        };
        removeItems.Add(removeItem);
      }

      // Write the edit list
      var editItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.SoeInitCmds.DataToEdit)
      {
        var editItem = new Dictionary<string, string>()
        {
          { "Idn", curItem["Idn"] },
          { "Chn", curItem["Chn"] },
          { "Data", curItem["Data"] },
        };
        editItems.Add(editItem);
      }

      WriteListNode("SoeInitCmd", addItems, removeItems, editItems);
    }

    /// <summary>
    /// Module entries are identified by SlotNr, and additions also need ModuleIdent.
    /// </summary>
    private void WriteMdps(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.Mdp.DataToAdd)
      {
        var addItem = new Dictionary<string, string>()
        {
          { "SlotNr", curItem["SlotNr"] },
        };
        if (curItem.ContainsKey("Name"))
        {
          addItem.Add("Name", curItem["Name"]);
        }
        addItem.Add("ModuleIdent", curItem["ModuleIdent"]);
        addItems.Add(addItem);
      }

      // Write the remove list
      var removeItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.Mdp.DataToRemove)
      {
        var removeItem = new Dictionary<string, string>()
        {
          { "SlotNr", curItem["SlotNr"] },
        };
        removeItems.Add(removeItem);
      }

      WriteListNode("Mdp", addItems, removeItems);
    }

    /// <summary>
    /// Only additions are saved. Each needs BitSize, SrcBitOffs and DstBitOffs, plus either
    /// PhysAddr or, failing that, a DstSlavePhysAddr value, which is then written under the
    /// PhysAddr name.
    /// </summary>
    private void WriteCopyLink(EcEbiSlave slave)
    {
      // Write the add list
      var addItems = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.CopyLinks.DataToAdd)
      {
        var addItem = new Dictionary<string, string>()
        {
          { "PhysAddr", curItem.ContainsKey("PhysAddr") ? curItem["PhysAddr"] : curItem["DstSlavePhysAddr"] },
          { "BitSize", curItem["BitSize"] },
          { "SrcBitOffs", curItem["SrcBitOffs"] },
          { "DstBitOffs", curItem["DstBitOffs"] },
        };

        addItems.Add(addItem);
      }

      WriteListNode("CopyLink", addItems, null);
    }

    /// <summary>
    /// An empty EoE dictionary writes nothing. Otherwise only the ten keys the parser reads are
    /// copied, in a fixed order, so other keys are dropped and the child elements always appear in
    /// this order.
    /// </summary>
    private void WriteEoe(EcEbiSlave slave)
    {
      var eoeConfig = slave.Eoe;
      if (eoeConfig.Count == 0)
      {
        return;
      }
      else
      {
        var eoeSettings = new Dictionary<string, string>();
        if (eoeConfig.ContainsKey("Enable")) { eoeSettings.Add("Enable", eoeConfig["Enable"]); }
        if (eoeConfig.ContainsKey("VirtualMacAddress")) { eoeSettings.Add("VirtualMacAddress", eoeConfig["VirtualMacAddress"]); }
        if (eoeConfig.ContainsKey("TimeStampRequested")) { eoeSettings.Add("TimeStampRequested", eoeConfig["TimeStampRequested"]); }
        if (eoeConfig.ContainsKey("PortMode")) { eoeSettings.Add("PortMode", eoeConfig["PortMode"]); }
        if (eoeConfig.ContainsKey("OverwriteIpSettings")) { eoeSettings.Add("OverwriteIpSettings", eoeConfig["OverwriteIpSettings"]); }
        if (eoeConfig.ContainsKey("IpAddress")) { eoeSettings.Add("IpAddress", eoeConfig["IpAddress"]); }
        if (eoeConfig.ContainsKey("SubnetMask")) { eoeSettings.Add("SubnetMask", eoeConfig["SubnetMask"]); }
        if (eoeConfig.ContainsKey("DefaultGateway")) { eoeSettings.Add("DefaultGateway", eoeConfig["DefaultGateway"]); }
        if (eoeConfig.ContainsKey("DnsServer")) { eoeSettings.Add("DnsServer", eoeConfig["DnsServer"]); }
        if (eoeConfig.ContainsKey("DnsName")) { eoeSettings.Add("DnsName", eoeConfig["DnsName"]); }

        WriteParameterList("EoE", eoeSettings);
      }
    }

    /// <summary>
    /// Uses the same filter for slave settings. The key list matches the settingFields array in
    /// ParseSlave, so every loadable setting is written back, including an IdentificationAdo copied
    /// from HotConnect data. An empty result writes no Settings element.
    /// </summary>
    private void WriteSettings(EcEbiSlave slave)
    {
      var settings = new Dictionary<string, string>();
      if (slave.Settings.ContainsKey("DisableLRW")) { settings.Add("DisableLRW", slave.Settings["DisableLRW"]); }
      if (slave.Settings.ContainsKey("CheckVendorId")) { settings.Add("CheckVendorId", slave.Settings["CheckVendorId"]); }
      if (slave.Settings.ContainsKey("CheckProductCode")) { settings.Add("CheckProductCode", slave.Settings["CheckProductCode"]); }
      if (slave.Settings.ContainsKey("CheckRevisionNo")) { settings.Add("CheckRevisionNo", slave.Settings["CheckRevisionNo"]); }
      if (slave.Settings.ContainsKey("CheckSerialNo")) { settings.Add("CheckSerialNo", slave.Settings["CheckSerialNo"]); }
      if (slave.Settings.ContainsKey("IdentificationAdo")) { settings.Add("IdentificationAdo", slave.Settings["IdentificationAdo"]); }
      if (slave.Settings.ContainsKey("WatchdogMultiplier")) { settings.Add("WatchdogMultiplier", slave.Settings["WatchdogMultiplier"]); }
      if (slave.Settings.ContainsKey("PdiWatchdog")) { settings.Add("PdiWatchdog", slave.Settings["PdiWatchdog"]); }
      if (slave.Settings.ContainsKey("SmWatchdog")) { settings.Add("SmWatchdog", slave.Settings["SmWatchdog"]); }
      if (slave.Settings.ContainsKey("PotentialRefClock")) { settings.Add("PotentialRefClock", slave.Settings["PotentialRefClock"]); }
      if (slave.Settings.ContainsKey("MailboxAccessTimout")) { settings.Add("MailboxAccessTimout", slave.Settings["MailboxAccessTimout"]); }
      if (slave.Settings.ContainsKey("PreopTimeout")) { settings.Add("PreopTimeout", slave.Settings["PreopTimeout"]); }
      if (slave.Settings.ContainsKey("SafeopOpTimeout")) { settings.Add("SafeopOpTimeout", slave.Settings["SafeopOpTimeout"]); }
      if (slave.Settings.ContainsKey("BackToInitTimeout")) { settings.Add("BackToInitTimeout", slave.Settings["BackToInitTimeout"]); }
      if (slave.Settings.ContainsKey("BackToSafeopTimeout")) { settings.Add("BackToSafeopTimeout", slave.Settings["BackToSafeopTimeout"]); }
      if (slave.Settings.ContainsKey("MailBoxOutputSize")) { settings.Add("MailBoxOutputSize", slave.Settings["MailBoxOutputSize"]); }
      if (slave.Settings.ContainsKey("MailBoxInputSize")) { settings.Add("MailBoxInputSize", slave.Settings["MailBoxInputSize"]); }

      WriteParameterList("Settings", settings);
    }

    /// <summary>
    /// A Settings entry needs Name, SubName and Value. Input and output entries need Name and Type,
    /// with Count optional.
    /// </summary>
    private void WriteTypeSpecific(EcEbiSlave slave)
    {
      var settings = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.TypeSpecific.Settings)
      {
        var settingsItem = new Dictionary<string, string>()
        {
            {"Name", curItem["Name"]},
            {"SubName", curItem["SubName"]},
            {"Value", curItem["Value"]},
        };

        settings.Add(settingsItem);
      }

      var inputs = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.TypeSpecific.Inputs)
      {
        var inputItem = new Dictionary<string, string>()
        {
            {"Name", curItem["Name"]},
            {"Type", curItem["Type"]},
        };
        if (curItem.ContainsKey("Count"))
        {
          inputItem.Add("Count", curItem["Count"]);
        }

        inputs.Add(inputItem);
      }

      var outputs = new List<Dictionary<string, string>>();
      foreach (var curItem in slave.TypeSpecific.Outputs)
      {
        var outputItem = new Dictionary<string, string>()
        {
            {"Name", curItem["Name"]},
            {"Type", curItem["Type"]},
        };
        if (curItem.ContainsKey("Count"))
        {
          outputItem.Add("Count", curItem["Count"]);
        }

        outputs.Add(outputItem);
      }

      WriteTypeSpecificNode("TypeSpecific", settings, inputs, outputs);
    }

    /// <summary>
    /// Maps the engine's check type to its text form through EcVersionCheckType. The overload below
    /// maps text back, passing ENone to the helper's Parse together with the string.
    /// </summary>
    public static string ConvertCheckType(EcEniSlaveSettings.CheckType checkType)
    {
      return EcVersionCheckTypeHelper.GetName(EcEniSlaveSettings.ConvertCheckType(checkType));
    }

    public static EcEniSlaveSettings.CheckType ConvertCheckType(string checkTypeStr)
    {
      return EcEniSlaveSettings.ConvertCheckType(EcVersionCheckTypeHelper.Parse(EcVersionCheckType.ENone, checkTypeStr));
    }

    /// <summary>
    /// Writes one list section with Add, Edit and Remove children in that order, whatever the order
    /// of the parameters. When all three lists are null or empty, nothing is written, not even the
    /// wrapper element.
    /// </summary>
    private void WriteListNode(string name, List<Dictionary<string, string>> add, List<Dictionary<string, string>> remove,
      List<Dictionary<string, string>> edit = null)
    {
      if ((add == null || add.Count == 0) && (remove == null || remove.Count == 0) && (edit == null || edit.Count == 0))
      {
        return;
      }

      _xmlWriter.WriteStartElement(name);
      WriteListEntry("Add", add);
      WriteListEntry("Edit", edit);
      WriteListEntry("Remove", remove);
      _xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Each dictionary becomes one Entry element whose attributes follow the dictionary's
    /// enumeration order. A null or empty list writes nothing.
    /// </summary>
    private void WriteListEntry(string name, List<Dictionary<string, string>> add)
    {
      // Write the add list
      if ((add != null) && (add.Count > 0))
      {
        _xmlWriter.WriteStartElement(name);
        foreach (var curItem in add)
        {
          _xmlWriter.WriteStartElement("Entry");

          foreach (var curAttr in curItem)
          {
            _xmlWriter.WriteAttributeString(curAttr.Key, curAttr.Value);
          }

          _xmlWriter.WriteEndElement(); // Entry
        }
        _xmlWriter.WriteEndElement(); // Add
      }
    }

    /// <summary>
    /// Counterpart of ParseParameterList: each key becomes a child element holding its value as
    /// text, so the block reads back into the same dictionary.
    /// </summary>
    private void WriteParameterList(string name, Dictionary<string, string> add)
    {
      if ((add != null) && (add.Count > 0))
      {
        _xmlWriter.WriteStartElement(name);
        foreach (var entry in add)
        {
          _xmlWriter.WriteStartElement(entry.Key);
          _xmlWriter.WriteString(entry.Value);
          _xmlWriter.WriteEndElement(); // Entry
        }
        _xmlWriter.WriteEndElement();
      }
    }

    /// <summary>
    /// Works like WriteListNode but uses the TypeSpecific layout of Settings, Inputs and Outputs,
    /// and skips the element when all three lists are empty.
    /// </summary>
    private void WriteTypeSpecificNode(string name, List<Dictionary<string, string>> settings,
      List<Dictionary<string, string>> inputs, List<Dictionary<string, string>> outputs)
    {
      if ((settings == null || settings.Count == 0)
        && (inputs == null || inputs.Count == 0)
        && (outputs == null || outputs.Count == 0))
      {
        return;
      }

      _xmlWriter.WriteStartElement(name);

      WriteListEntry("Settings", settings);
      WriteListEntry("Inputs", inputs);
      WriteListEntry("Outputs", outputs);

      _xmlWriter.WriteEndElement();
    }
  }
}
