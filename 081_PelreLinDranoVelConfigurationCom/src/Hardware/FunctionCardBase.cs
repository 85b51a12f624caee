/*
 * Models one function-card slot, built either from a device description or, when none is given, as
 * a dummy "no card selected" placeholder. The constructor sets defaults, then FillDDFData derives
 * type, name, description, current draw and images from the description, falling back to bundled
 * images when it has no front view. Each instance subscribes to the language manager's
 * LanguageChanged event and rebuilds its localized texts there. Dispose releases the network info
 * manager, description and module info and removes that subscription. Some properties are stored
 * through the base class's GetProperty/SetProperty helpers, while plain auto-properties bypass
 * them.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using System.Text;


namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class FunctionCardBase : NotifyPropertyChangedModel,IFunctionCardBase, IDisposable
    {
        /// <summary>
        /// 多语言需要陎的第一筆資料，用來當初次匯入的default data
        /// </summary>
        private string MultiLangaugeKey_HWC_PRODLIST_FUNCTION_CARD = "HWC_PRODLIST_FUNCTION_CARD";

        /// <summary>
        /// When FunctionTypeKey equals this key, a language change relabels the card with this
        /// key's text and clears the extension number.
        /// </summary>
        private string MultiLangaugeKey_NWC_Data_Exchange = "NWC_Data_Exchange";


      


        /// <summary>
        /// Created only in FillDDFData, so it stays null for a dummy card; LanguageChanged uses
        /// that null to pick the "no card selected" text.
        /// </summary>
        private HWinfo moduleInfo;

        private string _Name_UserDefine;
        private string extensionNo;

        /// <summary>
        /// Set at the end of the first Dispose so later calls skip all cleanup.
        /// </summary>
        private bool disposedValue;

        //DDF ID
        internal object id = Guid.NewGuid();
        /// <summary>
        /// Starts as a fresh Guid per instance but accepts any object, so callers may replace it
        /// with their own identifier.
        /// </summary>
        public object ID
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Shown as both register address ranges until real addresses are assigned.
        /// </summary>
        private string NoAddressRange = "-";

        private BitmapImage slotImage;

        /// <summary>
        /// A null description produces a dummy card with bundled images; otherwise the description
        /// is kept and its data is copied in.
        /// </summary>
        public FunctionCardBase(DeviceDescription ddf)
        {
            FunctionTypeKey = this.MultiLangaugeKey_HWC_PRODLIST_FUNCTION_CARD;
            Comment = "";
            this.NetworkInfoManager = null;

            // Both ranges start as the "-" placeholder, so a card without assigned registers still
            // shows text.
            this.RegInputAddressRange = NoAddressRange;
            this.RegOutputAddressRange = NoAddressRange;


            if (ddf != null)
            {
                this.DDF = ddf;
                this.DDFversion = ddf.CurrentVersion;
                // FWVersionList is set only here; for a dummy card it stays null.
                this.FWVersionList= ddf.FirmwareVersionList;

                FillDDFData(ddf);
            }
            else
            {
                // IsDummyModule is set only on this path, so a card built from a description keeps
                // false.
                IsDummyModule = true;
                ModuleName = "None";
                ModuleDescription = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_NO_FUNC_CARD_SELECTED");

                this.FuncCardImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/noimg.png", UriKind.RelativeOrAbsolute));
                this.SlotImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/noFunctionCard.png", UriKind.RelativeOrAbsolute));
            }

            // From here until Dispose, the language manager holds a reference to this card through
            // the handler.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }
       


     


        //DDF解析時候取得
        /// <summary>
        /// Card 的 DDF 參考 (可為 null，若為 empty/dummy)。
        /// </summary>
        public IDeviceDescription DDF { get; internal set; }

        /// <summary>
        /// HW, 以及NIW私加上的參數
        /// </summary>
        public int ParameterID { get; set; }

        //Internal Bus Type
        public FieldbusType FieldbusType { get; set; }

        public PortBase PortBase { get; set; }
        //FW版本，給User設定並有效的版本值
        public string FWVersion
        {
            // The firmware version chosen by the user, stored through the base helpers. Nothing
            // here checks it against FWVersionList.
            get { return GetProperty<string>(() => FWVersion); }
            set { SetProperty<string>(() => FWVersion, value); }
        }

        public NetworkInfoManager NetworkInfoManager { get; set; }

        /// <summary>
        /// Tc使用來判斷是否為輸出空的puzzle，不論是否接EX卡或是AS卡。
        /// </summary>
        public bool IsDummyModule { get; set; }

        #region Register Address
        /// <summary>
        /// Input Reg的類型
        /// </summary>
        public EnumData.RegisterType RegInputType { get; set; }

        /// <summary>
        /// Input Reg start address
        /// </summary>
        public int RegInputAddressStart { get; set; }

        /// <summary>
        /// Input Reg length
        /// </summary>
        public int RegInputAddressLength { get; set; }

        /// <summary>
        /// Input Reg end address
        /// </summary>
        public int RegInputAddressEnd { get; set; }

        /// <summary>
        /// Register address(input)
        /// </summary>
        public string RegInputAddressRange
        {
            get { return GetProperty<string>(() => RegInputAddressRange); }
            set { SetProperty<string>(() => RegInputAddressRange, value); }
        }

        /// <summary>
        /// Output Reg的類型
        /// </summary>
        public EnumData.RegisterType RegOutputType { get; set; }

        /// <summary>
        /// Output Reg start address
        /// </summary>
        public int RegOutputAddressStart { get; set; }

        /// <summary>
        /// Output Reg length
        /// </summary>
        public int RegOutputAddressLength { get; set; }

        /// <summary>
        /// Output Reg end address 
        /// </summary>
        public int RegOutputAddressEnd { get; set; }

        public string RegOutputAddressRange
        {
            get { return GetProperty<string>(() => RegOutputAddressRange); }
            set { SetProperty<string>(() => RegOutputAddressRange, value); }
        }
        #endregion

        public string FunctionTypeKey { get; set; }

        /// <summary>
        /// 標記DeviceNet訊息
        /// </summary>
        public string ExtensionNo
        {
            get { return extensionNo; }
            set
            {
                // LanguageChanged clears the backing field directly, bypassing this setter.
                SetProperty<string>(ref extensionNo, value, () => ExtensionNo);
            }
        }


        //自訂GRP功能卡名稱
        public string Name_UserDefine
        {
            get { return _Name_UserDefine; }
            set
            {
                // Only a group card keeps a user-defined name; for any other ModuleType the stored
                // value becomes empty. ModuleType must therefore be set before this property, or
                // the name is dropped.
                if (ModuleType == HWProductFunction.GroupCard)
                {
                    _Name_UserDefine = value;
                    return;
                }
                _Name_UserDefine = "";
            }
        }
        /// <summary>
        /// 功能卡類型的名稱，使用者可指定，預設為產品名稱
        /// 根據新版想法，同一個產品描述檔，可以同時出現 AI, AO, NIW...等
        /// </summary>
        public string ModuleTypeName {
            // Set from the language manager in FillDDFData and again on every language change. A
            // dummy card gets its first value only at the first language change.
            get { return GetProperty<string>(() => ModuleTypeName); }
            set { SetProperty<string>(() => ModuleTypeName, value); }
        }

        public string ModuleName { get; set; }

        public string DDFversion { get; set; }

        public List<string> FWVersionList { get; private set; }

        /// <summary>
        /// 功能卡插槽的模組類型描述
        /// </summary>
        public string ModuleDescription {
            get { return GetProperty<string>(() => ModuleDescription); }
            set { SetProperty<string>(() => ModuleDescription, value); }
        }
        /// <summary>
        /// 產品影像
        /// </summary>
        public BitmapImage FuncCardImage { get; set; }

        public BitmapImage SlotImage
        {
            get { return slotImage; }
            // Goes through the base helper with a backing field, unlike FuncCardImage, which is a
            // plain auto-property.
            set { SetProperty(ref slotImage, value, () => SlotImage); }
        }

        public string Comment
        {
            get { return GetProperty<string>(() => Comment); }
            set { SetProperty<string>(() => Comment, value); }
        }

        /// <summary>
        /// 功能卡類型
        /// </summary>
        public HWProductFunction ModuleType { get; set; }

        /// <summary>
        /// 功能卡寬度
        /// </summary>
        public int ModuleWidth { get; set; }

        /// <summary>
        /// 模組消耗電流
        /// </summary>
        public int CurrentConsumption { get; set; }

        /// <summary>
        /// 擴充模組消耗電流
        /// </summary>
        public int ExtCurrentConsumption { get; set; }

        public event EventHandler<string> DdfVersionChanged;

        /// <summary>
        /// Stores the new version, has the description switch its firmware version, then raises
        /// DdfVersionChanged. Subscribers therefore see the description already switched. Expects
        /// DDF to hold the DeviceDescription given to the constructor.
        /// </summary>
        public void ChangeDdfVersion(string newVersion)
        {
            this.DDFversion = newVersion;
            (this.DDF as DeviceDescription).ChangeFirmwareVersion(newVersion);

            DdfVersionChanged?.Invoke(this, newVersion);
        }


        private void FillDDFData(DeviceDescription ddf)
        {
            if (ddf != null)
            {
                // The network info manager and module info are both built from the same
                // description; Dispose releases both.
                NetworkInfoManager = new NetworkInfoManager(ddf, null);

                moduleInfo = new HWinfo(ddf, false);

                ModuleType = ddf.Product.ProductFunction;
                ModuleName = ddf.Product.ProdType;
                // The description text comes from module info, which is also what a language
                // change reads back.
                ModuleDescription =  moduleInfo.ProdDescrName;
                FunctionTypeKey= this.MultiLangaugeKey_HWC_PRODLIST_FUNCTION_CARD;
                // ModuleTypeName is the localized text of the default function-card key, not the
                // product type.
                ModuleTypeName = UIFrameworkManager.LanguageManager.GetString(MultiLangaugeKey_HWC_PRODLIST_FUNCTION_CARD);
                CurrentConsumption = ddf.Product.CurrentConsumption;
                ExtCurrentConsumption = ddf.Product.ExtCurrentConsumption;

                // The presence of a front-view image decides both images below: without it, both
                // fall back to bundled pictures and the description's product icon is never asked
                // for.
                BitmapImage image = ddf.GetImage(ImageType.FrontView);
                //若DDF沒有提供圖片時，使用預設圖片
                if (image != null)
                {
                    FuncCardImage = image;
                }
                else
                {
                    FuncCardImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/ASFCOPM.png", UriKind.RelativeOrAbsolute));
                }
                //更新插槽圖片
                if (image != null)
                {
                    // Module names listed in FuncCardNeed2SlotList get a bundled slot icon instead
                    // of the description's own icon. The two names checked below have dedicated
                    // icons, and every other listed name shares one.
                    if (FuncCardPortInfo.FuncCardNeed2SlotList.Contains(ModuleName))
                    {
                        if (ModuleName == "AS-FFTP01")
                        {
                            this.SlotImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/AS_FFTP01_ProdIcon.png", UriKind.RelativeOrAbsolute));
                        }
                        else if (ModuleName == "AS-FECAT")
                        {
                            this.SlotImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/AS_FECAT_ProdIcon.png", UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            this.SlotImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/AS_FEN02_ProdIcon.png", UriKind.RelativeOrAbsolute));
                        }
                    }
                    else
                    {
                        // Any other card shows the description's own product icon in its slot.
                        SlotImage = ddf.GetImage(ImageType.ProdIcon);
                    }
                }
                else
                {
                    // With no front view, the slot shows a bundled default picture regardless of
                    // module name.
                    this.SlotImage = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/ASFCOPM_FrontView.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        /// <summary>
        /// 翻譯EmptyCard描述
        /// </summary>
        private void TranslateDescription()
        {
            // Resets the description to the localized "no card selected" text, the same text the
            // constructor gives a dummy card.
            ModuleDescription = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_NO_FUNC_CARD_SELECTED");
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Reapplies the default type name first, so the data-exchange branch below can
            // override it.
            ModuleTypeName = UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_FUNCTION_CARD");

            //切換語言都需要重新取得ModuleDescription
            if (moduleInfo == null)
            {
                // A null moduleInfo marks a dummy card, so its description is the localized
                // placeholder; otherwise the text comes back from moduleInfo.
                ModuleDescription = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_NO_FUNC_CARD_SELECTED");
            }
            else
            {
                ModuleDescription = this.moduleInfo.ProdDescrName;
            }

            // For a data-exchange card, type name and description become the same localized text,
            // replacing both values set above.
            if (FunctionTypeKey == MultiLangaugeKey_NWC_Data_Exchange)
            {
                ModuleTypeName = UIFrameworkManager.LanguageManager.GetString(MultiLangaugeKey_NWC_Data_Exchange);
                // Writing the field directly clears the extension number without going through the
                // ExtensionNo setter.
                extensionNo = string.Empty;
                ModuleDescription = ModuleTypeName;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Both the public Dispose and the finalizer come here. The disposing flag is not read, so
        /// the same releases and unsubscription run on either path, and only on the first call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.NetworkInfoManager != null)
                {
                    this.NetworkInfoManager.Dispose();
                    this.NetworkInfoManager = null;
                }

                //DDF
                if (DDF != null)
                {
                    DDF.Dispose();
                    // Fields are nulled after release so later code sees them as gone rather than
                    // reusing disposed objects.
                    DDF = null;
                }

                if (moduleInfo != null)
                {
                    moduleInfo.Dispose();
                    moduleInfo = null;
                }

                FuncCardImage = null;
                // Goes through the SlotImage setter, so the change is stored through the base
                // helper like any other assignment.
                SlotImage = null;

                // Removes the handler added by the constructor, ending the language manager's
                // reference to this card.
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
                disposedValue = true;
            }
        }

        ~FunctionCardBase()
        {
            // Runs the same cleanup as Dispose(true), since the disposing flag makes no difference
            // here.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Public entry point; disposedValue makes repeated calls do nothing.
            Dispose(true);
        }
        #endregion
    }
}
