/*
 * Manages the PLC tags of a station whose tags are held by its master node. It clears tags, sets
 * default names, loads tags, saves them to an ini file with a checksum, builds a flat
 * parent-linked tag tree for display, and validates or auto-corrects tag names and comments.
 * Serialization always goes through SaveTagToIni, which the save, change-check and raw-data export
 * all reuse; imports run the reverse way through GetTagListFromIni and ImplementTagInfo.
 * Validation, upload and raw-data handlers are private and are reached through events wired in the
 * constructor, and collection-change handlers attach the name check to EtherCAT devices so tag
 * names and EtherCAT symbols are checked against each other. Most operations touch only the master
 * node, while clearing and duplicate checks walk further.
 */
using SolsaVel.Define.Enum;
using PelreLin.DranoVel.Station;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolsaVel.Define.Project;
using SolsaVel.Common.Communication.Protocol.AS;
using System.ComponentModel;
using System.IO;
using Convert = SolsaVel.Common.Utility.DataConvert;
using PelreLin.DIAStudio.Network.EtherCAT;
using System.Collections.Specialized;

namespace PelreLin.DIAStudio.Station
{
    public class HWTagManager_CANopenBuilder : HWTagManager
    {
        #region constructor
        /// <summary>
        /// Wires the handlers needed for the object's whole life: network add/remove tracking, and
        /// the master node's tag events. Only networks added after construction get their node
        /// collection hooked by Networks_CollectionChanged.
        /// </summary>
        public HWTagManager_CANopenBuilder(StationBase stationBase) : base(stationBase)
        {
            _stationBase.Networks.CollectionChanged += Networks_CollectionChanged;
            SubscribeNodeEvent(_stationBase.MasterNodeId);
        }
        #endregion

