/*
 * Keeps the PLC tags of a station in step across its master node and the AS RTU slaves that an
 * EtherNetIP network connects to that master. It clears tags, applies default names, loads, saves
 * and checksums them as INI text, and builds a flat, parent-linked tree of tag view models. Most
 * operations walk the nodes in the same order: the master first, then each EtherNetIP network's
 * connected AS RTU slaves in network order. EtherCAT networks are skipped and any other protocol
 * throws NotImplementedException. The name and comment validators, auto-correction and raw tag
 * upload and download are not called from here; they are attached as delegates to each node's
 * notify object. The collection-changed handlers keep those attachments, and tag clearing, in step
 * as networks, nodes and connections come and go.
 */
using SolsaVel.Network.EtherNetIP.Structure;
using PelreLin.DIAStudio.Station;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using EtherNetIpNetwork = SolsaVel.Network.EtherNetIP.Network;

namespace PelreLin.DranoVel.Station
{
  /// <summary>
  /// AS-series tag manager built on HWTagManager; every operation reaches nodes through the
  /// inherited _stationBase and its GetNodeOperator lookup.
  /// </summary>
  public class HWTagManager_AS : HWTagManager
  {
    /// <summary>
    /// Subscribes to the station's network collection so that networks added later get node and
    /// connection handlers. It also attaches this manager's validators to the master node at once;
    /// slave nodes get them only when they arrive through Nodes_CollectionChanged.
    /// </summary>
    public HWTagManager_AS(StationBase stationBase)
      : base(stationBase)
    {
      this._stationBase.Networks.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Networks_CollectionChanged);
      this.SubscribeNodeEvent(this._stationBase.MasterNodeId);
    }

    /// <summary>
    /// Clears one tag type on the master, then on every node of every network, EtherCAT included.
    /// The id test keeps the master from being cleared twice when it also appears in a network's
    /// node list.
    /// </summary>
    public override void ClearAllTag(TagType tagType)
    {
      this.ClearTag(tagType, ((NodeInfoShell) this._stationBase.MasterNode).Id);
      foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
      {
        foreach (IFieldBusNode node in network.Nodes)
        {
          if (!node.Id.Equals(((NodeInfoShell) this._stationBase.MasterNode).Id))
            this.ClearTag(tagType, node.Id);
        }
      }
    }

