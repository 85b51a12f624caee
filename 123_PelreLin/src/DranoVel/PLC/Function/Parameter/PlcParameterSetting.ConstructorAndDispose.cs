/*
 * Builds and tears down the parameter-setting node of a PLC device, and turns raw control-register
 * (CR) data read from a DVP module into parameter values. The constructor reads the product
 * function and type from the device description, loads the register table, parses the DDF and
 * builds the upload and download item lists. GetUploadDVPModuleRegisterList builds the CR read
 * requests, and DVPModule_OnFinishGetCRValueEvent decodes the returned bytes into the matching
 * parameters, reports success or failure, and stops the loading decorator. Dispose(true)
 * unsubscribes every event handler this class attached, disposes the parameter groups and items,
 * and nulls the collections, so the object must not be used after disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using Timer = System.Timers.Timer;
using System.Linq.Expressions;
using System.Threading;
using Control = System.Windows.Controls.Control;
using Application = System.Windows.Application;
using System.Text;
using System.Globalization;
using System.Windows.Media.Media3D;
using PelreLin.DranoVel.Auxiliary;
using System.Security.Cryptography;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Timers;

    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
    using PelreLin.DranoVel.Plc.Product;
    using PelreLin.DranoVel.Product.Function.Parameter;

    public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit
    {
        /// <summary>
        /// Created unsignaled; Dispose(true) disposes it and sets it to null.
        /// </summary>
        private AutoResetEvent AutoResetEvent = new AutoResetEvent(false);

        #region private Dictionary
        /// <summary>
        /// Model-name lists; no model name appears in more than one of these five lists.
        /// </summary>
        List<string> AIO_ModeSettingParam_2 = new List<string>() { "DVP02DA-S", "DVP04AD-S", "DVP04AD-S2", "DVP04DA-S", "DVP04DA-S2", "DVP06AD-S", "DVP06XA-S", "DVP06XA-S2" };
        List<string> AIO_ModeSettingParam_1234 = new List<string>() { "DVP04AD-SL", "DVP04DA-SL" };
        List<string> AIO_ModeSettingParam_23 = new List<string>() { "DVP02DA-E2" };
        List<string> AIO_ModeSettingParam_2345 = new List<string>() { "DVP04AD-E2", "DVP04DA-E2" };
        List<string> AIO_ModeSettingParam_234567 = new List<string>() { "DVP06XA-E2" };
        #endregion

        /// <summary>
        /// The constructor makes this a one-shot 30-second timer whose Elapsed handler stops the
        /// loading decorator; Dispose(true) unhooks and disposes it.
        /// </summary>
        private System.Timers.Timer decoratorTimer = new System.Timers.Timer();

        /// <summary>
        /// 上次讀取PLC記憶體內參數的全部資料
        /// </summary>
        private Dictionary<string, IParameterItem[]> totalParameter = new Dictionary<string, IParameterItem[]>();

        /// <summary>
        /// 使用者自定義參數群組
        /// Key = CustomerParamGroupName
        /// </summary>
        private Dictionary<string, ParameterCustomerGroup> customerParameterGroup = new Dictionary<string, ParameterCustomerGroup>();

        /// <summary>
        /// 設備裡所有的參數群組 (第一層Tree)
        /// </summary>
        private List<PlcParameterGroup> groups = new List<PlcParameterGroup>();

        /// <summary>
        /// Upload Items
        /// </summary>
        private List<UploadItem> uploadItemList = new List<UploadItem>();

        /// <summary>
        /// Download Items
        /// </summary>
        private List<DownloadItem> downloadItemList = new List<DownloadItem>();

        /// <summary>
        /// Upload Param
        /// </summary>
        private List<IParameterItem> uploadParameterList = new List<IParameterItem>();

        /// <summary>
        /// Download Param
        /// </summary>
        private List<IParameterItem> downloadParameterList = new List<IParameterItem>();

        /// <summary>
        /// Define Special Upload Logic for parameter
        /// based on DDF setting to get first level group's parameter List
        /// [Group UploadItem,[Item1,Item2,...]],[Group UploadItem,[Item1,Item2,...]],...
        /// </summary>
        private List<KeyValuePair<UploadItem, List<IParameterItem>>> firstLevelGroupUploadParam = new List<KeyValuePair<UploadItem, List<IParameterItem>>>();
        /// <summary>
        /// Download counterpart of firstLevelGroupUploadParam: each first-level group's
        /// DownloadItem paired with its parameters.
        /// </summary>
        private List<KeyValuePair<DownloadItem, List<IParameterItem>>> firstLevelGroupDownloadParam = new List<KeyValuePair<DownloadItem, List<IParameterItem>>>();

        private List<IAssociationGroup> _currentAssociationList = new List<IAssociationGroup>();
       
        /// <summary>
        /// used to wait for CPU parameter recovery response from slave
        /// </summary>
        AutoResetEvent paraRecoverAutoResetEvent = new AutoResetEvent(false);

        #region 處理CustomerGroup
        /// <summary>
        /// 使用者自定義參數群組
        /// </summary>
        public Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup { get { return customerParameterGroup; } }
        #endregion

        /// <summary>
        /// Returns null after Dispose(true), which disposes the group and clears the field.
        /// </summary>
        public SelectedParameterGroup SelectedParameterGroup { get { return selectedParameterGroup; } }

        #region 處理所有GroupList連動的觀察者

        /// <summary>
        /// Always true for this node type.
        /// </summary>
        public override bool HasToBeRetainData
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// The same dictionary object, not a copy; GetAllParameters flattens its arrays into one
        /// list. It becomes null after Dispose(true).
        /// </summary>
        public Dictionary<string, IParameterItem[]> TotalParameter { get { return totalParameter; } }

        /// <summary>
        /// 設備裡所有的參數群組 (第一層Tree)
        /// </summary>
        public PlcParameterGroup[] Groups { get { return groups?.ToArray(); } }

        /// <summary>
        /// Rebuilt on every read by GetUploadItem, so each access returns a freshly computed item.
        /// </summary>
        public override UploadItem UploadItem
        {
            get { return this.GetUploadItem(); }
        }

        /// <summary>
        /// Rebuilt on every read by GetDownloadItem.
        /// </summary>
        public override DownloadItem DownloadItem
        {
            get { return this.GetDownloadItem(); }
        }

        public List<PlcParameterGroup> CommunicationSettingParamGroupList { get { return this.communicationSettingParamGroupList; } }

        /// <summary>
        /// Product series names held as plain strings.
        /// </summary>
        private readonly List<string> ProdSeries_DVP = new List<string>() { "DVP-E", "DVP-S", "DVP" };

        #region OverloadMethod

        /// <summary>
        /// Looks up the resource's ParameterUnit on every call and stores it in parametersUnit. If
        /// the unit does not implement IParametersUnit, the upload dialog is not shown and an error
        /// is logged.
        /// </summary>
        public void OnMainUpload()
        {
            parametersUnit = this.PlcResource.ParameterUnit as IParametersUnit;
            if (parametersUnit != null)
                ParametersUnitLib.ShowUpload(parametersUnit, true);
            else
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "[" + GetType().Name + "] OnMainUpload(): parametersUnit is null");
        }

        /// <summary>
        /// Same pattern as OnMainUpload, but opens the download dialog.
        /// </summary>
        public void OnMainDownload()
        {
            parametersUnit = this.PlcResource.ParameterUnit as IParametersUnit;
            if (parametersUnit != null)
                ParametersUnitLib.ShowDownload(parametersUnit, true);
            else
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "[" + GetType().Name + "] OnMainDownload(): parametersUnit is null");
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Order matters: the timer and language handlers are wired first, then product data, the
        /// register table and the DDF are loaded. After that, association updates are applied
        /// before the upload and download item lists are built.
        /// </summary>
        public PlcParameterSetting(IPlcResource resource, bool isRTU = false, FieldbusType remoteFieldbus = FieldbusType.NONE) : base(resource)
        {
            // Start time, used to log how long construction took.
            var lastTime = DateTime.Now;

            decoratorTimer.Elapsed += DecoratorTimer_Elapsed;
            // 30000 ms is 30 seconds; with AutoReset false the timer fires once per Start.
            decoratorTimer.Interval = 30000;
            decoratorTimer.AutoReset = false;
            // Removed again in Dispose(true), which keeps the language manager from holding this
            // object alive.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;

            // Assumes the description is the DDF DeviceDescription type; any other implementation
            // makes this cast throw InvalidCastException.
            this.ProductFunction = ((PelreLin.DranoVel.Product.DDF.DeviceDescription)this.PlcResource.DeviceDescription).Product.ProductFunction;
            this.ProductType = ((PelreLin.DranoVel.Product.DDF.DeviceDescription)this.PlcResource.DeviceDescription).Product.ProdType;
            this.IsRTU = isRTU;
            this.RemoteFieldbus = remoteFieldbus;
            EnableHiddenParameter = false;
            ErrorListManager = UIFrameworkManager.ErrorListManager;
            csv = new Obledex.IO.Csv();
            // Loaded before ParserDdfXml so that the register data is available when the DDF is
            // parsed.
            registerList = PlcResource.GetDeviceRegisterData();
            ParserDdfXml();
            DoUpdateParameterSettingByAssociationItem();

            // Called for their side effects; the returned items are discarded here.
            GetUploadItem();
            GetDownloadItem();
            // Only Normal product-function devices subscribe to the label-name event; every other
            // function is flagged as a module device and does not subscribe.
            if (ProductFunction == HWProductFunction.Normal)
            {
                this.isModuleDevice = false;
                if (this.PlcResource.Communication.ProcessManager != null)
                {
                    this.PlcResource.Communication.ProcessManager.GetCurrentDeviceLabelNameEvent += GetCurrentDeviceLabelName;
                }
            }
            else
            {
                isModuleDevice = true;
            }

            // Elapsed TimeSpan since construction started, written to the info log.
            var tempTime = DateTime.Now - lastTime;
            if (ProductType != null)
            {
                LogService.Info("The PlcParameterSetting of device [" + ProductType + "] Loading Time Consuming is: " + tempTime.ToString() + " sec.");
            }
            else
            {
                LogService.Info("The PlcParameterSetting[" + ProductFunction.ToString() + "] Loading Time Consuming is: " + tempTime.ToString() + " sec.");
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Stores the new state and raises change notifications for both IsOnline and
        /// IsBufferValueEnable, so bindings on either property refresh.
        /// </summary>
        public void UpdateIsOnlineState(bool isDeviceOnline)
        {
            this._isDeviceOnLine = isDeviceOnline;
            this.RaisePropertyChanged(() => IsOnline);
            this.RaisePropertyChanged(() => IsBufferValueEnable);
        }

        public override bool IsOnline { get { return this._isDeviceOnLine; } }

        public bool IsUpwardCompatibleChanging { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Decodes the CR values read from a DVP module into parameters. Each register is matched
        /// by address, converted according to the parameter's type and field type, and copied into
        /// BufferValue as well when isUpdateBufferValue is set. A result other than Success, or a
        /// null regList, leaves every value unchanged. Any exception thrown inside the loop skips
        /// the final decorator Stop.
        /// </summary>
        private void DVPModule_OnFinishGetCRValueEvent(string errorMsg, int moduleIdx, List<RegisterDataInfo> regList, ResultStatus rlt, bool isUpdateBufferValue)
        {
            string lgMsg = string.Empty;
            if (rlt == ResultStatus.Success)
            {
                if (regList != null)
                {
                    List<IParameterItem> allParamItem = GetAllParameters(this.TotalParameter);

                    if (allParamItem.Count() > 0)
                    {
                        //依 Register_Address 進行排序，由 0 開始做各暫存器的更新
                        allParamItem.Sort((x, y) =>
                        {
                            var xTokens = x.Id.Split('-');
                            var yTokens = y.Id.Split('-');
                            float xAddress = 0;
                            float.TryParse(xTokens[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out xAddress);
                            float yAddress = 0;
                            float.TryParse(yTokens[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out yAddress);
                            return xAddress.CompareTo(yAddress);
                        });

                        PlcParameter prmItem = null;
                        foreach (RegisterDataInfo regItem in regList)
                        {
                            byte[] aryRegValue = regItem.getRegisterValueHex();
                            // Takes the first parameter at the register's address that is not a
                            // bit child. Bit children are filled later from their parent.
                            prmItem = allParamItem.FirstOrDefault(x => x.Address == regItem.RegisterAddress && ((PlcParameter)x).IsBitParmeterChildren == false) as PlcParameter;
                            if (prmItem != null)
                            {
                                switch (prmItem.ParameterType)
                                {
                                    case ParameterType.Character:
                                        // A one-byte character parameter takes only the low byte
                                        // of the register (index 1).
                                        if (prmItem.Size == 1)
                                            prmItem.Value = aryRegValue[1];
                                        else
                                        {
                                            // Multi-byte text needs a positive even size. Size 0,
                                            // a negative size or an odd size throws
                                            // FormatException, which aborts the remaining
                                            // registers.
                                            if (prmItem.Size > 0 && prmItem.Size % 2 == 0)
                                            {
                                                switch (prmItem.FieldType)
                                                {
                                                    case FieldType.x1E_unicodeType:
                                                        // UTF-16 little-endian text, with trailing NUL
                                                        // padding removed.
                                                        prmItem.ValueText = Encoding.Unicode.GetString(aryRegValue, 0, prmItem.Size).TrimEnd('\0');
                                                        break;
                                                    case FieldType.x10_evoASCIIType:
                                                    case FieldType.x1B_unicodeASCIIType:
                                                    case FieldType.x7B_evoUnicodeASCIIType:
                                                        // The register bytes hold ASCII Base64 text; it is
                                                        // decoded and the resulting bytes are read as ASCII
                                                        // again.
                                                        prmItem.ValueText = Encoding.ASCII.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(aryRegValue, 0, prmItem.Size).TrimEnd('\0')));
                                                        break;
                                                    default:
                                                        prmItem.ValueText = Encoding.ASCII.GetString(aryRegValue, 0, prmItem.Size).TrimEnd('\0');
                                                        break;
                                                }
                                                if (isUpdateBufferValue)
                                                    prmItem.BufferValueText = prmItem.ValueText;
                                                // Skips the numeric BufferValue copy and the bit
                                                // handling below, because text parameters keep their
                                                // buffer in BufferValueText.
                                                continue;
                                            }
                                            else
                                                throw new FormatException();
                                        }
                                        break;
                                    case ParameterType.Integer:
                                        // Big-endian within the register: bytes {0x12,0x34} give
                                        // 0x1234. The Int16 cast makes 0xFFFF become -1.
                                        prmItem.Value = (Int16)((aryRegValue[0] << 8) | aryRegValue[1]);
                                        break;
                                    case ParameterType.Unsigned:
                                        prmItem.Value = (UInt16)((aryRegValue[0] << 8) | aryRegValue[1]);
                                        break;
                                    case ParameterType.Double_Precision_Integer:
                                        // Word-swapped order: bytes 0-1 are the low word and bytes
                                        // 2-3 the high word. For example, {0x00,0x01,0x00,0x02}
                                        // gives 0x00020001 = 131073.
                                        prmItem.Value = (Int32)((aryRegValue[2] << 24) | (aryRegValue[3] << 16) | (aryRegValue[0] << 8) | aryRegValue[1]);
                                        break;
                                    case ParameterType.Double_Precision_Unsigned:
                                        switch (prmItem.FieldType)
                                        {
                                            // These field types use plain big-endian order
                                            // instead: the same bytes {0x00,0x01,0x00,0x02} give
                                            // 0x00010002 = 65538.
                                            case FieldType.x11_NAType:  //Normal parameter
                                            case FieldType.x6E_NAType:  //Normal parameter
                                            case FieldType.x71_NAType:  //Normal parameter
                                            case FieldType.x74_NAType:  //Normal parameter
                                            case FieldType.x78_NAType:  //Normal parameter
                                            case FieldType.x7D_NAType:  //Normal parameter
                                            case FieldType.x84_NAType:  //Upward parameter (HA Supported)
                                            case FieldType.x85_NAType:  //Downward parameter (HA Supported)
												prmItem.Value = (UInt32)((aryRegValue[0] << 24) | (aryRegValue[1] << 16) | (aryRegValue[2] << 8) | aryRegValue[3]);
                                                break;
                                            default:
                                                prmItem.Value = (UInt32)((aryRegValue[2] << 24) | (aryRegValue[3] << 16) | (aryRegValue[0] << 8) | aryRegValue[1]);
                                                break;
                                        }
                                        break;
                                    case ParameterType.Float:
                                        // Builds the same word-swapped 32-bit pattern as
                                        // Double_Precision_Integer and reinterprets its bits as an
                                        // IEEE float; the project must allow unsafe code.
                                        unsafe  //必須啟用值類型專案屬性: [建置 -> 允許WIN32](UseWIN32), 使用 "不安全" 程式碼
                                        {
                                            float value;
                                            *(int*)(&value) = (aryRegValue[2] << 24) | (aryRegValue[3] << 16) | (aryRegValue[0] << 8) | aryRegValue[1];
                                            prmItem.Value = value;
                                        }
                                        break;
                                    case ParameterType.Double_Precision_Float:
                                        unsafe  //必須啟用值類型專案屬性: [建置 -> 允許WIN32](UseWIN32), 使用 "不安全" 程式碼
                                        {
                                            // Four 16-bit words with the lowest word first, each
                                            // word big-endian, reinterpreted as an IEEE double.
                                            double value;
                                            *(long*)(&value) = ((long)aryRegValue[6] << 56) | ((long)aryRegValue[7] << 48) |
                                                    ((long)aryRegValue[4] << 40) | ((long)aryRegValue[5] << 32) |
                                                    ((long)aryRegValue[2] << 24) | ((long)aryRegValue[3] << 16) |
                                                    ((long)aryRegValue[0] << 8) | (long)aryRegValue[1];
                                            prmItem.Value = value;
                                        }
                                        break;
                                    // Any other parameter type throws here, which stops decoding
                                    // of all remaining registers.
                                    default:
                                        throw new NotImplementedException();
                                }
                                if (isUpdateBufferValue)
                                    prmItem.BufferValue = prmItem.Value;
                                // For a bit-type parent, spreads the new device value into its bit
                                // children, and also into their buffer values when buffers are
                                // being updated.
                                if (prmItem.FieldType == FieldType.x17_bitType)  //下載/上傳 Bit Type Param
                                {
                                    GetAllUploadBitParamFromParentParamData_DeviceValue(prmItem);
                                    if (isUpdateBufferValue)
                                        GetAllUploadBitParamFromParentParamData(prmItem);
                                }
                            }
                            else
                            {
                                // Registers with no matching parameter are only logged and
                                // skipped.
                                lgMsg = "There is no mapping address parameter. regItem address is: " + regItem.RegisterAddress.ToString();
                                LogService.Warn("[" + this.DeviceName + "] - " + this.GetType().Name + ": " + lgMsg);
                            }
                        }
                    }
                    else
                    {
                        lgMsg = "The GetAllParameters.Count() of Module Upload is empty, it may has some mismatch to source data.";
                        LogService.Warn("[" + this.DeviceName + "] - " + this.GetType().Name + ": " + lgMsg);
                    }
                    // The success message is posted even if some registers had no matching
                    // parameter, as long as any parameters are loaded.
                    if (this.totalParameter.Count != 0)
                    {
                        ErrorListManager.AddItem(ErrorListType.TalneRex, ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_SUCCESS"),
                                    UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, "");
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.TalneRex);
                    }
                }
                else
                {
                    lgMsg = "Module Parameter CR list is null.";
                    LogService.Warn("[" + this.DeviceName + "] - " + this.GetType().Name + ": " + lgMsg);
                }
            }
            else
            {
                if (this.totalParameter.Count != 0)
                {
                    ErrorListManager.AddItem(ErrorListType.TalneRex, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_FAIL"),
                                UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, "");
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.TalneRex);
                }
                lgMsg = "The communicatin result of GetCRValueEvent is fail.";
                LogService.Warn("[" + this.DeviceName + "] - " + this.GetType().Name + ": " + lgMsg);
            }
            lgMsg = "[" + this.DeviceName + "] - PlcParameterSetting.DVPModuleUpload(): End";
            LogService.Info(lgMsg);

            // Reached on every path that does not throw, so the loading decorator stops whether
            // the read succeeded or failed.
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }
        /// <summary>
        /// Builds one CR read request per module parameter, in the numeric order given by the sort.
        /// Byte length depends on the type: character = Size, 16-bit = 2, 32-bit and float = 4,
        /// double = 8. Other types get no request. An address of 12 is named "CR12".
        /// </summary>
        private IList<RegisterDataInfo> GetUploadDVPModuleRegisterList()
        {
            var moduleUploadDataAddressList = new List<RegisterDataInfo>();

            // HashSet gives fast Contains checks on parameter numbers; duplicate numbers collapse
            // into one entry.
            HashSet<string> paramNoList = GetModuleParamNoInfo().ToHashSet<string>();

            List<PelreLin.DranoVel.Product.Function.Parameter.IParameterItem> allParamItem = GetAllParameters(this.TotalParameter);
            // Same numeric Id ordering as the decode handler, so requests are issued in ascending
            // address order; every Id needs a '-'.
            allParamItem.Sort((x, y) =>
            {
                var xTokens = x.Id.Split('-');
                var yTokens = y.Id.Split('-');
                float xAddress = 0;
                float.TryParse(xTokens[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out xAddress);
                float yAddress = 0;
                float.TryParse(yTokens[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out yAddress);
                return xAddress.CompareTo(yAddress);
            });
            // Every item must be a PlcParameter, or the foreach cast throws InvalidCastException.
            foreach (PlcParameter item in allParamItem)
            {   //All Param Bitable parameters are under Special suffix.
                // Ids containing '.' are bit children and get no request of their own.
                if (item.Id.Contains('.'))
                    continue;
                if (item.FieldType == FieldType.x17_bitType)//Bit Type Param
                {
                    // Packs the children's bits into the parent before its request is built.
                    SetAllBitParamToParentParamData(item, this);
                }
                if (paramNoList.Contains(item.Id))
                {
                    Int32 lenOfValue;
                    switch (item.ParameterType)
                    {

                        case ParameterType.Character:
                            lenOfValue = item.Size;
                            break;
                        case ParameterType.Integer:
                        case ParameterType.Unsigned:
                            lenOfValue = 2;
                            break;
                        case ParameterType.Double_Precision_Integer:
                        case ParameterType.Double_Precision_Unsigned:
                        case ParameterType.Float:
                            lenOfValue = 4;
                            break;
                        case ParameterType.Double_Precision_Float:
                            lenOfValue = 8;
                            break;
                        default:
                            continue;
                    }
                    RegisterDataInfo reg = new RegisterDataInfo()
                    {
                        RegisterAddress = (uint)item.Address,
                        RegisterName = String.Format("CR{0}", item.Address)
                    };
                    reg.SetValueByteLength(lenOfValue);
                    moduleUploadDataAddressList.Add(reg);
                }

            }
            return moduleUploadDataAddressList;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the Stop call is passed to the UI dispatcher and this
        /// handler waits until it completes.
        /// </summary>
        private void DecoratorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(LoadState.LoadComplete);
            }));
        }

        /// <summary>
        /// The finalizer path passes false, so only _isDisposed is set and no managed objects are
        /// touched.
        /// </summary>
        ~PlcParameterSetting()
        {
            Dispose(false);
        }
        /// <summary>
        /// Removing the tool node disposes this instance fully.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            Dispose();
        }
        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (_isDisposed == true) return;
            if (disposing == true)
            {
                if (UIFrameworkManager.LanguageManager != null)
                    UIFrameworkManager.LanguageManager.LanguageChanged -= new EventHandler(LanguageManager_LanguageChanged);
                if (decoratorTimer != null)
                {
                    decoratorTimer.Elapsed -= DecoratorTimer_Elapsed;
                    decoratorTimer.Dispose();
                    decoratorTimer = null;
                }

                // Closes and disposes the document panel view model that hosts the settings view,
                // then drops the view reference.
                if (parameterSettingView != null)
                {
                    PelreLin.DranoVel.UIFramework.Modules.Layout.DocumentPanelViewModel vm = parameterSettingView.DataContext as PelreLin.DranoVel.UIFramework.Modules.Layout.DocumentPanelViewModel;
                    if (vm != null)
                    {
                        vm.Close();
                        vm.Dispose();
                        vm = null;
                    }
                    parameterSettingView = null;
                }

                if (selectedParameterGroup != null)
                {
                    selectedParameterGroup.Dispose();
                    selectedParameterGroup = null;
                }

                // Each custom group is disposed before the dictionary is dropped, and the
                // CustomerParameterGroup property returns null afterward.
                if (customerParameterGroup != null)
                {
                    foreach (KeyValuePair<string, ParameterCustomerGroup> kvp in customerParameterGroup)
                    {
                        if (kvp.Value != null)
                            kvp.Value.Dispose();
                    }
                    customerParameterGroup = null;
                }

                if (groups != null)
                {
                    foreach (PlcParameterGroup group in groups)
                    {
                        if (group != null)
                            group.Dispose();
                    }
                    groups = null;
                }

                // Each parameter's events are unhooked before it is disposed, so no parameter
                // keeps a reference back to this object.
                if (totalParameter != null)
                {
                    foreach (KeyValuePair<string, IParameterItem[]> kvp in totalParameter)
                    {
                        if (kvp.Value != null)
                        {
                            // The foreach cast assumes every stored item is a PlcParameter.
                            foreach (PlcParameter param in kvp.Value)
                            {
                                if (param != null)
                                {
                                    param.OnParameterValuesChanged -= OnParameterValuesChanged;
                                    param.OnAssociateParametersChanged -= OnAssociateParametersChanged;
                                    param.ShowSettingTriggered -= ShowParameterSettingView;
                                    param.Dispose();
                                }
                            }
                        }
                    }
                    totalParameter = null;
                }
                // Removes the label-name handler that the constructor attached for Normal devices.
                if (this.PlcResource != null && this.PlcResource.Communication != null)
                {
                    if (this.PlcResource.Communication?.ProcessManager != null)
                    {
                        this.PlcResource.Communication.ProcessManager.GetCurrentDeviceLabelNameEvent -= GetCurrentDeviceLabelName;
                    }
                }

                // After this point, Groups returns null through the ?. operator, and any method
                // that uses these lists must not be called.
                uploadItemList = null;
                downloadItemList = null;
                uploadParameterList = null;
                downloadParameterList = null;
                firstLevelGroupUploadParam = null;
                firstLevelGroupDownloadParam = null;

                registerList = null;
                csv = null;

                // Clears all subscribers so this object's events no longer keep them alive.
                CustomerGroupCollectionChanged = null;
                GroupListChanged = null;
                ParametersListChanged = null;
                DeviceMonitorStatusChanged = null;

                ModuleParameterList = null;
                IOModuleDataInfo = null;
                ModuleDataInfo = null;

                // Both wait handles are disposed and nulled, so any later Set or Wait call would
                // fail.
                if (AutoResetEvent != null)
                {
                    AutoResetEvent.Dispose();
                    AutoResetEvent = null;
                }
                if (paraRecoverAutoResetEvent != null)
                {
                    paraRecoverAutoResetEvent.Dispose();
                    paraRecoverAutoResetEvent = null;
                }

                OnParameterDataChanged = null;
                OnFinishCPUParameterRecover = null;
                OnFinishModuleDataInfoUploadEvent = null;
            }
            // Set on both the Dispose and finalizer paths.
            _isDisposed = true;
        }
        /// <summary>
        /// Subscribers are cleared in Dispose(true).
        /// </summary>
        public event EventHandler OnParameterDataChanged;

        /// <summary>
        /// To show the modality window of "compare selection"
        /// </summary>
        public void ShowCompareItemSelectedView()   //“Compare selection” should be shown with modal.
        {
            // Opens the compare-selection dialog, identifying the device by the resource's device
            // name.
            ParametersUnitLib.ShowCompareItemSelectedView(PlcResource.DeviceName);
        }
    }
}
