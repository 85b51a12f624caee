/*
 * The base for every rack module. Built from a device description, it reads type, width, slot
 * count, power data and axis count; given no description, it becomes a dummy placeholder with a
 * default image and width. Product functions are mapped to a ModuleType, which drives the
 * localized ExtensionNo label and whether axes are created. Properties that depend on Index,
 * ModuleType or the UI language raise change notifications so that bound views refresh. Clone
 * produces a shallow copy with a new ID and its own axis objects.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
// ProjectFile.Latest also declares a RegisterType (log rows of 123); this file means the module's.
using RegisterType = PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData.RegisterType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK
{
    public abstract class ModuleBase : NotifyPropertyChangedModel, IModule, ICloneable, IDisposable
    {
        private ModuleType moduleType;
        /// <summary>
        /// The image is used only for dummy modules built without a description.
        /// </summary>
        private const string dummyModuleImagePath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultModuleImg.png";
        private bool disposedValue;

        public IDeviceDescription DeviceDescription { get; private set; }

        public virtual uint? PosistionCode { get; set; }

        public string VarName { get; set; }

        public List<string> BuildInAxisVarNames { get; set; }

        /// <summary>
        /// Recomputed on every read from ModuleType and Index, which is why changes to Index and to
        /// the language raise notifications for it.
        /// </summary>
        public string ExtensionNo => ProduceExtionsionNo();

        public uint Index
        {
            get => GetProperty(() => Index);
            set
            {
                // ExtensionNo is notified as well because its text ends with the index, for
                // example "_3".
                SetProperty(() => Index, value);
                RaisePropertyChanged(nameof(ExtensionNo));
            }
        }

        public int AxisCount { get; private set; }

        public IList<IHWAxis> AxisList { get; private set; }

        public string Comment { get; set; }

        public string DDFVersion { get; private set; }

        /// <summary>
        /// Each instance gets a fresh GUID, and Clone replaces it so that a copy never shares its
        /// source's ID.
        /// </summary>
        public string ID { get; set; } = Guid.NewGuid().ToString();

        public bool IsSupportAxis
        {
            get
            {
                // CPU modules never count as axis modules, even when their description gives an
                // axis count.
                if (ModuleType == ModuleType.CPU_MODULE) { return false; }
                return AxisCount > 0;
            }
        }

        public bool IsDummyModule { get; set; }

        public string ModuleDescription { get; private set; }

        public string ProductName { get; private set; }

        public ModuleType ModuleType
        {
            get => moduleType;
            set
            {
                // Notifies ModuleTypeName only on a real change.
                if (moduleType != value)
                {
                    moduleType = value;
                    RaisePropertyChanged(nameof(ModuleTypeName));
                }
            }
        }

        /// <summary>
        /// Built on each read, so it is always in the current language.
        /// </summary>
        public string ModuleTypeName => new EnumToMultiLanguage<ModuleType>(moduleType).Description;

        public uint PowerComsumption { get; private set; }

        public uint VoltPhase { get; private set; }

        public uint SlotOccupy { get; private set; }

        public double Transparency
        {
            get => GetProperty(() => Transparency);
            set => SetProperty(() => Transparency, value);
        }

        public System.Windows.Media.Imaging.BitmapImage ModuleImage { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public Action DoubleClick { get; set; }

        public int RegInputAddressEnd { get; set; }
        public int RegInputAddressLength { get; set; }
        public string RegInputAddressRange { get; set; }
        public int RegInputAddressStart { get; set; }
        public int RegOutputAddressEnd { get; set; }
        public int RegOutputAddressLength { get; set; }
        public string RegOutputAddressRange { get; set; }
        public int RegOutputAddressStart { get; set; }
        public RegisterType RegOutputType { get; }
        public Func<XElement> GetIOMappingXML { get; set; }
        public Func<XElement> GetParameterXML { get; set; }

        protected ModuleBase(IDeviceDescription ddf)
        {
            // A dummy module keeps DeviceDescription, AxisList and BuildInAxisVarNames null and
            // its ModuleType at the default value.
            if (ddf is null)
            {
                IsDummyModule = true;
                Width = 70;
                ModuleImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(dummyModuleImagePath, System.UriKind.RelativeOrAbsolute));
            }
            else
            {
                InitialModule(ddf);
            }

            // Set for dummy and real modules alike; Height is fixed at 100 whatever the
            // description says.
            Transparency = 1;
            Height = 100;

            // Without a language manager the module still works, but ExtensionNo and
            // ModuleTypeName do not refresh when the language changes.
            if (UIFrameworkManager.LanguageManager != null)
                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private void InitialModule(IDeviceDescription ddf)
        {
            var curCultureInfo = UIFrameworkManager.LanguageManager?.CurrentCulture;
            var lang           = curCultureInfo is not null ? TypeHelper.ToLanguage(curCultureInfo.Name) : LanguageType.ab; //lang: default no matched langauge is ab 

            BuildInAxisVarNames = new List<string>();
            DeviceDescription = ddf;
            Comment = string.Empty;
            DDFVersion = ddf.CurrentVersion;
            ModuleDescription = ddf.Product.GetProdDescrName(lang);
            ProductName = ddf.Product.ProdType;
            // Set before AxisCount and the IsSupportAxis check, because IsSupportAxis reads
            // ModuleType to exclude CPUs.
            ModuleType = GetModuleType(ddf.Product.ProductFunction);
            ModuleImage = ddf.GetImage(ImageType.Unit1);
            Width = ddf.Product.ProdWidth;
            AxisCount = ddf.Product.ProdAxisNum;
            PowerComsumption = (uint)ddf.Product.CurrentConsumption;
            // The concrete DeviceDescription type is passed because GetVoltPhase reads its Parser
            // and CurrentVersion.
            VoltPhase = GetVoltPhase(ddf as DeviceDescription);
            SlotOccupy = (uint)ddf.Product.SlotNumber;

            // Axes are created only for non-CPU modules with a positive axis count; otherwise
            // AxisList stays null.
            if (IsSupportAxis)
            {
                InitialAxis();
            }
        }

        private void InitialAxis()
        {
            AxisList = new List<IHWAxis>();

            // One HWAxis per counted axis, so an AxisCount of 4 makes four. GeneralModule assigns
            // their position codes later.
            for (uint i = 1; i <= AxisCount; i++)
            {
                var axis = new HWAxis();
                AxisList.Add(axis);
            }
        }

        private string ProduceExtionsionNo()
        {
            string extionNo = string.Empty;

            // Modules of any other type, UNKNOWN included, get an empty label.
            if (ModuleType == ModuleType.CPU_MODULE)
            {
                extionNo = UIFrameworkManager.LanguageManager.GetString("HWC_MAIN_MODULE");
            }
            else if (ModuleType == ModuleType.POWER_MODULE)
            {
                extionNo = UIFrameworkManager.LanguageManager.GetString("HWC_POWER_MODULE");
            }
            else if (ModuleType == ModuleType.IO_MODULE)
            {
                // IO modules are labelled as left-side modules, and servo and storage modules as
                // right-side ones, each with the index appended; for example, index 2 adds "_2".
                extionNo = UIFrameworkManager.LanguageManager.GetString("HWC_QUAMEVIK_LEFT_MODULE") + "_" + Index.ToString();
            }
            else if (ModuleType == ModuleType.SERVO_MODULE || ModuleType == ModuleType.STORAGE_MODULE)
            {
                extionNo = UIFrameworkManager.LanguageManager.GetString("HWC_QUAMEVIK_RIGHT_MODULE") + "_" + Index.ToString();
            }

            return extionNo;
        }

        private ModuleType GetModuleType(HWProductFunction prodFunc)
        {
            // Maps to IO_MODULE the same seven functions that MainRack offers when index 0 is
            // selected. Any function not listed maps to UNKNOWN.
            switch (prodFunc)
            {
                case HWProductFunction.CPU: return ModuleType.CPU_MODULE;
                case HWProductFunction.General_Input:
                case HWProductFunction.Pul_DirectionInput:
                case HWProductFunction.General_Output:
                case HWProductFunction.AX:
                case HWProductFunction.DX:
                case HWProductFunction.TXany:
                case HWProductFunction.Pul_DirectionOutput:
                    return ModuleType.IO_MODULE;
                case HWProductFunction.PW: return ModuleType.POWER_MODULE;
                case HWProductFunction.AXIS: return ModuleType.SERVO_MODULE;
                default: return ModuleType.UNKNOWN;
            }
        }

        public uint GetVoltPhase(DeviceDescription ddf)
        {
            string voltPhaseSSting = string.Empty;
            // Reads an attribute of the product description node for the current version. With no
            // parser the call is skipped and the string stays empty.
            ddf.Parser?.GetValueofAttrByXpath(ddf.CurrentVersion, @"//Product//OrigVersion//ProdDescr", "test", out voltPhaseSSting, LanguageType.ab);
            // Only the final character is parsed, so a value ending in "3" gives 3. An empty
            // string or a final character that is not a digit gives 0.
            voltPhaseSSting = string.IsNullOrEmpty(voltPhaseSSting) ? string.Empty : voltPhaseSSting.Substring(voltPhaseSSting.Length - 1);
            bool success = uint.TryParse(voltPhaseSSting, out var result);
            if (!success) return 0;

            return result;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Both labels read language resources when they are read, so raising the change is
            // enough to refresh them.
            RaisePropertyChanged(nameof(ExtensionNo));
            RaisePropertyChanged(nameof(ModuleTypeName));
        }

        public object Clone()
        {
            // MemberwiseClone shares references such as DeviceDescription, ModuleImage,
            // BuildInAxisVarNames and the delegate properties with the source.
            IModule clone = (IModule)MemberwiseClone();
            clone.ID = Guid.NewGuid().ToString();
            // The clone gets its own copy of the axis list.
            ((ModuleBase)clone).AxisList = AxisList?.Select(axis => (IHWAxis)axis.Clone()).ToList();
            return clone;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
