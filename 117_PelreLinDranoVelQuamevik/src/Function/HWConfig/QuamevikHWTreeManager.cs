/*
 * Builds a "hardware configuration" branch for a device tree, hangs it under a node the caller
 * supplies, and opens a hardware configuration view as a document panel when the arrangement node
 * is double-clicked. The constructor builds the branch at once and subscribes to module-list and
 * language-change events. AppendHWConfigTreeNode must run before the view is opened, because the
 * view's display name reads the device node it stores. The view is created only on first use, and
 * CloseView and ReloadUILanguage act on it only after that.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Quamevik.Communication;
using PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public class QuamevikHWTreeManager
    {
        private readonly IQuamevikHWConfigResource hwConfigResource;
        private ITreeNodeItem parentNode;
        private ITreeNodeItem hwNode;
        private ITreeNodeItem deviceTreeNode;
        private FrameworkElement hwConfigView;
        private readonly IModuleSetting moduleSettingManager;
        /// <summary>
        /// Reads deviceTreeNode, which stays null until AppendHWConfigTreeNode has run, so this
        /// must not be read before then.
        /// </summary>
        public string HWViewModelDisplayName => $"{deviceTreeNode.EditName} {parentNode.DisplayName}";

        /// <summary>
        /// Creates the view on first access and returns that same instance afterwards; code that
        /// must not create it reads the field instead.
        /// </summary>
        public FrameworkElement HWConfigView
        {
            get
            {
                if (hwConfigView == null)
                {
                    hwConfigView = new HardwareConfigurationView(moduleSettingManager);
                }
                return hwConfigView;
            }
        }

        public QuamevikHWTreeManager(IQuamevikHWConfigResource hwConfigResource, IModuleSetting moduleSettingManager, QuamevikHWModuleManager QuamevikHWModuleManager)
        {
            this.hwConfigResource = hwConfigResource;
            this.moduleSettingManager = moduleSettingManager;
            QuamevikHWModuleManager.QuamevikModuleList.CollectionChanged += QuamevikModuleList_CollectionChanged;
            // Runs after both fields are assigned because building the nodes reads
            // hwConfigResource.
            InitHWTreeNode();
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        } // QuamevikHWTreeManager

        private void InitHWTreeNode()
        {
            // The layout node is added only for the MCS-QUAMEVIK product series, and the parameter node
            // only when a ParameterSetting exists, so the branch can be left with no children.
            parentNode = TreeNodeItem.Create("HWC_HardwareConfiguration");
            parentNode.Key = "HWC_HardwareConfiguration";
            parentNode.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/HWC_HWConfig.ico"));
            hwNode = GeneralMotherNode.Create("HWC_ARRANGEMENT");
            hwNode.Key = "HWC_ARRANGEMENT";
            // Double-clicking the arrangement node is the only path in this class that reads
            // HWConfigView and so creates the view.
            hwNode.DoubleClick = OnShowHWConfigView;
            hwNode.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_RIOHWConifg.ico"));

            if (hwConfigResource.DeviceDescription.Product.ProdSeries == "MCS-QUAMEVIK")
            {
                parentNode.Nodes.Add(hwNode);
            }

            if (hwConfigResource.ParameterSetting != null)
            {
                var driversetting = GeneralMotherNode.Create("CMS_PARAMETER_SETTING");
                driversetting.Key = "CMS_PARAMETER_SETTING";
                driversetting.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/ParameterSetting/CMS_ParameterSetting.ico"));
                // The parameter setting fills the node's children before the node is added to the
                // branch.
                hwConfigResource.ParameterSetting.AppendTreeNode(driversetting);

                parentNode.Nodes.Add(driversetting);
            }
        }

        /// <summary>
        /// Checks the field rather than the property, so closing before the view was ever opened
        /// does nothing and creates nothing.
        /// </summary>
        internal void CloseView()
        {
            if (hwConfigView != null)
            {
                if (hwConfigView.DataContext is HardwareConfigurationViewModel viewModel)
                {
                    viewModel.Close();
                }
            }
        }

        /// <summary>
        /// Stores the device node for HWViewModelDisplayName, adds the prebuilt branch beneath it,
        /// and returns the same node it was given.
        /// </summary>
        public ITreeNodeItem AppendHWConfigTreeNode(ITreeNodeItem sourceNode)
        {
            this.deviceTreeNode = sourceNode;
            deviceTreeNode.Nodes.Add(parentNode);

            return this.deviceTreeNode;
        }

        private void OnShowHWConfigView()
        {
            var viewModel = HWConfigView.DataContext as HardwareConfigurationViewModel;
            // The tooltip is supplied as a callback, so the view model can ask for the node path
            // each time it needs it.
            viewModel.GetNodeFullPath = GetToolTip;
            viewModel.ContentId = hwNode.ContentId;
            // Sets the tooltip and display name for the current language before the panel is
            // added, so the panel appears with up-to-date text.
            ReloadUILanguage();
            UIFrameworkManager.LayoutManager.AddDocumentPanel(HWConfigView, true);
        } // OnShowHWConfigView

        private void QuamevikModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        } // QuamevikModuleList_CollectionChanged

        private object GetToolTip()
        {
            // Gives the display names along the arrangement node's path in the tree, which serves
            // as the view's tooltip.
            return hwNode?.GetTreeNodeLayerDisplayName();
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ReloadUILanguage();
        } // LanguageManager_LanguageChanged

        private void ReloadUILanguage()
        {
            // Skipping when the view was never created keeps a language change from creating it.
            if (hwConfigView is null)
            {
                return;
            }

            // 更改語言不改變 ViewModel，而是重新載入畫面顯示
            if (hwConfigView.DataContext is HardwareConfigurationViewModel viewModel)
            {
                viewModel.ToolTip = GetToolTip();
                viewModel.DisplayName = HWViewModelDisplayName;
            }
        }
    } // QuamevikHWTreeManager
} // namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