        #region public
        /// <summary>
        /// 清除指定類型的Tag
        /// 清除NETWORKS中所有Node的Tag(包含MASTER、所有NETWORKS內，非MASTER的Node)
        /// </summary>
        /// <param name="tagType"></param>
        public override void ClearAllTag(TagType tagType)
        {            
            //Clear Master Node's Tag
            ClearTag(tagType, _stationBase.MasterNode.Id);

            // Walks every network's nodes after the master has been handled; the master can also
            // appear inside a network's node list, so it is skipped there to avoid clearing it
            // twice.
            foreach (var network in _stationBase.Networks)
            {
                foreach (var fieldBusNode in network.Nodes)
                {
                    if (!fieldBusNode.Id.Equals(_stationBase.MasterNode.Id))
                    {
                        ClearTag(tagType, fieldBusNode.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Set Module/SubComponent function tag name
        /// </summary>
        public override bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            // Default names are applied only through the master node's AS operator; a station
            // without one counts as success so callers do not treat it as an error.
            NodeOperatorAS nodeOperator = _stationBase.GetNodeOperatorAS(_stationBase.MasterNode.Id);
            if (nodeOperator == null) { return true; }

            // The operator's false result is passed straight up; there is no rollback of names
            // already set.
            if (!nodeOperator.SetDefaultTagName(tagType, skipAlreadyExist))
            {
                return false;
            };

            return true;
        }

        /// <summary>
        /// 此函數非重建整個TagDatabase，而是個別更新能更新的Module或是SubComponent的Tag
        /// </summary>
        /// <param name="tagInfoList"></param>
        /// <returns></returns>
        public override bool LoadTag(List<TagInfo> tagInfoList)
        {
            // Only the master node receives the list, and the call returns true even when no
            // operator exists or loading changes nothing.
            var nodeInfo = _stationBase.GetNodeOperator(_stationBase.MasterNode.Id);

            if (nodeInfo == null) { return true; }
            nodeInfo.LoadTagInfo(tagInfoList);

            return true;
        }

        /// <summary>
        /// Save Tag to ini format file
        /// </summary>
        /// <param name="path">ini file path</param>
        /// <returns>true if success</returns>
        public override bool SaveTag(string path)
        {
            // Serializes into a fresh Ini bound to the target path, then adds the Edited flag.
            SolsaVel.Common.Utility.IO.Ini iniFile = new SolsaVel.Common.Utility.IO.Ini(path, false);

            SaveTagToIni(iniFile);
            // Edited is written after SaveTagToIni has stored the checksum, so this key is not
            // part of the checksummed text.
            iniFile.WriteString("IOMappingInfo", "Edited", "1");

            iniFile.SaveToFile();
            return true;
        }

        /// <summary>
        /// 準備存Tag出來，而先確認需不需做
        /// </summary>
        /// <returns></returns>
        public override bool CheckNeedToSaveTag(string path)
        {
            // Builds the would-be file content in memory to get the new counts and checksum
            // without touching the existing file.
            SolsaVel.Common.Utility.IO.Ini ini = new SolsaVel.Common.Utility.IO.Ini(path,false);
            SaveTagToIni(ini);
            int tagCount = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
            int noNameTagCount = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);
            int newCheckSum = ini.ReadInteger("IOMappingInfo", "CheckSum", 0);
            // Nothing to save and no file yet means no save is needed; with zero tags but an
            // existing file, control falls through to the checksum comparison.
            if (tagCount + noNameTagCount == 0)
            {                
                if (File.Exists(path) == false) { return false; }
            }
            // A missing file with at least one tag always needs saving.
            if (File.Exists(path) == false) { return true; }

            
            // Reopens the path with the one-argument constructor to read the checksum already
            // stored there; equal checksums mean the content is unchanged.
            ini = new SolsaVel.Common.Utility.IO.Ini(path);
            int oldCheckSum = ini.ReadInteger("IOMappingInfo", "CheckSum", 0);
            //Check if same
            if (oldCheckSum.Equals(newCheckSum)) { return false; }

            return true;
        }

        /// <summary>
        /// Returns a flat list in which each entry carries its parent's ID, so the UI can rebuild
        /// the tree: SystemTag root, rack group, module, tag, and for As04Sil modules an IO-Link
        /// group, port and tag level.
        /// </summary>
        public override BindingList<VM_PLCTag> GetPLCTagViewModel()
        {
            BindingList<VM_PLCTag> viewModelList = new BindingList<VM_PLCTag>();

            // Local helper that appends one node's racks under the given parent view model;
            // protocolType only decides how the main-module rack is labelled.
            void CreateVM_PLCTag(Guid nodeId, ProtocolType protocolType, VM_PLCTag vM)
            {
                NodeOperator nodeOperator = _stationBase.GetNodeOperator(nodeId);
                if (nodeOperator == null) { return; }

                foreach (var rackId in nodeOperator.GetAllRackId())
                {
                    VM_PLCTag vM_PLCTag = null;
                    if (nodeOperator.IsMainModuleRack(rackId))
                    {
                        // Unknown is the value passed by the single call below, so the main rack
                        // is always shown as the CPU group here.
                        if (protocolType == ProtocolType.Unknown)
                        {
                            vM_PLCTag = new VM_PLCTag(Message.CpuGroup, vM.ID);
                            viewModelList.Add(vM_PLCTag);
                        }
                        else if (protocolType == ProtocolType.EtherNetIp)
                        {
                            string groupName = nodeOperator.GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName;
                            string etherNetIpAddress = nodeOperator.GetMainModuleBase().FieldBus.EtherNetIp.PortList.FirstOrDefault().IpAddress.ToIpAddressString();
                            vM_PLCTag = new VM_PLCTag($"{groupName} ({etherNetIpAddress})", vM.ID);                            
                            viewModelList.Add(vM_PLCTag);
                        }
                        else
                        {
                            // Any other protocol skips the whole main rack, including its modules,
                            // because the continue bypasses the module loop below.
                            continue;
                        }

                    }
                    else
                    {
                        // Expansion racks are named by their index, e.g. index 2 gives GroupName
                        // followed by "_2".
                        int baseIndex = nodeOperator.GetRackIndexByRackId(rackId);
                        string groupNam = $"_{baseIndex}";
                        vM_PLCTag = new VM_PLCTag($"{Message.GroupName}{groupNam}", vM.ID);
                        viewModelList.Add(vM_PLCTag);
                    }

                    foreach (ModuleBase module in nodeOperator.GetAllModuleBasesInRack(rackId))
                    {
                        // Only the zero-based slot index is used; e.g. index 0 is shown as ":1" in
                        // the module label.
                        nodeOperator.GetModuleLocation(module, out _, out int index);
                        HardwareConfiguration hc = module.FieldBus.HardwareConfiguration;
                        // Refreshes the hardware configuration's tag info before its tag list is
                        // read, so the view reflects current configuration.
                        hc.TagBehavior.SetTagInfo();
                        string indexStr = $":{index + 1}";
                        var name = UserInterface.Module + indexStr;
                        name += " " + UserInterface.Device + ": " + hc.ProductInfo.Name;
                        VM_PLCTag vM_Module = new VM_PLCTag(name, vM_PLCTag.ID);
                        viewModelList.Add(vM_Module);

                        foreach (var tag in hc.TagBehavior.GetAllTagList())
                        {
                            VM_PLCTag vM_Tag = new VM_PLCTag(nodeOperator, tag.TagDescription, vM_Module.ID, tag);
                            viewModelList.Add(vM_Tag);
                        }

                        if (hc is As04Sil)
                        {
                            As04Sil as04sil = hc as As04Sil;

                            // The IO-Link group node is created only when at least one device
                            // exposes process data.
                            if (as04sil.IoLinkMaster.DeviceList.Any(x => x is IIOLinkDeviceProcessData))
                            {
                                VM_PLCTag vM_ProcessData = new VM_PLCTag(TagType.IoLinkTag.GetDisplayName(), vM_Module.ID);
                                viewModelList.Add(vM_ProcessData);

                                foreach (var device in as04sil.IoLinkMaster.DeviceList)
                                {
                                    if (device is IIOLinkDeviceProcessData processdata)
                                    {
                                        processdata.SetTagInfo();
                                        // A port node is added only when some tag has a data type;
                                        // ports whose tags all lack one are left out of the tree.
                                        if (processdata.GetAllTagList().Any(x => !string.IsNullOrWhiteSpace(x.TagDataType)))
                                        {
                                            VM_PLCTag vM_Port = new VM_PLCTag($"{TagType.IoLinkTag.GetDisplayName()} {UserInterface.PortId} {device.PortId}", vM_ProcessData.ID);
                                            viewModelList.Add(vM_Port);

                                            // Tags with a blank data type or description are
                                            // nested under the last complete tag instead of the
                                            // port; before any complete tag has been seen, lastId
                                            // is still 0.
                                            int lastId = 0;
                                            foreach (var tag in processdata.GetAllTagList())
                                            {
                                                VM_PLCTag vM_Tag;
                                                if (string.IsNullOrWhiteSpace(tag.TagDataType) || string.IsNullOrWhiteSpace(tag.TagDescription))
                                                {
                                                    vM_Tag = new VM_PLCTag(nodeOperator, tag.TagDescription, lastId, tag);                                                    
                                                }
                                                else
                                                {
                                                    vM_Tag = new VM_PLCTag(nodeOperator, tag.TagDescription, vM_Port.ID, tag);
                                                    lastId = vM_Tag.ID;
                                                }
                                                viewModelList.Add(vM_Tag);
                                            }
                                        }
                                    }
                                }
                            }                           
                        }
                    }
                }
            }

            int id = 0;
            // The root SystemTag node takes 0 as its parent ID; every other node hangs below it
            // through the IDs passed on.
            VM_PLCTag vM_Node = new VM_PLCTag(TagType.SystemTag.GetDisplayName(), id);
            viewModelList.Add(vM_Node);
            CreateVM_PLCTag(_stationBase.MasterNode.Id, ProtocolType.Unknown, vM_Node);

            return viewModelList;
        }
        #endregion

        #region private       
        /// <summary>
        /// Nodes without an operator are skipped silently, so unknown IDs do no harm.
        /// </summary>
        private void ClearTag( TagType tagType ,params Guid[] nodeIdList)
        {
            foreach (var nodeId in nodeIdList)
            {
                NodeOperator nodeOperator = _stationBase.GetNodeOperator(nodeId);
                if (nodeOperator == null) { continue; }

                nodeOperator.ClearAllTag(tagType);
            }
        }

        /// <summary>
        /// 把Tag存入ini的變數裏面
        /// </summary>
        /// <param name="ini"></param>
        private void SaveTagToIni(Ini ini)
        {
            // ReferenceInt lets each node's SaveTag add to shared running counters across calls;
            // named tags and unnamed tags are counted separately.
            ReferenceInt tagCount = new ReferenceInt() { Value = 0 };
            ReferenceInt noTagNameCount = new ReferenceInt();

            void SaveOneNodeTag (Guid nodeId, ProtocolType protocolType)
            {
                NodeOperator nodeOperator = _stationBase.GetNodeOperator(nodeId);
                if (nodeOperator == null) { return; }

                // The node operator writes its own sections and increments the counters; the
                // counts written below depend on this having run first.
                nodeOperator.SaveTag(ini, tagCount, noTagNameCount, protocolType);                
            }
            noTagNameCount.Value = 0;

       
            //儲存MasterNode的tag
            SaveOneNodeTag(_stationBase.MasterNode.Id, ProtocolType.Unknown);

            // These counts drive reading back: GetTagListFromIni uses them to know how many
            // numbered and NoName_ sections to read.
            ini.WriteInteger("IOMappingInfo", "IOMappingCount", tagCount.Value);
            ini.WriteInteger("IOMappingInfo", "IOMappingNoNameCount", noTagNameCount.Value);
            ini.WriteString("IOMappingInfo", "Version", ProjectStructure.PROJECT_FILE_VERSION);
            // The checksum covers everything written so far, counts and version included, but not
            // the CheckSum key itself, which is added after.
            var fullText = ini.GetFullText();
            // The text is encoded with Encoding.Default, the platform's default code page, so the
            // same tags can give different checksums under different code pages.
            int checkSum = (int)Convert.CalculateCRCCheckSum(Encoding.Default.GetBytes(fullText).ToList());
            ini.WriteInteger("IOMappingInfo", "CheckSum", checkSum);
        }

        /// <summary>
        /// 依據Ini檔內容 來套用tag資訊到station info記錄的所有Modules or SubComponent
        /// </summary>        
        private MyResult ImplementAllNodeUploadTagInfo(TagRawData tagRawData)
        {
            // Import of a compressed tag snapshot; null or all-empty input is treated as success
            // with nothing applied, so existing tags are kept.
            MyResult result = new MyResult();

            //是空的，直接回傳成功即可
            if (tagRawData == null)
            {
                result.Result = true;
                return result;
            }

            if (tagRawData.IsAllTagEmpty)
            {
                result.Result = true;
                return result;
            }

            // Reverses GetAllNodeRecentTagRawData: gunzip, decode with Encoding.Default, then
            // parse as ini text.
            var loadIni = Ini.LoadText(Encoding.Default.GetString(ZipUtility.UnGZip(tagRawData.TotalTagRawData)));

            if (!loadIni.Result)
            {
                result.Result = false;
                return result;
            }

            // A null list means some section failed to parse; the import stops before any existing
            // tag is cleared.
            List<TagInfo> tagInfoList = GetTagListFromIni(loadIni.ReturnValue);
            if (tagInfoList == null)
            {
                result.Result = false;
                return result;
            }
            return ImplementTagInfo(tagInfoList);
        }

        /// <summary>
        /// 依據傳入的tagInfoList 來套用tag資訊到station info記錄的所有Modules or SubComponent
        /// </summary>
        /// <param name="tagInfoList"></param>
        /// <returns></returns>
        private MyResult ImplementTagInfo(List<TagInfo> tagInfoList)
        {
            // Applies the parsed list to every module in every rack of one node, including IO-Link
            // devices on As04Sil modules.
            void ImplementOneNodeTagInfo(Guid nodeId)
            {
                NodeOperator nodeOperator = _stationBase.GetNodeOperator(nodeId);
                if (nodeOperator == null) { return; }

                foreach (var rackId in nodeOperator.GetAllRackId())
                {
                    foreach (ModuleBase module in nodeOperator.GetAllModuleBasesInRack(rackId))
                    {
                        // Each module receives the whole SystemTag list, not a per-module subset;
                        // the filter is recomputed for each module.
                        var tagList = tagInfoList.Where(x => x.TagType == TagType.SystemTag).ToList();
                        if (tagList.Any())
                        {
                            module.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(tagList);
                        }

                        if (module.FieldBus.HardwareConfiguration is As04Sil as04SIL)
                        {
                            foreach (var device in as04SIL.IoLinkMaster.DeviceList)
                            {
                                if (device is ITagBehavior processdata)
                                {
                                    // Every IO-Link device with tag behavior likewise receives the
                                    // full IoLinkTag list.
                                    var tagList_IOLink = tagInfoList.Where(x => x.TagType == TagType.IoLinkTag).ToList();
                                    if (tagList_IOLink.Any())
                                    {
                                        processdata.LoadTagFromFile(tagList_IOLink);
                                    }

                                }
                            }                           
                        }
                    }
                }
            }

            MyResult result = new MyResult();
            try
            {
                // Both tag types are cleared on all nodes before applying, so tags absent from the
                // list end up empty instead of keeping old values.
                ClearAllTag(TagType.SystemTag);
                ClearAllTag(TagType.IoLinkTag);

                //套用MasterNode的tag
                ImplementOneNodeTagInfo(_stationBase.MasterNode.Id);

                result.Result = true;
                return result;
            }
            catch (Exception )
            {
                result.Result = false;
                return result;
            }
        }

        private byte[] GetAllNodeRecentTagRawData()
        {
            // An Ini built on an empty path serves as an in-memory buffer here; only its text is
            // used.
            Ini ini = new Ini(string.Empty);

            SaveTagToIni(ini);

            string fulltext = ini.GetFullText();

            // The gzip output is the raw data that ImplementAllNodeUploadTagInfo later unzips.
            return ZipUtility.GZip(Encoding.Default.GetBytes(fulltext.ToString()));
        }

        /// <summary>
        /// Check All Node ID Is Empty or Not
        /// </summary>
        /// <returns></returns>
        private bool IsAllNodeTagEmpty()
        {
            // Emptiness is judged from the master node alone.
            var nodeInfo = _stationBase.GetNodeOperator(_stationBase.MasterNode.Id);

            bool result = nodeInfo.IsAllTagEmpty();

            if (!result) { return false; }
            return true;
        }

        /// <summary>
        /// 解析tag檔案，回傳tagInfoList
        /// </summary>
        /// <param name="ini"></param>
        /// <returns></returns>
        private List<TagInfo> GetTagListFromIni(Ini ini)
        {
            try
            {
                List<TagInfo> tagInfoList = new List<TagInfo>();

                // Reads one section into a TagInfo. Guid.Parse throws on a missing or malformed
                // TagGuid or TargetGuid, and the catch below then discards the whole list.
                void SetTagInfoList(string section)
                {
                    string tagName = ini.ReadString(section, "TagName", string.Empty);
                    string tagComment = ini.ReadString(section, "TagComment", string.Empty);
                    string tagType = ini.ReadString(section, "TagType", string.Empty);
                    string tagDataType = ini.ReadString(section, "TagDataType", string.Empty);
                    int tagLength = ini.ReadInteger(section, "TagLength", 0);
                    string tagAddress = ini.ReadString(section, "TagAddress", string.Empty);
                    string tagDescription = ini.ReadString(section, "TagDescription", string.Empty);
                    string tagLocation = ini.ReadString(section, "TagLocation", string.Empty);
                    string tagGuid = ini.ReadString(section, "TagGuid", string.Empty);
                    string targetGuid = ini.ReadString(section, "TargetGuid", string.Empty);

                    TagInfo info = new TagInfo()
                    {
                        TagName = tagName,
                        TagComment = tagComment,
                        TagType = tagType.GetEnumValueFromPrimaryKeyword<TagType>(),
                        TagDataType = tagDataType,
                        TagLength = tagLength,
                        TagAddress = tagAddress,
                        TagDescription = tagDescription,
                        TagLocation = tagLocation,
                        TagGuid = Guid.Parse(tagGuid),
                        TargetGuid = Guid.Parse(targetGuid)
                    };

                    tagInfoList.Add(info);
                }

                {
                    // Named tags are stored in sections "0" to count-1; e.g. IOMappingCount 2 and
                    // IOMappingNoNameCount 1 read "0", "1" and "NoName_0".
                    int count = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
                    for (int i = 0; i < count; i++)
                    {
                        SetTagInfoList(i.ToString());
                    }
                }

                {
                    int noNameCount = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);
                    for (int i = 0; i < noNameCount; i++)
                    {
                        SetTagInfoList("NoName_" + i.ToString());
                    }
                }
                return tagInfoList;
            }
            catch (Exception)
            {
                // Returning null instead of a partial list lets callers treat any bad section as a
                // failed load.
                return null;
            }
        }


        /// <summary>
        /// Checks run in a fixed order and the first failure sets rule to its message, so callers
        /// can tell which rule failed; AutoCorrectTagName relies on this to detect the
        /// leading-digit and register cases.
        /// </summary>
        private bool CheckTagNameRule(string name, ref string rule)
        {
            //Big5 with 全形 不可大於40
            if (Encoding.GetEncoding("big5").GetBytes(name).Length > 40)
            {
                rule = string.Format(Message.TagLengthCheck, 40);
                return false;
            }

            //只能為英文、數字或底線，且第一個字母不可為數字
            for (int i = 0; i < name.Length; i++)
            {
                // Allows only ASCII letters, digits and underscore; any other character fails here
                // even if the Big5 length check passed.
                if (!(name[i] == '_'
                    || (name[i] >= 'a' && name[i] <= 'z')
                    || (name[i] >= 'A' && name[i] <= 'Z')
                    || (name[i] >= '0' && name[i] <= '9')))
                {
                    rule = Message.TagCharCheck;
                    return false;
                }

                // A leading digit is rejected inside the same loop, so a name like "1_A" reports
                // this rule rather than a later one.
                if (i == 0 && (name[i] >= '0' && name[i] <= '9'))
                {
                    rule = Message.TagFirstNumberCheck;
                    return false;
                }
            }

            if (name.IndexOf("__") != -1)
            {
                rule = Message.TagTwoUnderlineCheck;
                return false;
            }

            if (name.ToCharArray().Last().Equals('_'))
            {
                rule = Message.TagLastUnderlineCheck;
                return false;
            }

            //檢查不得取名為Register
            foreach (var one in EnumExtension.GetEnumList<SolsaVel.Define.Enum.DataType>())
            {
                string type = one.GetDisplayName();
                if (!string.IsNullOrWhiteSpace(type))
                {
                    //不可為X0001,D900
                    string pattern = "^" + type + "\\d+$";
                    // Case-insensitive and anchored, so a name made of a data-type display name
                    // followed only by digits fails, while the same prefix followed by letters
                    // passes.
                    if (Regex.Match(name, pattern, RegexOptions.IgnoreCase).Success)
                    {
                        rule = Message.TagRegisterCheck;
                        return false;
                    }
                }
            }

            //檢查不得與編程保留字相同
            if (TagNameKeyword.Keywords.Contains(name.ToUpperInvariant())) //forbidden names List of key word
            {
                rule = Message.TagProgrammingCheck;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 檢查註解合法性
        /// </summary>
        /// <param name="newComment"></param>
        /// <returns></returns>
        private MyResult CheckTagCommentLegal(string newComment)
        {
            MyResult result = new MyResult() { ErrorMessage = string.Empty };

            // Empty or whitespace-only comments are accepted without a length check.
            if (string.IsNullOrWhiteSpace(newComment))
            {
                result.Result = true;
                return result;
            } //empty is legal

            // The limit is 1000 characters, counted in UTF-16 code units rather than encoded bytes
            // as in the name length check.
            if (!Regex.Match(newComment, "^.{0," + 1000.ToString() + "}$", RegexOptions.IgnoreCase).Success)
            {
                result.ErrorMessage = string.Format(Message.TagCommentTooLong, 1000);
                result.Result = false;
                return result;
            }
            result.Result = true;
            return result;
        }

        /// <param name="guid"></param>
        /// <param name="autoSymbol"></param>
        /// <returns></returns>
        private string AutoCorrectTagName(Guid guid,string autoSymbol)
        {            
            //若存在則會加上數字
            void CheckSymbolAndAppendIndex()
            {
                // Keeps appending a four-digit index until the name is legal; a name over 36
                // characters is cut to 36 first so the result still fits in 40.
                int index = 0;
                // The check covers syntax as well as duplicates, so a name made too long by the
                // leading-underscore step below is also shortened here, e.g. 41 characters become
                // 36 plus "0000".
                while (!CheckTagNamelegal(guid, autoSymbol).Result)
                {
                    if (autoSymbol.Length > (40 - 4))
                    {
                        autoSymbol = autoSymbol.Substring(0, (40 - 4)) + index.ToString().PadLeft(4, '0');
                    }
                    else
                    {
                        autoSymbol += index.ToString().PadLeft(4, '0');
                    }
                    index++;
                }
            }

            //替换非法字符
            autoSymbol = Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);

            //没有连续的两个下划线
            while (autoSymbol.Contains("__")) { autoSymbol = autoSymbol.Replace("__", "_"); }

            //不能以下划线结尾
            while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
            {
                autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
            }


            //名称长度需要小于设置的长度
            if (autoSymbol.Length > 40)
            {
                autoSymbol = autoSymbol.Substring(0, 40);
            }
            // Truncation to 40 can expose a new trailing underscore, which is removed again; this
            // can leave an empty name, which the later check accepts.
            autoSymbol = autoSymbol.TrimEnd('_');

            //開頭為數字或與Register同名時，前面加上底線
            string rule = string.Empty;
            // Only the leading-digit and register failures are repaired by prefixing an
            // underscore; other rule failures are left for the duplicate loop.
            if (autoSymbol.Length > 0 && !CheckTagNameRule(autoSymbol, ref rule) && (rule == Message.TagFirstNumberCheck || rule == Message.TagRegisterCheck)) { autoSymbol = "_" + autoSymbol; }

            //檢查重複
            CheckSymbolAndAppendIndex();

            return autoSymbol;
        }

        /// <summary>
        /// 驗證IOMapping中某項GlobalVariable的新的名稱是否合法
        /// </summary>
        /// <param name="tagGuid"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        private MyResult CheckTagNamelegal(Guid tagGuid, string newName)
        {

            // Used both for AS tags and as the EtherCAT devices' symbol check, so one rule set
            // covers both naming spaces.
            MyResult result = new MyResult { ErrorMessage = string.Empty };

            //空字符視為合法
            if (string.IsNullOrEmpty(newName))
            {
                result.Result = true;
                return result;
            }

            //进行规则验证
            if (!Regex.Match(newName, "^.{0," + 40 + "}$", RegexOptions.IgnoreCase).Success)
            {
                result.Result = false;
                result.ErrorMessage = string.Format(Message.TagNameTooLong, 40);
                return result;
            }

            string rule = string.Empty;
            //验证规则的合法性
            if (!string.IsNullOrEmpty(newName) && !CheckTagNameRule(newName, ref rule))
            {
                result.Result = false;
                result.ErrorMessage = Message.TagNameIllegal + "\n" + rule;
                return result;
            }

            // Duplicates are searched over every node ID of the station and all of its modules,
            // not just the master; tagGuid is handed to each CheckTagNameDuplicate call with the
            // name.
            foreach (var nodeId in _stationBase.GetAllNodeId())
            {
                NodeOperator nodeOperator = _stationBase.GetNodeOperator(nodeId);
                if (nodeOperator == null) { continue; }

                foreach (var module in nodeOperator.GetAllModuleBaseList())
                {
                    //檢查在同一個Node的Tag名稱中是否已存在
                    HardwareConfiguration hardwareBase = module.FieldBus.HardwareConfiguration;
                    if (hardwareBase.TagBehavior.CheckTagNameDuplicate(tagGuid, newName))
                    {
                        result.Result = false;
                        result.ErrorMessage = Message.TagNameDuplicate;
                        return result;
                    }

                    if (hardwareBase is As04Sil as04Sil)
                    {
                        foreach (var device in as04Sil.IoLinkMaster.DeviceList)
                        {
                            if (device is ITagBehavior deviceProcessdata)
                            {
                                if (deviceProcessdata.CheckTagNameDuplicate(tagGuid, newName))
                                {
                                    result.Result = false;
                                    result.ErrorMessage = Message.TagNameDuplicate;
                                    return result;
                                }
                            }
                        }
                    }
                }
            }

            //檢查與EtherCAT IoMapping中Symbol名稱的重複性.
            var ecatMasterList = _stationBase.Networks.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>();
            foreach (var ecatMaster in ecatMasterList)
            {
                foreach (var ecatDevice in ecatMaster.Nodes.OfType<PelreLin.DranoVel.Network.EtherCAT.NodeInfo_ECAT_Device>())
                {
                    foreach (var ioMapping in ecatDevice.IoMapping.IoMappings)
                    {
                        if (newName == ioMapping.Symbol)
                        {
                            result.Result = false;
                            result.ErrorMessage = Message.TagNameDuplicate;
                            return result;
                        }
                    }
                }
            }
            result.Result = true;
            return result;
        }

        /// <summary>
        /// Attaches the validation, upload, raw-data and emptiness handlers to the node's
        /// NodeInfoNotify; the constructor calls this only for the master node.
        /// </summary>
        private void SubscribeNodeEvent(Guid nodeId)
        {
            NodeOperator nodeOperator = _stationBase.GetNodeOperator(nodeId);

            if(nodeOperator == null) { return; }

            var nodeInfo_AS = nodeOperator.Node;
            nodeInfo_AS.NodeInfoNotify.CheckTagNamelegal += CheckTagNamelegal;
            nodeInfo_AS.NodeInfoNotify.CheckTagCommentLegal += CheckTagCommentLegal;
            nodeInfo_AS.NodeInfoNotify.AutoCorrectTagName += AutoCorrectTagName;

            nodeInfo_AS.NodeInfoNotify.ImplementAllNodeUploadTagInfo += ImplementAllNodeUploadTagInfo;
            nodeInfo_AS.NodeInfoNotify.GetAllNodeRecentTagRawData += GetAllNodeRecentTagRawData;
            nodeInfo_AS.NodeInfoNotify.IsAllNodeTagEmpty += IsAllNodeTagEmpty;
        }

        /// <summary>
        /// Removes the same six handlers, here from the events on the NodeInfo_AS object itself.
        /// </summary>
        private void UnsubscribeNodeEvent(NodeInfo_AS nodeInfo_AS)
        {
            nodeInfo_AS.CheckTagNamelegal -= CheckTagNamelegal;
            nodeInfo_AS.CheckTagCommentLegal -= CheckTagCommentLegal;
            nodeInfo_AS.AutoCorrectTagName -= AutoCorrectTagName;

            nodeInfo_AS.ImplementAllNodeUploadTagInfo -= ImplementAllNodeUploadTagInfo;
            nodeInfo_AS.GetAllNodeRecentTagRawData -= GetAllNodeRecentTagRawData;
            nodeInfo_AS.IsAllNodeTagEmpty -= IsAllNodeTagEmpty;
        }

        private void Networks_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only EtherCAT networks are tracked, and only Add and Remove actions are handled;
            // other collection actions are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                    {
                        item.Nodes.CollectionChanged += Nodes_CollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                    {
                        item.Nodes.CollectionChanged -= Nodes_CollectionChanged;
                    }
                    break;
            }
        }
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each added EtherCAT device's CheckSymbolLegal is routed to
                    // CheckTagNamelegal, so its symbols are validated against AS tag names;
                    // removal detaches it again.
                    foreach (var item in e.NewItems.OfType<PelreLin.DranoVel.Network.EtherCAT.NodeInfo_ECAT_Device>())
                    {
                        item.CheckSymbolLegal += CheckTagNamelegal;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems.OfType<PelreLin.DranoVel.Network.EtherCAT.NodeInfo_ECAT_Device>())
                    {
                        item.CheckSymbolLegal -= CheckTagNamelegal;
                    }
                    break;
            }
        }

        #region EventHandler
        private void Connections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            
        }
        #endregion
        #endregion
    }

}
