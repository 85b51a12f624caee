/*
 * Manages a station's hardware tags across all of its nodes by walking every node id and
 * delegating clear, default-name, load, save and listing work to each node operator. Tags are
 * written into an INI layout with counts, a version and a CRC checksum. That layout decides
 * whether a file needs saving and, gzip-compressed, is the raw tag data exchanged through the
 * master node's notification events. The constructor wires those events to the private name and
 * comment validators, the auto-correct routine and the upload handlers. It also watches the
 * station's network list so each EtherCAT network's node collection gets a symbol validator.
 */
using PelreLin.DIAStudio.Station;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;

namespace PelreLin.DranoVel.Station
{
    /// <summary>
    /// Station-level tag manager for the AH node operator. Every public operation spans all node
    /// ids returned by the station, not only the master node.
    /// </summary>
    public class HWTagManager_AH : HWTagManager
    {
        /// <summary>
        /// AH operator of the master node, used to reach the notification object whose events are
        /// routed into this class. Several methods declare locals with the same name that hide this
        /// field.
        /// </summary>
        private NodeOperatorAH nodeOperator;

        /// <summary>
        /// The master node's operator must exist when this runs, because its NodeInfoNotify events
        /// are subscribed immediately. The station's Networks collection is then cast to
        /// INotifyCollectionChanged, so that networks added or removed later attach or detach the
        /// per-network symbol validators in Networks_CollectionChanged.
        /// </summary>
        public HWTagManager_AH(StationBase stationBase) : base(stationBase)
        {
            nodeOperator = _stationBase.GetNodeOperatorAH(stationBase.MasterNodeId);
            // Node-level requests for name and comment checks, auto-correction, tag upload and
            // emptiness queries are answered here, so their checks search every node of the
            // station.
            nodeOperator.Node.NodeInfoNotify.CheckTagNamelegal += CheckTagNamelegal;
            nodeOperator.Node.NodeInfoNotify.CheckTagCommentLegal += CheckTagCommentLegal;
            nodeOperator.Node.NodeInfoNotify.AutoCorrectTagName += AutoCorrectTagName;
            nodeOperator.Node.NodeInfoNotify.ImplementAllNodeUploadTagInfo += ImplementAllNodeUploadTagInfo;
            nodeOperator.Node.NodeInfoNotify.GetAllNodeRecentTagRawData += GetAllNodeRecentTagRawData;
            nodeOperator.Node.NodeInfoNotify.IsAllNodeTagEmpty += IsAllNodeTagEmpty;

            (stationBase.Networks as System.Collections.Specialized.INotifyCollectionChanged).CollectionChanged += Networks_CollectionChanged;
        }

        /// <summary>
        /// Node ids without an operator are skipped; the other nodes clear only the given tag type.
        /// </summary>
        public override void ClearAllTag(TagType tagType)
        {
            foreach (Guid guid in _stationBase.GetAllNodeId())
            {
                var nodeOperator = _stationBase.GetNodeOperator(guid);
                if (nodeOperator != null)
                {
                    nodeOperator.ClearAllTag(tagType);
                }
            }
        }

        /// <summary>
        /// Unlike the other loops, this one fetches the AH operator and calls it without a null
        /// check.
        /// </summary>
        public override bool SetDefaultTagName(TagType tagType, bool skipAlreadyExist)
        {
            foreach (Guid guid in _stationBase.GetAllNodeId())
            {
                var nodeOperator = _stationBase.GetNodeOperatorAH(guid);
                nodeOperator.SetDefaultTagName(tagType, skipAlreadyExist);
            }
            // Always reports success; the per-node calls return nothing that is checked.
            return true;
        }

        /// <summary>
        /// Every node operator receives the full list and is left to pick the entries that belong
        /// to it.
        /// </summary>
        public override bool LoadTag(List<TagInfo> tagInfoList)
        {
            foreach (Guid guid in _stationBase.GetAllNodeId())
            {
                var nodeOperator = _stationBase.GetNodeOperator(guid);
                if (nodeOperator != null)
                {
                    nodeOperator.LoadTagInfo(tagInfoList);
                }
            }
            return true;
        }

