/*
 * Manages a PLC parameter-setting node and, for module devices, a set of child parameter settings
 * keyed by rack and slot location. A module upload subscribes handlers to the communication
 * process manager, starts the controller upload and blocks on AutoResetEvent. The finish handler
 * then unsubscribes, stores or clears IOModuleDataInfo and signals the event. Raw bytes in a
 * PhysicalModule's ParameterData are decoded into parameter values in numeric Id order, with each
 * parameter's byte width taken from its type and Size. A download builds an IOModuleDataInfo whose
 * modules get ParameterData from the matching child settings and hands it to the process manager.
 * A ParamNo range string from the parameter resource is expanded into parameter names, and a build
 * error is reported when that yields none while parameters exist.
 */
using Obledex.IO;
using PelreLin.DranoVel.Plc.Function.HWConfig;
namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
    using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
    using PelreLin.DranoVel.Common.Utility;
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Plc;
    using PelreLin.DranoVel.Plc.Function.HWConfig;
    using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
    using PelreLin.DranoVel.PLC;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using PelreLin.DranoVel.Product.Interface;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using System.Xml.Linq;

    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, System.ComponentModel.INotifyPropertyChanged
    {
        public const string MODULE_NODE_NAME = "Module Configuration";

        /// <summary>
        /// Name of the XML element that GetModuleParamNoInfo looks up in the document returned by
        /// PlcResource.ReadParameterData to find the ParamNo range attribute.
        /// </summary>
        public const string PARAM_NAME = "ParamRW";

        public const string VERSION_NAME = "Version";

        public const string NODE_NAME = "ParameterSetting";

        public const string COMPARE_NODE_NAME = "COMPARE";

        public const string FILE_EXTENSION = "par";

        public const string CUSTOMERPARAMETERLIST = "Customer Parameter List";

        public const string SELECTEDLIST = "Selected List";

        private IParametersUnit parametersUnit;

        private bool isModuleDevice = false;

        private bool IsRTU = false;

        private PelreLin.DranoVel.ProjectFile.Latest.FieldbusType RemoteFieldbus = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.NONE;

        /// <summary>
        /// Physical module whose ParameterData.Raw bytes both GetModuleUploadParameterDataInfo
        /// overloads decode into parameter values; when it is null they log a warning and change
        /// nothing.
        /// </summary>
        private PhysicalModule ModuleDataInfo;
        public Func<PlcParameterSetting, int> EventGetModuleIndex;

        private bool _isDisposed;

        private ITreeNodeItem sourceNode;

        private HWProductFunction ProductFunction;

        private string ProductType;

        private UploadItem uploadItem;

        private DownloadItem downloadItem;

        private List<PlcParameterGroup> communicationSettingParamGroupList;

        private double uploadItemProgress;

        private double downloadItemProgress;

        private ParameterDataInfo uploadParameterDataInfo;

        private ParameterDataInfo downloadParameterDataInfo;

        private ParameterDataInfo downloadParameterDataInfo_CommunicationSetting;

        private bool? LabelDifferentStillExecuteIsChecked;

        private bool isCancelCommunicate;

        private List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit> registerList;

        private PlcParameterSettingView parameterSettingView;

        private bool _isSuspendAssociationChangeNotify;

        private bool _isDeviceOnLine;

        public Action<ResultStatus> OnFinishCPUParameterRecover;

        public Action<ResultStatus> OnFinishCPUParameterDonwload;

        private bool enableHiddenParameter;

        private SelectedParameterGroup selectedParameterGroup;

        private Csv csv;

        private bool isUpdateContinuouslyCommandExecute;

        private Dictionary<int, List<int>> paramRW_Dic;

        private static Dictionary<string, Dictionary<int, List<int>>> productParamRW_Dic;

        /// <summary>
        /// Gets or sets the secret.
        /// </summary>
        public string Secret { get; set; }

        /// <summary>
        /// Resets the credential.
        /// </summary>
        public void ResetCredential()
        {
            // Clears the credential by overwriting Secret rather than setting it to null.
            this.Secret = string.Empty;
        }

        #region Module Device

        /// <summary>
        /// Gets a value indicating whether IsModuleDevice.
        /// </summary>
        public bool IsModuleDevice => this.isModuleDevice;

        /// <summary>
        /// Gets the ModuleParameterList.
        /// </summary>
        public Dictionary<HWCommunicationManager.ModuleLocation, PlcParameterSetting> ModuleParameterList { get; private set; } = null;

        /// <summary>
        /// Gets a value indicating whether IsFullIOModuleDataInfo.
        /// </summary>
        public bool IsFullIOModuleDataInfo { get; private set; } = false;

        /// <summary>
        /// Gets the IOModuleDataInfo.
        /// </summary>
        public PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo IOModuleDataInfo { get; private set; }

        /// <summary>
        /// Gets the userAddrDataList.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public List<string> GetModuleParamNoInfo()
        {
            // [userAddrDataList] xml data to string list.
            List<string> pairListValue = new List<string>();

            // ParameterSetting
            string userRangeData = string.Empty;
            // The parameter resource XML is read again on each call; nothing from it is cached on
            // the instance.
            XElement document = PlcResource.ReadParameterData();
            // A null result from ReadParameterData leaves element null, so the check below skips it.
            XElement element = document?.Element(PARAM_NAME);
            if (document != null && element != null)
            {
                var vents = element?.Descendants();
                if (vents != null)
                {
                    // Only the first descendant matters, because the loop breaks after reading its
                    // ParamNo attribute; later descendants are never examined.
                    foreach (XElement vent in vents)
                    {
                        userRangeData = vent.Attribute("ParamNo").Value;
                        break;
                    }
                }
            }

            // ParamNo = "41-45|48-50"
            if (userRangeData != "")
            {
                // Each '|' separates an inclusive range, so "41-45|48-50" becomes Param-41 to
                // Param-45 and then Param-48 to Param-50, eight names in that order.
                string[] pairIndex = userRangeData.Split('|');
                for (int pairIdx = 0; pairIdx < pairIndex.Count(); pairIdx++)
                {
                    // A piece with no '-', such as "7", has the same first and last split value,
                    // so head and tail are both 7 and only Param-7 is added.
                    Int32 head = Convert.ToInt32(pairIndex[pairIdx].Split('-').First());
                    Int32 tail = Convert.ToInt32(pairIndex[pairIdx].Split('-').Last());
                    // When head is greater than tail, as in "9-3", the loop body never runs and
                    // that piece adds no names.
                    for (int paramNo = head; paramNo <= tail; paramNo++)
                    {
                        pairListValue.Add("Param-" + paramNo.ToString());
                    }
                }
            }

            LogService.Info($"[{this.DeviceName}] GetModuleParamNoInfo(): userDataList.Count = {pairListValue.Count}");
            // An empty result is treated as a data problem only when the device has parameters; a
            // device with no parameters and no range reports nothing.
            if (this.totalParameter.Count != 0 && pairListValue.Count == 0)
            {
                this.ErrorListManager.AddItem(
                    ErrorListType.Build,
                    ErrorListItemType.Error,
                    "The User Range of Modules Parameters is 0, please check the DDF source data.",
                    program: UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
                    position: this.DeviceName, errorCode: string.Empty);
                // Brings the Build error list into view so the error added above is visible right
                // away.
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
            }

            // The list is returned even when empty, after any error has been reported, so callers
            // must cope with zero entries.
            return pairListValue;
        }

        /// <summary>
        /// Sets the ModuleParameterList.
        /// </summary>
        /// <param name="inModuleParameterList">The inModuleParameterList.</param>
        public void SetModuleParameterList(Dictionary<HWCommunicationManager.ModuleLocation, PlcParameterSetting> inModuleParameterList)
        {
            // The dictionary reference is kept as given, so later changes the caller makes to it
            // are seen here and by SetModuleDownloadParameterDataInfo.
            this.ModuleParameterList = inModuleParameterList;
        }

        /// <summary>
        /// Sets the IOModuleDataInfo.
        /// </summary>
        /// <param name="inIOModuleDataInfo">The inIOModuleDataInfo.</param>
        public void SetIOModuleDataInfo(PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo inIOModuleDataInfo)
        {
            this.IOModuleDataInfo = inIOModuleDataInfo;
        }

        /// <summary>
        /// Defines the event inside.
        /// </summary>
        public event Action<PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo> OnFinishModuleDataInfoUploadEvent;

        /// <summary>
        /// Uploads the data to the module device.
        /// </summary>
        private void UploadToModuleDevice()
        {
            // All three handlers are attached before the upload starts, so a quick finish or
            // label-name prompt cannot be raised before a handler is listening.
            PlcResource.Communication.ProcessManager.OnDiffLabelNameEvent += new Func<UserAction, UserAction>(OnLabelNameDiffEvent);
            PlcResource.Communication.ProcessManager.OnProgressModuleSettingUploadEvent += new Action<ProgressStatus, int, int>(this.OnModuleParameterUploadEvent);
            PlcResource.Communication.ProcessManager.OnFinishModuleSettingUploadEvent += new Action<IOModuleDataInfo, ResultStatus>(this.OnFinishModuleUploadEvent);
            PlcResource.Communication.ProcessManager.ExeControllerUploadModuleSetting();
            // Blocks the calling thread until OnFinishModuleUploadEvent calls Set, so when this
            // method returns IOModuleDataInfo already holds the upload result or null.
            this.AutoResetEvent.WaitOne();
        }

        /// <summary>
        /// Dealss with the GetModuleUploadParameterDataInfo.
        /// </summary>
        private void GetModuleUploadParameterDataInfo()
        {
            if (this.ModuleDataInfo != null)
            {
                var CPUModule = this.ModuleDataInfo;

                // Decoding walks the flattened parameter list, so its order must match the byte
                // order of the raw buffer; the sort below sets that order.
                var allParameters = GetAllParameters(this.TotalParameter);
                if (allParameters.Count() > 0)
                {

                    // Sorting uses the number after '-' read as a float rather than string order,
                    // so Param-10 comes after Param-9, and a sub-item such as Param-41.3 sorts
                    // between Param-41 and Param-42.
                    allParameters.Sort((x, y) =>
                    {
                        var idxX = x.Id.Split('-');
                        var idxY = y.Id.Split('-');
                        float tempX = 0;
                        float tempY = 0;
                        // Every Id must contain a '-', or indexing element 1 throws; when the text
                        // after it does not parse, the value stays 0 and that parameter sorts
                        // first.
                        float.TryParse(idxX[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempX);
                        float.TryParse(idxY[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempY);
                        return tempX.CompareTo(tempY);
                    });

                    // This check comes after the sort, so a missing ParameterData leaves the list
                    // sorted but every value unchanged.
                    if (CPUModule.ParameterData == null)
                    {
                        return;
                    }

                    byte[] readData = CPUModule.ParameterData.Raw;
                    // offset is the start of the current parameter and n is the width of the one
                    // before it; both start at 0 so the first parameter is read from byte 0.
                    var offset = 0;
                    var n = 0;
                    for (int i = 0; i < allParameters.Count(); i++)
                    {
                        if (allParameters[i] != null)
                        {
                            PlcParameter param = allParameters[i] as PlcParameter;
                            // Ids containing '.' are sub-items; they are skipped without moving
                            // offset, so they take no bytes in the raw buffer.
                            if (!param.Id.Contains('.'))
                            {
                                // Adding the previous width here gives the running start: an Int16
                                // of Size 1 (n = 2) at offset 0 is followed by an Int32 of Size 2
                                // (n = 8) at offset 2, which reads bytes 2 to 9.
                                offset += n;

                                // Width is the element byte size times Size: 1 for INT8, 2 for the
                                // 16-bit types, 4 for the 32-bit types and Float, 8 for Double.
                                switch (param.ParameterType)
                                {
                                    case ParameterType.INT8:
                                        n = param.Size;
                                        break;
                                    case ParameterType.Int16:
                                        n = param.Size * 2;
                                        break;
                                    case ParameterType.UInt16:
                                        n = param.Size * 2;
                                        break;
                                    case ParameterType.Int32:
                                        n = param.Size * 4;
                                        break;
                                    case ParameterType.UInt32:
                                        n = param.Size * 4;
                                        break;
                                    case ParameterType.Float:
                                        n = param.Size * 4;
                                        break;
                                    case ParameterType.Double:
                                        n = param.Size * 8;
                                        break;
                                }

                                // A buffer shorter than the layout stops decoding at this
                                // parameter; parameters decoded before it keep their new values
                                // and later ones keep their old ones.
                                if ((offset + n) > readData.Length)
                                {
                                    string pbMessage = "The ParameterData Length is mismatch to DDF, please check it...";
                                    LogService.Warn($"[{this.DeviceName}] - {GetType().Name}: {pbMessage}");

                                    return;
                                }

                                var tmpByte = new byte[n];
                                // Each parameter gets its own copy of its bytes, so the reversals
                                // below never change readData.
                                Array.Copy(readData, offset, tmpByte, 0, n);

                                // On a little-endian host the whole slice is reversed, so the
                                // buffer is read as most significant byte first before
                                // BitConverter decodes it.
                                if (BitConverter.IsLittleEndian && (param.FieldType != FieldType.Syslabel))
                                {
                                    Array.Reverse(tmpByte);
                                }
                                else if (param.FieldType == FieldType.Syslabel)
                                {
                                    // Syslabel slices get a byte swap inside each 16-bit half
                                    // while the halves stay in place, whatever the host byte
                                    // order: bytes 01 02 03 04 become 02 01 04 03.
                                    Array.Reverse(tmpByte, 0, 2);
                                    Array.Reverse(tmpByte, 2, 2);
                                }

                                // Value changes are made through the WPF application dispatcher;
                                // Invoke is synchronous, so the loop waits for each assignment
                                // before the next slice is cut.
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {                                    
                                    switch (param.ParameterType)
                                    {
                                        case ParameterType.INT8:
                                            // BitConverter.ToChar reads two bytes, so a one-byte
                                            // slice is read directly. When two bytes are present,
                                            // only the low byte of the char is kept.
                                            param.Value = tmpByte.Length == 1 ? tmpByte[0] : (byte)BitConverter.ToChar(tmpByte, 0);
                                            // BufferValue is set to the same decoded value as
                                            // Value, so the two match right after an upload.
                                            param.BufferValue = tmpByte.Length == 1 ? tmpByte[0] : (byte)BitConverter.ToChar(tmpByte, 0);
                                            break;
                                        case ParameterType.Int16:
                                            param.Value = Convert.ToInt16(BitConverter.ToInt16(tmpByte, 0));
                                            param.BufferValue = Convert.ToInt16(BitConverter.ToInt16(tmpByte, 0));
                                            break;
                                        case ParameterType.UInt16:
                                            param.Value = Convert.ToUInt16(BitConverter.ToUInt16(tmpByte, 0));
                                            param.BufferValue = Convert.ToUInt16(BitConverter.ToUInt16(tmpByte, 0));
                                            break;
                                        case ParameterType.Int32:
                                            param.Value = Convert.ToInt32(BitConverter.ToInt32(tmpByte, 0));
                                            param.BufferValue = Convert.ToInt32(BitConverter.ToInt32(tmpByte, 0));
                                            break;
                                        case ParameterType.UInt32:
                                            param.Value = Convert.ToUInt32(BitConverter.ToUInt32(tmpByte, 0));
                                            param.BufferValue = Convert.ToUInt32(BitConverter.ToUInt32(tmpByte, 0));
                                            break;
                                        case ParameterType.Float:
                                            param.Value = Convert.ToSingle(BitConverter.ToSingle(tmpByte, 0));
                                            param.BufferValue = Convert.ToSingle(BitConverter.ToSingle(tmpByte, 0));
                                            break;
                                        case ParameterType.Double:
                                            param.Value = Convert.ToDouble(BitConverter.ToDouble(tmpByte, 0));
                                            param.BufferValue = Convert.ToDouble(BitConverter.ToDouble(tmpByte, 0));
                                            break;
                                    }

                                    // For 16-bit bit-field parameters, the child bit parameters
                                    // are filled from the parent value that was just decoded,
                                    // still on the dispatcher thread.
                                    if (param.FieldType == FieldType.BitFieldArray16)
                                    {
                                        this.GetAllUploadBitParamFromParentParamData(param);
                                    }
                                });
                            }
                        }
                    }
                }
                else
                {
                    // An empty parameter list is logged only; nothing is decoded and no error-list
                    // item is added.
                    string pbMessage = "The GetAllParameters.Count() of Module Upload is empty, it may has some mismatch to source data.";
                    LogService.Warn($"[{this.DeviceName}] - {GetType().Name}: {pbMessage}");
                }
            }
            else
            {
                string pbMessage = "The DataInfo PhysicalModule of Module Upload is null, it is could not be recover back.";
                LogService.Warn($"[{this.DeviceName}] - {GetType().Name}: {pbMessage}");
            }
        }

        /// <summary>
        /// Dealss with the GetModuleUploadParameterDataInfo since ModuleLocation.
        /// </summary>
        /// <param name="startParamIdx">The startParamIdx.</param>
        private void GetModuleUploadParameterDataInfo(int startParamIdx)
        {
            // Works like the overload without arguments, but parameters before position
            // startParamIdx in the sorted list are not read.
            if (this.ModuleDataInfo != null)
            {
                var CPUModule = this.ModuleDataInfo;

                var allParameters = GetAllParameters(this.TotalParameter);
                if (allParameters.Count() > 0)
                {
                    allParameters.Sort((x, y) =>
                    {
                        var idxX = x.Id.Split('-');
                        var idxY = y.Id.Split('-');
                        float tempX = 0;
                        float tempY = 0;
                        float.TryParse(idxX[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempX);
                        float.TryParse(idxY[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempY);
                        return tempX.CompareTo(tempY);
                    });

                    // As in the overload with no arguments, a null ParameterData ends decoding.
                    // The offset still begins at 0 even when startParamIdx is greater
                    // than 0, so the parameter at startParamIdx is read from the start of the raw
                    // buffer.
                    if (CPUModule.ParameterData == null)
                    {
                        return;
                    }

                    byte[] readData = CPUModule.ParameterData.Raw;
                    var offset = 0;
                    var n = 0;
                    // startParamIdx counts positions in the sorted list, including sub-items whose
                    // Id contains '.'; a value at or past the list count leaves the loop body
                    // unrun.
                    for (int i = startParamIdx; i < allParameters.Count(); i++)
                    {
                        if (allParameters[i] != null)
                        {
                            PlcParameter param = (allParameters[i] as PlcParameter);
                            if (!param.Id.Contains('.'))
                            {

                                offset += n;

                                switch (param.ParameterType)
                                {
                                    case ParameterType.INT8:
                                        n = param.Size;
                                        break;
                                    case ParameterType.Int16:
                                        n = param.Size * 2;
                                        break;
                                    case ParameterType.UInt16:
                                        n = param.Size * 2;
                                        break;
                                    case ParameterType.Int32:
                                        n = param.Size * 4;
                                        break;
                                    case ParameterType.UInt32:
                                        n = param.Size * 4;
                                        break;
                                    case ParameterType.Float:
                                        n = param.Size * 4;
                                        break;
                                    case ParameterType.Double:
                                        n = param.Size * 8;
                                        break;
                                }

                                if ((offset + n) > readData.Length)
                                {
                                    string pbMessage = "The ParameterData Length is mismatch to DDF, please check it...";
                                    LogService.Warn($"[{this.DeviceName}] - {GetType().Name}: {pbMessage}");

                                    return;
                                }

                                var tmpByte = new byte[n];
                                Array.Copy(readData, offset, tmpByte, 0, n);
                                // The byte-order handling is the same as in the overload without
                                // arguments, so both read the buffer the same way.
                                if (BitConverter.IsLittleEndian && param.FieldType != FieldType.Syslabel)
                                {
                                    Array.Reverse(tmpByte);
                                }
                                else if (param.FieldType == FieldType.Syslabel)
                                {
                                    Array.Reverse(tmpByte, 0, 2);
                                    Array.Reverse(tmpByte, 2, 2);
                                }

                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    switch (param.ParameterType)
                                    {
                                        case ParameterType.INT8:
                                            param.Value = tmpByte.Length == 1 ? tmpByte[0] : (byte)BitConverter.ToChar(tmpByte, 0);
                                            param.BufferValue = tmpByte.Length == 1 ? tmpByte[0] : (byte)BitConverter.ToChar(tmpByte, 0);
                                            break;
                                        case ParameterType.Int16:
                                            param.Value = Convert.ToInt16(BitConverter.ToInt16(tmpByte, 0));
                                            param.BufferValue = Convert.ToInt16(BitConverter.ToInt16(tmpByte, 0));
                                            break;
                                        case ParameterType.UInt16:
                                            param.Value = Convert.ToUInt16(BitConverter.ToUInt16(tmpByte, 0));
                                            param.BufferValue = Convert.ToUInt16(BitConverter.ToUInt16(tmpByte, 0));
                                            break;
                                        case ParameterType.Int32:
                                            param.Value = Convert.ToInt32(BitConverter.ToInt32(tmpByte, 0));
                                            param.BufferValue = Convert.ToInt32(BitConverter.ToInt32(tmpByte, 0));
                                            break;
                                        case ParameterType.UInt32:
                                            param.Value = Convert.ToUInt32(BitConverter.ToUInt32(tmpByte, 0));
                                            param.BufferValue = Convert.ToUInt32(BitConverter.ToUInt32(tmpByte, 0));
                                            break;
                                        case ParameterType.Float:
                                            param.Value = Convert.ToSingle(BitConverter.ToSingle(tmpByte, 0));
                                            param.BufferValue = Convert.ToSingle(BitConverter.ToSingle(tmpByte, 0));
                                            break;
                                        case ParameterType.Double:
                                            param.Value = Convert.ToDouble(BitConverter.ToDouble(tmpByte, 0));
                                            param.BufferValue = Convert.ToDouble(BitConverter.ToDouble(tmpByte, 0));
                                            break;
                                    }

                                    // As in the other overload, bit-field children are refreshed
                                    // only after their parent value has been set.
                                    if (param.FieldType == FieldType.BitFieldArray16)
                                    {
                                        this.GetAllUploadBitParamFromParentParamData(param);
                                    }
                                });
                            }
                        }
                    }
                }
                else
                {
                    string pbMessage = "The GetAllParameters.Count() of Module Upload is empty, it may has some mismatch to source data.";
                    LogService.Warn($"[{this.DeviceName}] - {GetType().Name}: {pbMessage}");
                }
            }
            else
            {
                string pbMessage = "The DataInfo PhysicalModule of Module Upload is null, it is could not be recover back.";
                LogService.Warn($"[{this.DeviceName}] - {GetType().Name}: {pbMessage}");
            }
        }

        /// <summary>
        /// Deals with the OnModuleParameterUploadEvent.
        /// </summary>
        /// <param name="progressStatus">The progressStatus.</param>
        /// <param name="count">The count.</param>
        /// <param name="total">The total.</param>
        private void OnModuleParameterUploadEvent(ProgressStatus progressStatus, int count, int total)
        {
        }

        /// <summary>
        /// Deals with the OnFinishModuleUploadEvent.
        /// </summary>
        /// <param name="getIoModuleDataInfo">The getIoModuleDataInfo.</param>
        /// <param name="result">The result.</param>
        private void OnFinishModuleUploadEvent(IOModuleDataInfo getIoModuleDataInfo, ResultStatus result)
        {
            // The handlers are removed with new delegate instances; this works because delegates
            // with the same target and method compare equal. Removing them stops a later upload
            // from calling this handler twice.
            PlcResource.Communication.ProcessManager.OnDiffLabelNameEvent -= new Func<UserAction, UserAction>(OnLabelNameDiffEvent);
            PlcResource.Communication.ProcessManager.OnProgressModuleSettingUploadEvent -= new Action<ProgressStatus, int, int>(this.OnModuleParameterUploadEvent);
            PlcResource.Communication.ProcessManager.OnFinishModuleSettingUploadEvent -= new Action<IOModuleDataInfo, ResultStatus>(this.OnFinishModuleUploadEvent);

            // Any result other than Success clears IOModuleDataInfo, so a failed upload never
            // leaves older module data looking current.
            if (result == ResultStatus.Success)
            {
                this.IOModuleDataInfo = getIoModuleDataInfo;
            }
            else
            {
                this.IOModuleDataInfo = null;
            }

            // Subscribers get the same value just stored, which is null after a failure, and they
            // run before the waiting thread is released.
            this.OnFinishModuleDataInfoUploadEvent?.Invoke(this.IOModuleDataInfo);

            // Releases the thread blocked in UploadToModuleDevice; without this call that thread
            // waits forever.
            this.AutoResetEvent.Set();
        }

        /// <summary>
        /// Downloads the data to the moduleDevice.
        /// </summary>
        public void DownloadToModuleDevice()
        {
            IOModuleDataInfo outIOModuleDataInfo;
            // When IsFullIOModuleDataInfo is false, module data is rebuilt from the child settings
            // first; when true, the stored IOModuleDataInfo is sent as it is.
            if (!this.IsFullIOModuleDataInfo)
            {
                this.SetModuleDownloadParameterDataInfo(out outIOModuleDataInfo);
            }
            else
            {
                outIOModuleDataInfo = this.IOModuleDataInfo;
            }

            // Handlers are attached before the download starts so that its events are not missed.
            PlcResource.Communication.ProcessManager.OnDiffLabelNameEvent += new Func<UserAction, UserAction>(OnLabelNameDiffEvent);
            PlcResource.Communication.ProcessManager.OnProgressModuleSettingDownloadEvent += new Action<ProgressStatus, int, int>(this.OnModuleParameterDownloadEvent);
            PlcResource.Communication.ProcessManager.OnFinishModuleSettingDownloadEvent += new Action<ResultStatus>(this.OnFinishModuleDownloadEvent);
            PlcResource.Communication.ProcessManager.ExeControllerDownloadModuleSetting(outIOModuleDataInfo);
            // Blocks until AutoResetEvent is signalled, which ties this call to the download's
            // completion handling.
            this.AutoResetEvent.WaitOne();
        }

        /// <summary>
        /// Downloads the ModuleSetting.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <param name="hwCommunicationManager">The hwCommunicationManager.</param>
        /// <param name="cancellationToken">The cancellationToken.</param>
        /// <exception cref="NotImplementedException">The NotImplementedException.</exception>
        public void DownloadModuleSetting(PelreLin.DranoVel.Configuration.CommonModel.Hardware.VirtualRack rack, HWCommunicationManager hwCommunicationManager, CancellationToken cancellationToken = default)
        {
            // Only a DVP_ES3 device is handled; any other device throws NotImplementedException
            // before anything is built or sent.
            if (!(this.Device is DVP_ES3))
            {
                throw new NotImplementedException();
            }

            // A new IOModuleDataInfo is built here and the stored IOModuleDataInfo and
            // ModuleParameterList are not used.
            IOModuleDataInfo outIOModuleDataInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo(scanParameter: false);
            // The CPU module list is converted directly from the given virtual rack.
            outIOModuleDataInfo.CPUModuleList = hwCommunicationManager.ConvVirtualRackToPhyModule(rack, 0);
            // CPU parameters come from the shared PlcResource.ParameterUnit cast to
            // PlcParameterSetting, not from this instance.
            outIOModuleDataInfo.CPUParameter = (PlcResource.ParameterUnit as PlcParameterSetting).GetAllPLCandFFTP01Parameters();

            // The cancellation token goes to the process manager; no handlers are attached and no
            // wait happens, unlike DownloadToModuleDevice.
            PlcResource.Communication.ProcessManager.DownloadModuleSetting(outIOModuleDataInfo, cancellationToken);
        }

        /// <summary>
        /// Sets the ModuleDownloadParameterDataInfo.
        /// </summary>
        /// <param name="outIOModuleDataInfo">The outIOModuleDataInfo.</param>
        private void SetModuleDownloadParameterDataInfo(out IOModuleDataInfo outIOModuleDataInfo)
        {
            // Empty collections are the defaults and are replaced by the stored lists when
            // IOModuleDataInfo is present.
            var cpuModuleList = new System.Collections.ObjectModel.ObservableCollection<PhysicalModule>();
            var rtuGroupList = new System.Collections.ObjectModel.ObservableCollection<RTUGroup>();

            if (this.IOModuleDataInfo != null)
            {
                cpuModuleList = this.IOModuleDataInfo.CPUModuleList;
                foreach (var CPUModule in cpuModuleList)
                {
                    // Each CPU module is matched by rack and slot number; First throws when
                    // ModuleParameterList has no such key, so every listed module needs an entry.
                    var iteratorUnit = this.ModuleParameterList.First(x => x.Key.RackNo == CPUModule.RackNo && x.Key.SlotNo == CPUModule.SlotNo);
                    if (iteratorUnit.Value != null)
                    {
                        var ioUnit = iteratorUnit.Value as PlcParameterSetting;
                        // The child setting for that location supplies the module's bytes, which
                        // overwrite any ParameterData already on the module.
                        CPUModule.ParameterData = ioUnit.GetParameterDataForCommunicationDownload(true);
                    }
                }
            }

            if (this.IOModuleDataInfo != null)
            {
                rtuGroupList = this.IOModuleDataInfo.RTUGroupList;
                foreach (var RTUGroup in rtuGroupList)
                {
                    foreach (var RTUModule in RTUGroup.RTUModuleList)
                    {
                        // RTU modules in each group are matched by rack and slot the same way as
                        // CPU modules, with the same need for an entry per module.
                        var iteratorUnit = this.ModuleParameterList.First(x => x.Key.RackNo == RTUModule.RackNo && x.Key.SlotNo == RTUModule.SlotNo);
                        if (iteratorUnit.Value != null)
                        {
                            var ioUnit = iteratorUnit.Value as PlcParameterSetting;
                            RTUModule.ParameterData = ioUnit.GetParameterDataForCommunicationDownload(true);
                        }
                    }
                }
            }

            // When IOModuleDataInfo was present the lists are the same instances taken from it
            // above, so these assignments keep them; the in-place ParameterData updates already
            // live inside them.
            IOModuleDataInfo.CPUModuleList = cpuModuleList;
            IOModuleDataInfo.RTUGroupList = rtuGroupList;
            // CPU parameters come from this instance, unlike DownloadModuleSetting, which reads
            // them from PlcResource.ParameterUnit.
            IOModuleDataInfo.CPUParameter = this.GetAllPLCandFFTP01Parameters();
            // The out value is the stored object itself, so the caller and this instance share the
            // updated module data.
            outIOModuleDataInfo = this.IOModuleDataInfo;
        }

        /// <summary>
        /// Deals with the OnModuleParameterDownloadEvent.
        /// </summary>
        /// <param name="progressStatus">The progressStatus.</param>
        /// <param name="count">The count.</param>
        /// <param name="total">The total.</param>
        private void OnModuleParameterDownloadEvent(ProgressStatus progressStatus, int count, int total)
        {
        }

        #endregion
    }
}