    /// <summary>
    /// Stops at the first node whose operator reports failure and returns false; nodes handled
    /// before it keep their new default names. A missing master operator counts as success with
    /// nothing changed.
    /// </summary>
    public override bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
    {
      NodeOperatorAS nodeOperatorAs = this._stationBase.GetNodeOperatorAS(new Guid?(((NodeInfoShell) this._stationBase.MasterNode).Id));
      if (nodeOperatorAs == null)
        return true;
      if (!nodeOperatorAs.SetDefaultTagName(tagType, skipAlreadyExist))
        return false;
      foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
      {
        switch (network.Protocol)
        {
          case ProtocolType.EtherNetIp:
            // Only slaves that this network connects to the master take part; other AS RTU nodes
            // on the network keep their names.
            foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in ((EtherNetIpNetwork) network).GetConnectedToMasterNodeAsRtuSlaves())
            {
              NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(nodeInfoEipAsRtu.Id));
              // A slave without an operator is skipped rather than treated as a failure.
              if (nodeOperator != null && !nodeOperator.SetDefaultTagName(tagType, skipAlreadyExist))
                return false;
            }
            continue;
          case ProtocolType.EtherCAT:
            continue;
          default:
            throw new NotImplementedException();
        }
      }
      return true;
    }

    /// <summary>
    /// Every node receives the same full list, so picking out the entries that apply to a node is
    /// left to that node's LoadTagInfo. Always returns true, including when the master has no
    /// operator and nothing is loaded.
    /// </summary>
    public override bool LoadTag(List<TagInfo> tagInfoList)
    {
      NodeOperator nodeOperator1 = this._stationBase.GetNodeOperator(new Guid?(((NodeInfoShell) this._stationBase.MasterNode).Id));
      if (nodeOperator1 == null)
        return true;
      nodeOperator1.LoadTagInfo(tagInfoList);
      foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
      {
        switch (network.Protocol)
        {
          case ProtocolType.EtherNetIp:
            foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in ((EtherNetIpNetwork) network).GetConnectedToMasterNodeAsRtuSlaves())
            {
              NodeOperator nodeOperator2 = this._stationBase.GetNodeOperator(new Guid?(nodeInfoEipAsRtu.Id));
              if (nodeOperator2 != null)
                nodeOperator2.LoadTagInfo(tagInfoList);
            }
            continue;
          case ProtocolType.EtherCAT:
            continue;
          default:
            throw new NotImplementedException();
        }
      }
      return true;
    }

    /// <summary>
    /// Writes the current tags and checksum through SaveTagToIni, then sets Edited=1. Because
    /// Edited is written after the checksum was computed, it is not part of the checksummed text in
    /// this call.
    /// </summary>
    public override bool SaveTag(string path)
    {
      Ini ini = new Ini(path, false, (System.Text.Encoding) null);
      this.SaveTagToIni(ini);
      ini.WriteString("IOMappingInfo", "Edited", "1");
      ini.SaveToFile();
      return true;
    }

    /// <summary>
    /// Recomputes the tag INI text and its checksum in memory, then compares it with the CheckSum
    /// stored in the file at path. With no tags and no file there is nothing to save, so it returns
    /// false. If tags exist but the file does not, it returns true. Otherwise a freshly opened Ini
    /// on the same path supplies the stored checksum, and any difference means a save is needed.
    /// </summary>
    public override bool CheckNeedToSaveTag(string path)
    {
      Ini ini = new Ini(path, false, (System.Text.Encoding) null);
      this.SaveTagToIni(ini);
      int num1 = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
      int num2 = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);
      int num3 = ini.ReadInteger("IOMappingInfo", "CheckSum", 0);
      // For example, counts 0 and 0 with no file gives false, while count 3 with no file gives
      // true through the next check.
      if (num1 + num2 == 0 && !System.IO.File.Exists(path))
        return false;
      if (!System.IO.File.Exists(path))
        return true;
      ini = new Ini(path);
      return ini.ReadInteger("IOMappingInfo", "CheckSum", 0) != num3;
    }

    /// <summary>
    /// Builds the tree as a flat BindingList in which each VM_PLCTag points to its parent by ID,
    /// with 0 meaning top level. Under a top-level Module entry sit the master's racks. Each
    /// EtherNetIP network that has connected AS RTU slaves gets its own top-level entry holding
    /// those slaves' racks.
    /// </summary>
    public override BindingList<VM_PLCTag> GetPLCTagViewModel()
    {
      BindingList<VM_PLCTag> viewModelList = new BindingList<VM_PLCTag>();
      int parentId1 = 0;
      VM_PLCTag vmPlcTag1 = new VM_PLCTag(TagType.Module.GetDisplayName(), parentId1);
      viewModelList.Add(vmPlcTag1);
      CreateVM_PLCTag(((NodeInfoShell) this._stationBase.MasterNode).Id, ProtocolType.Unknown, vmPlcTag1);
      foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
      {
        switch (network.Protocol)
        {
          case ProtocolType.EtherNetIp:
            IEnumerable<NodeInfo_EIP_AsRtu> nodeInfoEipAsRtus = ((EtherNetIpNetwork) network).GetConnectedToMasterNodeAsRtuSlaves();
            // A network with no connected slaves adds no group entry at all.
            if (nodeInfoEipAsRtus.Any<NodeInfo_EIP_AsRtu>())
            {
              parentId1 = 0;
              VM_PLCTag vmPlcTag2 = new VM_PLCTag(network.Protocol.GetDisplayName(), parentId1);
              viewModelList.Add(vmPlcTag2);
              foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in nodeInfoEipAsRtus)
                CreateVM_PLCTag(nodeInfoEipAsRtu.Id, ProtocolType.EtherNetIp, vmPlcTag2);
            }
            continue;
          case ProtocolType.EtherCAT:
            continue;
          default:
            throw new NotImplementedException();
        }
      }
      return viewModelList;

      // Adds one node's racks, then each rack's modules, then each module's tags, and for As04Sil
      // modules its IO-Link process-data tags. protocolType picks the label of the main module
      // rack: Unknown is the master, and EtherNetIp is a slave.
      void CreateVM_PLCTag(Guid nodeId, ProtocolType protocolType, VM_PLCTag vM)
      {
        NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(nodeId));
        if (nodeOperator == null)
          return;
        foreach (Guid allRackId in nodeOperator.GetAllRackId())
        {
          VM_PLCTag vmPlcTag;
          if (nodeOperator.IsMainModuleRack(allRackId))
          {
            if (protocolType == ProtocolType.Unknown)
            {
              // The master's main rack is labelled with the CPU group text.
              vmPlcTag = new VM_PLCTag(SolsaVel.Language.Message.CpuGroup, vM.ID);
              viewModelList.Add(vmPlcTag);
            }
            else
            {
              // Any protocol other than Unknown or EtherNetIp skips this rack and its modules
              // entirely.
              if (protocolType != ProtocolType.EtherNetIp)
                continue;
              // A slave's main rack is labelled "name (ip)", using the first port's address of the
              // slave's main module.
              string userDefineName = nodeOperator.GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName;
              string ipAddressString = nodeOperator.GetMainModuleBase().FieldBus.EtherNetIp.PortList.FirstOrDefault<PortEtherNetIp>().IpAddress.ToIpAddressString();
              vmPlcTag = new VM_PLCTag(userDefineName + " (" + ipAddressString + ")", vM.ID);
              viewModelList.Add(vmPlcTag);
            }
          }
          else
          {
            // Expansion racks are labelled with the group name plus "_" and the rack index; index
            // 2 gives the suffix "_2".
            int rackIndexByRackId = nodeOperator.GetRackIndexByRackId(allRackId);
            string str = string.Format("_{0}", (object) rackIndexByRackId);
            vmPlcTag = new VM_PLCTag(SolsaVel.Language.Message.GroupName + str, vM.ID);
            viewModelList.Add(vmPlcTag);
          }
          foreach (ModuleBase allModuleBasesInRack in nodeOperator.GetAllModuleBasesInRack(allRackId))
          {
            // Only the slot index is used. Labels are 1-based, so slot 0 shows as ":1".
            nodeOperator.GetModuleLocation(allModuleBasesInRack, out int _, out int slotIndex);
            HardwareConfiguration hardwareConfiguration = allModuleBasesInRack.FieldBus.HardwareConfiguration;
            ((ITagBehavior) hardwareConfiguration.TagBehavior).SetTagInfo();
            string str = string.Format(":{0}", (object) (slotIndex + 1));
            string parentName = SolsaVel.Language.UserInterface.Module + str + " " + SolsaVel.Language.UserInterface.Device + ": " + hardwareConfiguration.ProductInfo.Name;
            VM_PLCTag moduleTag = new VM_PLCTag(parentName, vmPlcTag.ID);
            viewModelList.Add(moduleTag);
            foreach (SolsaVel.Define.Project.ITag allTag in hardwareConfiguration.TagBehavior.GetAllTagList())
            {
              VM_PLCTag vmPlcTag2 = new VM_PLCTag(nodeOperator, allTag.TagDescription, moduleTag.ID, allTag);
              viewModelList.Add(vmPlcTag2);
            }
            // The IO-Link branch appears only for an As04Sil module with at least one device that
            // carries process data.
            if (hardwareConfiguration is As04Sil hardwareConfiguration2 && hardwareConfiguration2.IoLinkMaster.DeviceList.Any<IOLinkDeviceBase>((Func<IOLinkDeviceBase, bool>) (x => (object) x is IIOLinkDeviceProcessData)))
            {
              VM_PLCTag vmPlcTag2 = new VM_PLCTag(TagType.StationIO.GetDisplayName(), moduleTag.ID);
              viewModelList.Add(vmPlcTag2);
              foreach (IOLinkDeviceBase device in hardwareConfiguration2.IoLinkMaster.DeviceList)
              {
                if (device is IIOLinkDeviceProcessData linkDeviceProcessData1)
                {
                  ((ITagBehavior) linkDeviceProcessData1).SetTagInfo();
                  // A port entry is added only when at least one of the device's tags has a
                  // non-blank TagDataType; devices with none add nothing.
                  if (((ITagBehavior) linkDeviceProcessData1).GetAllTagList().Any<SolsaVel.Define.Project.ITag>((Func<SolsaVel.Define.Project.ITag, bool>) (x => !string.IsNullOrWhiteSpace(x.TagDataType))))
                  {
                    VM_PLCTag vmPlcTag3 = new VM_PLCTag(string.Format("{0} {1} {2}", (object) TagType.StationIO.GetDisplayName(), (object) SolsaVel.Language.UserInterface.PortId, (object) device.PortId), vmPlcTag2.ID);
                    viewModelList.Add(vmPlcTag3);
                    // Tags with both a data type and a description hang under the port entry and
                    // become the parent of the tags that follow them. Tags lacking either hang
                    // under the most recent such tag. For A (typed), B, C (typed), D: A and C sit
                    // under the port, B sits under A and D under C. Any untyped tag before the
                    // first typed one gets parent 0 and so appears at top level.
                    int parentId = 0;
                    foreach (SolsaVel.Define.Project.ITag allTag in ((ITagBehavior) linkDeviceProcessData1).GetAllTagList())
                    {
                      bool hasTypeAndDescription = !string.IsNullOrWhiteSpace(allTag.TagDataType) && !string.IsNullOrWhiteSpace(allTag.TagDescription);
                      VM_PLCTag vmPlcTag4 = hasTypeAndDescription ? new VM_PLCTag(nodeOperator, allTag.TagDescription, vmPlcTag3.ID, allTag) : new VM_PLCTag(nodeOperator, allTag.TagDescription, parentId, allTag);
                      viewModelList.Add(vmPlcTag4);
                      if (hasTypeAndDescription)
                        parentId = vmPlcTag4.ID;
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Nodes without an operator are skipped silently, so unknown ids do no harm.
    /// </summary>
    private void ClearTag(TagType tagType, params Guid[] nodeIdList)
    {
      foreach (Guid nodeId in nodeIdList)
      {
        NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(nodeId));
        if (nodeOperator != null)
          nodeOperator.ClearAllTag(tagType);
      }
    }

    /// <summary>
    /// Serializes every participating node's tags into ini, then appends counts, version and
    /// checksum to an IOMappingInfo section. GetTagListFromIni reads this layout back, and
    /// GetAllNodeRecentTagRawData ships it gzipped.
    /// </summary>
    private void SaveTagToIni(Ini ini)
    {
      // Both counters are ReferenceInt objects passed to every node's SaveTag, so numbering
      // continues across nodes instead of restarting. GetTagListFromIni reads sections "0" to
      // IOMappingCount-1 and "NoName_0" upward, so these totals must match the sections the nodes
      // write.
      ReferenceInt tagCount = new ReferenceInt();
      tagCount.Value = 0;
      ReferenceInt noTagNameCount = new ReferenceInt();

      void SaveOneNodeTag(Guid nodeId, ProtocolType protocolType)
      {
        NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(nodeId));
        if (nodeOperator == null)
          return;
        nodeOperator.SaveTag(ini, tagCount, noTagNameCount, protocolType);
      }

      noTagNameCount.Value = 0;
      // The master goes first with ProtocolType.Unknown, then EtherNetIP slaves in network order. The
      // section order, and so the checksum, depends on this order.
      SaveOneNodeTag(((NodeInfoShell) this._stationBase.MasterNode).Id, ProtocolType.Unknown);
      foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
      {
        switch (network.Protocol)
        {
          case ProtocolType.EtherNetIp:
            foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in ((EtherNetIpNetwork) network).GetConnectedToMasterNodeAsRtuSlaves())
              SaveOneNodeTag(nodeInfoEipAsRtu.Id, ProtocolType.EtherNetIp);
            continue;
          case ProtocolType.EtherCAT:
            continue;
          default:
            throw new NotImplementedException();
        }
      }
      // The counts and Version are written before the checksum is taken, so they are covered by
      // it; CheckSum itself is written afterwards and is not.
      ini.WriteInteger("IOMappingInfo", "IOMappingCount", tagCount.Value);
      ini.WriteInteger("IOMappingInfo", "IOMappingNoNameCount", noTagNameCount.Value);
      ini.WriteString("IOMappingInfo", "Version", ProjectStructure.PROJECT_FILE_VERSION);
      // The CRC covers the whole INI text encoded with the platform default encoding, so the same
      // tags can give a different checksum if the text or encoding differs.
      int num = (int) DataConvert.CalculateCRCCheckSum(((IEnumerable<byte>) System.Text.Encoding.Default.GetBytes(ini.GetFullText())).ToList<byte>());
      ini.WriteInteger("IOMappingInfo", "CheckSum", num);
    }

    /// <summary>
    /// Applies tag data received as raw bytes; this reverses GetAllNodeRecentTagRawData. Null data
    /// or data flagged as all-empty counts as success and leaves the current tags untouched.
    /// Otherwise the bytes are un-gzipped, decoded with the default encoding and parsed as INI. A
    /// parse failure, or any error while building the tag list, returns false before anything is
    /// cleared.
    /// </summary>
    private MyResult ImplementAllNodeUploadTagInfo(TagRawData tagRawData)
    {
      MyResult myResult = new MyResult();
      if (tagRawData == null)
      {
        myResult.Result = true;
        return myResult;
      }
      if (tagRawData.IsAllTagEmpty)
      {
        myResult.Result = true;
        return myResult;
      }
      MyResult<Ini> myResult1 = Ini.LoadText(System.Text.Encoding.Default.GetString(ZipUtility.UnGZip(tagRawData.TotalTagRawData)));
      if (!myResult1.Result)
      {
        myResult.Result = false;
        return myResult;
      }
      List<TagInfo> tagListFromIni = this.GetTagListFromIni(myResult1.ReturnValue);
      if (tagListFromIni == null)
      {
        myResult.Result = false;
        return myResult;
      }
      return this.ImplementTagInfo(tagListFromIni);
    }

    /// <summary>
    /// Replaces the Module and StationIO tags on every node with the given list and reports false
    /// if anything throws. The clearing happens first, so a failure partway through leaves the tags
    /// cleared or only partly loaded.
    /// </summary>
    private MyResult ImplementTagInfo(List<TagInfo> tagInfoList)
    {
      void ImplementOneNodeTagInfo(Guid nodeId)
      {
        NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(nodeId));
        if (nodeOperator == null)
          return;
        foreach (Guid allRackId in nodeOperator.GetAllRackId())
        {
          foreach (ModuleBase allModuleBasesInRack in nodeOperator.GetAllModuleBasesInRack(allRackId))
          {
            // Each module receives every Module-type tag in the list, from all nodes; no per-node
            // or per-module filtering happens here. An empty filtered list leaves the module
            // cleared.
            List<TagInfo> ti2 = tagInfoList.Where<TagInfo>((Func<TagInfo, bool>) (sx => sx.TagType == TagType.Module)).ToList<TagInfo>();
            if (ti2.Any<TagInfo>())
              allModuleBasesInRack.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(ti2);
            if (allModuleBasesInRack.FieldBus.HardwareConfiguration is As04Sil hardwareConfiguration)
            {
              foreach (IOLinkDeviceBase device in hardwareConfiguration.IoLinkMaster.DeviceList)
              {
                if (device is ITagBehavior tagBehavior)
                {
                  // Likewise every IO-Link device that has a tag behaviour receives all StationIO
                  // tags in the list.
                  List<TagInfo> ti = tagInfoList.Where<TagInfo>((Func<TagInfo, bool>) (sy => sy.TagType == TagType.StationIO)).ToList<TagInfo>();
                  if (ti.Any<TagInfo>())
                    tagBehavior.LoadTagFromFile(ti);
                }
              }
            }
          }
        }
      }

      MyResult myResult = new MyResult();
      try
      {
        // ClearAllTag covers every network's nodes, while loading below reaches only the master
        // and its connected EtherNetIP slaves; other nodes end up with no Module or StationIO
        // tags.
        this.ClearAllTag(TagType.Module);
        this.ClearAllTag(TagType.StationIO);
        ImplementOneNodeTagInfo(((NodeInfoShell) this._stationBase.MasterNode).Id);
        foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
        {
          switch (network.Protocol)
          {
            case ProtocolType.EtherNetIp:
              foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in ((EtherNetIpNetwork) network).GetConnectedToMasterNodeAsRtuSlaves())
                ImplementOneNodeTagInfo(nodeInfoEipAsRtu.Id);
              continue;
            case ProtocolType.EtherCAT:
              continue;
            default:
              throw new NotImplementedException();
          }
        }
        myResult.Result = true;
        return myResult;
      }
      catch
      {
        myResult.Result = false;
        return myResult;
      }
    }

    /// <summary>
    /// Produces the same INI text that SaveTag writes, checksum included, built in memory and
    /// gzipped for transfer.
    /// </summary>
    private byte[] GetAllNodeRecentTagRawData()
    {
      Ini ini = new Ini(string.Empty);
      this.SaveTagToIni(ini);
      return ZipUtility.GZip(System.Text.Encoding.Default.GetBytes(ini.GetFullText().ToString()));
    }

    /// <summary>
    /// Returns false at the first node, master first, that still holds any tag, and true only when
    /// the master and every connected slave are empty.
    /// </summary>
    private bool IsAllNodeTagEmpty()
    {
      if (!this._stationBase.GetNodeOperator(new Guid?(((NodeInfoShell) this._stationBase.MasterNode).Id)).IsAllTagEmpty())
        return false;
      foreach (NetworkBase network in (IEnumerable<NetworkBase>) this._stationBase.Networks)
      {
        switch (network.Protocol)
        {
          case ProtocolType.EtherNetIp:
            foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in ((EtherNetIpNetwork) network).GetConnectedToMasterNodeAsRtuSlaves())
            {
              if (!this._stationBase.GetNodeOperator(new Guid?(nodeInfoEipAsRtu.Id)).IsAllTagEmpty())
                return false;
            }
            continue;
          case ProtocolType.EtherCAT:
            continue;
          default:
            throw new NotImplementedException();
        }
      }
      return true;
    }

    /// <summary>
    /// Rebuilds TagInfo entries from the numbered sections first, then from the NoName sections, in
    /// index order. Any exception discards the whole result and returns null. For example, a
    /// section missing TagGuid or TargetGuid makes Guid.Parse throw, so one bad section fails the
    /// entire load.
    /// </summary>
    private List<TagInfo> GetTagListFromIni(Ini ini)
    {
      try
      {
        List<TagInfo> tagInfoList = new List<TagInfo>();
        void SetTagInfoList(string section)
        {
          string tagName = ini.ReadString(section, "TagName", string.Empty);
          string tagComment = ini.ReadString(section, "TagComment", string.Empty);
          // The TagType key holds a keyword that is mapped back to the TagType enum, not the
          // enum's numeric value.
          string primaryKeyword = ini.ReadString(section, "TagType", string.Empty);
          string tagDataType = ini.ReadString(section, "TagDataType", string.Empty);
          int tagLength = ini.ReadInteger(section, "TagLength", 0);
          string tagAddress = ini.ReadString(section, "TagAddress", string.Empty);
          string tagDescription = ini.ReadString(section, "TagDescription", string.Empty);
          string tagLocation = ini.ReadString(section, "TagLocation", string.Empty);
          string str = ini.ReadString(section, "TagGuid", string.Empty);
          string tagGuid = ini.ReadString(section, "TargetGuid", string.Empty);
          TagInfo tagInfo = new TagInfo()
          {
            TagName = tagName,
            TagComment = tagComment,
            TagType = primaryKeyword.GetEnumValueFromPrimaryKeyword<TagType>(),
            TagDataType = tagDataType,
            TagLength = (long) tagLength,
            TagAddress = tagAddress,
            TagDescription = tagDescription,
            TagLocation = tagLocation,
            TagGuid = Guid.Parse(str),
            TargetGuid = Guid.Parse(tagGuid)
          };
          tagInfoList.Add(tagInfo);
        }
        int num1 = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
        // With IOMappingCount 3 this reads sections "0", "1" and "2".
        for (int index = 0; index < num1; ++index)
          SetTagInfoList(index.ToString());
        int num2 = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);
        for (int index = 0; index < num2; ++index)
          SetTagInfoList("NoName_" + index.ToString());
        return tagInfoList;
      }
      catch
      {
        return (List<TagInfo>) null;
      }
    }

    /// <summary>
    /// Checks a non-empty name against the rules in order and reports only the first one broken
    /// through rule. AutoCorrectTagName depends on which message comes back. Callers pass only
    /// non-empty names: the last-character check would fail on an empty one.
    /// </summary>
    private bool CheckTagNameRule(string name, ref string rule)
    {
      // The 40 limit counts Big5-encoded bytes, not characters. A name that passes the
      // 40-character check in CheckTagNamelegal can still fail here if it contains characters that
      // take two bytes.
      if (System.Text.Encoding.GetEncoding("big5").GetBytes(name).Length > 40)
      {
        rule = string.Format(SolsaVel.Language.Message.TagLengthCheck, (object) 40);
        return false;
      }
      for (int index = 0; index < name.Length; ++index)
      {
        // Only ASCII letters, digits and underscore are allowed. A digit passes this test, so a
        // leading digit is caught by the next check rather than this one.
        if (name[index] != '_' && (name[index] < 'a' || name[index] > 'z') && (name[index] < 'A' || name[index] > 'Z') && (name[index] < '0' || name[index] > '9'))
        {
          rule = SolsaVel.Language.Message.TagCharCheck;
          return false;
        }
        if (index == 0 && name[index] >= '0' && name[index] <= '9')
        {
          rule = SolsaVel.Language.Message.TagFirstNumberCheck;
          return false;
        }
      }
      if (name.IndexOf("__") != -1)
      {
        rule = SolsaVel.Language.Message.TagTwoUnderlineCheck;
        return false;
      }
      if (name.ToCharArray().Last<char>().Equals('_'))
      {
        rule = SolsaVel.Language.Message.TagLastUnderlineCheck;
        return false;
      }
      // Rejects names that look like a register address: a DataType display name followed only by
      // digits, matched without regard to case. A display name X rejects "X12" and "x12" but not
      // "X12a".
      foreach (DataType enumList in EnumExtension.GetEnumList<DataType>())
      {
        string displayName = EnumExtension.GetDisplayName((System.Enum) enumList);
        if (!string.IsNullOrWhiteSpace(displayName) && System.Text.RegularExpressions.Regex.Match(name, "^" + displayName + "\\d+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
        {
          rule = SolsaVel.Language.Message.TagRegisterCheck;
          return false;
        }
      }
      // Reserved keywords are compared in upper case, so a keyword is refused whatever its casing.
      if (SolsaVel.Define.Project.TagNameKeyword.Keywords.Contains(name.ToUpperInvariant()))
      {
        rule = SolsaVel.Language.Message.TagProgrammingCheck;
        return false;
      }
      return true;
    }

    /// <summary>
    /// A blank comment is always legal. Otherwise at most 1000 characters are allowed. Because '.'
    /// in the pattern does not match a line feed, a comment with a line break in the middle fails
    /// this check as well, however short it is.
    /// </summary>
    private MyResult CheckTagCommentLegal(string newComment)
    {
      MyResult myResult = new MyResult();
      myResult.ErrorMessage = string.Empty;
      if (string.IsNullOrWhiteSpace(newComment))
      {
        myResult.Result = true;
        return myResult;
      }
      if (!System.Text.RegularExpressions.Regex.Match(newComment, "^.{0," + 1000.ToString() + "}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
      {
        myResult.ErrorMessage = string.Format(SolsaVel.Language.Message.TagCommentTooLong, (object) 1000);
        myResult.Result = false;
        return myResult;
      }
      myResult.Result = true;
      return myResult;
    }

    /// <summary>
    /// Turns an arbitrary symbol into a legal, unique tag name. For example, "Motor-Speed #1"
    /// becomes "Motor_Speed__1" and then "Motor_Speed_1". Trailing underscores are stripped, the
    /// result is cut to 40 characters, and it is trimmed again because the cut may expose a new
    /// trailing underscore.
    /// </summary>
    private string AutoCorrectTagName(Guid guid, string autoSymbol)
    {
      autoSymbol = System.Text.RegularExpressions.Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      while (autoSymbol.Contains("__"))
        autoSymbol = autoSymbol.Replace("__", "_");
      while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
        autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
      if (autoSymbol.Length > 40)
        autoSymbol = autoSymbol.Substring(0, 40);
      autoSymbol = autoSymbol.TrimEnd('_');
      int num = 0;
      string rule = string.Empty;
      // A leading digit or a register-like name is fixed by prefixing "_": "3axis" becomes
      // "_3axis". This can push a 40-character name to 41, which the length check in the loop then
      // corrects.
      if (autoSymbol.Length > 0 && !this.CheckTagNameRule(autoSymbol, ref rule) && (rule == SolsaVel.Language.Message.TagFirstNumberCheck || rule == SolsaVel.Language.Message.TagRegisterCheck))
        autoSymbol = "_" + autoSymbol;
      // The loop runs until CheckTagNamelegal accepts the name. An empty symbol is accepted at
      // once and returned empty. On a clash, "Valve" becomes "Valve0000", then "Valve00000001",
      // and so on; suffixes accumulate until the name exceeds 36 characters. After that, the first
      // 36 characters are kept and a 4-digit counter is added, giving at most 40.
      while (!this.CheckTagNamelegal(guid, autoSymbol).Result)
      {
        if (autoSymbol.Length > 36)
          autoSymbol = autoSymbol.Substring(0, 36) + num.ToString().PadLeft(4, '0');
        else
          autoSymbol += num.ToString().PadLeft(4, '0');
        ++num;
      }
      return autoSymbol;
    }

    /// <summary>
    /// Also attached to nodes and EtherCAT devices as their validator. An empty name is legal.
    /// Otherwise the length and character rules are checked first, then uniqueness across every
    /// node's modules, their As04Sil IO-Link devices and every EtherCAT IO-mapping symbol. The
    /// first problem found decides the message.
    /// </summary>
    private MyResult CheckTagNamelegal(Guid tagGuid, string newName)
    {
      MyResult myResult = new MyResult();
      myResult.ErrorMessage = string.Empty;
      if (string.IsNullOrEmpty(newName))
      {
        myResult.Result = true;
        return myResult;
      }
      // This limit counts characters; CheckTagNameRule applies the stricter Big5 byte count next.
      if (!System.Text.RegularExpressions.Regex.Match(newName, "^.{0," + 40.ToString() + "}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
      {
        myResult.Result = false;
        myResult.ErrorMessage = string.Format(SolsaVel.Language.Message.TagNameTooLong, (object) 40);
        return myResult;
      }
      string rule = string.Empty;
      if (!string.IsNullOrEmpty(newName) && !this.CheckTagNameRule(newName, ref rule))
      {
        myResult.Result = false;
        myResult.ErrorMessage = SolsaVel.Language.Message.TagNameIllegal + "\n" + rule;
        return myResult;
      }
      // Unlike the tag operations above, this scans every node id the station knows, not only the
      // master and its connected slaves.
      foreach (Guid allNodeId in this._stationBase.GetAllNodeId())
      {
        NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(allNodeId));
        if (nodeOperator != null)
        {
          foreach (ModuleBase allModuleBaseList in nodeOperator.GetAllModuleBaseList())
          {
            HardwareConfiguration hardwareConfiguration = allModuleBaseList.FieldBus.HardwareConfiguration;
            if (hardwareConfiguration.TagBehavior.CheckTagNameDuplicate(tagGuid, newName))
            {
              myResult.Result = false;
              myResult.ErrorMessage = SolsaVel.Language.Message.TagNameDuplicate;
              return myResult;
            }
            if (hardwareConfiguration is As04Sil hardwareConfiguration2)
            {
              foreach (IOLinkDeviceBase device in hardwareConfiguration2.IoLinkMaster.DeviceList)
              {
                if (device is ITagBehavior linkDeviceProcessData && linkDeviceProcessData.CheckTagNameDuplicate(tagGuid, newName))
                {
                  myResult.Result = false;
                  myResult.ErrorMessage = SolsaVel.Language.Message.TagNameDuplicate;
                  return myResult;
                }
              }
            }
          }
        }
      }
      foreach (Network.EtherCAT.Network network in ((IEnumerable<NetworkBase>) this._stationBase.Networks).OfType<Network.EtherCAT.Network>())
      {
        foreach (Network.EtherCAT.NodeInfo_ECAT_Device nodeInfoEcatDevice in network.Nodes.OfType<Network.EtherCAT.NodeInfo_ECAT_Device>())
        {
          foreach (Network.EtherCAT.IoMapping.IoMappingInfo ioMapping in nodeInfoEcatDevice.IoMapping.IoMappings)
          {
            // The comparison with EtherCAT symbols is exact and case-sensitive, and tagGuid plays
            // no part in it.
            if (newName == ioMapping.Symbol)
            {
              myResult.Result = false;
              myResult.ErrorMessage = SolsaVel.Language.Message.TagNameDuplicate;
              return myResult;
            }
          }
        }
      }
      myResult.Result = true;
      return myResult;
    }

    /// <summary>
    /// Adds this manager's methods to the node's notify delegates with Delegate.Combine, keeping
    /// whatever is already attached. With several targets on a Func, only the last one's return
    /// value reaches the caller. Calling this twice for the same node attaches each method twice.
    /// </summary>
    private void SubscribeNodeEvent(Guid nodeId)
    {
      NodeOperator nodeOperator = this._stationBase.GetNodeOperator(new Guid?(nodeId));
      if (nodeOperator == null)
        return;
      INodeInfoNotify nodeInfoNotify = nodeOperator.Node.NodeInfoNotify;
      nodeInfoNotify.CheckTagNamelegal = (Func<Guid, string, MyResult>) System.Delegate.Combine((System.Delegate) nodeInfoNotify.CheckTagNamelegal, (System.Delegate) new Func<Guid, string, MyResult>(this.CheckTagNamelegal));
      nodeInfoNotify.CheckTagCommentLegal = (Func<string, MyResult>) System.Delegate.Combine((System.Delegate) nodeInfoNotify.CheckTagCommentLegal, (System.Delegate) new Func<string, MyResult>(this.CheckTagCommentLegal));
      nodeInfoNotify.AutoCorrectTagName = (Func<Guid, string, string>) System.Delegate.Combine((System.Delegate) nodeInfoNotify.AutoCorrectTagName, (System.Delegate) new Func<Guid, string, string>(this.AutoCorrectTagName));
      nodeInfoNotify.ImplementAllNodeUploadTagInfo = (Func<TagRawData, MyResult>) System.Delegate.Combine((System.Delegate) nodeInfoNotify.ImplementAllNodeUploadTagInfo, (System.Delegate) new Func<TagRawData, MyResult>(this.ImplementAllNodeUploadTagInfo));
      nodeInfoNotify.GetAllNodeRecentTagRawData = (Func<byte[]>) System.Delegate.Combine((System.Delegate) nodeInfoNotify.GetAllNodeRecentTagRawData, (System.Delegate) new Func<byte[]>(this.GetAllNodeRecentTagRawData));
      nodeInfoNotify.IsAllNodeTagEmpty = (Func<bool>) System.Delegate.Combine((System.Delegate) nodeInfoNotify.IsAllNodeTagEmpty, (System.Delegate) new Func<bool>(this.IsAllNodeTagEmpty));
    }

    /// <summary>
    /// Delegate.Remove matches on target and method, so new delegate instances built from the same
    /// methods remove the ones attached earlier.
    /// </summary>
    private void UnsubscribeNodeEvent(NodeInfo_AS nodeInfo_AS)
    {
      ((NodeInfoBase) nodeInfo_AS).CheckTagNamelegal = (Func<Guid, string, MyResult>) System.Delegate.Remove((System.Delegate) ((NodeInfoBase) nodeInfo_AS).CheckTagNamelegal, (System.Delegate) new Func<Guid, string, MyResult>(this.CheckTagNamelegal));
      ((NodeInfoBase) nodeInfo_AS).CheckTagCommentLegal = (Func<string, MyResult>) System.Delegate.Remove((System.Delegate) ((NodeInfoBase) nodeInfo_AS).CheckTagCommentLegal, (System.Delegate) new Func<string, MyResult>(this.CheckTagCommentLegal));
      ((NodeInfoBase) nodeInfo_AS).AutoCorrectTagName = (Func<Guid, string, string>) System.Delegate.Remove((System.Delegate) ((NodeInfoBase) nodeInfo_AS).AutoCorrectTagName, (System.Delegate) new Func<Guid, string, string>(this.AutoCorrectTagName));
      ((NodeInfoBase) nodeInfo_AS).ImplementAllNodeUploadTagInfo = (Func<TagRawData, MyResult>) System.Delegate.Remove((System.Delegate) ((NodeInfoBase) nodeInfo_AS).ImplementAllNodeUploadTagInfo, (System.Delegate) new Func<TagRawData, MyResult>(this.ImplementAllNodeUploadTagInfo));
      ((NodeInfoBase) nodeInfo_AS).GetAllNodeRecentTagRawData = (Func<byte[]>) System.Delegate.Remove((System.Delegate) ((NodeInfoBase) nodeInfo_AS).GetAllNodeRecentTagRawData, (System.Delegate) new Func<byte[]>(this.GetAllNodeRecentTagRawData));
      ((NodeInfoBase) nodeInfo_AS).IsAllNodeTagEmpty = (Func<bool>) System.Delegate.Remove((System.Delegate) ((NodeInfoBase) nodeInfo_AS).IsAllNodeTagEmpty, (System.Delegate) new Func<bool>(this.IsAllNodeTagEmpty));
    }

    /// <summary>
    /// Only Add and Remove attach or detach handlers; Replace, Move and Reset do nothing. Networks
    /// already in the collection when the constructor ran are not hooked here.
    /// </summary>
    private void Networks_CollectionChanged(
      object sender,
      System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          // EtherNetIP networks are watched for both connection and node changes, EtherCAT
          // networks only for node changes.
          foreach (EtherNetIpNetwork network in e.NewItems.OfType<EtherNetIpNetwork>())
          {
            network.Connections.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Connections_CollectionChanged);
            network.Nodes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Nodes_CollectionChanged);
          }
          foreach (Network.EtherCAT.Network network in e.NewItems.OfType<Network.EtherCAT.Network>())
            network.Nodes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Nodes_CollectionChanged);
          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          foreach (EtherNetIpNetwork network in e.OldItems.OfType<EtherNetIpNetwork>())
          {
            network.Connections.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Connections_CollectionChanged);
            network.Nodes.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Nodes_CollectionChanged);
          }
          foreach (Network.EtherCAT.Network network in e.OldItems.OfType<Network.EtherCAT.Network>())
            network.Nodes.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Nodes_CollectionChanged);
          break;
      }
    }

    /// <summary>
    /// A new EtherNetIP AS RTU node gets this manager's validators and tag services. A new EtherCAT
    /// device gets CheckTagNamelegal as its symbol validator, so EtherCAT symbols and tag names are
    /// checked against each other both ways.
    /// </summary>
    private void Nodes_CollectionChanged(
      object sender,
      System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in e.NewItems.OfType<NodeInfo_EIP_AsRtu>())
            this.SubscribeNodeEvent(nodeInfoEipAsRtu.Id);
          foreach (Network.EtherCAT.NodeInfo_ECAT_Device nodeInfoEcatDevice in e.NewItems.OfType<Network.EtherCAT.NodeInfo_ECAT_Device>())
            nodeInfoEcatDevice.CheckSymbolLegal = (Func<Guid, string, MyResult>) System.Delegate.Combine((System.Delegate) nodeInfoEcatDevice.CheckSymbolLegal, (System.Delegate) new Func<Guid, string, MyResult>(this.CheckTagNamelegal));
          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          foreach (NodeInfo_EIP_AsRtu nodeInfoEipAsRtu in e.OldItems.OfType<NodeInfo_EIP_AsRtu>())
            this.UnsubscribeNodeEvent(nodeInfoEipAsRtu.NodeInfoShell as NodeInfo_AS);
          foreach (Network.EtherCAT.NodeInfo_ECAT_Device nodeInfoEcatDevice in e.OldItems.OfType<Network.EtherCAT.NodeInfo_ECAT_Device>())
            nodeInfoEcatDevice.CheckSymbolLegal = (Func<Guid, string, MyResult>) System.Delegate.Remove((System.Delegate) nodeInfoEcatDevice.CheckSymbolLegal, (System.Delegate) new Func<Guid, string, MyResult>(this.CheckTagNamelegal));
          break;
      }
    }

    /// <summary>
    /// Clears the Module and StationIO tags of slaves affected by removed connections; other
    /// actions are ignored. The owning network is found by matching its Connections collection
    /// against sender.
    /// </summary>
    private void Connections_CollectionChanged(
      object sender,
      System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      EtherNetIpNetwork network1 = ((IEnumerable<NetworkBase>) this._stationBase.Networks).OfType<EtherNetIpNetwork>().FirstOrDefault<EtherNetIpNetwork>((Func<EtherNetIpNetwork, bool>) (x => (object) x.Connections == sender));
      if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
        return;
      // If any removed connection belonged to the master, tags are cleared on the slaves the
      // network still reports as connected to the master, which is computed after the removal.
      if (e.OldItems.OfType<ConnectionInfo>().Any<ConnectionInfo>((Func<ConnectionInfo, bool>) (x => x.BuildingBlock.NodeId == this._stationBase.MasterNodeId)))
      {
        IEnumerable<NodeInfo_EIP_AsRtu> source = network1.GetConnectedToMasterNodeAsRtuSlaves();
        this.ClearTag(TagType.StationIO, source.Select<NodeInfo_EIP_AsRtu, Guid>((Func<NodeInfo_EIP_AsRtu, Guid>) (x => x.Id)).ToArray<Guid>());
        this.ClearTag(TagType.Module, source.Select<NodeInfo_EIP_AsRtu, Guid>((Func<NodeInfo_EIP_AsRtu, Guid>) (x => x.Id)).ToArray<Guid>());
      }
      else
      {
        // Otherwise each removed connection clears only the AS RTU node whose id matches the
        // connection's building block; connections to other node kinds clear nothing.
        foreach (ConnectionInfo connectionInfo in e.OldItems.OfType<ConnectionInfo>())
        {
          NodeInfo_EIP_AsRtu nodeInfoEipAsRtu = network1.Nodes.OfType<NodeInfo_EIP_AsRtu>().FirstOrDefault<NodeInfo_EIP_AsRtu>((Func<NodeInfo_EIP_AsRtu, bool>) (x => x.Id == connectionInfo.BuildingBlock.NodeId));
          if (nodeInfoEipAsRtu != null)
          {
            this.ClearTag(TagType.StationIO, nodeInfoEipAsRtu.Id);
            this.ClearTag(TagType.Module, nodeInfoEipAsRtu.Id);
          }
        }
      }
    }
  }
}