        public override bool SaveTag(string path)
        {
            Ini ini = new Ini(path, false, null);
            // Fills the INI with all tags, counts, version and checksum before the Edited flag is
            // added.
            SaveTagToIni(ini);
            // Written after SaveTagToIni computed the checksum, so this key is not part of the
            // checksummed text.
            ini.WriteString("IOMappingInfo", "Edited", "1");
            ini.SaveToFile(null);
            return true;
        }

        /// <summary>
        /// Builds the current tags into an INI to get their checksum, then compares it with the one
        /// stored in the file at path. Returns false when no tags exist and no file exists, true
        /// when tags exist but no file exists, false when the checksums match, and true otherwise.
        /// </summary>
        public override bool CheckNeedToSaveTag(string path)
        {
            Ini ini = new Ini(path, false, null);
            SaveTagToIni(ini);
            // These three values were just written by SaveTagToIni, so they describe the current
            // in-memory tags, not the file.
            int tagCount = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
            int noTagNameCount = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);
            int checkSum = ini.ReadInteger("IOMappingInfo", "CheckSum", 0);

            // Nothing to save: no named or unnamed tags and no file on disk.
            if (tagCount + noTagNameCount == 0 && !System.IO.File.Exists(path))
            {
                return false;
            }
            // Tags exist but no file has been written yet.
            if (!System.IO.File.Exists(path))
            {
                return true;
            }

            // Reopens the file itself to read the checksum that was stored with the last save.
            ini = new Ini(path);
            if (ini.ReadInteger("IOMappingInfo", "CheckSum", 0).Equals(checkSum))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a flat list whose entries point to a parent ID, forming a tree: node root, then
        /// rack group, then module, then tag. For example, a module at slotIndex 2 on a non-main
        /// rack at index 1 appears as "Module:3 Device: ..." under "Group_1".
        /// </summary>
        public override BindingList<VM_PLCTag> GetPLCTagViewModel()
        {
            BindingList<VM_PLCTag> vcPLCTag = new BindingList<VM_PLCTag>();
            foreach (Guid guid in _stationBase.GetAllNodeId())
            {
                // index stays 0, so each node's root entry is labelled with the display name of
                // TagType value 0.
                int index = 0;
                VM_PLCTag HWTag = new VM_PLCTag(((TagType)index).GetDisplayName(), index);
                vcPLCTag.Add(HWTag);
                var nodeOperator = _stationBase.GetNodeOperator(guid);
                if (nodeOperator != null)
                {
                    foreach (var rackId in nodeOperator.GetAllRackId())
                    {
                        VM_PLCTag vmGroup;
                        // The rack holding the main module is labelled "CPU Group"; other racks
                        // use their rack index.
                        if (nodeOperator.IsMainModuleRack(rackId))
                        {
                            vmGroup = new VM_PLCTag("CPU Group", HWTag.ID);
                            vcPLCTag.Add(vmGroup);
                        }
                        else
                        {
                            int rackIndex = nodeOperator.GetRackIndexByRackId(rackId);
                            vmGroup = new VM_PLCTag($"Group_{rackIndex}", HWTag.ID);
                            vcPLCTag.Add(vmGroup);
                        }

                        var moduleList = nodeOperator.GetAllModuleBasesInRack(rackId);
                        foreach (ModuleBase moduleBase in moduleList)
                        {
                            nodeOperator.GetModuleLocation(moduleBase, out int groupIndex, out int slotIndex);
                            HardwareConfiguration hwConfig = moduleBase.FieldBus.HardwareConfiguration;
                            // Refreshes the module's tag information before GetAllTagList is read,
                            // so the listed tags reflect its current configuration.
                            hwConfig.TagBehavior.SetTagInfo();
                            VM_PLCTag vmModule = new VM_PLCTag($"Module:{slotIndex + 1}" + " Device: " + hwConfig.ProductInfo.Name, vmGroup.ID);
                            vcPLCTag.Add(vmModule);

                            foreach (ITag tag in hwConfig.TagBehavior.GetAllTagList())
                            {
                                VM_PLCTag vmTag = new VM_PLCTag(nodeOperator, tag.TagDescription, vmModule.ID, tag);
                                vcPLCTag.Add(vmTag);
                            }
                        }
                    }
                }
            }
            return vcPLCTag;
        }

