/*
 * Builds and runs the hardware-configuration branch of a VFD device in the project tree, in one of
 * two modes fixed in the constructor by DeviceResource.CanDoModuleSettingInHWConfig. In card mode
 * a VfdHWCardManager tracks the chosen communication card and pushes changes into the device's
 * communication object. In module-setting mode a ModuleSettingManager and a VfdHWModuleManager
 * hold a rack of modules and their parameter upload and download items. After AppendTreeNode wires
 * the tree nodes, double-clicking the arrangement node opens the configuration view, and AppendXml
 * and ParserXml save and load whichever mode is active. Many members test CardManager or
 * moduleSettingManager for null to tell the two modes apart.
 */
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using Caliburn.Micro;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.View;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.Function.HWConfig.GUI;
using PelreLin.DranoVel.Vfd.Function.Parameter;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public class VfdHardwareConfig : VfdNodeBase
    {
        /// <summary>
        /// Raised after a card change has been applied to the device communication, with the device
        /// ID as sender and the newly used card.
        /// </summary>
        public Action<object, IHWModuleBase> Event_CommunicationCardChange;
        public VfdHWCardManager CardManager
        {
            get { return _cardManager; }
            private set { Set(ref _cardManager, value); }
        }
        /// <summary>
        /// Parameter items whose PropertyChanged this object has subscribed to, kept so that
        /// Dispose can unsubscribe each one.
        /// </summary>
        private List<IParameterItem> Dic_CardParameterLists = new List<IParameterItem>();
        #region Const Name
        /// <summary>
        /// Also used as the key when load exceptions are reported to the project exception manager.
        /// </summary>
        public const string NODE_NAME = "HWCONFIG";
        public const string ERROR_TITLE_NAME = "[VfdHardwareConfig]";
        /// <summary>
        /// Attribute names written by AppendXml and read back by ParserXml in card mode.
        /// </summary>
        private const string CFG_COMMUNICATION_CARD_MODEL_NAME = "COMMUNICATION_CARD";
        private const string CFG_COMMUNICATION_CARD_VERSION = "VERSION";
        #endregion Const Name
        #region Private Variables
        private VfdHWCardManager _cardManager;
        private string _vfdHWViewModelDisplayName;
        private ITreeNodeItem deviceTreeNode;
        private ITreeNodeItem HWTreeNode;
        private string HWCONFIG_NODE_NAME;
        public object GeneralMotherNode { get; private set; }
        private VfdHardwareConfigView hwConfigView;
        private VfdHardwareConfigViewModel hwConfigViewModel;
        private VfdCardSettingView vfdCardSettingView;
        private VfdCardSettingViewModel vfdCardSettingViewModel;
        private IVfdHWCommManager vfdHWCommunicationManager;
        private UploadItem uploadItem;
        /// <summary>
        /// uploadThread and enableUpload are checked by GetUploadItem, StopUploadFromDevice and
        /// CommunicationUnpredictedFailOccurred to stop a running upload.
        /// </summary>
        private Thread uploadThread;
        private bool enableUpload;
        public string VfdHWViewModelDisplayName
        {
            get { return _vfdHWViewModelDisplayName; }
                private set { Set(ref _vfdHWViewModelDisplayName, value); }
        }
        private HardwareConfigurationView vfdHwModuleSettingView;
        private HardwareConfigurationViewModel vfdHwModuleSettingViewModel;
        private ModuleSettingManager moduleSettingManager;
        private VfdHWModuleManager hwModuleManager;
        #endregion Private Variables
        #region Parameter
        private UploadItem moduleParamSettingUploadItem;
        private DownloadItem moduleParamSettingDownloadItem;

        #endregion
        /// <summary>
        /// Raised by UpdatedAxes whenever the module setting manager reports a new set of axis
        /// modules.
        /// </summary>
        public Action<IEnumerable<IModule>> AxesChanged;
        private bool _isDisposed;

        public VfdHardwareConfig(IVfdResource deviceInfor)
            : base(deviceInfor)
        {
            try
            {
                // Only one mode is built: in module-setting mode CardManager stays null, and in
                // card mode moduleSettingManager and hwModuleManager stay null.
                if(DeviceResource.CanDoModuleSettingInHWConfig)
                {
                    InitialModuleSettingManager();
                }
                else
                {
                    InitialCardManager();
                }

                // Both subscriptions are removed again in Dispose.
                DeviceResource.PropertyChanged += VfdResource_PropertyChanged;
                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageChangeUpdate;
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failed setup still makes the construction fail.
                VfdHWMsg.WriteToLog(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Card mode: the communication manager shares the same card manager, and card changes are
        /// routed to Method_Event_CommunicationCardChange.
        /// </summary>
        private void InitialCardManager()
        {
            CardManager = new VfdHWCardManager(DeviceResource.DeviceDescription);
            CardManager.Event_CommunicationCardChange += Method_Event_CommunicationCardChange;
            vfdHWCommunicationManager = new VfdHWCommunicationManager(DeviceResource, CardManager);
            // The unexpected-failure subscription is made only in card mode and is what lets a
            // running upload be marked as failed.
            DeviceResource.Communication.UnpredictedFailOccurred += CommunicationUnpredictedFailOccurred;
        }

        /// <summary>
        /// Module-setting mode: hwModuleManager must exist before InitialModuleOnRack runs, because
        /// that step adds the drive module to its VfdModuleList.
        /// </summary>
        private void InitialModuleSettingManager()
        {
            moduleSettingManager = new ModuleSettingManager(DeviceResource.DeviceDescription);
            hwModuleManager = new VfdHWModuleManager(DeviceResource, moduleSettingManager);
            vfdHWCommunicationManager = new VfdHWModuleSettingCommManager(DeviceResource, moduleSettingManager, hwModuleManager);
            moduleSettingManager.Event_UpdatedModuleAxes += UpdatedAxes;

            InitialModuleOnRack();
        }

        /// <summary>
        /// Online locks the card view (editing off, message shown) and offline unlocks it;
        /// restricted to card mode because CardManager is null otherwise.
        /// </summary>
        private void VfdResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IVfdResource.IsOnLine) && !DeviceResource.CanDoModuleSettingInHWConfig)
            {
                if (DeviceResource.IsOnLine == true)
                {
                    CardManager.EnableViewEditDisableMessage = true;
                    CardManager.EnableViewEdit = false;
                }
                else
                {
                    CardManager.EnableViewEditDisableMessage = false;
                    CardManager.EnableViewEdit = true;
                }
            }
        }

        /// <summary>
        /// A dummy module stands for "no card", so the card is removed from the communication; any
        /// other card replaces the current one through its DDF cast to DeviceDescription.
        /// </summary>
        private void Method_Event_CommunicationCardChange(IHWModuleBase usingCard)
        {
            if (!(DeviceResource is null) && !(DeviceResource.Communication is null))
            {
                if (usingCard.IsDummyModule == true)
                {
                    DeviceResource.Communication.RemoveCommunicationCard();
                }
                else
                {
                    DeviceResource.Communication.AddAndReplaceVfdCommunicationCardByDdf(usingCard.DDF as DeviceDescription);
                }
            }

            // The event and the data-changed notification are raised whether or not the
            // communication object was present.
            Event_CommunicationCardChange?.Invoke(DeviceResource.Device.ID, usingCard);
            RaiseOnDataChanged(this, null);
        }

        /// <summary>
        /// Walks ParentNode links until a node has no parent and returns it; for node → parent →
        /// root it returns root, used as the device node whose EditName feeds the display name.
        /// </summary>
        private ITreeNodeItem GetMainNode(ITreeNodeItem node)
        {
            ITreeNodeItem temp = node;
            while (temp.ParentNode != null)
            {
                temp = temp.ParentNode;
            }

            return temp;
        }

        /// <summary>
        /// Uses the given node itself as the hardware node, sets its key and icon, then adds two
        /// children: an arrangement node that opens the view on double-click and a card node under
        /// which the parameter unit builds its own tree.
        /// </summary>
        private void InitHWTreeNode(ITreeNodeItem sourceNode)
        {
            HWTreeNode = sourceNode;
            HWTreeNode.Key = "HWC_HardwareConfiguration";
            HWTreeNode.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/HWC_HWConfig.ico", UriKind.Absolute));

            ITreeNodeItem hwConfigNode = (HWTreeNode as TreeNodeItem).AppendChildNode(HWTreeNode.ContentId.ToString(), string.Empty, null, string.Empty);
            hwConfigNode.Key = "HWC_ARRANGEMENT";
            hwConfigNode.DoubleClick = OnShowHWConfigView;
            hwConfigNode.Glyph =new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_RIOHWConifg.ico", UriKind.Absolute));
            HWTreeNode.Nodes.Add(hwConfigNode);

            ITreeNodeItem vfdCardNode = (HWTreeNode as TreeNodeItem).AppendChildNode(HWTreeNode.ContentId.ToString(), string.Empty, null, string.Empty);
            HWTreeNode.Nodes.Add(vfdCardNode);

            // The card node is filled only when the parameter unit is a VfdParameterSettingBase;
            // otherwise it stays empty.
            if (DeviceResource != null && DeviceResource.ParameterUnit is VfdParameterSettingBase vfdParameter)
            {
                ((VfdParameterSettingBase)DeviceResource.ParameterUnit).AppendTreeNode(vfdCardNode);
            }
        }

        /// <summary>
        /// The root must be resolved before UpdateNodeNameByLanguage runs, since that method reads
        /// deviceTreeNode.EditName and does nothing while it is null.
        /// </summary>
        private void AppendHWConfigTreeNode(ITreeNodeItem parmentNode, ITreeNodeItem currentNode)
        {
            this.deviceTreeNode = GetMainNode(parmentNode);
            this.InitHWTreeNode(currentNode);
            this.deviceTreeNode.PropertyChanged += DeviceTreeNode_PropertyChanged;
            this.UpdateNodeNameByLanguage();
            RegisterParameterChange();
        }

        /// <summary>
        /// Picks one of three twelve-address lists by product subseries (MS300 Ethernet, H1
        /// Ethernet, or the CANopen master list for any other subseries) and subscribes to every
        /// address that resolves to a parameter; addresses with no parameter are skipped.
        /// </summary>
        private void RegisterParameterChange()
        {
            // The list is emptied first so that a second call does not store the same items twice.
            if (Dic_CardParameterLists.Any())
            {
                Dic_CardParameterLists.Clear();
            }
            if (DeviceResource != null)
            {
                if (DeviceResource.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.MS300Series))
                {
                    List<NwRelatedParasAddress> addresses = new List<NwRelatedParasAddress>() { NwRelatedParasAddress.EthernetRelatedPara00, 
                        NwRelatedParasAddress.EthernetRelatedPara01, 
                        NwRelatedParasAddress.EthernetRelatedPara02, 
                        NwRelatedParasAddress.EthernetRelatedPara03, 
                        NwRelatedParasAddress.EthernetRelatedPara04, 
                        NwRelatedParasAddress.EthernetRelatedPara05, 
                        NwRelatedParasAddress.EthernetRelatedPara06, 
                        NwRelatedParasAddress.EthernetRelatedPara07, 
                        NwRelatedParasAddress.EthernetRelatedPara08, 
                        NwRelatedParasAddress.EthernetRelatedPara09, 
                        NwRelatedParasAddress.EthernetRelatedPara10, 
                        NwRelatedParasAddress.EthernetRelatedPara11 };
                    addresses.ForEach((address) => 
                    {
                        this.SubscribeParaByAddress(address);
                    });
                    
                    // Each series branch returns early so that only one list is ever subscribed
                    // per call.
                    return;
                }

                if (DeviceResource.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.H1Series))
                {

                    List<NwRelatedParasAddress> addresses = new List<NwRelatedParasAddress>() { NwRelatedParasAddress.H1EthernetRelatedPara12,
                        NwRelatedParasAddress.H1EthernetRelatedPara13,
                        NwRelatedParasAddress.H1EthernetRelatedPara14,
                        NwRelatedParasAddress.H1EthernetRelatedPara15,
                        NwRelatedParasAddress.H1EthernetRelatedPara16,
                        NwRelatedParasAddress.H1EthernetRelatedPara17,
                        NwRelatedParasAddress.H1EthernetRelatedPara18,
                        NwRelatedParasAddress.H1EthernetRelatedPara19,
                        NwRelatedParasAddress.H1EthernetRelatedPara20,
                        NwRelatedParasAddress.H1EthernetRelatedPara21,
                        NwRelatedParasAddress.H1EthernetRelatedPara22,
                        NwRelatedParasAddress.H1EthernetRelatedPara23
                    };
                    addresses.ForEach((address) => 
                    {
                        this.SubscribeParaByAddress(address);
                    });
                    return;
                }

                List<NwRelatedParasAddress> secondaryAddress = new List<NwRelatedParasAddress>() { 
                    NwRelatedParasAddress.CANopenMasterRelatedPara,
                    NwRelatedParasAddress.CANopenMasterRelatedPara0D,
                    NwRelatedParasAddress.CANopenMasterRelatedPara0E,
                    NwRelatedParasAddress.CANopenMasterRelatedPara0F,
                    NwRelatedParasAddress.CANopenMasterRelatedPara10,
                    NwRelatedParasAddress.CANopenMasterRelatedPara11,
                    NwRelatedParasAddress.CANopenMasterRelatedPara12,
                    NwRelatedParasAddress.CANopenMasterRelatedPara13,
                    NwRelatedParasAddress.CANopenMasterRelatedPara14,
                    NwRelatedParasAddress.CANopenMasterRelatedPara15,
                    NwRelatedParasAddress.CANopenMasterRelatedPara16,
                    NwRelatedParasAddress.CANopenMasterRelatedPara17 };
                secondaryAddress.ForEach((address) => 
                {
                    this.SubscribeParaByAddress(address);
                });
            }
        }

        /// <summary>
        /// Whenever the buffer text of any subscribed parameter changes, a single series-specific
        /// target parameter gets its buffer text set to "2"; if that target cannot be found nothing
        /// is written.
        /// </summary>
        private void VfdParameterSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IParameterItem && e.PropertyName == nameof(IParameterItem.BufferValueText))
            {
                IParameterItem item;
                if (DeviceResource.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.MS300Series))
                {
                    item = GetParameterItem(NwRelatedParasAddress.EthernetRelatedPara15);
                }
                else if (DeviceResource.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.H1Series))
                {
                    item = GetParameterItem(NwRelatedParasAddress.H1EthernetRelatedPara00);
                }
                else
                {
                    item = GetParameterItem(NwRelatedParasAddress.CANopenMasterRelatedPara1B);
                }

                if (item != null)
                {
                    item.BufferValueText = 2.ToString();
                }
            }
        }

        /// <summary>
        /// Subscribes and records the parameter only when it exists, so Dispose can later find
        /// every subscription in Dic_CardParameterLists.
        /// </summary>
        private void SubscribeParaByAddress(NwRelatedParasAddress nwRelatedParasAddress)
        {
            IParameterItem parameter = GetParameterItem(nwRelatedParasAddress);
            if (parameter != null)
            {
                parameter.PropertyChanged += VfdParameterSetting_PropertyChanged;
                Dic_CardParameterLists.Add(parameter);
            }
        }
        /// <summary>
        /// The enum value is cast to int and used as the parameter address; the result is null when
        /// the parameter unit is not a VfdParameterSettingBase or the address is unknown.
        /// </summary>
        private IParameterItem GetParameterItem(NwRelatedParasAddress nwRelatedParasAddress)
        {
            VfdParameterSettingBase vfdParameter = DeviceResource.ParameterUnit as VfdParameterSettingBase;
            return vfdParameter?.GetParameterByAddress((int)nwRelatedParasAddress);
        }
        /// <summary>
        /// A device rename changes EditName, so the view title, tooltip and upload item name are
        /// rebuilt.
        /// </summary>
        private void DeviceTreeNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(deviceTreeNode.EditName))
            {
               this.UpdateNodeNameByLanguage();
            }
        }
        /// <summary>
        /// The parent of sourceNode is passed along so GetMainNode can climb to the device root;
        /// failures are logged and not rethrown.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            try
            {
                if (sourceNode != null)
                {
                    AppendHWConfigTreeNode(sourceNode.ParentNode, sourceNode);
                }
                else
                {
                    VfdHWMsg.WriteToLog("sourceNode is null");
                }
            }
            catch (Exception ex)
            {
                VfdHWMsg.WriteToLog("sourceNode is null", ex);
            }
        }

        /// <summary>
        /// Reads the product's extension-card flag straight from the device description.
        /// </summary>
        private bool CanInstallCard()
        {
            return DeviceResource.DeviceDescription.Product.IsExtCardAble;
        }

        /// <summary>
        /// The view is created once, on the first double-click, with either the module-setting or
        /// the card-setting content depending on the mode; later calls reuse it and only refresh
        /// the title, tooltip and content ID.
        /// </summary>
        private void OnShowHWConfigView()
        {         
            UpdateNodeNameByLanguage();
            hwConfigViewModel = null;

            if (DeviceResource.CanDoModuleSettingInHWConfig && hwConfigView == null)
            {
                vfdHwModuleSettingView= new HardwareConfigurationView(moduleSettingManager);
                vfdHwModuleSettingViewModel = vfdHwModuleSettingView.DataContext as HardwareConfigurationViewModel;
                hwConfigView = new VfdHardwareConfigView(vfdHwModuleSettingView);
                hwConfigViewModel = hwConfigView.DataContext as VfdHardwareConfigViewModel;
            }
            else if(!DeviceResource.CanDoModuleSettingInHWConfig && hwConfigView == null)
            {
                vfdCardSettingView = new VfdCardSettingView(CardManager);
                vfdCardSettingViewModel = vfdCardSettingView.DataContext as VfdCardSettingViewModel;
                // The card view asks for the device IP through GetIPInformation; this handler is
                // removed again in Dispose.
                vfdCardSettingViewModel.GetIPEvent += GetIPInformation;
                hwConfigView = new VfdHardwareConfigView(vfdCardSettingView);
                hwConfigViewModel = hwConfigView.DataContext as VfdHardwareConfigViewModel;
            }

            if (hwConfigView != null)
            {
                hwConfigViewModel = hwConfigView.DataContext as VfdHardwareConfigViewModel;
                if (hwConfigViewModel != null)
                {
                    hwConfigViewModel.DisplayName = VfdHWViewModelDisplayName;
                    hwConfigViewModel.ToolTip = HWTreeNode.GetTreeNodeLayerDisplayName();
                    hwConfigViewModel.GetNodeFullPath = GetToolTip;
                    hwConfigViewModel.ContentId = HWTreeNode.ContentId;
                }
            }

            // A view already in the layout is only reactivated; otherwise it is added as a
            // document panel first.
            if (!UIFrameworkManager.LayoutManager.Layouts.Contains(hwConfigViewModel))
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(hwConfigView, true);
                hwConfigViewModel.IsActive = true;
            }
            else
            {
                hwConfigViewModel.IsActive = true;
            }
        }

        /// <summary>
        /// Handed to the view model so it can fetch the node path on demand; returns null until the
        /// hardware node has been assigned.
        /// </summary>
        private object GetToolTip()
        {
            object toolTip = null;
            if (this.HWTreeNode != null)
            {
                toolTip = this.HWTreeNode.GetTreeNodeLayerDisplayName();
            }

            return toolTip;
        }

        /// <summary>
        /// Lays out the main rack with defaultSlotId 3 and defaultRackId 7, then wraps the first
        /// VFD_M module found (or null if none) into a VfdModule bound to this device's parameter
        /// unit.
        /// </summary>
        private void InitialModuleOnRack()
        {
            uint defaultSlotId = 3;
            uint defaultRackId = 7;
            moduleSettingManager.MainRack.InitialRackSlots(defaultSlotId, defaultRackId);
            IModule vfdModule = moduleSettingManager.MainRack.ModuleList.FirstOrDefault((x)=>x.ModuleType==HWProductFunction.VFD_M);

            hwModuleManager.VfdModuleList.Add(new VfdModule(DeviceResource,vfdModule, this.DeviceResource.ParameterUnit));
        }

        /// <summary>
        /// Forwards the module manager's updated axis list to AxesChanged subscribers, if any.
        /// </summary>
        private void UpdatedAxes(IEnumerable<IModule> moduleAxes)
        {
            this.AxesChanged?.Invoke(moduleAxes);
        }
        /// <summary>
        /// The axis and parameter upload and download members below delegate to hwModuleManager,
        /// which exists only in module-setting mode.
        /// </summary>
        public void OpenAxisModuleParameterSettingView(IAxis axis)
        {
            hwModuleManager.OpenAxisModuleParmaterSettingView(axis);
        }

        /// <summary>
        /// The returned item is also cached in moduleParamSettingUploadItem.
        /// </summary>
        public UploadItem GetParameterUploadItem()
        {
            moduleParamSettingUploadItem = hwModuleManager.GetModulesParameterSettingUploadItems();
            return moduleParamSettingUploadItem;
        }
        public void InitialParameterUploadItem()
        {
            hwModuleManager.InitialModulesParameterSettingUploadItems();
        }

        /// <summary>
        /// The returned item is also cached in moduleParamSettingDownloadItem.
        /// </summary>
        public DownloadItem GetParameterDownloadItem()
        {
            moduleParamSettingDownloadItem = hwModuleManager.GetModulesParameterSettingDownloadItems();
            return moduleParamSettingDownloadItem;
        }
        public void InitialParameterDownloadItem()
        {
            hwModuleManager.InitialModulesParameterSettingDownloadItems();
        }

        /// <summary>
        /// Returns false without doing anything in module-setting mode; otherwise returns the card
        /// manager's result.
        /// </summary>
        public bool SetCommunicationUsingCardByFieldbus(FieldbusType fieldbus)
        {
            bool flag = false;
            if (CardManager != null)
            {
                flag = CardManager.SetCommunicationUsingCardByFieldbus(fieldbus);
            }

            return flag;
        }

        /// <summary>
        /// Same pattern as the fieldbus overload: false when there is no card manager.
        /// </summary>
        public bool SetCommunicationUsingCardByBasicInfo(string productClassCode, string productCode, string version)
        {
            bool flag = false;
            if (CardManager != null)
            {
                flag = CardManager.SetCommunicationUsingCardByBasicInfo(productClassCode, productCode, version);
            }

            return flag;
        }

        /// <summary>
        /// Returns (true, IP) only when the Ethernet port is in use, the device is connected and
        /// GetIP succeeds; otherwise (false, empty string).
        /// </summary>
        private Tuple<bool, string> GetIPInformation()
        {
            if (this.isEtherNetConnect() && this.DeviceResource.Communication.GetIP(out string IP))
            {
                return Tuple.Create<bool, string>(true, IP);
            }

            return Tuple.Create<bool, string>(false, string.Empty);
        }

        private bool isEtherNetConnect()
        {
            return this.DeviceResource.Communication.IsUsingEthernetPort && this.IsConnected;
        }

        /// <summary>
        /// Card mode writes the selected card's module name and, for a real card, its DDF version;
        /// module-setting mode lets both managers write their own content into the same element.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            try
            {
                if(CardManager!=null)
                {                
                    source.Add(new XAttribute(CFG_COMMUNICATION_CARD_MODEL_NAME, CardManager.CommunicationCard_UserSelectedInUsing.ModuleName));
                    // A dummy card has no version attribute, so ParserXml later falls back to the
                    // latest version of that model.
                    if (CardManager.CommunicationCard_UserSelectedInUsing.IsDummyModule != true)
                    {
                        source.Add(new XAttribute(CFG_COMMUNICATION_CARD_VERSION, CardManager.CommunicationCard_UserSelectedInUsing.DDF.CurrentVersion));
                    }                     
                }else if (moduleSettingManager != null)
                {
                    moduleSettingManager.AppendHWConfigToXML(source);
                    hwModuleManager.SaveModulesParameterSetting(source);
                }
           
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so attributes added before the failure stay
                // on the element.
                VfdHWMsg.WriteToLog("Fail to save the VFDHWConfig into file. ex = ", ex);
            }
        }

        /// <summary>
        /// Reverses AppendXml: in card mode the card is looked up by model name and version, in
        /// module-setting mode both managers read the element; a null element is logged and
        /// ignored.
        /// </summary>
        public override void ParserXml(XElement source)
        {
            try
            {
                if (source == null)
                {
                    VfdHWMsg.WriteToLog("No exist VFD HWConfig Info + " + DeviceResource.DeviceName);
                    return;
                }

                XAttribute modelName = source.Attribute(CFG_COMMUNICATION_CARD_MODEL_NAME);
                XAttribute version = source.Attribute(CFG_COMMUNICATION_CARD_VERSION);

                // In card mode with no model attribute neither branch runs, because
                // moduleSettingManager is null in that mode.
                if (modelName != null && CardManager != null)
                {
                    //Get VFD card
                    VfdHWCard vfdCard = null;
                    DeviceModel deviceInfo;
                    // When the model name is not known to DdfManager, vfdCard stays null and the
                    // current card selection is left as it is.
                    if (DdfManager.TryGetDeviceByProdType(modelName.Value, out deviceInfo))
                    {
                        if (version != null)
                        {
                            vfdCard = CardManager.GetVfdCardInstanceByBasicInfo(deviceInfo.ProdClassCode, deviceInfo.ProdCode, version.Value);
                        }
                        else
                        {
                            // Without a version attribute the latest version known for the model
                            // is used.
                            vfdCard = CardManager.GetVfdCardInstanceByBasicInfo(
                                deviceInfo.ProdClassCode,
                                deviceInfo.ProdCode,
                                deviceInfo.LatestVer);
                        }
                    }
                    

                    // The combo box selection is set before the using card, so the view and the
                    // active card end up on the same instance.
                    if (vfdCard != null)
                    {
                        //Set Communication card
                        CardManager.SetComboBoxSelectedCommunicationCard(vfdCard);
                        CardManager.SetUsingCommunicationCard(vfdCard);
                    }
                }
                else if (moduleSettingManager != null)
                {
                    moduleSettingManager.LoadHWConfigFromFile(source);
                    hwModuleManager.LoadModulesParameterSetting(source);
                }
                
            }
            catch (Exception ex)
            {
                // Load errors are both recorded for the project under NODE_NAME and written to the
                // log, and are not rethrown.
                IoC.Get<IProjectExceptionManager>().AddException(NODE_NAME, ex);
                VfdHWMsg.WriteToLog("Fail to load the VFDHWConfig from file. ex = ", ex);
            }
        }

        /// <summary>
        /// Builds the title as "EditName localized-name", for example "Drive1" and "Hardware
        /// Configuration" give "Drive1 Hardware Configuration", then pushes it to the open view and
        /// the upload item name.
        /// </summary>
        private void UpdateNodeNameByLanguage()
        {
            HWCONFIG_NODE_NAME = UIFrameworkManager.LanguageManager.GetString("HWC_HardwareConfiguration");
            if (this.deviceTreeNode != null)
            {
                VfdHWViewModelDisplayName = $"{deviceTreeNode.EditName} {HWCONFIG_NODE_NAME}";
                if (this.hwConfigViewModel != null)
                {
                    this.hwConfigViewModel.DisplayName = VfdHWViewModelDisplayName;
                    this.hwConfigViewModel.ToolTip = this.HWTreeNode.GetTreeNodeLayerDisplayName();
                }

                if (this.uploadItem != null)
                {
                    this.uploadItem.Name = HWCONFIG_NODE_NAME;
                }
            }
        }

        private void LanguageChangeUpdate(object sender, EventArgs e)
        {
            this.UpdateNodeNameByLanguage();
        }

        #region Upload Function

        /// <summary>
        /// Always returns null; the item that InitialUploadItem works on is built and held
        /// privately by GetUploadItem.
        /// </summary>
        public override UploadItem UploadItem { get { return null; } }

        /// <summary>
        /// Stops any running upload thread by clearing the flag and aborting it, then creates the
        /// upload item once and reuses it on later calls.
        /// </summary>
        private UploadItem GetUploadItem()
        {
            try
            {
                if (this.uploadThread != null)
                {
                    this.enableUpload = false;
                    this.uploadThread.Abort();
                    this.uploadThread = null;
                }

                if (this.uploadItem == null)
                {
                    this.uploadItem = new UploadItem(
                        UIFrameworkManager.LanguageManager.GetString("HWC_HardwareConfiguration"),
                        UIFrameworkManager.LanguageManager.GetString("HWC_COMMUNICATION_CARD"),
                        false);
                }
            }
            catch (Exception ex)
            {
                PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWMsg.WriteToLog("GetUploadItem fail." + ex.ToString());
            }

            return this.uploadItem;
        }

        /// <summary>
        /// Maps the pre-upload check to a status: pass without warning gives Success, pass with a
        /// warning gives Warning, and a failure gives Failure and marks the whole item tree as
        /// retain-disabled.
        /// </summary>
        public override void InitialUploadItem()
        {
            GetUploadItem();
            if (this.uploadItem == null)
            {
                return;
            }

            CheckStatus status = CheckStatus.Success;
            string message = string.Empty;
            string warningMessage = string.Empty;

            bool preUploadCheckPass = PreUploadCheck(out message, out warningMessage);

            bool warning = !string.IsNullOrEmpty(warningMessage);

            //Check Status
            if (preUploadCheckPass)
            {
                status = CheckStatus.Success;
                if (warning)
                {
                    status = CheckStatus.Warning;
                }
            }
            else
            {
                status = CheckStatus.Failure;

                #region Opetrate own item

                bool retainDisabled = true;
                ParametersUnitLib.ResetAllUploadItemItemRetainDisabled(this.uploadItem, retainDisabled);

                #endregion
            }

            this.uploadItem.CheckStatus = status;
            // The error message from PreUploadCheck becomes the item description, so it is empty
            // when the check passed.
            this.uploadItem.Description = message;

            this.uploadItem.IsExpanded = false;
        }

        /// <summary>
        /// Reads nothing from the device: it only sets the progress to 100 and reports success.
        /// </summary>
        public override void StartUploadFromDevice(object information)
        {
            this.uploadItem.SetStatus(100);
            this.uploadItem.SetStatus(UploadStatus.Success);
        }
        public override void StopUploadFromDevice(object information)
        {
            if (this.uploadThread != null)
            {
                this.enableUpload = false;
            }
        }


        /// <summary>
        /// Counts selected leaves recursively: a node with children counts only its children, and a
        /// node whose IsSelected is false counts nothing; null counts as selected, so a selected
        /// parent with children [true, false, null] gives 2.
        /// </summary>
        private int GetSelectedUploadItemCount(UploadItem uploadItem)
        {
            int result = 0;
            try
            {
                if (uploadItem != null)
                {
                    if (uploadItem.ChildItemCount > 0 && uploadItem.IsSelected != false)
                    {
                        foreach (UploadItem item in uploadItem.ChildItems)
                        {
                            result += this.GetSelectedUploadItemCount(item);
                        }
                    }
                    else if (uploadItem.IsSelected != false)
                    {
                        result += 1;
                    }
                }
            }
            catch (Exception ex)
            {
                PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWMsg.WriteToLog("GetSelectedUploadItemCount fail." + ex.ToString());
            }
            return result;
        }
        
        /// <summary>
        /// Fails without a message when the device or its communication is missing, with a
        /// localized message when not connected, and with a device-name-prefixed message when the
        /// connected device does not match.
        /// </summary>
        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            bool result = true;
            errorMessage = string.Empty;
            warningMessage = string.Empty;

            try
            {
                if (this.DeviceResource == null || this.DeviceResource?.Communication == null)
                {
                    return false;
                }

                if (this.IsConnected == false)
                {
                    errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");

                    return false;
                }
                else
                {
                    // Device verification is tried a second time before the connection is treated
                    // as mismatched.
                    bool isConnected = this.DeviceResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
                    if (isConnected == false)
                    {
                        isConnected = this.DeviceResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
                    }

                    if (isConnected == false)
                    {
                        result = false;
                        errorMessage = $"{this.DeviceResource.DeviceName }-{UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING")}";
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                PelreLin.DranoVel.Product.Function.Parameter.ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            if (result == false)
            {
                return false;
            }

            // Even after all checks pass, the final answer is the current connection state.
            return this.IsConnected;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Runs once, guarded by _isDisposed: removes every event subscription made by this class,
        /// then disposes the card manager, views, view models and communication and module managers
        /// before the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._isDisposed == true)
            {
                return;
            }

            if (disposing == true)
            {
                if (this.deviceTreeNode != null)
                {
                    this.deviceTreeNode.PropertyChanged -= this.DeviceTreeNode_PropertyChanged;
                }

                DeviceResource.PropertyChanged -= VfdResource_PropertyChanged;
                DeviceResource.Communication.UnpredictedFailOccurred -= this.CommunicationUnpredictedFailOccurred;
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageChangeUpdate;
                if (DeviceResource.ParameterUnit is VfdParameterSettingBase vfdParameterUnit)
                {
                    vfdParameterUnit.PropertyChanged -= VfdParameterSetting_PropertyChanged;
                }
                if (CardManager != null)
                {
                    CardManager.Event_CommunicationCardChange -= Method_Event_CommunicationCardChange;
                    CardManager.Dispose();
                    // CardManager is set to null after disposal so later calls skip it.
                    CardManager = null;
                }

                // Each recorded parameter is unsubscribed before the list is cleared, so no item
                // keeps calling back into a disposed object.
                if (Dic_CardParameterLists != null && Dic_CardParameterLists.Count != 0)
                {
                    foreach(var item in Dic_CardParameterLists)
                    {
                        item.PropertyChanged -= VfdParameterSetting_PropertyChanged;
                    }
                    Dic_CardParameterLists.Clear();
                }
                

                if (this.hwConfigViewModel != null)
                {
                    this.hwConfigViewModel.Dispose();
                }

                if (this.hwConfigView != null)
                {
                    this.hwConfigView.Dispose();
                }

                if (this.vfdCardSettingViewModel != null)
                {
                    this.vfdCardSettingViewModel.GetIPEvent -= GetIPInformation;
                    this.vfdCardSettingViewModel.Dispose();
                }

                if (this.vfdCardSettingView != null)
                {
                    this.vfdCardSettingView.Dispose();
                }

                if (this.vfdHWCommunicationManager != null)
                {
                    vfdHWCommunicationManager.Dispose();
                    vfdHWCommunicationManager = null;
                }

                if(moduleSettingManager != null)
                {
                    moduleSettingManager.Event_UpdatedModuleAxes -= UpdatedAxes;
                    moduleSettingManager.Dispose();
                }
                
            }

            this._isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// During an upload it stops the upload, waits for the thread to end and marks a selected,
        /// not-yet-failed item as an upload failure; when no upload is running it only sets the
        /// item's check status to Failure.
        /// </summary>
        private void CommunicationUnpredictedFailOccurred(IDeviceCommunication obj)
        {
            if (this.enableUpload == true)
            {
                this.StopUploadFromDevice(DeviceResource);

                if (this.uploadThread != null && this.uploadThread.IsAlive)
                {
                    this.uploadThread.Join();
                    if (this.uploadItem != null && this.uploadItem.IsSelected != false && this.uploadItem.CheckStatus != CheckStatus.Failure)
                    {
                        this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                        this.uploadItem.SetStatus(UploadStatus.Failure);
                    }
                }
            }
            else
            {
                if (this.uploadItem != null)
                {
                    this.uploadItem.CheckStatus = CheckStatus.Failure;
                }

            }
        }
        #endregion
    }
}
