/*
 * Serves as the hardware-configuration node of a Quamevik device. The constructor builds the rack
 * model and its helper managers from one IQuamevikHWConfigResource, then seeds the racks with a
 * fixed set of modules. Rack changes flow through QuamevikHWModuleManager, whose OnModuleChanged
 * is re-raised here as OnDataChanged and whose list the IO mapping manager follows to name
 * variables. The configuration is saved and loaded as an encrypted XML file at the given base path
 * plus the diahwcfg extension. GetHWCornerDevice builds a fresh device tree for communication on
 * each call.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Motion.Definition;
using Corner;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Linq;
using System.Xml.Linq;


namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public class QuamevikHardwareConfiguration : QuamevikNodeBase, IQuamevikHardwareConfiguration
    {
        public const string NODE_NAME = "QuamevikHWConfig";
        /// <summary>
        /// Appended after a dot to the path given to save and load, so "MyConfig" becomes
        /// "MyConfig.diahwcfg". Callers therefore pass the path without an extension.
        /// </summary>
        private const string FILE_NAME_EXTENSION = "diahwcfg";
        private readonly IQuamevikHWConfigResource quamevikHWResource;
        private readonly IModuleSetting moduleSettingManager;
        private readonly QuamevikHWModuleManager hwModuleManager;
        private readonly QuamevikHWCommunicationManager hwCommunicationManager;
        private readonly QuamevikHWTreeManager hwTreeManager;
        private readonly QuamevikHWIOMappingTableManager hwIOMappingTableManager;
        private readonly HWMotionSyncManager hwMotionSyncManager;

        public IAxisSettingResource AxisSettingResource
        {
            get
            {
                return hwMotionSyncManager.AxisSettingResource;
            }
        }

        public IModuleSetting ModuleSettingManager
        {
            get
            {
                return moduleSettingManager;
            }
        }

        /// <summary>
        /// Null when the resource had no GlobalVarManager at construction, so callers must check
        /// for null.
        /// </summary>
        public QuamevikHWIOMappingTableManager IOMappingTableManager
        {
            get
            {
                return hwIOMappingTableManager;
            }
        }


        /// <summary>
        /// DataChanged event.
        /// </summary>
        public override event EventHandler OnDataChanged;


        public QuamevikHardwareConfiguration(IQuamevikHWConfigResource hwResourece) : base(hwResourece)
        {
            quamevikHWResource = hwResourece;

            // The managers below all share this HWInfo and the module setting manager built from
            // it.
            HWInfo hwInfo = new HWInfo(quamevikHWResource.DeviceDescription);
            moduleSettingManager = new ModuleSettingManager(hwInfo);
            // Must exist before the racks are seeded, because it subscribes to both rack lists in
            // its constructor.
            hwModuleManager = new QuamevikHWModuleManager(hwInfo, moduleSettingManager);

            hwModuleManager.OnModuleChanged += HwModuleManager_OnModuleChanged;
            hwTreeManager = new QuamevikHWTreeManager(quamevikHWResource, moduleSettingManager, hwModuleManager);
            hwCommunicationManager = new QuamevikHWCommunicationManager(hwResourece, hwModuleManager);
            // Without a GlobalVarManager no variable naming is wired up, and module changes then
            // update only the module list and OnDataChanged.
            if (hwResourece.GlobalVarManager != null)
            {
                hwIOMappingTableManager = new QuamevikHWIOMappingTableManager(hwModuleManager, hwResourece);
            }
            hwMotionSyncManager = new HWMotionSyncManager(moduleSettingManager);

            // Runs last, after every manager has subscribed, so the seeded modules pass through
            // QuamevikHWModuleManager and the IO mapping manager.
            InitialModuleOnRack(hwInfo);
        }


        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            hwTreeManager.AppendHWConfigTreeNode(sourceNode);
        }

        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
            // Base cleanup runs first, then the tree view is closed.
            hwTreeManager.CloseView();
        }
        private void InitialModuleOnRack(HWInfo hwInfo)
        {
            // The main rack receives three modules in this order: one with no DDF, one built from
            // the device's DDF, and one more with no DDF. The extension rack receives one module
            // with no DDF.
            IModule cpuModule = new GeneralModule(null);

            IModule extensionModule = new GeneralModule(hwInfo.DDF);
            // Double-clicking the DDF-based module opens the parameter-setting view when a
            // ParameterSetting is present.
            extensionModule.DoubleClick = () => { quamevikHWResource.ParameterSetting?.GetView(); };
            // Added to QuamevikModuleList directly with the parameter setting; the rack Add below also
            // makes QuamevikHWModuleManager add its own entry if this module is neither dummy nor CPU.
            hwModuleManager.QuamevikModuleList.Add(new QuamevikModule(extensionModule, quamevikHWResource.ParameterSetting));

            IModule dummyModule = new GeneralModule(null);

            moduleSettingManager.MainRack.AddModule(cpuModule);
            moduleSettingManager.MainRack.AddModule(extensionModule);
            moduleSettingManager.MainRack.AddModule(dummyModule);

            IModule backRackModule1 = new GeneralModule(null);
            moduleSettingManager.ExtensionRack.AddModule(backRackModule1);
        }

        /// <summary>
        /// Returns a new tree each call, so changes to it do not affect the modules.
        /// </summary>
        public Device GetHWCornerDevice()
        {
            return hwCommunicationManager.SyncCornerDeviceHWInfo();
        }

        public void SaveHardwareConfig(string fullPath)
        {
            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            document.Add(GetAppendXML());

            // The file is written encrypted, so LoadHardwareConfig must read it back through
            // CryptionService.DecryptXml.
            CryptionService.EncryptXml(document, fullPath + "." + FILE_NAME_EXTENSION);
        }

        public void LoadHardwareConfig(string fullPath)
        {
            XDocument doc = null;
            string result = fullPath + "." + FILE_NAME_EXTENSION;
            try
            {
                // Failures here and during loading are logged and not rethrown, so the caller gets
                // no error signal.
                doc = CryptionService.DecryptXml(result);

                if (doc != null)
                {
                    LoadXDocumentToHWConfig(doc);
				}
				else
                {
                    HWCommonAPI.WriteToLog("HWConfig doc null");
                }
            }
            catch (Exception ex)
            {
                HWCommonAPI.WriteToLog("LoadHardwareConfig exception", ex);
            }
        }

        private void SyncLoadedVariableNames()
        {
            GlobalVarWorkSheet targetGlobalWorkSheet;
            quamevikHWResource.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.VariableDefinition, out targetGlobalWorkSheet);


			IModule cpuModule = moduleSettingManager.MainRack.ModuleList.ToList().
                FirstOrDefault(x => x.ModuleType == ModuleType.CPU_MODULE);

            if (!string.IsNullOrEmpty(cpuModule?.VarName) &&
                cpuModule.VarName != quamevikHWResource.DeviceName &&
                targetGlobalWorkSheet.VariableWorkSheet.Count > 0)
            {
                hwIOMappingTableManager.RenameVariable(cpuModule.VarName, targetGlobalWorkSheet.VariableWorkSheet.First().Name);
			}

			if (cpuModule?.BuildInAxisVarNames?.Any() ?? false)
            {
                var allBuildinVars = targetGlobalWorkSheet.VariableWorkSheet
                    .Where(x => x.Name.Contains("_BuildInAxis_"));

                for (int i = 0; i < cpuModule.BuildInAxisVarNames.Count; i++)
                {
                    hwIOMappingTableManager.RenameVariable(cpuModule.BuildInAxisVarNames[i], allBuildinVars.ElementAt(i).Name);
                }
            }
        }

        private XElement GetAppendXML()
        {
            XElement hwConfigElement = new XElement("HWConfig");
            moduleSettingManager.AppendHWConfigToXML(hwConfigElement);
            return hwConfigElement;
        }

        private void LoadXDocumentToHWConfig(XDocument doc)
        {
            // Re-parses the document text to hand its root element to the module setting manager.
            XElement source = XElement.Parse(doc.ToString());
            if (source != null)
            {
                moduleSettingManager.LoadHWConfigFromFile(source);
            }
        }

        private void HwModuleManager_OnModuleChanged()
        {
            // Forwards each module change as OnDataChanged with this object as sender.
            OnDataChanged?.Invoke(this, EventArgs.Empty);
        }

        public override void AppendXml(XElement source)
        {
        }

        public override void ParserXml(XElement source)
        {
        }
    }
}