        /// <summary>
        /// 將 Tag 資訊存入 Ini 中
        /// </summary>
        /// <param name="ini"></param>
        private void SaveTagToIni(Ini ini)
        {
            // Counters are reference objects so each node's SaveTag call advances them and section
            // numbering continues across nodes instead of restarting. The final values become
            // IOMappingCount and IOMappingNoNameCount.
            ReferenceInt tagCount = new ReferenceInt();
            tagCount.Value = 0;
            ReferenceInt noTagNameCount = new ReferenceInt();

            // Writes one node's tags into the shared INI and counters; node ids without an
            // operator add nothing.
            void SaveOneNodeTag(Guid nodeId, ProtocolType protocolType)
            {
                var nodeOperator = _stationBase.GetNodeOperator(nodeId);
                if (nodeOperator == null)
                {
                    return;
                }
                nodeOperator.SaveTag(ini, tagCount, noTagNameCount, protocolType);
            }

            //加入Master上的
            noTagNameCount.Value = 0;
            // The master node is written first with ProtocolType.Unknown, so its tags take the
            // lowest section numbers.
            SaveOneNodeTag(_stationBase.MasterNode.Id, ProtocolType.Unknown);

            //加入其他 Slave 網路上的 Node
            foreach (NetworkBase network in _stationBase.Networks)
            {
                // The master node is filtered out because it may also appear in a network's node
                // list and has already been written; the other nodes are written as EtherNetIp.
                foreach (Guid nodeId in network.Nodes.Where(item => !(item.Id.Equals(_stationBase.MasterNode.Id))).Select(item => item.Id))
                {
                    SaveOneNodeTag(nodeId, ProtocolType.EtherNetIp);
                }
            }
            // Counts and version are written before the checksum so that they are covered by it.
            ini.WriteInteger("IOMappingInfo", "IOMappingCount", tagCount.Value);
            ini.WriteInteger("IOMappingInfo", "IOMappingNoNameCount", noTagNameCount.Value);
            ini.WriteString("IOMappingInfo", "Version", ProjectStructure.PROJECT_FILE_VERSION);

            string iniText = ini.GetFullText();
            // The CRC is taken over the whole INI text encoded with Encoding.Default. It is
            // written afterwards, so its own key is never part of its input, and any later write
            // to the INI (such as Edited in SaveTag) is not covered.
            int checkSum = (int)DataConvert.CalculateCRCCheckSum(Encoding.Default.GetBytes(iniText).ToList());
            ini.WriteInteger("IOMappingInfo", "CheckSum", checkSum);
        }

