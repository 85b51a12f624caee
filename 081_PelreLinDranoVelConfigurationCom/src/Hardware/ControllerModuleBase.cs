/*
 * Holds one hardware module of a controller configuration, built either from a
 * DDF.DeviceDescription or as a dummy placeholder. The DDF constructor copies product data through
 * HWinfo into display, register and power properties. ReloadFunctionCardInfo sets up function card
 * slots for NWC and GW modules, and runs again whenever IsInRemoteRack changes. Register ranges
 * are kept both as numbers and as text such as D100-D115 or D0.0-D1.7;
 * InterpreteRegisterRangeToRegisterInfo parses that text and SetRegisterInfo writes it. Cloning,
 * IO mapping storage and remote rack limits are handed to Event_ handlers, and language or status
 * changes refresh translated texts and the hint message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Xml;


using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.DescriptionFile;
using DDF = PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
// ProjectFile.Latest also declares a RegisterType (log rows of 123); this file means the module's.
using RegisterType = PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// One module in one rack slot. After construction, the numeric register fields, the range
    /// strings and the function card collections are kept in step by the methods below. The object
    /// owns the DDF, HWinfo, network manager and card objects that Dispose releases.
    /// </summary>
    public class ControllerModuleBase : NotifyPropertyChangedModel, IControllerModuleBase, ICloneable, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Firmware Version 清單
        /// </summary>
        public List<string> FWVersionList { get; private set; }
        /// <summary>
        /// Number of bits after the dot in address texts. It is 0 for the series in
        /// ProductSeries_DVP, which then get plain ranges, and 16 otherwise, which switches
        /// SetRegisterInfo to the word.bit form.
        /// </summary>
        private int dotBitLength;
        public string StatusHintMessage { get; set; }

        /// <summary>
        /// DDF 引用的廠商商品型號
        /// </summary>
        public List<DeviceModel> HWModels
        {
            // Filled once from ModuleDDFHWInfo in the DDF constructor and left null for dummies;
            // SetDeviceModel searches it by ProductType.
            get { return GetProperty(() => HWModels); }
            private set { SetProperty(() => HWModels, value); }
        }

        /// <summary>
        /// 當前使用的商品型號
        /// </summary>
        public DeviceModel SelectedDeviceModel
        {
            get { return GetProperty(() => SelectedDeviceModel); }
            set { SetProperty(() => SelectedDeviceModel, value); }
        }

        /// <summary>
        /// 在快速設定區域變更-上電IO配置設定模式-Delegate
        /// </summary>
        public Action<DDF.IoAllocationSettingWhenPowerOnMode> DdfIoAllocationSettingWhenPowerOnChanged { get; set; }
        /// <summary>
        /// Base used when SetRegisterInfo writes point counts into range text. It is 8 for the
        /// series in ProductSeries_DVP, so 16 points print as 20, and 10 for the rest.
        /// </summary>
        private int numberSystem = 10;
        private readonly int Bit_Length_16 = 16;
        /// <summary>
        /// Raised by Method_Event_ChangeFunctionCard after a slot's card has been swapped and both
        /// slot images refreshed.
        /// </summary>
        public Action<IControllerModuleBase> Event_ChangeFunctionCard { get; set; }
        public Action<string> Event_FirmwareVersionChanged { get; set; }
        //各模組mapping的字串
        public event Func<IControllerModuleBase, XElement> Event_SaveIOMappingTableToXml;
        //編譯時使用的mapping table
        public event Func<Project_IOMappingTable> Event_SaveIOMappingTableLatestSaveStructure;
        /// <summary>
        /// These Func events return one value each. If several handlers are attached, the callers
        /// below receive only the last handler's result.
        /// </summary>
        public event Func<XElement, bool> Event_TempLoadIOMappingTableToXml;
        /// <summary>
        /// 如果我是工業閘道器，拿Fieldbus當參數，去甩出add extension device 可以對應fieldbus type的最大數量
        /// </summary>
        public event Func<FieldbusType, IControllerModuleBase,int?> Event_GetMaxRemoteRackAmountFromParameterByFieldbus;
        /// <summary>
        /// The handler must return a ControllerModule, because Clone casts its result to that type
        /// before resetting addresses.
        /// </summary>
        public event Func<IControllerModuleBase, IControllerModuleBase> Event_GetCloneModuleInstance;
        public event Func<List<IDataExchInfo>> Event_GetModuleDataExchangeInfo;
        /// <summary>
        /// Raised by the IsOnline_IOMappingEnable setter only when the value actually changes.
        /// </summary>
        public event EventHandler Event_IsOnline_IOMappingEnable_Changed;
        /// <summary>
        /// Series names compared with ddf.Product.ProdSeries. A match selects octal, dot-free
        /// address text, and lets register length mismatches count as valid in
        /// InterpreteRegisterRangeToRegisterInfo.
        /// </summary>
        private readonly List<string> ProductSeries_DVP = new List<string> { "DVP", "DVP-S", "DVP-E" };

        #region Members
        //Warining Message的內部專用處理物件
        private HWMsg HWMsg = new HWMsg();
        #region Control ID
        /// <summary>
        /// Identity of this instance, a new Guid per object; Clone gives the copy its own Guid
        /// rather than sharing this one.
        /// </summary>
        internal object id = Guid.NewGuid();
        #endregion

        #region Register Address Range
        /// <summary>
        /// Text shown when a register direction has length 0. The range setters substitute it, and
        /// InterpreteRegisterRangeToRegisterInfo accepts it as input.
        /// </summary>
        private string NoAddressRange = "-";
        #endregion

        /// <summary>
        /// 配置摺疊/展開
        /// </summary>
        private bool moduleEnable = true;
        #endregion

        #region Tag Names of Xml
        private string registerUnitXml = "RegisterUnit";
        private string addressXml = "Address";
        private string varSheetXml = "VarSheet";
        private string variableXml = "Variable";
        private string commentXml = "Comment";
        #endregion

        #region Constructor

        /// <summary>
        /// Module建構
        /// </summary>
        /// <param name="ddf"></param>
        public ControllerModuleBase(DDF.DeviceDescription ddf)
        {
            // The indicator is created and subscribed first, so that status changes refresh
            // StatusHintMessage for the module's whole life; Dispose detaches this handler.
            StatusIndicator = new StatusIndicator();
            StatusIndicator.PropertyChanged += StatusIndicator_PropertyChanged;
            // Starts fully opaque. Only the IsOnline setter of a dummy module lowers it, and
            // RefreshStatusHintMessage reads it to pick a message.
            Transparency = 1;

            // With a null DDF only the indicator and Transparency are set and the failure is
            // logged. No language handler is attached in that case.
            if (ddf != null)
            {
                DDF = ddf;
                // Goes through the setter, which sets Transparency to 1 here because IsDummyModule
                // is still false.
                IsOnline = false;
                // Starts at the DDF's CurrentVersion; Method_EventChangeFirmwareVersion overwrites
                // it later.
                DDFversion = ddf.CurrentVersion;
                ExtensionNo = "";
                // Index starts at 999. No later line in this class assigns it for a DDF module, so
                // the owner sets the real slot index.
                Index = 999;
                FWVersionList = ddf.FirmwareVersionList;
                // ModuleDDFHWInfo is the source LoadModuleInfoFromDDF reads nearly every property
                // from, so it must exist before that call.
                ModuleDDFHWInfo = new HWinfo(ddf, IsInRemoteRack);

                // 初始化電子料號
                HWModels = ModuleDDFHWInfo.HWModels;
                // When the DDF lists no models, SelectedDeviceModel stays unset.
                if (HWModels.Any())
                {
                    SelectedDeviceModel = HWModels[0];
                }
                //新配置的module中沒有扮演RemoteRack功能
                //可解決使用40.0.10.0之前版本的module加入到Rack的9號之後,再回上一版，放入到SF43 & SFN01會發現影響到該rack底下的master和slave
                IsInRemoteRack = false;
                //40.0.10.0前SM中有未讀取到的module
                LoadModuleInfoFromDDF(ddf);
                IsDummyModule = false;
                DummyType = DUMMY_MODULE_TYPE.NONE;
                IsLabelVisible = Visibility.Visible;
                Height = 100;
                IsASSCMModule = IsThisModuleAS_SCMModule();
                IsDVPEN02SLModule = IsThisModuleDVPEN02_SLModule();
                // Network and gateway modules take their width from the image aspect ratio at the
                // Height of 100 set just above; every other type gets a fixed width of 53.
                if (ModuleType == HWProductFunction.NWC || ModuleType == HWProductFunction.GW)
                {
                    ResizeOfModuleShowImage(ModuleImage.Width, ModuleImage.Height);
                }
                else
                {
                    Width = 53;
                }
                // Series in ProductSeries_DVP use plain octal addresses without a bit suffix.
                // Every other series uses decimal word.bit addresses with 16 bits per word.
                if (ProductSeries_DVP.Contains(ddf.Product.ProdSeries))
                {
                    dotBitLength = 0;//模組裡面不要有掛「.小數點」
                    numberSystem = 8;
                }
                else
                {
                    dotBitLength = Bit_Length_16;
                    numberSystem = 10;
                }
                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
            }
            else
            {
                // Only logged. The object is still created, with most properties left at their
                // defaults.
                HWMsg.WriteToLog("DDF shuld not be empty", null);
            }
        }

        /// <summary>
        /// Any property change on the indicator first recomputes the hint text, then notifies
        /// bindings of both the hint and the indicator.
        /// </summary>
        private void StatusIndicator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RefreshStatusHintMessage();
            this.OnPropertyChanged("StatusHintMessage");
            this.OnPropertyChanged("StatusIndicator");
        }

        /// <summary>
        /// Dummy Module建構
        /// </summary>
        public ControllerModuleBase(DUMMY_MODULE_TYPE dummyType)
        {
            // A dummy sets the backing field without subscribing, so indicator changes never reach
            // StatusIndicator_PropertyChanged for it.
            statusIndicator = new StatusIndicator();
            Transparency = 1;
            // With DDF null, ReloadFunctionCardInfo returns at once. IsDummyModule below also
            // makes the IsInRemoteRack setter ignore every change.
            DDF = null;
            IsDummyModule = true;
            ModuleImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultModuleImg.png", UriKind.RelativeOrAbsolute));
            Height = 100;
            Width = 80;
            IsLabelVisible = Visibility.Hidden;
            // TranslateModuleType returns null for DUMMY, so a dummy shows no category name after
            // a language change.
            ModuleType = HWProductFunction.DUMMY;

            DummyType = dummyType;
            IsCompPortVisible = false;
            // Every dummy kind gets an empty Comment and ExtensionNo. They differ in
            // SetupPosition, Width and Index: INTERVAL and SEPARATOR use -1, and any unlisted kind
            // uses 999.
            switch (dummyType)
            {
                // ES_MASTER and EX_MASTER placeholders keep the int default Index of 0 and are
                // limited to top or bottom placement.
                case DUMMY_MODULE_TYPE.ES_MASTER:
                    SetupPosition = SetupPosition.TopOnly;
                    Comment = "";
                    ExtensionNo = "";
                    break;
                case DUMMY_MODULE_TYPE.EX_MASTER:
                    SetupPosition = SetupPosition.BottomOnly;
                    Comment = "";
                    ExtensionNo = "";
                    break;
                case DUMMY_MODULE_TYPE.INTERVAL:
                    Width = 53;
                    Comment = "";
                    ExtensionNo = "";
                    Index = -1;
                    break;
                case DUMMY_MODULE_TYPE.SEPARATOR:
                    Comment = "";
                    ExtensionNo = "";
                    Index = -1;
                    break;
                default:
                    Comment = "";
                    ExtensionNo = "";
                    Index = 999;
                    break;
            }
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// HWinfo most recently applied by ReloadFunctionCardInfo. A call with the same instance is
        /// ignored, so slots are rebuilt only when a different HWinfo arrives.
        /// </summary>
        private HWinfo moduleInfo;

        /// <summary>
        /// 決定extension no：
        ///   建立模組時，只有model name能作為輸入。
        ///   此function將依model場合，或依照最大功能卡數量計算出記錄體，並設置「當下支援的功能卡」名稱
        /// </summary>
        private void ReloadFunctionCardInfo(HWinfo tmpModuleInfo, bool isInRemoteRack, bool isFirstInit)
        {
            // DDF-less modules, which includes every dummy, have no card data to load.
            if (DDF == null)
            {
                return;
            }
            if (tmpModuleInfo == null)
            {
                return;
            }
            // This is a reference comparison. The IsInRemoteRack setter always passes a newly
            // built HWinfo, so that path always rebuilds.
            if (moduleInfo != tmpModuleInfo)
            {
                //當再次才載module information，且可視為地空模組時，進行功能卡資訊的設置
                //但也避免單純change selectedDeviceModel當下，function card會被幫忙換掉⇒所以增加條件
                moduleInfo = tmpModuleInfo;
                // A non-zero ExtCard marks a DDF with card slots. Only NWC and GW types act on it;
                // other types with ExtCard set keep their current card state.
                if (moduleInfo.DeviceDescription.Product.ExtCard != 0)
                {
                    if (ModuleType == HWProductFunction.NWC || ModuleType == HWProductFunction.GW)
                    {
                        int extCardSlotQuan = 0;
                        IsSupportExtenCard = true;
                        // A missing or non-numeric ExtCardMaxInsQuan parses as 0. That falls into
                        // the out-of-range log below and builds no ports.
                        int.TryParse(moduleInfo.ExtCardMaxInsQuan, out extCardSlotQuan);
                        CardSlotQuan = extCardSlotQuan;

                        //function card list of 1,2
                        ObservableCollection<FuncCardPortInfo> newSelectableFcPort = new ObservableCollection<FuncCardPortInfo>();

                        newSelectableFcPort.Clear();
                        // Only one or two slots are handled, and the slot indexes passed to
                        // FuncCardPortInfo are 0-based.
                        if (CardSlotQuan == 1)
                        {
                            FuncCardPortInfo fc0 = new FuncCardPortInfo(moduleInfo.FunctionCard1(), 0, isInRemoteRack);
                            newSelectableFcPort.Add(fc0);
                        }
                        else if (CardSlotQuan == 2)
                        {
                            FuncCardPortInfo fc0 = new FuncCardPortInfo(moduleInfo.FunctionCard1(), 0, isInRemoteRack);
                            newSelectableFcPort.Add(fc0);

                            FuncCardPortInfo fc1 = new FuncCardPortInfo(moduleInfo.FunctionCard2(), 1, isInRemoteRack);
                            newSelectableFcPort.Add(fc1);
                        }
                        else
                        {
                            HWMsg.WriteToLog(ModuleName + ": function CardSlotQuan is out of range.", null);
                        }

                        // An existing manager is updated in place with the new port list. A new
                        // manager is created only on the first initialisation.
                        if (this.FunctionCardManager == null)
                        {
                            if (isFirstInit)
                            {
                                FunctionCardManager = new FuncCardManager(newSelectableFcPort, CardSlotQuan);

                                // This subscription keeps FCCardBaseList and the slot images in
                                // step when the user changes a card; Dispose removes it.
                                FunctionCardManager.Event_ChangeFunctionCard += Method_Event_ChangeFunctionCard;

                                FCCardBaseList = new ObservableCollection<IFunctionCardBase>();
                                // FCCardBaseList gets two entries here, for slots 0 and 1, even on
                                // a single-slot module. The slot image lines and
                                // Method_Event_ChangeFunctionCard index both 0 and 1.
                                var fc0 = FunctionCardManager.FCList[0].UserSelectItem;
                                FCCardBaseList.Add(fc0);
                                //缺卡也要讀功能卡
                                var fc1 = FunctionCardManager.FCList[1].UserSelectItem;
                                FCCardBaseList.Add(fc1);
                            }
                            else
                            {
                                // On a later call with no manager yet, the null-conditional call
                                // does nothing and only the images below are re-read from the
                                // existing list.
                                FunctionCardManager?.UpdateFunctionCardList(newSelectableFcPort, CardSlotQuan);
                            }
                            // Slot images come from the list rather than the manager, so the list
                            // must already be filled when these lines run.
                            FunctionCardImage_Slot1 = FCCardBaseList[0].SlotImage;
                            FunctionCardImage_Slot2 = FCCardBaseList[1].SlotImage;
                        }
                        else
                        {
                            FunctionCardManager?.UpdateFunctionCardList(newSelectableFcPort, CardSlotQuan);
                        }
                    }
                }
                else if (ModuleType == HWProductFunction.GW && (!ProductSeries_DVP.Contains(DDF.Product.ProdSeries)))
                {
                    // Gateways without ExtCard data and outside ProductSeries_DVP get one fixed
                    // slot holding a data exchange entry instead of a selectable card. It is built
                    // once only: if either the list or the manager already exists, or this is not
                    // the first initialisation, nothing changes.
                    if (FCCardBaseList == null && FunctionCardManager == null)
                    {
                        var newNumOfSlotCard = 1;
                        ObservableCollection<FuncCardPortInfo> newSelectableFcPort = new ObservableCollection<FuncCardPortInfo>();
                        if (isFirstInit)
                        {
                            newSelectableFcPort.Clear();
                            FuncCardPortInfo fcInfo0 = new FuncCardPortInfo(moduleInfo.FunctionCard1(), 0, isInRemoteRack);
                            newSelectableFcPort.Add(fcInfo0);

                            FunctionCardManager = new FuncCardManager(newSelectableFcPort, newNumOfSlotCard);
                            FCCardBaseList = new ObservableCollection<IFunctionCardBase>();
                            // The entry is constructed with null and filled by hand. Its type name
                            // is the translated NWC_Data_Exchange text, and that text also serves
                            // as its description.
                            IFunctionCardBase comPortItem = new FunctionCard(null);

                            comPortItem.FunctionTypeKey = "NWC_Data_Exchange";
                            comPortItem.ModuleTypeName = UIFrameworkManager.LanguageManager.GetString(comPortItem.FunctionTypeKey);
                            comPortItem.ExtensionNo = string.Empty;
                            comPortItem.ModuleName = string.Empty;
                            comPortItem.ModuleDescription = comPortItem.ModuleTypeName;

                            FCCardBaseList.Add(comPortItem);
                            // The manager built in this branch is not subscribed to
                            // Event_ChangeFunctionCard, unlike the slot branch above.
                            fcInfo0.UserSelectItem = comPortItem;
                        }
                    }
                }
                else//只有 NWC or GW 能夠 support function card
                {
                    // Every remaining case turns cards off: slot count 0 and no manager.
                    // IsSupportFieldbus and AutoInstallFunctionCardByFieldbus then skip their card
                    // checks.
                    IsSupportExtenCard = false;
                    CardSlotQuan = 0;
                    this.FunctionCardManager = null;//如果是unknown module，即不讓上功能卡
                }
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// 載入module資訊
        /// </summary>
        /// <param name="ddf"></param>
        private void LoadModuleInfoFromDDF(DDF.DeviceDescription ddf)
        {
            // Called once, from the DDF constructor. It is the only caller of
            // ReloadFunctionCardInfo with isFirstInit true, so only this path can create the card
            // manager and FCCardBaseList.
            if (ddf != null)
            {
                //配置restore要 assign DDF
                ModuleType = ddf.Product.ProductFunction;
                // ModuleType, assigned just before from the DDF, drives every branch below, so it
                // has to come first. ModuleName is read from the HWinfo copy of the same DDF.
                ModuleName = ModuleDDFHWInfo.DeviceDescription.Product.ProdType;
                ModuleDescription = ModuleDDFHWInfo.ProdDescrName;
                // Needs ModuleType already set; it is translated again on each language change.
                ModuleTypeName = TranslateModuleType(ModuleType);
                SetupPosition = ModuleDDFHWInfo.SetupPosition;
                IsSyncBackFromOnLine = false;
                // Only NWC modules show the communication port page. GW does not, although both
                // NWC and GW get a NetworkInfoManager below.
                IsCompPortVisible = (ModuleType == HWProductFunction.NWC) ? true : false;

                if (ModuleType == HWProductFunction.NWC || ModuleType == HWProductFunction.GW)
                {
                    //決定要不要顯示網路視窗資訊?
                    this.NetworkInfoManager = new NetworkInfoManager(ddf, null);
                }
                else
                {
                    this.NetworkInfoManager = null;
                }
                //決定extension no：
                //建立模組時，只有model name能作為輸入。此function將依model場合，或依照最大功能卡數量計算出記錄體，並設置「當下支援的功能卡」名稱
                ReloadFunctionCardInfo(ModuleDDFHWInfo, IsInRemoteRack, true);

              
                ModuleWidth = ModuleDDFHWInfo.DeviceDescription.Product.ProdWidth;

                // RegInputAddressLength and RegOutputAddressLength are still 0 on a new object, so
                // both setters store "-" at this point.
                RegInputAddressRange = "";
                RegOutputAddressRange = "";

                RegisterType outType = RegisterType.Unknown;
                // SupportInReg is matched case-insensitively against RegisterType names; an
                // unknown or empty value gives RegisterType.Unknown.
                RegInputType = Enum.TryParse(ModuleDDFHWInfo.SupportInReg, true, out outType) ? outType : RegisterType.Unknown;
                // The lengths are loaded after the ranges were reset, so later range assignments
                // are judged against these DDF lengths.
                RegInputAddressLength = ModuleDDFHWInfo.DeviceDescription.Product.DEReadLen;

                outType = RegisterType.Unknown;
                RegOutputType = Enum.TryParse(ModuleDDFHWInfo.SupportOutReg, true, out outType) ? outType : RegisterType.Unknown;
                RegOutputAddressLength = ModuleDDFHWInfo.DeviceDescription.Product.DEWriteLen;

                // Both XML blocks are fetched again in LanguageManager_LanguageChanged.
                GeneralRegisterDataXml = ModuleDDFHWInfo.GetGeneralRegisterDataXml();
                RTURegisterDataXml = ModuleDDFHWInfo.GetRTURegisterDataXml();
              
                // Only DI and NWC modules count IO points. Each side is rounded up to whole
                // 16-point words, and the two sides are added.
                if (ModuleType == HWProductFunction.DI || ModuleType == HWProductFunction.NWC)
                {
                    this.InputPoints = ModuleDDFHWInfo.InputPoints;
                    this.OutputPoints = ModuleDDFHWInfo.OutputPoints;

                    int idx1 = 16;
                    int inputBitNum = 0;
                    // Example: 20 inputs and 8 outputs give (20/16+1)*16 = 32 plus (8/16+1)*16 =
                    // 16, so IOPoints is 48. A count of 32 stays 32 because it already fills two
                    // words.
                    if (ModuleDDFHWInfo.InputPoints % idx1 == 0)
                    {
                        inputBitNum += ModuleDDFHWInfo.InputPoints;
                    }
                    else
                    {

                        inputBitNum += (ModuleDDFHWInfo.InputPoints / idx1 + 1) * idx1;
                    }
                    if (ModuleDDFHWInfo.OutputPoints % idx1 == 0)
                    {
                        inputBitNum += ModuleDDFHWInfo.OutputPoints;
                    }
                    else
                    {
                        inputBitNum += (ModuleDDFHWInfo.OutputPoints / idx1 + 1) * idx1;
                    }

                    // The model named here skips the rounded sum and reports a fixed 32.
                    if (ModuleName == "AS300N-A")
                    {
                        IOPoints = 32;      //AS300N-A為介面模組，會傳回輸入點數。參考AHRM50500
                    }
                    else
                    {
                        IOPoints = inputBitNum;
                    }
                          
                }
                else
                {
                    // All other module types report no IO points.
                    IOPoints = 0;
                }
                this.CurrentConsumption = ModuleDDFHWInfo.DeviceDescription.Product.CurrentConsumption;
                this.ExtCurrentConsumption = ModuleDDFHWInfo.DeviceDescription.Product.ExtCurrentConsumption;
                // GetImage may return null; GetDefaultImage then picks a bundled picture by module
                // type.
                BitmapImage img = ddf.GetImage(ImageType.HW);

                //從DDF取得圖，如果空值則抓統一default的圖
                if (img != null)
                {
                    ModuleImage = img;
                }
                else
                {
                    ModuleImage = GetDefaultImage();
                }
                // A null CommentName is stored as an empty string.
                Comment = ModuleDDFHWInfo.CommentName ?? "";
            }
        }

        /// <summary>
        /// Scales the width to keep the image's aspect ratio at the current Height. At Height 100,
        /// a 200 by 400 image gives floor(100/400*200) = 50.
        /// </summary>
        private void ResizeOfModuleShowImage(double oriWidth, double oriHeight)
        {   //預設高度為100，因此將Width等比例放大
            Width = (int)Math.Floor((Height / oriHeight) * oriWidth);
        }

        /// <summary>
        /// 依照模組類型,取得模組資訊欄中的類別名稱
        /// </summary>
        /// <param name="ModuleType"></param>
        /// <returns></returns>
        private string TranslateModuleType(HWProductFunction ModuleType)
        {
            // Each listed category maps to a language resource key and DUMMY maps to null. Any
            // other value, such as NWC, returns the enum name of this.ModuleType.
            switch (ModuleType)
            {
                case HWProductFunction.DI:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_DIGITAL_I_O_MODULE");
                case HWProductFunction.AI:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_ANALOG_I_O_MODULE");
                case HWProductFunction.GW:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_NETWORK_MODULE");
                case HWProductFunction.ControlModule:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_POSITION_MODULES");
                case HWProductFunction.FC:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_FUNCTION_CARD");
                case HWProductFunction.PW:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_POWER_MODULE");
                case HWProductFunction.TP:
                    return UIFrameworkManager.LanguageManager.GetString("HWC_TEMPERATURE_MODULES");
                case HWProductFunction.DUMMY:
                    //地空模組
                    return null;
                default:
                    return this.ModuleType.ToString();
            }
        }


        /// <summary>
        /// 取得預設圖檔
        /// </summary>
        private BitmapImage GetDefaultImage()
        {
            string imgPath = string.Empty;
            // Any type other than NWC, PW and GW uses the DI picture. NWC picks a per-series
            // picture, and PW and GW use their type name.
            if (ModuleType != HWProductFunction.NWC && ModuleType != HWProductFunction.PW && ModuleType != HWProductFunction.GW)
            {
                imgPath = HWProductFunction.DI.ToString() + ".png";

            }
            else if (ModuleType == HWProductFunction.NWC)
            {
                // Reads DDF.Product.ProdSeries, so the DDF must be set. For an NWC module in
                // series S the file is NWC_S.png.
                imgPath = $"{ModuleType.ToString()}_{DDF.Product.ProdSeries.ToString()}.png";
            }
            else
            {
                imgPath = $"{ModuleType.ToString()}.png";
            }
            // The image is loaded from the application's resources through a pack URI, not from a
            // file system path.
            return new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/" + imgPath, UriKind.RelativeOrAbsolute));
        }
        #endregion

        #region Properties
        private string extensionNo;
        /// <summary>
        /// 自動模式下，IO設定的index
        /// </summary>
        public string ExtensionNo
        {
            get { return extensionNo; }
            set
            {
                extensionNo = value;
                OnPropertyChanged("ExtensionNo");
            }
        }

        private string _Name_UserDefine;
        public string Name_UserDefine
        {
            get { return _Name_UserDefine; }
            // Only NWC modules keep a user-defined name. Any other type stores an empty string,
            // and no change notification is raised either way.
            set
            {
                if (ModuleType == HWProductFunction.NWC)
                {
                    _Name_UserDefine = value;
                }
                else
                {
                    _Name_UserDefine = "";
                }
            }
        }

        private string moduleTypeName;
        /// <summary>
        /// 模組類別名稱，如：數位I/O模組、類比I/O模組、網路模組等等
        /// </summary>
        public string ModuleTypeName
        {
            get { return moduleTypeName; }
            set
            {
                moduleTypeName = value;
                OnPropertyChanged("ModuleTypeName");
            }
        }

        /// <summary>
        /// 廠牌型號名稱
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// DDF的版本號，如：v1.00
        /// </summary>
        public string DDFversion
        {
            get { return GetProperty(() => DDFversion); }
            set { SetProperty(() => DDFversion, value); }
        }

        private string moduleDescription;
        /// <summary>
        /// DDF檔的ProdDescr屬性，小型模組的下方顯示文字
        /// </summary>
        public string ModuleDescription
        {
            get { return moduleDescription; }
            set
            {
                moduleDescription = value;
                OnPropertyChanged("ModuleDescription");
            }
        }

        /// <summary>
        /// 備註
        /// </summary>
        public string Comment
        {
            get { return GetProperty(() => Comment); }
            set { SetProperty(() => Comment, value); }
        }

        /// <summary>
        /// 單接/雙接
        /// 單接即僅可上擴充機(上插)，雙接則可上下皆可。
        /// </summary>
        public SetupPosition SetupPosition { get; private set; }

        /// <summary>
        /// 此控制器內的子模組是否啟動/禁用
        /// </summary>
        public bool ModuleEnable
        {
            get { return moduleEnable; }
            set
            {
                moduleEnable = value;
                OnPropertyChanged("ModuleEnable");
            }
        }

        private bool enableStatusIsVisible;
        /// <summary>
        /// 可觀看到子模組是否啟動/禁用的Checkbox
        /// </summary>
        public bool EnableStatusIsVisible
        {
            get { return enableStatusIsVisible; }
            // Only AI, DI, GW, ControlModule and NWC_Q modules may show the enable checkbox. Any
            // other type is forced to false, but the notification is still sent.
            set
            {
                if (ModuleType == HWProductFunction.AI || ModuleType == HWProductFunction.DI || ModuleType == HWProductFunction.GW || ModuleType == HWProductFunction.ControlModule || ModuleType == HWProductFunction.NWC_Q)
                    enableStatusIsVisible = value;
                else
                    enableStatusIsVisible = false;
                OnPropertyChanged("EnableStatusIsVisible");
            }
        }

        public bool IsASSCMModule { get; set; }

        public bool IsDVPEN02SLModule { get; set; }

        /// <summary>
        /// Set only by the DDF constructor and cleared by Dispose; stays null for dummy modules.
        /// </summary>
        public HWinfo ModuleDDFHWInfo { get; private set; }

        private XElement generalRegisterDataXml;
        /// <summary>
        /// 一般暫存器資訊
        /// </summary>
        public XElement GeneralRegisterDataXml
        {
            get { return generalRegisterDataXml; }
            private set
            {
                generalRegisterDataXml = value;
                OnPropertyChanged("GeneralRegisterDataXml");
            }
        }

        private XElement rtuRegisterDataXml;
        /// <summary>
        /// RTU暫存器資訊
        /// </summary>
        public XElement RTURegisterDataXml
        {
            get { return rtuRegisterDataXml; }
            private set
            {
                rtuRegisterDataXml = value;
                OnPropertyChanged("RTURegisterDataXml");
            }
        }

        /// <summary>
        /// 模組的I/O總點數
        /// </summary>
        public int IOPoints { get; private set; }
        /// <summary>
        /// Set from the DDF or by SetDeviceModel. SetRegisterInfo and SetRegisterInfoCPU read them
        /// to build a range's bit suffix or end.
        /// </summary>
        public int InputPoints { get; internal set; }
        public int OutputPoints { get; internal set; }

        private int index;
        /// <summary>
        /// 模組之index值，如 0、1、2...等
        /// </summary>
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// 作為雙堆疊架構 & RTU模式中，channel index
        /// 只供IO Mapping使用，軟體後來計算得之
        /// </summary>
        public int CommModuleIndex_2ndProtocol { get; set; }

        /// <summary>
        /// 模組ID
        /// </summary>
        public object ID
        {
            get { return id; }
            set { id = value; }
        }



        private StatusIndicator statusIndicator;

        /// <summary>
        /// 狀態提醒物件
        /// </summary>
        public StatusIndicator StatusIndicator
        {
            get { return statusIndicator; }
            set
            {
                statusIndicator = value;
                OnPropertyChanged("StatusIndicator");
            }
        }

        private int idxOfRack;
        /// <summary>
        /// 第幾個機架
        /// </summary>
        public int IdxOfRack
        {
            get { return idxOfRack; }
            set
            {
                idxOfRack = value;
                OnPropertyChanged("IdxOfRack");
            }
        }

        /// <summary>
        /// 場匯或工業閘道器在選擇的時候，才會決定這值
        /// </summary>
        public FieldbusType FieldBusType { get; set; }

        /// <summary>
        /// 是否為地空模組
        /// </summary>
        public bool IsDummyModule { get; set; }

        /// <summary>
        /// 地空模組的類別
        /// </summary>
        public DUMMY_MODULE_TYPE DummyType { get; set; }

        /// <summary>
        /// 連結到DDF
        /// </summary>
        public DDF.DeviceDescription DDF { get; internal set; }

        /// <summary>
        /// 模組的通訊埠，目前只有NET模組可設置(通訊埠於HWC中，為「Comm」頁號)
        /// </summary>
        public ObservableCollection<PortBase> CommunicationPorts { get; set; }

        private bool isInRemoteRack;
        /// <summary>
        /// 是否為Remote機架
        /// </summary>
        public bool IsInRemoteRack
        {
            get { return isInRemoteRack; }
            set
            {
                // The setter ignores an unchanged value and ignores dummy modules. Otherwise the
                // card slots are rebuilt for the new rack kind before notification.
                if (value != isInRemoteRack && !IsDummyModule)
                {
                    isInRemoteRack = value;

                    // Workaroud here: Keep origin codes which include some bugs avoid have exception.
                    using (HWinfo tmpModuleInfo = new HWinfo(DDF, IsInRemoteRack))
                    {
                        // A fresh HWinfo for the new rack setting is used only for this rebuild
                        // and disposed right after; ModuleDDFHWInfo stays the one built in the
                        // constructor.
                        ReloadFunctionCardInfo(tmpModuleInfo, IsInRemoteRack, false);
                    }
                    // The model tested by IsThisModuleAS_SCMModule gets CurrentConsumption 37
                    // after any rack change. No other consumption value is recalculated here.
                    if (IsThisModuleAS_SCMModule())
                    {
                        this.CurrentConsumption = 37;
                    }
                    OnPropertyChanged("IsInRemoteRack");

                }
            }
        }

        /// <summary>
        /// True only for a GW module whose ModuleName equals the literal below exactly, case
        /// included.
        /// </summary>
        private bool IsThisModuleAS_SCMModule()
        {
            bool bRet = false;
            if (ModuleType == HWProductFunction.GW && this.ModuleName == "AS00SCM-A")
            {
                bRet = true;
            }
            return bRet;
        }

        private bool IsThisModuleDVPEN02_SLModule()
        {
            bool bRet = false;
            if (ModuleType == HWProductFunction.GW && this.ModuleName == "DVPEN02-SL")
            {
                bRet = true;
            }
            return bRet;
        }
        /// <summary>
        /// 是否該模組需要在modSetting視窗出現Com，如GW12
        /// </summary>
        public bool IsCompPortVisible { get; set; }

        private bool isOnline;
        /// <summary>
        /// 是否為線上模式掃瞄到
        /// </summary>
        public bool IsOnline
        {
            get { return isOnline; }
            set
            {
                // A dummy is hidden while online (Transparency 0) and shown while offline, while
                // real modules stay at 1. RefreshStatusHintMessage uses this to report an
                // unconfigured module.
                isOnline = value;
                Transparency = this.IsDummyModule?(isOnline ? 0 : 1):1;
                OnPropertyChanged("IsOnline");
            }
        }

        /// <summary>
        /// 是否從Online掃描回來
        /// </summary>
        public bool IsSyncBackFromOnLine { get; set; }

        public Visibility IsLabelVisible;

        /// <summary>
        /// 使用【Image】所取的該DDF模組的高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 使用【Image】所取的該DDF模組的寬度
        /// </summary>
        public int Width { get; set; }

        private BitmapImage moduleImage;
        /// <summary>
        /// 使用【Image】所取的該DDF模組的縮圖
        /// </summary>
        public BitmapImage ModuleImage
        {
            get { return moduleImage; }
            set
            {
                moduleImage = value;
                OnPropertyChanged("ModuleImage");
            }
        }

        /// <summary>
        /// 是否在中斷線上模式時繼續啟用線上模式之IOMapping表和暫存器位址的區塊(外部DDF設定檔比對成功時=>啟用，反之=>禁用 )
        /// </summary>
        private bool _isonline_IOMappingEnable;//此欄位主要用於IOMaping表
        public bool IsOnline_IOMappingEnable
        {
            get { return _isonline_IOMappingEnable; }
            set
            {
                // Equal values are dropped, so neither PropertyChanged nor
                // Event_IsOnline_IOMappingEnable_Changed fires twice for the same state.
                if (_isonline_IOMappingEnable != value)
                {
                    _isonline_IOMappingEnable = value;
                    OnPropertyChanged("IsOnline_IOMappingEnable");
                    Event_IsOnline_IOMappingEnable_Changed?.Invoke(this, EventArgs.Empty);//觸發事件
                }
            }
        }

        /// <summary>
        /// 網路卡之IP資訊
        /// </summary>
        public NetworkInfoManager NetworkInfoManager { get; internal set; }

        /// <summary>
        /// 輸入暫存器類別
        /// </summary>
        public RegisterType RegInputType { get; set; }

        /// <summary>
        /// 輸入暫存器的數量
        /// </summary>
        public int RegInputNum { get; set; }

        /// <summary>
        /// 輸入暫存器的開始位址
        /// </summary>
        public int RegInputAddressStart
        {
            get { return GetProperty(() => RegInputAddressStart); }
            set { SetProperty(() => RegInputAddressStart, value); }
        }

        /// <summary>
        /// 輸入暫存器的終止位址
        /// </summary>
        public int RegInputAddressEnd { get; set; }

        /// <summary>
        /// 輸入暫存器的長度
        /// </summary>
        public int RegInputAddressLength { get; set; }

        private string regInputAddressRange;
        /// <summary>
        /// 輸入暫存器的字串範圍：
        /// 如果是該商品型號並不支援 輸入暫存器 的話，會顯示 "-"
        /// </summary>
        public string RegInputAddressRange
        {
            get { return regInputAddressRange; }
            // The stored text depends on RegInputAddressLength at the moment of assignment. With
            // length 0 any value becomes "-", so the length must be set before the range.
            set
            {
                //如果LEN為0，則不顯示
                if (RegInputAddressLength == 0)
                {
                    regInputAddressRange = NoAddressRange;
                }
                else
                {
                    regInputAddressRange = value;
                }
                OnPropertyChanged("RegInputAddressRange");
            }
        }

        /// <summary>
        /// 輸出寄存器類別
        /// </summary>
        public RegisterType RegOutputType { get; set; }

        /// <summary>
        /// 輸出暫存器的數量
        /// </summary>
        public int RegOutputNum { get; set; }

        /// <summary>
        /// 輸出暫存器的開始位址
        /// </summary>
        public int RegOutputAddressStart
        {
            get { return GetProperty(() => RegOutputAddressStart); }
            set { SetProperty(() => RegOutputAddressStart, value); }
        }

        /// <summary>
        /// 輸出暫存器的終止位址
        /// </summary>
        public int RegOutputAddressEnd { get; set; }

        /// <summary>
        /// 輸出暫存器的長度
        /// </summary>
        public int RegOutputAddressLength { get; set; }

        private string regOutputAddressRange;
        /// <summary>
        /// 輸入寄存器的字串範圍
        /// </summary>
        public string RegOutputAddressRange
        {
            get { return regOutputAddressRange; }
            // Same rule as RegInputAddressRange, but keyed on RegOutputAddressLength.
            set
            {
                //如果LEN為0，則不顯示
                if (RegOutputAddressLength == 0)
                {
                    regOutputAddressRange = NoAddressRange;
                }
                else
                {
                    regOutputAddressRange = value;
                }
                OnPropertyChanged("RegOutputAddressRange");
            }
        }

        private XElement ioMappingXmlInfo;
        /// <summary>
        /// 存IO Mapping更改紀錄的XML
        /// </summary>
        public XElement IOMappingXmlInfo
        {
            get { return ioMappingXmlInfo; }
            set
            {
                ioMappingXmlInfo = value;
                OnPropertyChanged("IOMappingXmlInfo");
            }
        }
        public Project_IOMappingTable ProjectIOMappingTable { get; set; }

        public HWProductFunction ModuleType { get; set; }
        /// <summary>
        /// 模組的寬度值
        /// </summary>
        public int ModuleWidth { get; private set; }
        public int CurrentConsumption { get; private set; }
        public int ExtCurrentConsumption { get; private set; }

        /// <summary>
        /// true : 支援功能卡插拔
        /// false : 不支援功能卡插拔
        /// </summary>
        public bool IsSupportExtenCard { get; internal set; }
        /// <summary>
        /// 功能卡Slot數
        /// </summary>
        public int CardSlotQuan { get; internal set; }
        /// <summary>
        /// 功能卡manager
        /// </summary>
        public IFuncCardManagercs FunctionCardManager { get; set; }

        private ObservableCollection<IFunctionCardBase> fcardBaseList;
        /// <summary>
        /// 拓展插卡list
        /// </summary>
        public ObservableCollection<IFunctionCardBase> FCCardBaseList
        {
            get { return fcardBaseList; }
            set
            {
                fcardBaseList = value;
                OnPropertyChanged("FCCardBaseList");
            }
        }
        
        /// <summary>
        /// Checks the module's own network first, then the selected card of each slot, stopping at
        /// the first match.
        /// </summary>
        public bool IsSupportFieldbus(FieldbusType fieldbusType)
        {
            bool bIsSupportType = false;

            // Relies on NetworkInfoManager, which LoadModuleInfoFromDDF creates only for NWC and
            // GW modules.
            bIsSupportType = NetworkInfoManager.IsSupportFieldbusType(fieldbusType);

            if (!bIsSupportType)
            {
                // Slots are consulted only when a manager exists and CardSlotQuan is non-zero. A
                // slot whose card has no NetworkInfoManager is skipped.
                if (FunctionCardManager != null && CardSlotQuan != 0)
                {
                    for (int i = 0; i < CardSlotQuan; i++)
                    {
                        IFunctionCardBase fc_port = this.FunctionCardManager.GetFCInfoBySlot(i).GetUserSelectFunctinCard();
                        if (fc_port.NetworkInfoManager != null)
                        {
                            bIsSupportType = fc_port.NetworkInfoManager.IsSupportFieldbusType(fieldbusType);
                            if (bIsSupportType)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return bIsSupportType;
        }
        /// <summary>
        /// 用來決定工業閘道器上插場匯模組時，拓展卡的功能卡型號要自適
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        public bool AutoInstallFunctionCardByFieldbus(FieldbusType fieldbusType)
        {
            // Returns false without changing anything unless the module supports cards and has a
            // manager; otherwise the manager decides which default card to insert.
            bool bRet = false;
            if (IsSupportExtenCard)
            {
                if (FunctionCardManager != null)
                {
                    bRet = FunctionCardManager.InsertDefaultFunctionCardByFiedbus(fieldbusType);
                }
            }

            return bRet;
        }

        public int OperationStatus { get; }
        public int Error { get; }

        /// <summary>
        /// 實際模組的韌體版本 【FWVersion】
        /// </summary>
        public string FWVersion
        {
            get { return GetProperty(() => FWVersion); }
            set { SetProperty(() => FWVersion, value); }
        }

        /// <summary>
        /// 實際模組的硬體版本 【HWVersion】
        /// </summary>
        public string HWVersion
        {
            get { return GetProperty(() => HWVersion); }
            set { SetProperty(() => HWVersion, value); }
        }


        private BitmapImage functionCardImage_Slot1;
        /// <summary>
        /// 憑插拔功能卡的變動進行顯示
        /// </summary>
        public BitmapImage FunctionCardImage_Slot1
        {
            get { return functionCardImage_Slot1; }
            set
            {
                functionCardImage_Slot1 = value;
                OnPropertyChanged("FunctionCardImage_Slot1");
            }
        }

        private BitmapImage functionCardImage_Slot2;
        /// <summary>
        /// 憑插拔功能卡的變動進行顯示
        /// </summary>
        public BitmapImage FunctionCardImage_Slot2
        {
            get { return functionCardImage_Slot2; }
            set
            {
                functionCardImage_Slot2 = value;
                OnPropertyChanged("FunctionCardImage_Slot2");
            }
        }

        private double transparency;
        public double Transparency
        {
            get { return transparency; }
            set
            {
                transparency = value;
                OnPropertyChanged("Transparency");
            }
        }

        #endregion


        /// <summary>
        /// Mismatch takes priority over error and warning. On a transparent module (an online
        /// dummy) a mismatch reads as an unconfigured module; otherwise it reads as a different
        /// configuration.
        /// </summary>
        private void RefreshStatusHintMessage()
        {
            if (statusIndicator.StatusMatch == StatusIndicator.STATUS_MATCH.MISMATCH)
            {
                if (transparency < 1)
                {
                    StatusHintMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UNCONFIGURED_MODULE_DETECTED");
                }
                else { StatusHintMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_DIFF_CONFIGURATION"); }
            }
            else
            {
                // Error wins over warning. When match and error are both NORMAL or HIDE_ICON the
                // hint is cleared to null, and any other combination keeps the previous text.
                if (statusIndicator.StatusError == StatusIndicator.STATUS_ERROR.ERROR)
                {
                    StatusHintMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_STATUS_ERROR");
                }
                else if (statusIndicator.StatusError == StatusIndicator.STATUS_ERROR.WARING)
                {
                    StatusHintMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_STATUS_WARNING");
                }
                else if ((statusIndicator.StatusMatch == StatusIndicator.STATUS_MATCH.HIDE_ICON) ||
                    statusIndicator.StatusMatch == StatusIndicator.STATUS_MATCH.NORMAL)
                {
                    if (statusIndicator.StatusError == StatusIndicator.STATUS_ERROR.HIDE_ICON || statusIndicator.StatusError == StatusIndicator.STATUS_ERROR.NORMAL)
                    {
                        StatusHintMessage = null;
                    }
                }
            }
        }
        #region IControllerModuleBase

        /// <summary>
        /// The copy is made by the Event_GetCloneModuleInstance handler; this method only resets
        /// the identity and register addresses. With no handler attached the result is null.
        /// </summary>
        public IControllerModuleBase Clone()
        {
            //先geenerate一個ControllerModule，只載入ddf內的基本訊息
            var cloneModuleInstance = (ControllerModule)this.Event_GetCloneModuleInstance?.Invoke(this);

            if (cloneModuleInstance != null)
            {
                //ID動態產生
                cloneModuleInstance.id = Guid.NewGuid();
                //Index由系統控制，CurrentCongurationModuleCollection.cs 643行，先便不補上
                //清空MappingIO，CurrentCongurationModuleCollection.cs 648行
                cloneModuleInstance.RegInputAddressStart = 0;
                cloneModuleInstance.RegInputAddressEnd = 0;
                // This goes through the range setter, so it becomes "-" if the copy's
                // RegInputAddressLength is 0 and an empty string otherwise; the output line below
                // follows the same rule.
                cloneModuleInstance.RegInputAddressRange = "";
                cloneModuleInstance.RegOutputAddressStart = 0;
                cloneModuleInstance.RegOutputAddressEnd = 0;
                cloneModuleInstance.RegOutputAddressRange = "";
                //Name_UserDefine由系統控制，CurrentCongurationModuleCollection.cs 656行，先便不補上
                //ExtensionNo由系統控制，CurrentCongurationModuleCollection.cs 657行，先便不補上
                //IsCompPortVisible由系統控制，CurrentCongurationModuleCollection.cs 665行，先便不補上
                //ModuleEnable由系統控制，CurrentCongurationModuleCollection.cs 673行，先便不補上
            }
            return cloneModuleInstance;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// 模組於機架上的位置，
        /// </summary>
        /// <param name="rackNo">機架號碼; 1 ~ 126</param>
        /// <param name="slotNo">機架位置號碼;
        /// 皆為本機擴充機(正,負)
        /// [1~16,17~31] for AH台式
        /// [17~30,31~44] for 高密度機架式 CPU+EX
        /// [38~53,54~61]  模組於高密度ES
        /// 遠端機架 [1~x]
        /// </param>
        public void GetModuleLocation(out int rackNo, out int slotNo)
        {
            // The DDF's ProdClass decides the numbering. ES_MASTER counts racks from 1 and moves
            // negative slot indexes into the 100 range; every other class returns IdxOfRack and
            // Index unchanged.
            switch (TypeHelper.ToProdClass(this.DDF.Product.ProdClass, false))
            {
                case ProductClassCode.ES_MASTER:
                    rackNo = this.IdxOfRack + 1;//高密度CPU視為ES Rack
                    slotNo = this.Index;
                    if (slotNo < 0)
                    {
                        // Example: Index -3 gives slotNo 100 + 3 - 1 = 102, and -1 gives 100.
                        slotNo = 100 + Math.Abs(slotNo) - 1;
                    }
                    break;
                case ProductClassCode.ADMIXTURE_MODULE:
                case ProductClassCode.NON_CONTROLLER:
                case ProductClassCode.EX_MASTER:
                case ProductClassCode.RACK:
                case ProductClassCode.REMOTE_MASTER:
                default:
                    rackNo = this.IdxOfRack;
                    slotNo = this.Index;
                    break;
            }
        }


        /// <summary>
        /// 將字串轉換為register的始末index
        /// </summary>
        /// <param name="regRange"></param>
        /// <param name="isInput"></param>
        /// <returns></returns>
        public bool InterpreteRegisterRangeToRegisterInfo(string regRange, bool isInput)
        {
            bool actionResult = true;

            // An empty range is rejected only when the DDF length says registers exist. With
            // length 0 it falls through every branch, and true is returned with nothing changed.
            if (isInput)
            {
                if (string.IsNullOrEmpty(regRange) && this.RegInputAddressLength > 0)
                {
                    return actionResult = false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(regRange) && this.RegOutputAddressLength > 0)
                {
                    return actionResult = false;
                }
            }

            int addressLength = 0;
            // Upper-casing lets lower-case text be typed. The first character is then read as the
            // register type letter and the rest as the number.
            regRange = regRange?.ToUpper();

            var typeStr = string.Empty;
            RegisterType outType;
            //single module
            if (!string.IsNullOrEmpty(regRange) && !regRange.Contains('-'))
            {
                // Text without '-' is a single address. Only its first character is tried as the
                // type, and "d100" sets start and end to 100. A non-numeric tail makes
                // Convert.ToInt32 throw FormatException.
                typeStr = regRange.Substring(0, 1);
                if (!Enum.TryParse(typeStr, true, out outType))
                {
                    return actionResult = false;
                }

                if (isInput)
                {
                    RegInputType = outType;
                    RegInputAddressStart = Convert.ToInt32(regRange.Substring(1, regRange.Length - 1));
                    RegInputAddressEnd = RegInputAddressStart;

                    addressLength = 1;

                    // A single address fits only a module whose DDF length is 1, unless
                    // RegOutputType is D. On a mismatch the DDF length is kept, SetRegisterInfo
                    // rewrites the range from the new start, and false is returned.
                    if (RegInputAddressLength != addressLength && RegOutputType != RegisterType.D)
                    {
                        actionResult = false;
                        SetRegisterInfo(RegInputAddressStart, RegInputAddressLength, true);
                    }
                    else
                    {
                        // Set to 1 even when the D exception let a different DDF length through.
                        RegInputAddressLength = 1;
                        RegInputAddressRange = regRange;
                    }
                }
                else
                {
                    RegOutputType = outType;
                    RegOutputAddressStart = Convert.ToInt32(regRange.Substring(1, regRange.Length - 1));
                    RegOutputAddressEnd = RegOutputAddressStart;

                    addressLength = 1;

                    if (RegOutputAddressLength != addressLength && RegOutputType != RegisterType.D)
                    {
                        actionResult = false;
                        SetRegisterInfo(RegOutputAddressStart, RegOutputAddressLength, false);
                    }
                    else
                    {
                        RegOutputAddressLength = 1;
                        RegOutputAddressRange = regRange;
                    }
                }
            }
            //No Support Address
            else if (regRange == NoAddressRange)
            {
                // "-" is accepted only when that direction has length 0. Otherwise the stored
                // start and length are reapplied through SetRegisterInfo and false is returned.
                addressLength = 0;
                if (isInput)
                {
                    if (RegInputAddressLength != addressLength)
                    {
                        actionResult = false;
                        SetRegisterInfo(RegInputAddressStart, RegInputAddressLength, true);
                    }
                    else
                    {
                        regInputAddressRange = regRange;
                    }
                }
                else
                {
                    if (RegOutputAddressLength != addressLength)
                    {
                        actionResult = false;
                        SetRegisterInfo(RegOutputAddressStart, RegOutputAddressLength, false);
                    }
                    else
                    {
                        RegOutputAddressRange = regRange;
                    }
                }
            }
            //Multi slot
            else if (!String.IsNullOrEmpty(regRange))
            {
                // Exactly two parts are required. Text such as "D1-D2-D3" changes nothing and
                // still returns true.
                string[] rangeArray = regRange?.Split('-');
                if (rangeArray.Count() == 2)//如果是多筆的話
                {
                    typeStr = rangeArray[0].Substring(0, 1);
                    if (!Enum.TryParse(typeStr, true, out outType))
                    {
                        return false;
                    }

                    if (isInput)
                    {
                        RegInputType = outType;
                        var subAddressStart = rangeArray[0].Substring(1, rangeArray[0].Length - 1);
                        var subAddressEnd = rangeArray[1].Substring(1, rangeArray[1].Length - 1);
                        //ES2 暫存器位址範圍到XXXXX.YY時以。(小數點前面的數字)為主。
                        //例：輸入位置為X2.0-X45.5時，ES2區段會去檢查X45(小數點前面的數字)的長度是否合理。
                        if (subAddressStart.Contains('.') || subAddressEnd.Contains('.'))
                        {
                            // Everything from the first '.' is cut, so "D2.0-D45.5" is checked as
                            // words 2 to 45, a length of 44.
                            subAddressStart = subAddressStart.Contains('.') ? subAddressStart.Remove(subAddressStart.IndexOf('.'), subAddressStart.Length - subAddressStart.IndexOf('.')) : subAddressStart;
                            subAddressEnd = subAddressEnd.Contains('.') ? subAddressEnd.Remove(subAddressEnd.IndexOf('.'), subAddressEnd.Length - subAddressEnd.IndexOf('.')) : subAddressEnd;
                        }
                        RegInputAddressStart = Convert.ToInt32(subAddressStart);
                        RegInputAddressEnd = Convert.ToInt32(subAddressEnd);

                        //AHW01ES4 EX2，這兩片ES擴充機可在ES區插入/IO Mapping中，輸入位置可能會填寫小數點後面的數字
                        //ES2 暫存器位址範圍到XXXXX.YY時以Xarray第一個(小數點前面的數字)為主。
                        //例：輸入位置為X2.0-X45.5時，ES4 & ES5區段會去檢查X45.5(小數點後面的數字)的長度是否合理。

                        addressLength = RegInputAddressEnd - RegInputAddressStart + 1;

                        // Example: "D100-D115" gives length 16. If the DDF length differs and
                        // RegOutputType is not D, the DDF length wins and SetRegisterInfo rebuilds
                        // the text. The result is false, except for ProductSeries_DVP series,
                        // which count as valid.
                        if ((addressLength != RegInputAddressLength) && RegOutputType != RegisterType.D)
                        {
                            SetRegisterInfo(RegInputAddressStart, RegInputAddressLength, true);
                            if (ProductSeries_DVP.Contains(DDF.Product.ProdSeries))//DVP長度不一致時當作有效字串，顯示orange
                            { }
                            else
                            { actionResult = false; }
                        }
                        else
                        {
                            // On a match, the typed text is kept as entered (upper-cased),
                            // including any bit suffix.
                            RegInputAddressLength = RegInputAddressEnd - RegInputAddressStart + 1;
                            RegInputAddressRange = regRange;
                        }
                    }
                    else
                    {
                        RegOutputType = outType;
                        var subAddressStart = rangeArray[0].Substring(1, rangeArray[0].Length - 1);
                        var subAddressEnd = rangeArray[1].Substring(1, rangeArray[1].Length - 1);
                        //ES2 暫存器位址範圍到XXXXX.YY時以xArray(小數點前面的數字)為主。
                        //例：輸入位置為X2.0-X45.5時，ES2區段會去檢查X45.5(小數點前面的數字)的長度是否合理。
                        if (subAddressStart.Contains('.') || subAddressEnd.Contains('.'))
                        {
                            subAddressStart = subAddressStart.Contains('.') ? subAddressStart.Remove(subAddressStart.IndexOf('.'), subAddressStart.Length - subAddressStart.IndexOf('.')) : subAddressStart;
                            subAddressEnd = subAddressEnd.Contains('.') ? subAddressEnd.Remove(subAddressEnd.IndexOf('.'), subAddressEnd.Length - subAddressEnd.IndexOf('.')) : subAddressEnd;
                        }
                        RegOutputAddressStart = Convert.ToInt32(subAddressStart);
                        RegOutputAddressEnd = Convert.ToInt32(subAddressEnd);
                        addressLength = RegOutputAddressEnd - RegOutputAddressStart + 1;
                        // The output side mirrors the input rules, including the D exception and
                        // the ProductSeries_DVP leniency.
                        if ((addressLength != RegOutputAddressLength) && RegOutputType != RegisterType.D)
                        {
                            SetRegisterInfo(RegOutputAddressStart, RegOutputAddressLength, false);
                            if (ProductSeries_DVP.Contains(DDF.Product.ProdSeries))//DVP長度不一致時當作有效字串，顯示orange
                            { }
                            else
                            { actionResult = false; }
                        }
                        else
                        {
                            RegOutputAddressLength = RegOutputAddressEnd - RegOutputAddressStart + 1;
                            RegOutputAddressRange = regRange;
                        }
                    }

                }
            }
            return actionResult;
        }

        /// <summary>
        /// 配置暫存器
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="length"></param>
        /// <param name="isInput"></param>
        public void SetRegisterInfo(int startAddr, int length, bool isInput)
        {

            // A length of 0 or less clears the numbers for that direction instead. The input range
            // text then follows its setter's "-" rule.
            if (length > 0)//LEN大於0表示有輸入或輸出配置
            {
                if (isInput)
                {
                    RegInputAddressStart = startAddr;
                    RegInputAddressLength = length;
                    // The end is inclusive: start 10 with length 4 ends at 13.
                    RegInputAddressEnd = RegInputAddressStart + RegInputAddressLength - 1;

                    // DI text depends on the series. With bit suffixes, the end word carries the
                    // last used bit; without them, the end is counted from the point total.
                    if (ModuleType == HWProductFunction.DI)
                    {
                        // Example: start 0, length 2 and 24 inputs give end 1, and 24 % 16 = 8
                        // gives bit 7, so the text is D0.0-D1.7. With 32 inputs the suffix is .15.
                        if (dotBitLength > 0)
                        {
                            //SE-EN01固定指定輸入depth為64，但實際上等於本質點數所對應的道數
                            if (this.InputPoints % Bit_Length_16 == 0)
                            {
                                RegInputAddressRange = RegInputType.ToString() + RegInputAddressStart.ToString() + ".0-" + RegInputType.ToString() + RegInputAddressEnd.ToString() + ".15";
                            }
                            else
                            {
                                RegInputAddressRange = RegInputType.ToString() + RegInputAddressStart.ToString() + ".0-" + RegInputType.ToString() + RegInputAddressEnd.ToString() + "." + ((this.InputPoints % Bit_Length_16 - 1)).ToString();
                            }
                        }
                        else
                        {
                            // End is recomputed from InputPoints, replacing the length-based
                            // value. The text after the dash is InputPoints written in base
                            // numberSystem, so 16 inputs in octal print as 20.
                            RegInputAddressEnd = RegInputAddressStart + InputPoints - 1;

                            RegInputAddressRange = RegInputType.ToString() + RegInputAddressStart.ToString() + "-" + RegInputType.ToString() + Convert.ToString(InputPoints, numberSystem);
                        }
                    }
                    else if (ModuleType == HWProductFunction.NWC && dotBitLength == 0)//DVP無須小數點
                    {
                        // NWC modules in ProductSeries_DVP series also count from the point total,
                        // but print InputPoints - 1 in base numberSystem, so 16 inputs end at 17
                        // in octal.
                        RegInputAddressEnd = RegInputAddressStart + InputPoints - 1;

                        RegInputAddressRange = RegInputType.ToString() + RegInputAddressStart.ToString() + "-" + RegInputType.ToString() + Convert.ToString(InputPoints - 1, numberSystem);
                    }
                    else
                    {
                        // Any other case prints the numeric start and end in decimal after the
                        // type letter, as in D100-D115.
                        RegInputAddressRange = RegInputType.ToString() + RegInputAddressStart.ToString() + "-" + RegInputType.ToString() + RegInputAddressEnd.ToString();
                    }

                }
                else
                {
                    RegOutputAddressStart = startAddr;
                    RegOutputAddressLength = length;
                    RegOutputAddressEnd = startAddr + length - 1;

                    if (ModuleType == HWProductFunction.DI)
                    {
                        if (dotBitLength > 0)
                        {
                            //SE-EN01固定指定輸入depth為64，但實際上等於本質點數所對應的道數
                            if ((this.OutputPoints % Bit_Length_16) == 0)
                            {
                                RegOutputAddressRange = RegOutputType.ToString() + RegOutputAddressStart.ToString() + ".0-" + RegOutputType.ToString() + RegOutputAddressEnd.ToString() + ".15";
                            }
                            else
                            {
                                RegOutputAddressRange = RegOutputType.ToString() + RegOutputAddressStart.ToString() + ".0-" + RegOutputType.ToString() + RegOutputAddressEnd.ToString() + "." + ((this.OutputPoints % Bit_Length_16 - 1)).ToString();
                            }
                        }
                        else
                        {
                            RegOutputAddressEnd = startAddr + OutputPoints - 1;
                            RegOutputAddressRange = RegOutputType.ToString() + RegOutputAddressStart.ToString() + "-" + RegOutputType.ToString() + Convert.ToString(OutputPoints, numberSystem);
                        }

                    }
                    else if (ModuleType == HWProductFunction.NWC && dotBitLength == 0)//DVP無須小數點
                    {
                        RegOutputAddressEnd = startAddr + OutputPoints - 1;
                        RegOutputAddressRange = RegOutputType.ToString() + RegOutputAddressStart.ToString() + "-" + RegOutputType.ToString() + Convert.ToString(OutputPoints - 1, numberSystem);
                    }
                    else
                    {
                        RegOutputAddressRange = RegOutputType.ToString() + RegOutputAddressStart.ToString() + "-" + RegOutputType.ToString() + RegOutputAddressEnd.ToString();
                    }
                }
            }
            else//LEN等於0，表示無對應暫存器配置,清除為0
            {
                if (isInput)
                {
                    RegInputAddressStart = 0;
                    RegInputAddressEnd = 0;
                    RegInputAddressRange = string.Empty;
                }
                else
                {
                    RegOutputAddressStart = 0;
                    RegOutputAddressEnd = 0;
                    regOutputAddressRange = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds default ranges starting at word 0 for both directions from the point counts. The
        /// numeric start and end fields are not touched.
        /// </summary>
        public void SetRegisterInfo_CPU_LoadDefault()
        {
            SetRegisterInfoCPU(true);
            SetRegisterInfoCPU(false);
        }

        private void SetRegisterInfoCPU(bool isInput)//CPU機接在第10個會出現錯誤
        {
            if (isInput)
            {
                // Nothing is written when the DDF gives this direction no length, so the range
                // keeps its previous text.
                if (this.RegInputAddressLength > 0)
                {
                    // Example: 24 inputs give 1 full word plus 8 bits, so the range is D0.0-D1.7.
                    // 32 inputs give 2 words and end at D1.15.
                    int reginput1 = this.InputPoints / 16;
                    int reginput2 = this.InputPoints % 16;

                    if (reginput2 == 0)
                    {
                        RegInputAddressRange = RegInputType.ToString() + "0.0-" + RegInputType.ToString() + (reginput1 - 1).ToString() + ".15";
                    }
                    else
                    {
                        RegInputAddressRange = RegInputType.ToString() + "0.0-" + RegInputType.ToString() + reginput1.ToString() + "." + (reginput2 - 1).ToString();
                    }
                }

            }
            else
            {
                if (RegOutputAddressLength > 0)
                {
                    int regOutput1 = this.OutputPoints / 16;
                    int regOutput2 = this.OutputPoints % 16;

                    if (regOutput2 == 0)
                    {
                        RegOutputAddressRange = RegOutputType.ToString() + "0.0-" + RegOutputType.ToString() + (regOutput1 - 1).ToString() + ".15";
                    }
                    else
                    {
                        RegOutputAddressRange = RegOutputType.ToString() + "0.0-" + RegOutputType.ToString() + regOutput1.ToString() + "." + (regOutput2 - 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 寫回
        /// </summary>
        /// <returns></returns>
        public XElement SaveIOMappingInfo()
        {
            // Returns null when no handler is attached.
            return Event_SaveIOMappingTableToXml?.Invoke(this);
        }

        /// <summary>
        /// 由xml讀取mapping的值
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public bool LoadIOMappingInfo(XElement xml)
        {
            // Invoked without a null check, so a handler must be attached before loading.
            return Event_TempLoadIOMappingTableToXml.Invoke(xml);
        }

        /// <summary>
        /// IO mapping表用的，編譯時
        /// </summary>
        public Project_IOMappingTable SaveIOMappingTableLatestSaveStructure()
        {
            return Event_SaveIOMappingTableLatestSaveStructure?.Invoke();
        }

        public virtual void GetModuleDataExchangeInfo(out List<IDataExchInfo> dataExchangeInfoList)
        {
            // The list is null when no handler is attached.
            dataExchangeInfoList = this.Event_GetModuleDataExchangeInfo?.Invoke();
        }


        /// <summary>
        /// Only the selection is matched against HWModels by ProductType. Points, width and
        /// currents come straight from the argument, even when no match is found and
        /// SelectedDeviceModel becomes null.
        /// </summary>
        public virtual void SetDeviceModel(DeviceModel model)
        {
            SelectedDeviceModel = HWModels.FirstOrDefault(x => x.ProductType == model.ProductType);
            InputPoints = model.DIPoints;
            OutputPoints = model.DOPoints;
            ModuleWidth = model.Width;
            CurrentConsumption = model.CurrentConsumption;
            ExtCurrentConsumption = model.ExtCurrentConsumption;
        }

        /// <summary>
        /// 用來自決工業閘道器，上插多少遠場module
        /// </summary>
        /// <param name="fieldbusType">当前的现场总线类型</param>
        /// <returns>返回扩展机架中允许插入的最大模块数量,允许插入则返回具体数字,不允许插入则返回为null</returns>
        public Nullable<int> Method_GetMaxRemoteRackAmountFromParameterByFieldbus(FieldbusType fieldbusType)
        {
            Nullable<int> genValue;
            genValue = default(Nullable<int>);
            
            // Only NWC modules ask the handler. Any other type, or a missing handler, yields null,
            // which the return contract treats as no remote modules allowed.
            if (this.ModuleType == HWProductFunction.NWC)
            {
                genValue = Event_GetMaxRemoteRackAmountFromParameterByFieldbus?.Invoke(fieldbusType, this);
            }
            return genValue;
        }
        /// <summary>
        /// Handles the manager's card change. The slot's entry is replaced first because the image
        /// refresh, the master rules and the outward event all read the updated list.
        /// </summary>
        private void Method_Event_ChangeFunctionCard(FuncCardPortInfo fcPortInfo)
        {
            int slotIdx = fcPortInfo.SlotIndex;
            // SlotIndex is 0-based and must lie within FCCardBaseList. Both images are then
            // re-read, which needs entries 0 and 1.
            FCCardBaseList[slotIdx] = fcPortInfo.UserSelectItem;

            FunctionCardImage_Slot1 = FCCardBaseList[0].SlotImage;
            FunctionCardImage_Slot2 = FCCardBaseList[1].SlotImage;

            UpdateFunctionCardIsAbleToBeMaster(fcPortInfo);

            // Recorded on the manager before the outward event, so Event_ChangeFunctionCard
            // handlers can read which slot changed.
            FunctionCardManager.UpdateCardIdx = slotIdx;

            Event_ChangeFunctionCard?.Invoke(this);
        }

        /// <summary>
        /// 用於"變異"韌體版本時的邏輯
        /// </summary>
        /// <param name="newVersion">Login後取得的版本 之後此版本將取代商品型號中顯示的版本，以顯示已發佈過之版本</param>
        public void Method_EventChangeFirmwareVersion(string newVersion)
        {
           // The order matters. The DDF is switched to the new version before ModuleDescription is
           // re-read from ModuleDDFHWInfo, and listeners are told last.
           DDFversion = newVersion;
           DDF.ChangeFirmwareVersion(DDFversion);
           ModuleDescription = ModuleDDFHWInfo.ProdDescrName;
           Event_FirmwareVersionChanged?.Invoke(newVersion);
       }
       
        /// <summary>
        ///     === function card is able to be master change rule ===
        ///   fc 為支援 EIP的FC，且
        ///     1. NWC本體為支援EIP的GW，且為local機構
        ///     2. NWC本體為支援EIP的NET，且為remote機構
        /// </summary>
        /// <param name="fcPort"></param>
        private void UpdateFunctionCardIsAbleToBeMaster(FuncCardPortInfo fcPort)
        {
            // NWC sets only the local flag. GW sets the first remote flag in a local rack and the
            // second in a remote rack. Any other type passes all three as false.
            bool bIsLocalBEableToBeMaster = false;
            bool bIsRemoteBEableToBeMaster_1 = false;
            bool bIsRemoteBEableToBeMaster_2 = false;

            if (this.ModuleType == HWProductFunction.NWC)
            {
                bIsLocalBEableToBeMaster = true;
            }
            if (this.ModuleType == HWProductFunction.GW)
            {
                if (IsInRemoteRack)
                {
                    //in remote, then bus extension is able to be used as master
                    bIsRemoteBEableToBeMaster_2 = true;
                }
                else if (!IsInRemoteRack)
                {
                    //if NWC 本體 is in local rack, both bus extensions can be a master (EIP, ETN).
                    bIsRemoteBEableToBeMaster_1 = true;
                }
            }

            fcPort.UpdateIsAbleToBeMaster(bIsLocalBEableToBeMaster, bIsRemoteBEableToBeMaster_1, bIsRemoteBEableToBeMaster_2);
        }
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Texts are refreshed only when the sender is that LanguageManager type and its
            // culture name parses as a LanguageType once '-' becomes '_'. For example, "en-US" is
            // tried as "en_US".
            if (sender is PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager lmgr)
            {
                LanguageType cultureNameAsEnm;
                if (Enum.TryParse<LanguageType>(lmgr.CurrentCulture.Name.Replace("-", "_"), true, out cultureNameAsEnm))
                {
                    if (ModuleDDFHWInfo != null)
                    {
                        ModuleDescription = ModuleDDFHWInfo.ProdDescrName;
                        GeneralRegisterDataXml = ModuleDDFHWInfo.GetGeneralRegisterDataXml();
                        RTURegisterDataXml = ModuleDDFHWInfo.GetRTURegisterDataXml();
                    }
                }
            }
            // These two run on every language event, whatever the sender, so the category name and
            // the hint follow the current language.
            ModuleTypeName = TranslateModuleType(this.ModuleType);
            this.RefreshStatusHintMessage();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local first, so an unsubscribe on another thread cannot null it
        /// between the check and the call.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Runs the same cleanup whether called from Dispose or the finalizer; disposedValue makes
        /// every later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.statusIndicator != null)
                {
                    // Handlers are removed first, so no status or language event reaches a
                    // half-disposed module.
                    this.statusIndicator.PropertyChanged -= StatusIndicator_PropertyChanged;
                }

                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;

                if (this.FunctionCardManager != null)
                {
                    this.FunctionCardManager.Event_ChangeFunctionCard -= Method_Event_ChangeFunctionCard;
                    this.FunctionCardManager.Dispose();
                    this.FunctionCardManager = null;
                }

                // Each card entry is disposed before the list is cleared and dropped; null entries
                // are skipped.
                if (this.FCCardBaseList != null)
                {
                    foreach (var item in FCCardBaseList)
                    {
                        if (item != null)
                            item.Dispose();
                    }
                    this.FCCardBaseList.Clear();
                    this.FCCardBaseList = null;
                }

                this.FunctionCardImage_Slot1 = null;
                this.FunctionCardImage_Slot2 = null;

                if (this.NetworkInfoManager != null)
                {
                    this.NetworkInfoManager.Dispose();
                    this.NetworkInfoManager = null;
                }

                if (this.ModuleDDFHWInfo != null)
                {
                    this.ModuleDDFHWInfo.Dispose();
                    this.ModuleDDFHWInfo = null;
                }

                this.ModuleImage = null;

                // The DDF passed to the constructor is disposed here, so it must not still be in
                // use by another module.
                if (this.DDF != null)
                {
                    this.DDF.Dispose();
                    this.DDF = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer path performs the full cleanup through Dispose(false).
        /// </summary>
        ~ControllerModuleBase()
        {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion
    }
}
