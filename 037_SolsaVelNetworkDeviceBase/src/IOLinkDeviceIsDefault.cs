/*
 * Models an IO-Link port whose process data is set by its operating mode. Setting OperatingMode,
 * or constructing the object, rebuilds the Input and Output lists in place. DigitalInput gives one
 * input item, DigitalOutput gives one output item, and None leaves both lists empty;
 * ProcessDataChangedNotified fires after each rebuild. The tag methods walk Input first and then
 * Output, and they fold all boolean items into a single array tag on the first boolean item.
 * SetTagInfo writes TagAddress in the same "DT<start word>" form that LoadTagFromFile searches
 * for. GetChecksum folds PortId together with the port settings and the active address words into
 * a 16-bit sum.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol.HWCONFIG.IOLink;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Port entry whose four online info strings are fixed dashes and whose PortType is always Sio.
    /// All of its process data comes from InitializeProcessData.
    /// </summary>
    public class IOLinkDeviceIsDefault : IOLinkDeviceBase,IOnlineInfo, IIOLinkDeviceProcessData, ITagBehavior
    {
        #region Implement IOnlineInfo
        /// <summary>
        /// Mode, Type, Source and Instance each return a constant "-", so anything bound to them
        /// shows a dash for this port.
        /// </summary>
        public string Mode
        {
            get { return "-"; }
        }
        public string Type
        {
            get { return "-"; }
        }
        public string Source
        {
            get { return "-"; }
        }
        public string Instance
        {
            get { return "-"; }
        }
        private IOLinkPortOnlineStatus _deviceStatus;
        /// <summary>
        /// Unlike the four constant strings above, DeviceStatus and Message store their values and
        /// raise OnPropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public IOLinkPortOnlineStatus DeviceStatus
        {
            get => _deviceStatus;
            set
            {
                _deviceStatus = value;
                OnPropertyChanged();
            }
        }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Implement IIOLinkDeviceProcessData
        /// <summary>
        /// Plain auto-properties with no change notification, unlike the port settings further
        /// down.
        /// </summary>
        public byte[] PdInputArray
        {
            get;
            set;
        }
        public byte[] PdOutputArray
        {
            get;
            set;
        }
        /// <summary>
        /// Input and Output are created once per instance in the constructors.
        /// InitializeProcessData clears and refills their lists in place, so any holder of these
        /// objects sees the new contents.
        /// </summary>
        public ProcessData Input
        {
            get;
            set;
        }
        public ProcessData Output
        {
            get;
            set;
        }
        /// <summary>
        /// Invoked with ?. at the end of InitializeProcessData, so it may be left null. The
        /// constructors' own rebuild runs before any caller can assign it.
        /// </summary>
        public Action ProcessDataChangedNotified
        {
            get;
            set;
        }

        public void SetProcessDataInData(byte[] data)
        {

        }
        public void SetProcessDataOutData(byte[] data)
        {
        }

        /// <summary>
        /// Blanks only the names and comments of every item in both lists. TagGuid, TagAddress and
        /// the other tag fields are kept, so a later LoadTagFromFile or SetDefaultName can refill
        /// the same items.
        /// </summary>
        public void ClearAllTag()
        {
            foreach (var item in Input.ProcessDataList)
            {
                item.TagName = string.Empty;
                item.TagComment = string.Empty;
            }
            foreach (var item in Output.ProcessDataList)
            {
                item.TagName = string.Empty;
                item.TagComment = string.Empty;
            }
        }

        /// <summary>
        /// Matches saved tags to items by address "DT&lt;start word&gt;". All boolean items share
        /// one tag at the first boolean item's start word with bit ".0", while every other item is
        /// matched at its own start word. Items with no matching entry keep their current values.
        /// </summary>
        public void LoadTagFromFile(List<TagInfo> tagList)
        {
            // Any guarantees that FirstOrDefault below finds an item. Boolean items after the
            // first are never matched, so their tag fields stay as they are.
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var bitCount = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                // The lookup key has the ".0" suffix, as SetTagInfo writes the boolean
                // TagAddress with ".0".
                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DT}{boolItem.PlcAddress.StartValue.ToString()}" + ".0"));

                if (tag != null)
                {
                    boolItem.TagName = tag.TagName;
                    boolItem.TagComment = tag.TagComment;
                    boolItem.TagGuid = tag.TagGuid;
                }
            }
            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    // Non-boolean keys carry no bit suffix; a start word of 20 gives "DT20". The
                    // match is an ordinal, case-sensitive Equals, and the first matching entry in
                    // tagList wins.
                    var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DT}{data.PlcAddress.StartValue.ToString()}"));

                    if (tag != null)
                    {
                        data.TagName = tag.TagName;
                        data.TagComment = tag.TagComment;
                        data.TagGuid = tag.TagGuid;
                    }
                }
            }

            // Same matching as for Input, applied to Output. An input item and an output item with
            // the same start word would find the same entry.
            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var bitCount = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DT}{boolItem.PlcAddress.StartValue.ToString()}" + ".0"));

                if (tag != null)
                {
                    boolItem.TagName = tag.TagName;
                    boolItem.TagComment = tag.TagComment;
                    boolItem.TagGuid = tag.TagGuid;
                }
            }
            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DT}{data.PlcAddress.StartValue.ToString()}"));

                    if (tag != null)
                    {
                        data.TagName = tag.TagName;
                        data.TagComment = tag.TagComment;
                        data.TagGuid = tag.TagGuid;
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes one INI section per item that has a name or a comment, Input items first. Named
        /// items go to numbered sections and comment-only items go to "NoName_n" sections. The two
        /// ReferenceInt counters are advanced in place, so calls that share them continue the
        /// numbering: with tagCount at 5 and two named items, sections "5" and "6" are written and
        /// tagCount ends at 7.
        /// </summary>
        public void SaveTagToFile(Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid)
        {
            // Writes ten keys per section; TargetGuid is the same value for every section written
            // by one call.
            void SaveToFile(string section, ITag tag, string totalLocation)
            {
                ini.WriteString(section, "TagName", tag.TagName);
                ini.WriteString(section, "TagComment", tag.TagComment);
                ini.WriteString(section, "TagType", tag.TagType.ToString());
                // Keeps only the text before the first '/'. A value with no slash, such as "ARRAY
                // [8] OF BOOL", is written whole.
                ini.WriteString(section, "TagDataType", tag.TagDataType.ToString().Split('/').First());
                ini.WriteString(section, "TagLength", tag.TagLength.ToString());
                ini.WriteString(section, "TagAddress", tag.TagAddress);
                ini.WriteString(section, "TagDescription", tag.TagDescription);
                ini.WriteString(section, "TagLocation", totalLocation);
                ini.WriteString(section, "TagGuid", tag.TagGuid.ToString());
                ini.WriteString(section, "TargetGuid", targetGuid.ToString());
            }
            foreach (var x in Input.ProcessDataList)
            {
                if (x == null)
                    continue;

                // Items with neither a name nor a comment get no section and advance neither
                // counter.
                if (string.IsNullOrWhiteSpace(x.TagName) && string.IsNullOrWhiteSpace(x.TagComment)
                   )
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(x.TagName))
                {
                    // With location "X" and description "Y" this produces "X Description: Y". Only
                    // noTagNameCount advances here, so the numbering of named sections has no
                    // gaps.
                    var location_null = $"{location}" + " Description: " + $"{x.TagDescription}";
                    SaveToFile($"NoName_{noTagNameCount.Value}", x, location_null);
                    noTagNameCount.Value++;
                    continue;
                }
                var location_normal = $"{location}" + " Description: " + $"{x.TagDescription}";
                SaveToFile($"{tagCount.Value}", x, location_normal);
                tagCount.Value++;
            }
            foreach (var x in Output.ProcessDataList)
            {
                if (x == null)
                    continue;

                if (string.IsNullOrWhiteSpace(x.TagName) && string.IsNullOrWhiteSpace(x.TagComment)
                   )
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(x.TagName))
                {
                    var location_null = $"{location}" + " Description: " + $"{x.TagDescription}";
                    SaveToFile($"NoName_{noTagNameCount.Value}", x, location_null);
                    noTagNameCount.Value++;
                    continue;
                }
                var location_normal = $"{location}" + " Description: " + $"{x.TagDescription}";
                SaveToFile($"{tagCount.Value}", x, location_normal);
                tagCount.Value++;
            }
        }

        /// <summary>
        /// Fills in tag type, length and address from each item's bit layout. Boolean items become
        /// one tag on the first boolean item: three boolean items of BitLength 1 give TagLength 3,
        /// "ARRAY [3] OF BOOL" and address "DT&lt;start word&gt;.0". The other boolean items are
        /// left unchanged.
        /// </summary>
        public void SetTagInfo()
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var bitCount = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                boolItem.TagLength = bitCount;
                boolItem.TagDataType = $"ARRAY [{bitCount}] OF BOOL";
                boolItem.TagAddress = $"{DataType.DT}{boolItem.PlcAddress.StartValue.ToString()}" + ".0";
            }

            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    // Each non-boolean item is its own tag. Its length is its bit length, and
                    // DataConvert derives the type text from that bit length.
                    data.TagLength = data.BitLength;
                    data.TagDataType = DataConvert.ConvertBitLengthToIspTagDataType(data.BitLength);
                    data.TagAddress = $"{DataType.DT}{data.PlcAddress.StartValue.ToString()}";
                }
            }

            // Output is handled exactly like Input, with its own bit count and its own first
            // boolean item.
            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var bitCount = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                boolItem.TagLength = bitCount;
                boolItem.TagDataType = $"ARRAY [{bitCount}] OF BOOL";
                boolItem.TagAddress = $"{DataType.DT}{boolItem.PlcAddress.StartValue.ToString()}" + ".0";
            }

            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    data.TagLength = data.BitLength;
                    data.TagDataType = DataConvert.ConvertBitLengthToIspTagDataType(data.BitLength);
                    data.TagAddress = $"{DataType.DT}{data.PlcAddress.StartValue.ToString()}";
                }
            }
        }
        /// <summary>
        /// Names each tag as name + "_" + TagDescription, with name "P1" and description "DI"
        /// giving "P1_DI". The autoCorrectTagName callback receives the tag's Guid along with that
        /// candidate, and whatever it returns becomes TagName. The comment is then cleared.
        /// </summary>
        public void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> autoCorrectTagName)
        {
            void SetDefaultTagName(ITag tag, string oldName)
            {
                var oldName_temp = oldName + "_" + tag.TagDescription;
                var correctTagName = autoCorrectTagName(tag.TagGuid, oldName_temp);

                tag.TagName = correctTagName;
                tag.TagComment = string.Empty;

            }

            //input
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var bitCount = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                // Only the first boolean item is named, matching the single array tag that
                // SetTagInfo builds on it.
                if (boolItem!=null)
                    SetDefaultTagName(boolItem, name);
            }

            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {

                    SetDefaultTagName(data, name);

                }
            }

            //output
            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                var bitCount = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                if (boolItem != null)
                    SetDefaultTagName(boolItem, name);
            }

            // Every non-boolean output item is renamed, so earlier names on these items are
            // overwritten.
            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    SetDefaultTagName(data, name);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any item in either list has a different TagGuid and the same
        /// name, ignoring case. The item that owns tagGuid is skipped, so keeping a tag's own name
        /// is not a duplicate. Only this device's items are searched.
        /// </summary>
        public bool CheckTagNameDuplicate(Guid tagGuid, string newName)
        {
            foreach (var x in Input.ProcessDataList)
            {
                if (x == null)
                    continue;
                if (!x.TagGuid.Equals(tagGuid))
                {
                    if (x.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            foreach (var x in Output.ProcessDataList)
            {
                if (x == null)
                    continue;
                if (!x.TagGuid.Equals(tagGuid))
                {
                    if (x.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new list on each call, Input items then Output items. It includes every item,
        /// even boolean items that carry no tag of their own.
        /// </summary>
        public List<ITag> GetAllTagList()
        {
            List<ITag> totalList = new List<ITag>();
            foreach (ProcessDataItem data in Input.ProcessDataList)
            {
                totalList.Add(data);
            }
            foreach (ProcessDataItem data in Output.ProcessDataList)
            {
                totalList.Add(data);
            }
            return totalList;
        }

        #endregion
        #region : Private Methods :
        /// <summary>
        /// Clears both lists before adding, so repeated calls never accumulate items. At most one
        /// item exists afterwards.
        /// </summary>
        private void InitializeProcessData()
        {
            Input.ProcessDataList.Clear();
            Output.ProcessDataList.Clear();

            switch (_operatingMode)
            {
                case OperatingMode.DigitalInput:
                    Input.ProcessDataList.Add(new ProcessDataItem (UserInterface.DigitalInput, DeviceRangeInOut.Input));
                break;
                case OperatingMode.DigitalOutput:
                    Output.ProcessDataList.Add(new ProcessDataItem (UserInterface.DigitalOutput, DeviceRangeInOut.Output));
                break;
                case OperatingMode.None:
                break;
                // Any mode other than the three listed throws, and the exception propagates out of
                // the OperatingMode setter and out of the constructors.
                default: throw new InvalidOperationException();
            }

            ProcessDataChangedNotified?.Invoke();
        }
        #endregion : Private Methods :

        #region : Constructors :
        /// <summary>
        /// The byte cast keeps only the low 8 bits in an unchecked context, so 257 becomes 1. The
        /// settings start at fixed defaults with OperatingMode.None.
        /// </summary>
        public IOLinkDeviceIsDefault(uint portIndex)
        {
            this.Comment = string.Empty;
            this.PortIndex = (byte)portIndex;

            // DeviceName has no setter, so the value given here stays fixed for the life of the
            // object.
            this.DeviceName = string.Empty;
            this._diDoType = DIDOType.NoDiDo;
            this._operatingMode = OperatingMode.None;
            this._portCycle = PortCycle.IPT_1_8_ms;
            this._inspectionLevel = InspectionLevel.NoCheck;
            this._dataStorage = DataStorage.Disable;
            this._cycleTimeUs = 0;
            this.Guid = System.Guid.NewGuid();
            // Input and Output must exist before InitializeProcessData, which clears their lists.
            // With mode None both lists stay empty.
            this.Input = new ProcessData(DeviceRangeInOut.Input);
            this.Output = new ProcessData(DeviceRangeInOut.Output);
            this.InitializeProcessData();
        }
        /// <summary>
        /// Copy constructor: gives the copy a new Guid and new Input/Output lists, which
        /// InitializeProcessData fills for the copied operating mode. Tag names and comments are
        /// not copied.
        /// </summary>
        public IOLinkDeviceIsDefault(IOLinkDeviceIsDefault deviceIsDefault)
        {
            this.PortIndex = deviceIsDefault.PortIndex;
            this.DeviceName = deviceIsDefault.DeviceName;
            // Assigns the field rather than the property, so the list rebuild happens only once,
            // in the InitializeProcessData call below. The other settings go through their setters
            // and raise OnPropertyChanged.
            this._operatingMode = deviceIsDefault.OperatingMode;
            this.PortCycle = deviceIsDefault.PortCycle;
            this.DIDOType = deviceIsDefault.DIDOType;
            this.InspectionLevel = deviceIsDefault.InspectionLevel;
            this.DataStorage = deviceIsDefault.DataStorage;
            this.CycleTimeUs = deviceIsDefault.CycleTimeUs;
            this.Comment = deviceIsDefault.Comment;
            // Every copy gets its own Guid, so a clone is never equal to its source by Guid.
            this.Guid = System.Guid.NewGuid();
            this.Input = new ProcessData(DeviceRangeInOut.Input);
            this.Output = new ProcessData(DeviceRangeInOut.Output);
            this.InitializeProcessData();
        }
        #endregion : Constructors :

        #region : Public Properties :
        public override Guid Guid { get; set; }
        /// <summary>
        /// One-based view of PortIndex: PortIndex 0 gives PortId 1. In an unchecked context
        /// PortIndex 255 wraps to PortId 0.
        /// </summary>
        public override byte PortId => (byte)(PortIndex + 1);
        public override byte PortIndex { get; }
        public override IoLinkPortType PortType => IoLinkPortType.Sio;
        public override string DeviceName { get; }
        private DIDOType _diDoType;
        public override DIDOType DIDOType
        {
            get => _diDoType;
            set
            {
                _diDoType = value;
                OnPropertyChanged();
            }
        }
        private OperatingMode _operatingMode;
        public override OperatingMode OperatingMode
        {
            get => _operatingMode;
            set
            {
                // The field is stored before InitializeProcessData because that method switches on
                // _operatingMode. Listeners are notified only after the lists have been rebuilt.
                _operatingMode = value;
                this.InitializeProcessData();
                OnPropertyChanged();
            }
        }
        private PortCycle _portCycle;
        public override PortCycle PortCycle
        {
            get => _portCycle;
            set
            {
                _portCycle = value;
                OnPropertyChanged();
            }
        }
        private InspectionLevel _inspectionLevel;
        public override InspectionLevel InspectionLevel
        {
            get => _inspectionLevel;
            set
            {
                _inspectionLevel = value;
                OnPropertyChanged();
            }
        }
        private DataStorage _dataStorage;
        public override DataStorage DataStorage
        {
            get => _dataStorage;
            set
            {
                _dataStorage = value;
                OnPropertyChanged();
            }
        }
        private uint _cycleTimeUs;
        public override uint CycleTimeUs
        {
            get => _cycleTimeUs;
            set
            {
                _cycleTimeUs = value;
                OnPropertyChanged();
            }
        }

        private string _comment;
        public override string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
                OnPropertyChanged();
            }
        }
        #endregion : Public Properties :

        #region : Public Method :
        /// <summary>
        /// Goes through the copy constructor, so the clone has a new Guid and fresh process data
        /// lists that carry no tags.
        /// </summary>
        public override IOLinkDeviceBase Clone()
        {
            return new IOLinkDeviceIsDefault(this);
        }
        /// <summary>
        /// Each term is PortId times a value, cast to ushort, and the running sum wraps modulo
        /// 65536. For PortId 3 the first term adds 9, and an OperatingMode whose integer value is 2
        /// adds 6. A setting or port change therefore usually changes the result, though different
        /// inputs can still give the same sum.
        /// </summary>
        public override ushort GetChecksum()
        {
            ushort result = 0;
            result += (ushort)(PortId * PortId);
            result += (ushort)(PortId * (int)OperatingMode);
            result += (ushort)(PortId * (int)PortCycle);
            result += (ushort)(PortId * (int)InspectionLevel);
            result += (ushort)(PortId * (int)DataStorage);
            result += (ushort)(PortId * (int)DIDOType);
            // Only the address words of the active direction count, as StartValue and Length of
            // AddressWordFromPlc each scaled by PortId. Mode None adds nothing here, and any other
            // mode throws.
            switch (OperatingMode)
            {
                case OperatingMode.DigitalInput: 
                    result += (ushort)(PortId * Input.AddressWordFromPlc.StartValue);
                    result += (ushort)(PortId * Input.AddressWordFromPlc.Length);
                break;
                case OperatingMode.DigitalOutput:
                    result += (ushort)(PortId * Output.AddressWordFromPlc.StartValue);
                    result += (ushort)(PortId * Output.AddressWordFromPlc.Length);
                break;
                case OperatingMode.None: break;
                default: throw new NotImplementedException();
            }
            return result;
        }
        #endregion : Public Method :
    }
}