        /// <summary>
        /// Validates a tag name for the whole station: length, character rules, then duplicates
        /// among the tags of every module on every node. A null or empty name is accepted, and
        /// tagGuid is passed to each module's duplicate check together with the name.
        /// </summary>
        private MyResult CheckTagNamelegal(Guid tagGuid, string newName)
        {
            MyResult result = new MyResult() { ErrorMessage = string.Empty };
            if (string.IsNullOrEmpty(newName))
            {
                result.Result = true;
                return result;
            }

            // Accepts 0 to 40 characters. This counts characters, while CheckTagNameRule later
            // counts big5 bytes.
            if (!Regex.Match(newName, "^.{0," + 40 + "}$", RegexOptions.IgnoreCase).Success)
            {
                result.Result = false;
                result.ErrorMessage = string.Format(Message.TagNameTooLong, 40);
                return result;
            }

            string rule = String.Empty;
            // On failure the specific rule message is appended on a new line after the general
            // illegal-name message.
            if (!string.IsNullOrEmpty(newName) && !CheckTagNameRule(newName, ref rule))
            {
                result.Result = false;
                result.ErrorMessage = Message.TagNameIllegal + "\n" + rule;
                return result;
            }
            //檢查是否有名字重複的變數
            foreach (Guid guid in _stationBase.GetAllNodeId())
            {
                var nodeOperator = _stationBase.GetNodeOperator(guid);
                if (nodeOperator != null)
                {
                    foreach (var moduleBase in nodeOperator.GetAllModuleBaseList())
                    {
                        // The first module reporting a duplicate ends the search.
                        if (moduleBase.FieldBus.HardwareConfiguration.TagBehavior.CheckTagNameDuplicate(tagGuid, newName))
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
        /// Loads the uploaded tags into every module on every node. Only SystemTag entries are
        /// kept, and the filter does not depend on the module, so each module receives the same
        /// filtered list. Modules get nothing when the list holds no SystemTag entries. Any
        /// exception turns the result into false.
        /// </summary>
        private MyResult ImplementTagInfo(List<TagInfo> tagInfoList)
        {
            MyResult result = new MyResult();
            try
            {
                foreach (Guid guid in _stationBase.GetAllNodeId())
                {
                    var nodeOperator = _stationBase.GetNodeOperator(guid);
                    if (nodeOperator != null)
                    {
                        foreach (var rackId in nodeOperator.GetAllRackId())
                        {
                            //取得此機架上的模組列表
                            var moduleList = nodeOperator.GetAllModuleBasesInRack(rackId);
                            foreach (ModuleBase moduleBase in moduleList)
                            {
                                var tagInfoInModuleList = tagInfoList.Where(x => x.TagType == TagType.SystemTag).ToList();
                                if (tagInfoInModuleList.Any())
                                {
                                    moduleBase.FieldBus.HardwareConfiguration.TagBehavior.LoadTagFromFile(tagInfoInModuleList);
                                }
                            }
                        }
                    }
                }

                result.Result = true;
                return result;
            }
            catch
            {
                // The exception is swallowed; callers only see Result false, and modules loaded
                // before the failure keep their new tags.
                result.Result = false;
                return result;
            }
        }

        /// <summary>
        /// Reverses GetAllNodeRecentTagRawData. The raw bytes are gunzipped, decoded with
        /// Encoding.Default, parsed as INI text, read into TagInfo entries and applied to the
        /// modules. An empty payload counts as success and changes nothing.
        /// </summary>
        private MyResult ImplementAllNodeUploadTagInfo(TagRawData tagRawData)
        {
            MyResult result = new MyResult();

            // check if this carry new data
            if (tagRawData.IsAllTagEmpty)
            {
                result.Result = true;
                return result;
            }

            // unzip into ini text and save to ini
            var unzipResult = Ini.LoadText(Encoding.Default.GetString(ZipUtility.UnGZip(tagRawData.TotalTagRawData)));
            // The INI text could not be parsed, so no tags are applied.
            if (!unzipResult.Result)
            {
                result.Result = false;
                return result;
            }

            // read ini
            List<TagInfo> tagInfoList = GetTagListFromIni(unzipResult.ReturnValue);
            // Null means the INI reading failed, for example on a section whose TagGuid does not
            // parse.
            if (tagInfoList == null)
            {
                result.Result = false;
                return result;
            }

            // implement tag info
            return ImplementTagInfo(tagInfoList);
        }

        /// <summary>
        /// Gets all node recent tag raw data.
        /// </summary>
        /// <returns>System.Byte[].</returns>
        private byte[] GetAllNodeRecentTagRawData()
        {
            // An INI with an empty path is only used in memory here; SaveTagToIni fills it exactly
            // as for a file save.
            Ini ini = new Ini(string.Empty);
            SaveTagToIni(ini);

            // to data convert
            string iniText = ini.GetFullText();
            // Uses the same Encoding.Default plus GZip pairing that ImplementAllNodeUploadTagInfo
            // decodes.
            return ZipUtility.GZip(Encoding.Default.GetBytes(iniText.ToString()));
        }

        /// <summary>
        /// Node ids without an operator are ignored.
        /// </summary>
        private bool IsAllNodeTagEmpty()
        {
            foreach (Guid guid in _stationBase.GetAllNodeId())
            {
                var nodeOperator = _stationBase.GetNodeOperator(guid);
                if (nodeOperator != null)
                {
                    // Returns false as soon as any node reports a tag that is not empty, and true
                    // only when every node reports all its tags empty.
                    if (!nodeOperator.IsAllTagEmpty())
                    {
                        return false;
                    }
                }
            }
            // Also reached when the station has no node ids or none of them has an operator.
            return true;
        }

        /// <summary>
        /// 讀取 Ini 中的 Tag 資訊
        /// </summary>
        /// <param name="ini"></param>
        /// <returns></returns>
        private List<TagInfo> GetTagListFromIni(Ini ini)
        {
            // Reads the tag sections in the order SaveTagToIni numbers them. For IOMappingCount 2
            // and IOMappingNoNameCount 1, the sections "0", "1" and "NoName_0" are read in that
            // order. Any exception makes the whole result null rather than a partial list.
            try
            {
                List<TagInfo> tagInfoList = new List<TagInfo>();
                // Reads one section into a TagInfo; keys that are missing fall back to empty
                // strings or 0.
                void SetTagInfoList(string section)
                {
                    string name = ini.ReadString(section, "TagName", String.Empty);
                    string comment = ini.ReadString(section, "TagComment", String.Empty);
                    string typeString = ini.ReadString(section, "TagType", String.Empty);
                    string dataTypeString = ini.ReadString(section, "TagDataType", String.Empty);
                    int length = ini.ReadInteger(section, "TagLength", 0);
                    string address = ini.ReadString(section, "TagAddress", String.Empty);
                    string description = ini.ReadString(section, "TagDescription", String.Empty);
                    string location = ini.ReadString(section, "TagLocation", String.Empty);
                    // Guid.Parse throws on an empty or malformed value, so a section without a
                    // valid TagGuid or TargetGuid aborts the whole read through the catch below.
                    string tagGuid = ini.ReadString(section, "TagGuid", String.Empty);
                    string targetGuid = ini.ReadString(section, "TargetGuid", String.Empty);

                    TagInfo tagInfo = new TagInfo()
                    {
                        TagName = name,
                        TagComment = comment,
                        TagType = typeString.GetEnumValueFromPrimaryKeyword<TagType>(),
                        TagDataType = dataTypeString,
                        TagLength = length,
                        TagAddress = address,
                        TagDescription = description,
                        TagLocation = location,
                        TagGuid = Guid.Parse(tagGuid),
                        TargetGuid = Guid.Parse(targetGuid),
                    };

                    tagInfoList.Add(tagInfo);
                }
                //正常填寫Tag名稱的讀取
                int tagCount = ini.ReadInteger("IOMappingInfo", "IOMappingCount", 0);
                // Named tags occupy sections "0" to IOMappingCount - 1.
                for (int i = 0; i < tagCount; i++)
                {
                    SetTagInfoList(i.ToString());
                }
                //跳過Tag名稱填寫讀取
                int noTagNameCount = ini.ReadInteger("IOMappingInfo", "IOMappingNoNameCount", 0);
                // Unnamed tags occupy sections "NoName_0" onward, numbered separately from the
                // named ones.
                for (int i = 0; i < noTagNameCount; i++)
                {
                    SetTagInfoList("NoName_" + i.ToString());
                }
                return tagInfoList;
            }
            catch
            {
                // Returning null lets ImplementAllNodeUploadTagInfo report failure instead of
                // applying a partial list.
                return null;
            }
        }

        /// <summary>
        /// Checks the naming rules in a fixed order and sets rule to the message of the first rule
        /// broken. The name must be non-empty, because the trailing-underscore test calls Last();
        /// both callers only reach this with a non-empty name.
        /// </summary>
        private bool CheckTagNameRule(string name, ref string rule)
        {
            //字串長度只能小於40個字元
            if (System.Text.Encoding.GetEncoding("big5").GetBytes(name).Length > 40)
            {
                // The limit is measured in big5 bytes, so non-ASCII characters that take two bytes
                // can fail here before the character check runs.
                rule = string.Format(Message.TagLengthCheck, 40);
                return false;
            }

            //小寫、大寫、數字、底線 確認
            for (int i = 0; i < name.Length; ++i)
            {
                // Only ASCII letters, digits and underscore are allowed; any other character stops
                // the scan.
                if (name[i] != '_' && (name[i] < 'a' || name[i] > 'z') && (name[i] < 'A' || name[i] > 'Z') && (name[i] < '0' || name[i] > '9'))
                {
                    rule = Message.TagCharCheck;
                    return false;
                }

                //第一個字不可用數字
                if (i == 0 && name[i] >= '0' && name[i] <= '9')
                {
                    // A leading digit is rejected, for example "1abc"; AutoCorrectTagName reacts
                    // to this message by prefixing an underscore.
                    rule = Message.TagFirstNumberCheck;
                    return false;
                }
            }

            //不可以有兩個底線相鄰
            if (name.IndexOf("__") != -1)
            {
                // Rejects adjacent underscores anywhere in the name, for example "a__b".
                rule = Message.TagTwoUnderlineCheck;
                return false;
            }

            //不可以底線收尾
            if (name.ToCharArray().Last().Equals('_'))
            {
                // Rejects a name whose last character is an underscore, for example "abc_".
                rule = Message.TagLastUnderlineCheck;
                return false;
            }

            //不可以與暫存器同名XX000(X為0-9的數字)
            foreach (DataType dataType in EnumExtension.GetEnumList<DataType>())
            {
                // Data types without a display name are skipped.
                string dataTypeDislpy = ((Enum)dataType).GetDisplayName();
                if (!string.IsNullOrWhiteSpace(dataTypeDislpy))
                {
                    // Matches a display name followed only by digits, ignoring case. If a display
                    // name were "X", both "X12" and "x7" would be rejected, but "X12a" would not.
                    string regText = "^" + dataTypeDislpy + @"\d+$";
                    //帶參數，ignoreCase 是不區分大小寫
                    if (Regex.Match(name, regText, RegexOptions.IgnoreCase).Success)
                    {
                        rule = Message.TagRegisterCheck;
                        return false;
                    }
                }
            }

            //不可以與Keyword相同
            if (TagNameKeyword.Keywords.Contains(name))
            {
                // Names that are exactly a listed keyword are rejected.
                rule = Message.TagProgrammingCheck;
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty or whitespace-only comment is accepted; otherwise the only rule is a length of
        /// at most 1000 characters.
        /// </summary>
        private MyResult CheckTagCommentLegal(string newComment)
        {
            MyResult result = new MyResult();
            result.ErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(newComment))
            {
                result.Result = true;
                return result;
            }

            //Comment長度不能超過1000字
            if (!Regex.Match(newComment, "^.{0," + 1000 + "}$", RegexOptions.IgnoreCase).Success)
            {
                // The message is filled with the 1000-character limit.
                result.ErrorMessage = string.Format(Message.TagCommentTooLong, 1000);
                result.Result = false;
                return result;
            }

            result.Result = true;
            return result;

        }

        /// <summary>
        /// 自動修正Symbol名稱
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="autoSymbol"></param>
        private string AutoCorrectTagName(Guid guid, string autoSymbol)
        {
            //Symbol名長度不能超過40個字元
            autoSymbol = Regex.Replace(autoSymbol, @"[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);
            //不可以兩個底線相鄰
            while (autoSymbol.Contains("__"))
            {
                // The regex has already replaced every character other than an ASCII letter or
                // digit with '_'. This loop collapses each run of underscores to a single one, so
                // "a--b" becomes "a__b" and then "a_b".
                autoSymbol = autoSymbol.Replace("__", "_");
            }

            // Strips trailing underscores but keeps at least one character, so "_" alone survives
            // this loop.
            while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
            {
                autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
            }
            // Cuts to 40 characters, which can leave a new trailing underscore at the cut.
            if (autoSymbol.Length > 40)
            {
                autoSymbol = autoSymbol.Substring(0, 40);
            }
            // Removes any trailing underscore left by the cut. This can empty the string: "%%%"
            // becomes "___", then "_", then "". An empty name is legal and is returned as is.
            autoSymbol = autoSymbol.TrimEnd('_');

            // Counter for the four-digit suffixes added while the name is still rejected.
            int num = 0;
            // Each pass appends to the already changed name, so suffixes build up. If "Name" is a
            // duplicate it becomes "Name0000"; if that is also taken it becomes "Name00000001".
            // Once the name is longer than 36 characters, it is cut to 36 before the suffix,
            // keeping it at 40.
            while (CheckTagNamelegal(guid, autoSymbol).Result == false)
            {
                string rule = string.Empty;
                // A leading digit or a register-like name is fixed by a leading underscore, so
                // "1abc" becomes "_1abc0000" in the same pass.
                if (!CheckTagNameRule(autoSymbol, ref rule) && (rule == Message.TagFirstNumberCheck || rule == Message.TagRegisterCheck))
                {
                    autoSymbol = "_" + autoSymbol;
                }
                if (autoSymbol.Length > 36)
                {
                    autoSymbol = autoSymbol.Substring(0, 36) + num.ToString().PadLeft(4, '0');
                }
                else
                {
                    autoSymbol = autoSymbol + num.ToString().PadLeft(4, '0');
                }
                num++;
            }
            // The result has passed CheckTagNamelegal for this guid.
            return autoSymbol;
        }

        /// <summary>
        /// Only Add and Remove are handled; other collection actions change no subscriptions. A
        /// network whose master node refers to an ECATMasterModuleInfo for the station master
        /// node's main module gets the master validator. Every other EtherCAT network gets the
        /// module validator, and Remove detaches the same choice.
        /// </summary>
        private void Networks_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Read once per event and compared by reference with each network's master module.
            ModuleBase moduleMaster = _stationBase.MasterNode.GetMainModuleBase();
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (PelreLin.DranoVel.Network.EtherCAT.Network network in e.NewItems.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                    {
                        ECATMasterModuleInfo moduleInfo = network.MasterNode.ReferenceModule as ECATMasterModuleInfo;
                        if (moduleInfo != null && moduleInfo.ModuleBase == moduleMaster)
                        {
                            network.Nodes.CollectionChanged += Nodes_CollectionChangedForMaster;
                        }
                        else
                        {
                            network.Nodes.CollectionChanged += Nodes_CollectionChangedForModule;
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (PelreLin.DranoVel.Network.EtherCAT.Network network in e.OldItems.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                    {
                        ECATMasterModuleInfo moduleInfo = network.MasterNode.ReferenceModule as ECATMasterModuleInfo;
                        if (moduleInfo != null && moduleInfo.ModuleBase == moduleMaster)
                        {
                            network.Nodes.CollectionChanged -= Nodes_CollectionChangedForMaster;
                        }
                        else
                        {
                            network.Nodes.CollectionChanged -= Nodes_CollectionChangedForModule;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Attaches or detaches a symbol validator on each EtherCAT device added to or removed from
        /// a network owned by the station's main module. That validator applies the station-wide
        /// tag checks before searching for duplicate symbols within the device's own network.
        /// </summary>
        private void Nodes_CollectionChangedForMaster(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Captured by CheckNodeSymbolLegal, which uses whichever device this handler last
            // assigned to locate the network to search.
            NodeInfo_ECAT_Device node = null;

            // Applies CheckTagNamelegal first, so an empty name passes and a name used by any
            // module tag in the station fails. It then compares non-empty names with every IO
            // mapping symbol of every EtherCAT device in the network holding the captured node.
            MyResult CheckNodeSymbolLegal(Guid tagGuid, string newName)
            {
                MyResult result = new MyResult() { ErrorMessage = string.Empty };

                //Symbol名長度不能超過40個字元
                result = CheckTagNamelegal(tagGuid, newName);
                // The station check's message is placed after the general illegal-name text.
                if (!result.Result)
                {
                    result.Result = false;
                    result.ErrorMessage = Message.TagNameIllegal + "\n" + result.ErrorMessage;
                    return result;
                }

                //檢查是否有名字重複的變數
                PelreLin.DranoVel.Network.EtherCAT.Network foundNetwork = null;
                // Scans all EtherCAT networks; if the captured node is in none of them, no symbol
                // search is done and the name is accepted.
                foreach (PelreLin.DranoVel.Network.EtherCAT.Network n in _stationBase.Networks.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                {
                    foreach (NodeInfo_ECAT_Device c in n.Nodes.OfType<NodeInfo_ECAT_Device>())
                    {
                        if (c == node)
                        {
                            foundNetwork = n;
                        }
                    }
                }
                if (foundNetwork != null)
                {
                    foreach (NodeInfo_ECAT_Device r in foundNetwork.Nodes.OfType<NodeInfo_ECAT_Device>())
                    {
                        foreach (IoMappingInfo ioMapping in r.IoMapping.IoMappings)
                        {
                            // Empty names never match, so only non-empty symbols can be reported
                            // as duplicates.
                            if (!string.IsNullOrEmpty(newName) && newName.Equals(ioMapping.Symbol))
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

            // Only Add and Remove change subscriptions; other actions are ignored.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (NodeInfo_ECAT_Device addedNode in e.NewItems.OfType<NodeInfo_ECAT_Device>())
                    {
                        node = addedNode;
                        // Each added device gets this validator, and every delegate from one event
                        // shares the same captured node.
                        addedNode.CheckSymbolLegal += CheckNodeSymbolLegal;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (NodeInfo_ECAT_Device removedNode in e.OldItems.OfType<NodeInfo_ECAT_Device>())
                    {
                        node = removedNode;
                        removedNode.CheckSymbolLegal -= CheckNodeSymbolLegal;
                    }
                    break;
            }
        }

        /// <summary>
        /// Same attach and detach pattern as the master variant, for networks not owned by the
        /// station's main module. Its validator does not use CheckTagNamelegal, so tag names
        /// elsewhere in the station are not searched, and a whitespace-only name is accepted.
        /// </summary>
        private void Nodes_CollectionChangedForModule(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NodeInfo_ECAT_Device node = null;

            MyResult CheckNodeSymbolLegal(Guid tagGuid, string newName)
            {
                MyResult result = new MyResult() { ErrorMessage = string.Empty };

                // Whitespace-only names pass here, whereas CheckTagNamelegal would reject them
                // through the character rule.
                if (string.IsNullOrWhiteSpace(newName))
                {
                    result.Result = true;
                    return result;
                }

                //Symbol名長度不能超過40個字元
                if (!Regex.Match(newName, "^.{0," + 40 + "}$", RegexOptions.IgnoreCase).Success)
                {
                    result.Result = false;
                    result.ErrorMessage = string.Format(Message.TagNameTooLong, 40);
                    return result;
                }

                string rule;
                rule = string.Empty;
                // Uses the same character and naming rules as tag names, with the rule message on
                // a second line.
                if (!string.IsNullOrWhiteSpace(newName) && !CheckTagNameRule(newName, ref rule))
                {
                    result.Result = false;
                    result.ErrorMessage = Message.TagNameIllegal + "\n" + rule;
                    return result;
                }

                //檢查是否有名字重複的變數
                PelreLin.DranoVel.Network.EtherCAT.Network foundNetwork = null;
                // Finds the network holding the captured node; if none is found, the name is
                // accepted without a duplicate search.
                foreach (PelreLin.DranoVel.Network.EtherCAT.Network n in _stationBase.Networks.OfType<PelreLin.DranoVel.Network.EtherCAT.Network>())
                {
                    foreach (NodeInfo_ECAT_Device c in n.Nodes.OfType<NodeInfo_ECAT_Device>())
                    {
                        if (c == node)
                        {
                            foundNetwork = n;
                        }
                    }
                }
                if (foundNetwork != null)
                {
                    foreach (NodeInfo_ECAT_Device r in foundNetwork.Nodes.OfType<NodeInfo_ECAT_Device>())
                    {
                        foreach (IoMappingInfo ioMapping in r.IoMapping.IoMappings)
                        {
                            // newName is non-blank here, so any exact, case-sensitive match with a
                            // mapping symbol in that network is a duplicate.
                            if (newName.Equals(ioMapping.Symbol))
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

            // Subscriptions change only on Add and Remove, as in the master handler.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (NodeInfo_ECAT_Device addedNode in e.NewItems.OfType<NodeInfo_ECAT_Device>())
                    {
                        node = addedNode;
                        addedNode.CheckSymbolLegal += CheckNodeSymbolLegal;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (NodeInfo_ECAT_Device removedNode in e.OldItems.OfType<NodeInfo_ECAT_Device>())
                    {
                        node = removedNode;
                        removedNode.CheckSymbolLegal -= CheckNodeSymbolLegal;
                    }
                    break;
            }
        }
    }
}
