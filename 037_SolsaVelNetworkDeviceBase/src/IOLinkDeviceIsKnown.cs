/*
 * Represents an IO-Link device on a port whose IODD description was found: it loads that
 * description by id and exposes identity text and images, a flat parameter tree, event and error
 * texts, process data tags and a port checksum. Each constructor loads the description model, then
 * builds the parameter list from the observer menus, then picks a process data layout. The layout
 * choice searches the parameter list, so that order must hold. When the description defines a
 * process data condition, a change of the condition parameter rebuilds the Input and Output lists
 * and raises ProcessDataChangedNotified. Tag methods walk Input and then Output, and treat all
 * boolean items of one side as a single array tag held by the first boolean item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol.HWCONFIG.IOLink;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using TEConcept.IOLink.IODD;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Setters of the status and port settings raise OnPropertyChanged on every assignment,
    /// including assignments made inside the copy constructor, so bound views see each change.
    /// </summary>
    public class IOLinkDeviceIsKnown : IOLinkDeviceBase, IIOLinkDeviceInformation, IOnlineInfo, IIoddParameter, IIOLinkDeviceProcessData, ITagBehavior, IDisposable, IIoddUnique
    {
        #region Implement Info

        /// <summary>
        /// Identity texts are read from the loaded description on each access rather than cached,
        /// so they follow whichever model the constructor stored.
        /// </summary>
        public string Name => IoddModel.DeviceBasicInfo.DeviceName;
        public string VendorName => IoddModel.DeviceBasicInfo.VendorName;
        public string VendorURL => IoddModel.DeviceBasicInfo.VendorUrl;

        /// <summary>
        /// Builds one display string for the SIO, ISDU and data storage support flags, always in
        /// that order and separated by " / ".
        /// </summary>
        public string SioIsduDs => GetSioIsduDs();

        public string Description => GetDescription();

        public System.Drawing.Image VendorLogo => GetVendorLogo();

        public System.Drawing.Image DeviceIcon => GetDeviceIcon();

        /// <summary>
        /// Each flag maps to a check or cross mark on its own; for example, SIO supported, ISDU not
        /// supported and data storage supported give "✔ / ✘ / ✔".
        /// </summary>
        private string GetSioIsduDs()
        {
            string sio = string.Empty;
            string isdu = string.Empty;
            string datastorage = string.Empty;

            if (IoddModel.DeviceBasicInfo.SioSupported)
            {
                sio = "✔";
            }
            else
            {
                sio = "✘";
            }

            if (IoddModel.DeviceBasicInfo.IsduSupported)
            {
                isdu = "✔";
            }
            else
            {
                isdu = "✘";
            }

            if (IoddModel.DeviceBasicInfo.DataStorageSupported)
            {
                datastorage = "✔";
            }
            else
            {
                datastorage = "✘";
            }

            return $"{sio} / {isdu} / {datastorage}";
        }

        /// <summary>
        /// Returns the description of the first variant in the identity's variant collection whose
        /// ProductId equals DeviceName, which the first constructor sets to the product id it was
        /// given.
        /// </summary>
        private string GetDescription()
        {
            return IoddModel.DeviceIdentity.DeviceVariantCollection.DeviceVariants.FirstOrDefault(x => x.ProductId == DeviceName).Description.Value;
        }

        /// <summary>
        /// Loads the vendor logo from the IODD description path combined with this device's folder
        /// name and the file name taken from the description. Returns null when the description
        /// names no file or the file does not exist, so callers must accept a missing image.
        /// </summary>
        private Image GetVendorLogo()
        {
            string filePath = string.Empty;
            Image image = null;

            string iconFile = IoddModel.DeviceBasicInfo.VendorLogo;

            if (!string.IsNullOrEmpty(iconFile))
            {
                filePath = Path.Combine(Define.Project.ProjectInfo.DESCRIPTION_PATH_IODD, _folderName, iconFile);

                if (File.Exists(filePath))
                {
                    image = ImageExtension.GetImage(filePath);
                }
            }

            return image;
        }

        /// <summary>
        /// Uses the same folder rule as the vendor logo, but takes the symbol file name from the
        /// variant whose ProductId equals DeviceName.
        /// </summary>
        private Image GetDeviceIcon()
        {
            string filePath = string.Empty;
            Image image = null;

            string iconFile = IoddModel.DeviceIdentity.DeviceVariantCollection.DeviceVariants.FirstOrDefault(x => x.ProductId == DeviceName).DeviceSymbol;

            if (!string.IsNullOrEmpty(iconFile))
            {
                filePath = Path.Combine(Define.Project.ProjectInfo.DESCRIPTION_PATH_IODD, _folderName, iconFile);

                if (File.Exists(filePath))
                {
                    image = ImageExtension.GetImage(filePath);
                }
            }

            return image;
        }

        #endregion Implement Info

        #region Implement Online Info

        /// <summary>
        /// Backing fields for the online status shown for the port. The matching properties below
        /// notify on every set, even when the value is unchanged.
        /// </summary>
        private string _mode;
        private string _type;
        private string _source;
        private string _instance;
        private IOLinkPortOnlineStatus _deviceStatus;
        private string _message;

        public string Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        public string Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        public string Instance
        {
            get
            {
                return _instance;
            }
            set
            {
                _instance = value;
                OnPropertyChanged(nameof(Instance));
            }
        }

        public IOLinkPortOnlineStatus DeviceStatus
        {
            get
            {
                return _deviceStatus;
            }
            set
            {
                _deviceStatus = value;
                OnPropertyChanged(nameof(DeviceStatus));
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Raw input and output process data buffers, stored as assigned; unlike the status
        /// properties above, they raise no change notification.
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

        #endregion Implement Online Info

        #region Implement IO-Link Device Description

        /// <summary>
        /// The parsed description model. It is get-only, so it is assigned only in the
        /// constructors, and nearly every member of the class reads through it.
        /// </summary>
        public IOLinkDeviceDescription_t IoddModel
        {
            get;
        }

        #endregion

        #region Implement Iodd Parameter

        /// <summary>
        /// Flat list of every menu, variable and parameter node built from the description, where
        /// each entry carries the ID of its parent entry; GetAllParameterList rebuilds it from
        /// scratch.
        /// </summary>
        private List<IoddParameter> _allParameterList;

        public List<IoddParameter> AllParameterList => _allParameterList;

        /// <summary>
        /// Recomputed on each read, so the result reflects value states at the moment of the call
        /// rather than a stored snapshot.
        /// </summary>
        public List<IoddParameter> ModifiedParameterList => GetModifiedParameterList();

        /// <summary>
        /// Replays parameter values into this device's own description model, as the copy
        /// constructor does with the source device's modified list; an empty list returns at once.
        /// </summary>
        public void SetModifiedParameterList(List<IoddParameter> modifiedParameterList)
        {
            if (!modifiedParameterList.Any())
            {
                return;
            }

            foreach (var ioddParameter in modifiedParameterList)
            {
                // Each value goes into the model through the model's SetIsduAnswer with NO_SERVICE
                // and zero error and additional codes. Unlike the public SetIsduAnswer below, no
                // ValueChangeNotify is raised on the matching parameter entry.
                IoddModel.SetIsduAnswer(ioddParameter.Index, ioddParameter.Subindex, IsduResponse.NO_SERVICE, ioddParameter.RawData, 0, 0);
            }
        }

        /// <summary>
        /// Turns an error code pair into text. The standard definitions table is searched first for
        /// an entry matching both codes, and the local switch runs only when none matches.
        /// </summary>
        public string GetErrorMessage(ushort errorCode, ushort additionalCode)
        {
            string errorMessage = string.Empty;

            var errorType = StandardDefinitionsParser_t.StandardErrors.FirstOrDefault(x => x.Code == errorCode && x.AdditionalCode == additionalCode);
            if (errorType != null)
            {
                errorMessage = errorType.Description.Value;
            }
            else
            {
                // Fallback texts exist only for error code 0x81 with additional codes 0x01 to
                // 0x03; for example, (0x81, 0x02) gives "Device is not connected.", while any
                // other pair gives the generic message with both codes printed in decimal, such as
                // 129 for 0x81.
                switch (errorCode)
                {
                    case (ushort)0x81:
                        switch (additionalCode)
                        {
                            case (ushort)0x01:
                                errorMessage = "Device not in IO-Link mode.";
                                break;
                            case (ushort)0x02:
                                errorMessage = "Device is not connected.";
                                break;
                            case (ushort)0x03:
                                errorMessage = "Device is doing IO-Link connection procedure and not finished.";
                                break;
                            default:
                                errorMessage = $"Could not find the corresponding error code. ErrorCode：{errorCode}, AdditionalErrorCode：{additionalCode}";
                                break;
                        }
                        break;
                    default:
                        errorMessage = $"Could not find the corresponding error code. ErrorCode：{errorCode}, AdditionalErrorCode：{additionalCode}";
                        break;
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Routes an event code by where it came from. Any type other than master or device data
        /// throws NotImplementedException.
        /// </summary>
        public (IOLinkPortOnlineStatus status, string message) GetEventCodeInformation(IOLinkType iOLinkType, ushort eventCode)
        {
            switch (iOLinkType)
            {
                case IOLinkType.DataFromMaster:
                    return GetEventCodeInformationIfDataFromMaster(eventCode);

                case IOLinkType.DataFromDevice:
                    return GetEventCodeInformationIfDataFromDevice(eventCode);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Maps master-side event codes through a fixed table to a status and a localized text,
        /// where each code has its own severity. Codes not listed fall to the default, which
        /// reports a warning whose message is the code in decimal.
        /// </summary>
        public (IOLinkPortOnlineStatus status, string message) GetEventCodeInformationIfDataFromMaster(ushort eventCode)
        {
            switch (eventCode)
            {
                case 36000:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA0);

                case 36001:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA1);

                case 36002:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA2);

                case 36003:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA3);

                case 36004:
                    return (IOLinkPortOnlineStatus.Error, Language.IOLinkPortEventCode.EventCode_8CA4);

                case 36005:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA5);

                case 36006:
                    return (IOLinkPortOnlineStatus.Error, Language.IOLinkPortEventCode.EventCode_8CA6);

                case 36007:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA7);

                case 36008:
                    return (IOLinkPortOnlineStatus.Error, Language.IOLinkPortEventCode.EventCode_8CA8);

                case 36009:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CA9);

                case 36010:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CAA);

                case 36011:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CAB);

                case 36012:
                    return (IOLinkPortOnlineStatus.Error, Language.IOLinkPortEventCode.EventCode_8CAC);

                case 36013:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_8CAD);

                case 36014:
                    return (IOLinkPortOnlineStatus.Error, Language.IOLinkPortEventCode.EventCode_8CAE);

                // Code 0 is treated like 65313 and yields the normal status with the same text.
                case 0:
                case 65313:
                    return (IOLinkPortOnlineStatus.Normal, Language.IOLinkPortEventCode.EventCode_FF21);

                case 65314:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_FF22);

                case 65315:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_FF23);

                case 65316:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_FF24);

                case 65317:
                    return (IOLinkPortOnlineStatus.Warning, Language.IOLinkPortEventCode.EventCode_FF25);

                default:
                    return (IOLinkPortOnlineStatus.Warning, eventCode.ToString());
            }
        }

        /// <summary>
        /// Resolves a device event in a fixed order: code 0 means normal, then the standard event
        /// table is searched, then the device's own event list. When nothing matches, the result is
        /// a warning whose text is the code in decimal.
        /// </summary>
        public (IOLinkPortOnlineStatus status, string message) GetEventCodeInformationIfDataFromDevice(ushort eventCode)
        {
            if (eventCode == 0)
            {
                return (IOLinkPortOnlineStatus.Normal, Language.IOLinkPortEventCode.EventCode_FF21);
            }

            Dictionary<ushort, Event_t> standardEventDictionary = StandardDefinitionsParser_t.StandardEvents;

            if (standardEventDictionary.Any())
            {
                // The whole dictionary is scanned for the matching key; because dictionary keys
                // are unique, at most one entry can match.
                foreach (KeyValuePair<ushort, Event_t> kvp in standardEventDictionary)
                {
                    if (kvp.Key.Equals(eventCode))
                    {
                        if (kvp.Value != null)
                        {
                            if (kvp.Value.Name != null && kvp.Value.Description != null)
                            {
                                // Events typed as errors give the Error status and every other
                                // event type gives Warning. With both a name and a description
                                // present, the message is the name, a spaced dash, then the
                                // description.
                                return ((kvp.Value.EventType == EventType.Error) ? IOLinkPortOnlineStatus.Error : IOLinkPortOnlineStatus.Warning, $"{kvp.Value.Name.Value} - {kvp.Value.Description.Value}");
                            }
                            else if (kvp.Value.Name != null)
                            {
                                // An entry with a name but no description is passed over, so the
                                // search goes on to the device's own event list.
                                continue;
                            }
                            else
                            {
                                return ((kvp.Value.EventType == EventType.Error) ? IOLinkPortOnlineStatus.Error : IOLinkPortOnlineStatus.Warning, kvp.Value.Name.Value);
                            }
                        }
                        else
                        {
                            return ((kvp.Value.EventType == EventType.Error) ? IOLinkPortOnlineStatus.Error : IOLinkPortOnlineStatus.Warning, eventCode.ToString());
                        }
                    }
                }
            }

            // Device-specific events are checked only after the standard table, so a standard
            // entry with a full name and description takes precedence over a device event with the
            // same code.
            var eventCollection = IoddModel.EventCollection;
            if (eventCollection.Events.Any())
            {
                foreach (var item in eventCollection.Events)
                {
                    if (item.Code.Equals(eventCode))
                    {
                        return (item.EventType == EventType.Error ? IOLinkPortOnlineStatus.Error : IOLinkPortOnlineStatus.Warning, $"{item.Name.Value} - {item.Description.Value}");
                    }
                }
            }

            return (IOLinkPortOnlineStatus.Warning, eventCode.ToString());
        }

        /// <summary>
        /// Stores an ISDU answer in the model, then tells the first parameter entry with the same
        /// index and subindex to raise its value change notification. Any exception is caught and
        /// returned as a failed result that carries the full exception text.
        /// </summary>
        public MyResult SetIsduAnswer(ushort index, ushort subindex, IsduResponse isduResponse, byte[] data = null, ushort errorCode = 0, ushort additionalCode = 0)
        {
            try
            {
                IoddModel.SetIsduAnswer(index, subindex, isduResponse, data, errorCode, additionalCode);
                // A missing entry is not an error: the answer is still stored and the call
                // succeeds.
                IoddParameter ioddParameter = AllParameterList.FirstOrDefault(x => x.Index == index && x.Subindex == subindex);
                if (ioddParameter != null)
                {
                    ioddParameter.ValueChangeNotify();
                }
            }
            catch (Exception ex)
            {
                return new MyResult { Result = false, ErrorMessage = ex.ToString() };
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Resets parameters to their defaults. When every entry already has the Default state,
        /// nothing is touched and OK is returned.
        /// </summary>
        public MyResult ResetToDefault()
        {
            string errorMessage = string.Empty;
            if (!AllParameterList.Any(x => x.ValueState != ValueState.Default))
            {
                return MyResult.OK();
            }

            // ResetValueStates must run before the loop, because the loop acts only on entries
            // whose state is Default after that reset.
            IoddModel.ResetValueStates();
            AllParameterList.ForEach(ioddParameter =>
            {
                if (ioddParameter.ValueState == ValueState.Default)
                {
                    var result = ioddParameter.SetDefaultValue();
                    if (!result.Result)
                    {
                        // A failure does not stop the loop. Each message is appended with a
                        // newline, so the remaining entries are still reset and the result lists
                        // every failure.
                        errorMessage += result.ErrorMessage + "\n";
                    }
                }
            });

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return MyResult.Failure(errorMessage);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Rebuilds the flat parameter list from the menus visible to the Observer role. Top-level
        /// menus get parent ID 0, and their children are added depth first by AddParameter.
        /// </summary>
        private void GetAllParameterList()
        {
            _allParameterList = new List<IoddParameter>();
            var topLevelMenuList = IoddModel.BuildMenuRole(UserRole.Observer);

            foreach (var topLevelMenuModel in topLevelMenuList)
            {
                // Children of this menu are passed Item.ID as their parent ID, which links the
                // flat list back into a tree.
                var Item = new IoddParameter(topLevelMenuModel, 0);
                _allParameterList.Add(Item);

                if (topLevelMenuModel.CanExpand())
                {
                    AddParameter(topLevelMenuModel.Childs(), Item.ID);
                }
            }
        }

        /// <summary>
        /// Adds each child in order and then its descendants right after it, so the list is in
        /// depth-first order with each entry pointing at its parent's ID.
        /// </summary>
        private void AddParameter(List<AbstractModelBase_t> childList, int parentId)
        {
            foreach (var item in childList)
            {
                // For a read-only parameter, the description variable with the same index is
                // inserted once, matched by name, and used as the parent. The changed parentId
                // also stays in effect for the remaining children of this loop.
                if (item is AbstractParameterBase_t abstractParameterBase && abstractParameterBase.GetAccessRights() == Access.ReadOnly)
                {
                    // GetIndex throws NotImplementedException for a parameter model type it does
                    // not list, so a new model type needs a case there.
                    int index = GetIndex(abstractParameterBase);
                    var variable = IoddModel.VariableCollection.Variables.FirstOrDefault(x => x.Index == index);
                    if (variable != null)
                    {
                        var varIoddParameter = _allParameterList.FirstOrDefault(x => x.Name == variable.Name.Value);
                        if (varIoddParameter == null)
                        {
                            var ioddParameter = new IoddParameter(variable, parentId);
                            parentId = ioddParameter.ID;
                            _allParameterList.Add(ioddParameter);
                        }
                        else
                        {
                            parentId = varIoddParameter.ID;
                        }
                    }
                }

                // Every child gets its own entry whichever branch was taken above, so a read-only
                // parameter appears under the variable entry instead of being replaced by it.
                var xx = new IoddParameter(item, parentId);
                _allParameterList.Add(xx);

                // Every child must implement ITreeElement, or this cast throws
                // InvalidCastException.
                var xx2 = (ITreeElement)item;
                if (xx2.CanExpand())
                {
                    AddParameter(xx2.Childs(), xx.ID);
                }
            }
        }

        /// <summary>
        /// Returns the index for buttons, variables, record items and array items, -1 for menus,
        /// and throws NotImplementedException for any other model type.
        /// </summary>
        private int GetIndex(AbstractModelBase_t abstractModelBase)
        {
            int result = -1;

            switch (abstractModelBase)
            {
                case ButtonModel_t buttonModel when abstractModelBase is ButtonModel_t:
                    result = buttonModel.Index;
                    break;

                case VariableModel_t variableModel when abstractModelBase is VariableModel_t:
                    result = variableModel.Index;
                    break;

                case RecordItemModel_t recordItemModel when abstractModelBase is RecordItemModel_t:
                    result = recordItemModel.Index;
                    var variable = recordItemModel.GetRecordItemVariable();
                    break;

                case ArrayItemModel_t arrayItemModel when abstractModelBase is ArrayItemModel_t:
                    result = arrayItemModel.Index;
                    break;

                case MenuModel_t abstractMenuModel when abstractModelBase is MenuModel_t:
                    break;

                default:
                    throw new NotImplementedException();
            }

            return result;
        }

        /// <summary>
        /// Collects leaf entries whose value was set by the user or by a constant initial value;
        /// these are the values the copy constructor carries over to a new device.
        /// </summary>
        private List<IoddParameter> GetModifiedParameterList()
        {
            var modifiedParameterList = new List<IoddParameter>();

            if (!_allParameterList.Any())
            {
                return modifiedParameterList;
            }

            foreach (var item in _allParameterList)
            {
                // Entries with children are not reported, even when their state is set.
                if (!item.HasChild)
                {
                    if (item.ValueState == ValueState.SetByUser || item.ValueState == ValueState.SetByConstantInitialValue)
                    {
                        modifiedParameterList.Add(item);
                    }
                }
            }

            return modifiedParameterList;
        }

        #endregion Implement Iodd Parameter

        #region Implement Process Data

        /// <summary>
        /// Input and output process data containers, created in the constructors before
        /// InitializeProcessData fills their lists.
        /// </summary>
        public ProcessData Input
        {
            get;
            protected set;
        }

        public ProcessData Output
        {
            get;
            protected set;
        }

        /// <summary>
        /// Invoked only after a condition parameter change has rebuilt the lists successfully. The
        /// initial build and failed rebuilds do not raise it.
        /// </summary>
        public Action ProcessDataChangedNotified
        {
            get;
            set;
        }

        /// <summary>
        /// Id of the process data layout in use. GetChecksum includes it, so switching layouts
        /// changes the checksum.
        /// </summary>
        public string ProcessDataId
        {
            get;
            private set;
        }

        /// <summary>
        /// The parameter whose value selects the process data layout. It is null when the
        /// description has no process data condition or when no matching parameter was found.
        /// </summary>
        public IoddParameter ConditionIoddParameter
        {
            get;
            private set;
        }

        public void SetProcessDataInData(byte[] data)
        {
            Input.SetValue(data);
        }

        public void SetProcessDataOutData(byte[] data)
        {
        }

        /// <summary>
        /// Detaches the layout rebuild callback from the condition parameter, so a disposed device
        /// no longer rebuilds its lists when that parameter changes.
        /// </summary>
        public void Dispose()
        {
            if (ConditionIoddParameter != null)
            {
                ConditionIoddParameter.ProcessDataIdChangedNotify -= _updateProcessDataListIfParameterValueChanged;
            }
        }

        #endregion Implement Process Data

        #region Handle Projectfiles

        /// <summary>
        /// Fills tag length, data type and address for every process data item, input side first
        /// and then output.
        /// </summary>
        public void SetTagInfo()
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                // All boolean items on one side become one tag on the first boolean item. For
                // example, three one-bit booleans give TagLength 3, "ARRAY [3] OF BOOL" and an
                // address made of the data block text, the first item's PLC start value and ".0".
                // The other boolean items keep their tag fields unchanged.
                int TagLength = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                boolItem.TagLength = TagLength;
                boolItem.TagDataType = $"ARRAY [{TagLength}] OF BOOL";
                boolItem.TagAddress = DataType.DataBlock.ToString() + boolItem.PlcAddress.StartValue.ToString() + ".0";
            }

            // Non-boolean items each get their own tag, sized by bit length, with the data block
            // text plus the start value as the address and no bit suffix. LoadTagFromFile matches
            // on these same address formats, so both places must change together.
            foreach (var item in Input.ProcessDataList)
            {
                if (item.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    item.TagLength = item.BitLength;
                    item.TagDataType = DataConvert.ConvertBitLengthToIspTagDataType(item.BitLength);
                    item.TagAddress = DataType.DataBlock.ToString() + item.PlcAddress.StartValue.ToString();
                }
            }

            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int TagLength = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                boolItem.TagLength = TagLength;
                boolItem.TagDataType = $"ARRAY [{TagLength}] OF BOOL";
                boolItem.TagAddress = DataType.DataBlock.ToString() + boolItem.PlcAddress.StartValue.ToString() + ".0";
            }

            foreach (var item in Output.ProcessDataList)
            {
                if (item.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    item.TagLength = item.BitLength;
                    item.TagDataType = DataConvert.ConvertBitLengthToIspTagDataType(item.BitLength);
                    item.TagAddress = DataType.DataBlock.ToString() + item.PlcAddress.StartValue;
                }
            }
        }

        /// <summary>
        /// Writes one INI section per tag, input items first. Tags with neither name nor comment
        /// are skipped, unnamed tags with a comment go into "NoName_n" sections, and named tags go
        /// into plainly numbered sections. Both counters are advanced through the caller's objects,
        /// so numbering continues across calls that share them.
        /// </summary>
        public void SaveTagToFile(Common.Utility.IO.Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid)
        {
            foreach (var tag in Input.ProcessDataList)
            {
                // Null items are skipped without using up a counter value.
                if (tag == null)
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(tag.TagName))
                {
                    string totalLocation = $"{location} Description: {tag.TagDescription}";
                    SaveToFile($"NoName_{noTagNameCount.Value}", tag, totalLocation);
                    noTagNameCount.Value++;
                }
                else
                {
                    string totalLocation = $"{location} Description: {tag.TagDescription}";
                    SaveToFile($"{tagCount.Value}", tag, totalLocation);
                    tagCount.Value++;
                }
            }

            foreach (var tag in Output.ProcessDataList)
            {
                if (tag == null)
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(tag.TagName) && string.IsNullOrWhiteSpace(tag.TagComment))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(tag.TagName))
                {
                    string totalLocation = $"{location} Description: {tag.TagDescription}";
                    SaveToFile($"NoName_{noTagNameCount.Value}", tag, totalLocation);
                    noTagNameCount.Value++;
                }
                else
                {
                    string totalLocation = $"{location} Description: {tag.TagDescription}";
                    SaveToFile($"{tagCount.Value}", tag, totalLocation);
                    tagCount.Value++;
                }
            }

            void SaveToFile(string section, ITag tag, string totalLocation)
            {
                ini.WriteString(section, "TagName", tag.TagName);
                ini.WriteString(section, "TagComment", tag.TagComment);
                ini.WriteString(section, "TagType", tag.TagType.ToString());
                // Only the text before the first '/' of the data type is written, so "ARRAY [3] OF
                // BOOL" stays whole while "A/B" becomes "A".
                ini.WriteString(section, "TagDataType", tag.TagDataType.ToString().Split('/').First());
                ini.WriteString(section, "TagLength", tag.TagLength.ToString());
                ini.WriteString(section, "TagAddress", tag.TagAddress);
                ini.WriteString(section, "TagDescription", tag.TagDescription);
                ini.WriteString(section, "TagLocation", totalLocation);
                ini.WriteString(section, "TagGuid", tag.TagGuid.ToString());
                ini.WriteString(section, "TargetGuid", targetGuid.ToString());
            }
        }

        /// <summary>
        /// Restores tag name, comment and Guid from saved tags by matching the address text that
        /// SetTagInfo builds. The boolean block is matched only through its first boolean item with
        /// the ".0" suffix, and items without a matching saved address keep their current values.
        /// </summary>
        public void LoadTagFromFile(List<TagInfo> tagList)
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int totalBitLength = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DataBlock}{boolItem.PlcAddress.StartValue}.0"));
                if (tag != null)
                {
                    boolItem.TagName = tag.TagName;
                    boolItem.TagComment = tag.TagComment;
                    boolItem.TagGuid = tag.TagGuid;
                }
            }

            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType == IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    continue;
                }

                // When several saved tags share an address, the first one in the list wins.
                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DataBlock}{data.PlcAddress.StartValue}"));
                if (tag != null)
                {
                    data.TagName = tag.TagName;
                    data.TagComment = tag.TagComment;
                    data.TagGuid = tag.TagGuid;
                }
            }

            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int totalBitLength = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DataBlock.ToString()}{boolItem.PlcAddress.StartValue}.0"));
                if (tag != null)
                {
                    boolItem.TagName = tag.TagName;
                    boolItem.TagComment = tag.TagComment;
                    boolItem.TagGuid = tag.TagGuid;
                }
            }

            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType == IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    continue;
                }

                var tag = tagList.FirstOrDefault(x => x.TagAddress.Equals($"{DataType.DataBlock}{data.PlcAddress.StartValue}"));
                if (tag != null)
                {
                    data.TagName = tag.TagName;
                    data.TagComment = tag.TagComment;
                    data.TagGuid = tag.TagGuid;
                }
            }
        }

        /// <summary>
        /// Returns the process data items as tags, input items before output items, in list order.
        /// </summary>
        public List<ITag> GetAllTagList()
        {
            List<ITag> list = new List<ITag>();

            foreach (var item in Input.ProcessDataList)
            {
                list.Add(item);
            }

            foreach (var item in Output.ProcessDataList)
            {
                list.Add(item);
            }

            return list;
        }

        #endregion Handle Projectfiles

        #region Handle Tag

        /// <summary>
        /// Reports whether newName is already used by another tag of this device, comparing
        /// case-insensitively with the invariant culture.
        /// </summary>
        public bool CheckTagNameDuplicate(Guid tagGuid, string newName)
        {
            foreach (var tag in Input.ProcessDataList)
            {
                if (tag == null)
                {
                    continue;
                }

                // The tag whose Guid equals tagGuid is passed over when its own name matches, so
                // renaming a tag to another casing of its current name is not counted as a
                // duplicate.
                if (tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            foreach (var tag in Output.ProcessDataList)
            {
                if (tag == null)
                {
                    continue;
                }

                if (tag.TagGuid.Equals(tagGuid) && tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                if (tag.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears names and comments but keeps Guids and addresses, so LoadTagFromFile or
        /// SetDefaultName can fill the names in again.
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
        /// Names each tag "{name}_{TagDescription}" passed through autoCorrectTagName together with
        /// the tag's Guid, and clears its comment. On each side only the first boolean item is
        /// named, because the loops skip booleans.
        /// </summary>
        public void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> autoCorrectTagName)
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int totalBitLength = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                if (boolItem != null)
                {
                    SetDefaultTagName(boolItem, name);
                }
            }

            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType == IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    continue;
                }

                SetDefaultTagName(data, name);
            }

            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int totalBitLength = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);

                if (boolItem != null)
                {
                    SetDefaultTagName(boolItem, name);
                }
            }

            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType == IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    continue;
                }

                SetDefaultTagName(data, name);
            }

            void SetDefaultTagName(ITag tag, string oldName)
            {
                // For example, name "Port1" and description "Temp" give "Port1_Temp" before
                // correction.
                oldName = $"{oldName}_{tag.TagDescription}";

                var correctName = autoCorrectTagName(tag.TagGuid, oldName);
                tag.TagName = correctName;
                tag.TagComment = string.Empty;
            }
        }

        #endregion Handle Tag

        #region IIncludeProcessData

        /// <summary>
        /// Chooses the process data layout and fills Input and Output. It needs AllParameterList
        /// and both containers to exist, which is why the constructors call it last.
        /// </summary>
        private void InitializeProcessData()
        {
            // The lists are cleared first, so every early return below leaves the device with no
            // process data items.
            Input.ProcessDataList.Clear();
            Output.ProcessDataList.Clear();

            var allProcessDataLayoutModel = IoddModel.BuildProcessDataLayouts();
            ProcessDataLayoutModel_t processDataLayoutModel = null;

            // With a condition variable, the layout is picked by that parameter's current value;
            // without one, the first layout is used.
            if (IoddModel.VariableCollection.ProcessDataCondition != null)
            {
                var conditionVariableIndex = IoddModel.VariableCollection.ProcessDataCondition.Index;
                // The subindex comes from the first process data entry's condition record item and
                // stays 0 when there is none.
                byte conditionSubIndex = 0;
                var processData = IoddModel.ProcessDataCollection.Items.FirstOrDefault();
                if (processData != null && processData.Condition.RecordItem != null)
                {
                    conditionSubIndex = processData.Condition.RecordItem.Subindex;
                }

                ConditionIoddParameter = null;
                // The first entry that reports itself as the condition parameter for this index
                // and subindex is used.
                foreach (var item in AllParameterList)
                {
                    if (item.IsConditionProcessDataParameter(conditionVariableIndex, conditionSubIndex))
                    {
                        ConditionIoddParameter = item;
                        break;
                    }
                }

                if (ConditionIoddParameter == null)
                {
                    Common.Logger.Log.Write(Level.Error, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding parameter.");
                    return;
                }

                // The callback is kept in a field so Dispose can detach the same delegate. It is
                // assigned, replacing any handler already set on the parameter.
                _updateProcessDataListIfParameterValueChanged = value => { UpdateProcessDataListIfParameterValueChanged(value); };
                ConditionIoddParameter.ProcessDataIdChangedNotify = _updateProcessDataListIfParameterValueChanged;

                // The parameter value is turned into text and reduced by
                // ExtractSingleValueFromString before it is compared with each layout condition
                // value.
                var x = GetProcessDataId(ConditionIoddParameter.Value.ToString());
                if (!x.Result)
                {
                    Common.Logger.Log.Write(Level.Error, x.ErrorMessage);
                    return;
                }

                string processDataId = x.ReturnValue;
                ProcessDataId = processDataId;
                processDataLayoutModel = allProcessDataLayoutModel.FirstOrDefault(layout => layout.Id == processDataId);
                if (processDataLayoutModel == null)
                {
                    Common.Logger.Log.Write(Level.Error, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data.");
                    return;
                }
            }
            else
            {
                // A failure here is logged and leaves ProcessDataId unchanged.
                processDataLayoutModel = allProcessDataLayoutModel.FirstOrDefault();
                if (processDataLayoutModel == null)
                {
                    Common.Logger.Log.Write(Level.Error, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data.");
                    return;
                }

                ProcessDataId = processDataLayoutModel.Id;
            }

            // A layout may lack either direction, and that side then keeps an empty list.
            if (processDataLayoutModel.ProcessDataInModel != null)
            {
                Input.SetProcessDataList(DeviceRangeInOut.Input, processDataLayoutModel.ProcessDataInModel);
            }

            if (processDataLayoutModel.ProcessDataOutModel != null)
            {
                Output.SetProcessDataList(DeviceRangeInOut.Output, processDataLayoutModel.ProcessDataOutModel);
            }
        }

        /// <summary>
        /// When splitting on both parentheses gives more than two parts, returns the second-to-last
        /// part. "Mode (3)" splits into "Mode ", "3" and "" and yields "3"; "a(b)c(d)" yields "d";
        /// "5" is returned unchanged.
        /// </summary>
        private string ExtractSingleValueFromString(string svalue)
        {
            var enumvalue = svalue.Split('(', ')');
            if (enumvalue.Length > 2)
            {
                svalue = enumvalue[enumvalue.Length - 2];
            }
            return svalue;
        }

        /// <summary>
        /// Finds the first process data entry whose condition value equals the extracted text and
        /// returns its Id. The comparison is ordinal and case-sensitive, so "3" does not match "
        /// 3".
        /// </summary>
        private MyResult<string> GetProcessDataId(string value)
        {
            value = ExtractSingleValueFromString(value);
            var processData = IoddModel.ProcessDataCollection.Items.FirstOrDefault(x => x.Condition.Value == value);
            if (processData == null)
            {
                return new MyResult<string> { Result = false, ErrorMessage = $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data id." };
            }
            return new MyResult<string> { Result = true, ReturnValue = processData.Id };
        }

        /// <summary>
        /// Holds the delegate handed to the condition parameter, kept so Dispose can remove the
        /// same instance.
        /// </summary>
        private Action<string> _updateProcessDataListIfParameterValueChanged;

        /// <summary>
        /// Runs when the condition parameter's value changes. It clears both lists, picks the
        /// layout for the new value, building all layouts again from the model on each call, and
        /// refills the lists.
        /// </summary>
        private void UpdateProcessDataListIfParameterValueChanged(string value)
        {
            Input.ProcessDataList.Clear();
            Output.ProcessDataList.Clear();

            var x = GetProcessDataId(value);
            // On a failed lookup the error is logged and the lists stay empty, and
            // ProcessDataChangedNotified is not raised.
            if (!x.Result)
            {
                Common.Logger.Log.Write(Level.Error, x.ErrorMessage);
                return;
            }

            string processDataId = x.ReturnValue;
            ProcessDataId = processDataId;
            var model = IoddModel.BuildProcessDataLayouts().FirstOrDefault(layout => layout.Id == processDataId);
            if (model == null)
            {
                Common.Logger.Log.Write(Level.Error, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data.");
                return;
            }

            if (model.ProcessDataInModel != null)
            {
                Input.SetProcessDataList(DeviceRangeInOut.Input, model.ProcessDataInModel);
            }

            if (model.ProcessDataOutModel != null)
            {
                Output.SetProcessDataList(DeviceRangeInOut.Output, model.ProcessDataOutModel);
            }

            // Listeners are told only after both lists have been refilled.
            ProcessDataChangedNotified?.Invoke();
        }

        #endregion IIncludeProcessData

        #region Implement IIoddDevice

        /// <summary>
        /// The version string from the description is converted to the IoddVersion enum. It also
        /// enters the checksum and the copy constructor's description lookup.
        /// </summary>
        public IoddVersion Version => IoddModel.DeviceBasicInfo.IoddVersion.ChangeToEnum<IoddVersion>();

        public uint DeviceId => IoddModel.DeviceBasicInfo.DeviceId;

        public uint VendorId => IoddModel.DeviceBasicInfo.VendorId;

        /// <summary>
        /// Folder under the IODD description path that holds this device's image files; both
        /// constructors look it up by description id.
        /// </summary>
        private string _folderName;

        private string _productId;
        public string ProductId => _productId;

        private string _productName;
        public string ProductName => _productName;

        #endregion Implement IIoddDevice

        #region Constructor

        /// <summary>
        /// Creates a device for a port from a description id and a product id. DeviceName is set to
        /// the product id, so the variant lookups by DeviceName use it.
        /// </summary>
        public IOLinkDeviceIsKnown(byte portIndex, int diaDeviceId, string productId)
        {
            Comment = string.Empty;
            _productId = productId;

            // If the description cannot be loaded, the failure is logged as fatal and the
            // constructor returns, leaving the model, parameters, Guid and process data containers
            // unset.
            var x = DiaReader.GetIOLinkDeviceDescriptionByDiaDeviceId(diaDeviceId);
            if (!x.Result)
            {
                Common.Logger.Log.Write(Level.Fatal, x.ErrorMessage);
                return;
            }

            IoddModel = x.ReturnValue;

            // Parameters must be built before InitializeProcessData, which searches them for the
            // condition parameter.
            GetAllParameterList();
            _productName = GetProductName(productId);

            PortIndex = portIndex;
            DeviceName = productId;

            // Defaults are written to the backing fields rather than the properties, so no change
            // notification is raised here. The cycle time starts at the description's minimum
            // cycle time.
            _diDoType = DIDOType.Input;
            _operatingMode = OperatingMode.SIO;
            _portCycle = PortCycle.TM1;
            _inspectionLevel = InspectionLevel.NoCheck;
            _dataStorage = DataStorage.Deactivate;
            _cycleTimeUs = IoddModel.DeviceBasicInfo.MinCycleTime;

            _folderName = DiaReader.GetIoddFolderNameByDiaDeviceId(diaDeviceId);

            Input = new ProcessData(DeviceRangeInOut.Input);
            Output = new ProcessData(DeviceRangeInOut.Output);

            // Each new device gets a fresh Guid.
            Guid = Guid.NewGuid();
            InitializeProcessData();
        }

        /// <summary>
        /// Copy constructor used by Clone. It copies port settings and the comment, gives the copy
        /// a new Guid, reloads the description found by version, vendor id, device id and device
        /// name, and carries over modified parameter values.
        /// </summary>
        public IOLinkDeviceIsKnown(IOLinkDeviceIsKnown deviceIsKnown)
        {
            // ProductId comes from the source's DeviceName.
            _productId = deviceIsKnown.DeviceName;

            PortIndex = deviceIsKnown.PortIndex;
            DeviceName = deviceIsKnown.DeviceName;

            // These assignments go through the properties, so each one raises a change
            // notification on the new object.
            DIDOType = deviceIsKnown.DIDOType;
            OperatingMode = deviceIsKnown.OperatingMode;
            PortCycle = deviceIsKnown.PortCycle;
            InspectionLevel = deviceIsKnown.InspectionLevel;
            DataStorage = deviceIsKnown.DataStorage;
            CycleTimeUs = deviceIsKnown.CycleTimeUs;
            Comment = deviceIsKnown.Comment;

            Guid = Guid.NewGuid();

            // Read from the source before the new model is loaded, because the list is computed
            // from the source's parameter states.
            var parameterList = deviceIsKnown.ModifiedParameterList;

            var x = new IoddDevice(deviceIsKnown.Version, deviceIsKnown.VendorId, deviceIsKnown.DeviceId, deviceIsKnown.DeviceName);
            var y = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.IODD, x);
            if (!y.Result)
            {
                // Unlike the first constructor, a failed lookup or load here throws
                // InvalidOperationException instead of logging.
                throw new InvalidOperationException();
            }

            _folderName = DiaReader.GetIoddFolderNameByDiaDeviceId(y.ReturnValue);

            var result = DiaReader.GetIOLinkDeviceDescriptionByDiaDeviceId(y.ReturnValue);
            if (!result.Result)
            {
                throw new InvalidOperationException();
            }

            IoddModel = result.ReturnValue;
            GetAllParameterList();
            _productName = GetProductName(_productId);
            // Modified values are applied after the parameter list exists and before
            // InitializeProcessData picks the layout.
            SetModifiedParameterList(parameterList);

            Input = new ProcessData(DeviceRangeInOut.Input);
            Output = new ProcessData(DeviceRangeInOut.Output);

            // Input and Output are new, empty containers, so the copy's process data comes from
            // its own model and chosen layout, not from the source's lists.
            InitializeProcessData();
        }

        #endregion Constructor

        #region Implement IODeviceBase

        public override Guid Guid
        {
            get;
            set;
        }

        /// <summary>
        /// One-based port number: PortIndex 0 gives PortId 1. Convert.ToByte throws
        /// OverflowException when PortIndex is 255.
        /// </summary>
        public override byte PortId => Convert.ToByte(PortIndex + 1);

        public override byte PortIndex
        {
            get;
        }

        public override IoLinkPortType PortType => IoLinkPortType.Others;

        public override string DeviceName
        {
            get;
        }

        private ProjectFile.V0008.DIDOType _diDoType;
        public override ProjectFile.V0008.DIDOType DIDOType
        {
            get
            {
                return _diDoType;
            }
            set
            {
                _diDoType = value;
                OnPropertyChanged(nameof(DIDOType));
            }
        }

        private SolsaVel.Define.Enum.OperatingMode _operatingMode;
        public override SolsaVel.Define.Enum.OperatingMode OperatingMode
        {
            get
            {
                return _operatingMode;
            }
            set
            {
                _operatingMode = value;
                OnPropertyChanged(nameof(OperatingMode));
            }
        }

        private SolsaVel.Define.Enum.PortCycle _portCycle;
        public override SolsaVel.Define.Enum.PortCycle PortCycle
        {
            get
            {
                return _portCycle;
            }
            set
            {
                _portCycle = value;
                OnPropertyChanged(nameof(PortCycle));
            }
        }

        private SolsaVel.Define.Enum.InspectionLevel _inspectionLevel;
        public override SolsaVel.Define.Enum.InspectionLevel InspectionLevel
        {
            get
            {
                return _inspectionLevel;
            }
            set
            {
                _inspectionLevel = value;
                OnPropertyChanged(nameof(InspectionLevel));
            }
        }

        private ProjectFile.V0008.DataStorage _dataStorage;
        public override ProjectFile.V0008.DataStorage DataStorage
        {
            get
            {
                return _dataStorage;
            }
            set
            {
                _dataStorage = value;
                OnPropertyChanged(nameof(DataStorage));
            }
        }

        private uint _cycleTimeUs;
        public override uint CycleTimeUs
        {
            get
            {
                return _cycleTimeUs;
            }
            set
            {
                _cycleTimeUs = value;
                OnPropertyChanged(nameof(CycleTimeUs));
            }
        }

        private string _comment;
        public override string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// Clones through the copy constructor, so the clone has a new Guid and a freshly loaded
        /// description.
        /// </summary>
        public override IOLinkDeviceBase Clone()
        {
            return new IOLinkDeviceIsKnown(this);
        }

        #region Convert To Binary
        /// <summary>
        /// Sums port-weighted settings into a 16-bit value. Each term is cast to ushort and the
        /// running sum wraps modulo 65536, so the order of the terms does not affect the result.
        /// </summary>
        public override ushort GetChecksum()
        {
            ushort groupChecksum = 0;

            // For port 1, each term is the setting value itself, truncated to 16 bits.
            groupChecksum += (ushort)(PortId * PortId);

            groupChecksum += (ushort)(PortId * (int)OperatingMode);

            groupChecksum += (ushort)(PortId * (int)PortCycle);

            groupChecksum += (ushort)(PortId * (int)InspectionLevel);

            groupChecksum += (ushort)(PortId * (int)DataStorage);

            groupChecksum += (ushort)(PortId * (int)Version);

            groupChecksum += (ushort)(PortId * (int)DIDOType);

            // The product can exceed 16 bits and is truncated: PortId 4 and CycleTimeUs 20000 give
            // 80000, which becomes 14464.
            groupChecksum += (ushort)(PortId * CycleTimeUs);

            groupChecksum += (ushort)(PortId * VendorId);

            groupChecksum += (ushort)(PortId * DeviceId);

            // Strings enter as the sum of their UTF-16 little-endian bytes: "AB" gives bytes 65,
            // 0, 66 and 0, which sum to 131, or 262 on port 2.
            var byteArray = System.Text.Encoding.Unicode.GetBytes(ProductId);
            groupChecksum += (ushort)(PortId * byteArray.Sum(x => x));

            byteArray = System.Text.Encoding.Unicode.GetBytes(ProcessDataId);
            groupChecksum += (ushort)(PortId * byteArray.Sum(x => x));

            // Address words are counted only for a side that has bytes; an empty side adds
            // nothing.
            if (Input.AddressByteFromInitial.Length != 0)
            {
                groupChecksum += (ushort)(PortId * Input.AddressWordFromPlc.StartValue);
                groupChecksum += (ushort)(PortId * Input.AddressWordFromPlc.Length);
            }

            if (Output.AddressByteFromInitial.Length != 0)
            {
                groupChecksum += (ushort)(PortId * Output.AddressWordFromPlc.StartValue);
                groupChecksum += (ushort)(PortId * Output.AddressWordFromPlc.Length);
            }

            return groupChecksum;
        }

        #endregion Convert To Binary

        #endregion Implement IODeviceBase

        /// <summary>
        /// Returns the Name of the variant whose ProductId matches. It falls back to the product id
        /// itself when the model, the variant list, the matching variant or its name is missing.
        /// </summary>
        private string GetProductName(string productId)
        {
            if (IoddModel == null)
            {
                return productId;
            }

            // Variants here come from DeviceBasicInfo, whereas the description and the icon use
            // the variant list under DeviceIdentity.
            var productVariants = IoddModel.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants;
            if (!productVariants.Any())
            {
                return productId;
            }

            var productVariant = productVariants.FirstOrDefault(x => x.ProductId == productId);
            if (productVariant == null || productVariant.Name == null)
            {
                return productId;
            }

            return productVariant.Name.Value;
        }
    }
}
