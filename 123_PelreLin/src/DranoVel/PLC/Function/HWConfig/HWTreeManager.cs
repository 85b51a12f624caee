/*
 * Builds and maintains the hardware-configuration branch of a device's project tree and opens the
 * matching hardware configuration document view. The constructor creates a fixed root node with a
 * module-setting child and a parameter-setting child, and AppendHWConfigTreeNode later hangs that
 * root under a device node. From then on, changes to the device's name and to the UI language are
 * pushed into the localized node names, the document caption and the module setting manager. The
 * view is created lazily on the first double-click or GetView call and is reused afterwards.
 * Dispose unhooks every event subscription and detaches the branch from the device node.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using System.Collections.Generic;

using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

using TreeNode = PelreLin.DranoVel.Programming.UI.Utility.TreeNode;

using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Modules;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Hardware.Configuration;


using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Project;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// Owns one root node and its children per instance, so each device needs its own manager.
    /// </summary>
    public class HWTreeManager : UIViewModelBase, IDisposable
    {
        #region NodeKey Definition
        /// <summary>
        /// Each key string is also the language resource key looked up in UpdateNodeNameByLanguage,
        /// so renaming a key changes both the node lookup and its translation.
        /// </summary>
        public static string HWCONFIG_NODE_KEY = "HWC_HardwareConfiguration";
        public static string MODULE_SETTING_NODE_KEY = "HWC_ARRANGEMENT";
        public static string MODULE_GROUP_NODE_KEY = "HWC_TBL_CPU_GROUP";
        public static string PARAMETER_SETTING_NODE_KEY = "CMS_PARAMETER_SETTING";
        #endregion

        #region Key Control
        private IPlcResource plcResource;
        private ITreeNodeItem parentNode, nodeLay1, nodeLay2, parameterSettingNode;
        private HardwareConfigurationViewModel hwViewModel;
        private HardwareConfigurationView hardwareConfigurationView;
        private ModuleSettingManager moduleSettingManager;
        private HWModuleManager hwModuleManager;
        private ITreeNodeItem deviceTreeNode;
        #endregion

        /// <summary>
        /// Caption shown on the document tab, formed from the device's edit name and the root
        /// node's display name.
        /// </summary>
        public string HWViewModelDisplayName
        {
            get { return GetProperty(() => HWViewModelDisplayName); }
            private set { SetProperty(() => HWViewModelDisplayName, value); }
        }

        /// <summary>
        /// These localized names are refreshed on every language change; they hold no value until
        /// the first UpdateNodeNameByLanguage call.
        /// </summary>
        public string HWCONFIG_NODE_NAME;
        public string MODULE_SETTING_NODE_NAME;
        public string MODULE_GROUP_NODE_NAME;
        public string PARAMETER_SETTING_NODE_NAME;

        private string ProductSeries_DVP = "DVP";

        public HWTreeManager(IPlcResource plcResource, ModuleSettingManager msManager, HWModuleManager hwModuleMgr)
        {
            this.plcResource = plcResource;
            moduleSettingManager = msManager;
            hwModuleManager = hwModuleMgr;
            // Nodes are built before the names are loaded, and the localized names are fetched by
            // the next call.
            InitHWTreeNode();

            //Multi-Language
            UpdateNodeNameByLanguage();
            // This subscription keeps the instance reachable from the language manager until
            // Dispose removes it.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageChangeUpdate;
        }

        /// <summary>
        /// Reloads the four localized names. When a device node is attached, it rebuilds the
        /// caption; for example, edit name PLC1 and root display name HWConfig give "PLC1
        /// HWConfig". It also copies the caption and tooltip into an open view model.
        /// </summary>
        private void UpdateNodeNameByLanguage()
        {
            HWCONFIG_NODE_NAME = UIFrameworkManager.LanguageManager.GetString("HWC_HardwareConfiguration");
            MODULE_SETTING_NODE_NAME = UIFrameworkManager.LanguageManager.GetString("HWC_ARRANGEMENT");
            MODULE_GROUP_NODE_NAME = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_CPU_GROUP");
            PARAMETER_SETTING_NODE_NAME = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");

            if(deviceTreeNode != null)
            {
                HWViewModelDisplayName = string.Format("{0} {1}", deviceTreeNode.EditName, parentNode.DisplayName);
                if(hwViewModel != null)
                { 
                    hwViewModel.DisplayName = HWViewModelDisplayName;
                    hwViewModel.ToolTip = nodeLay1.GetTreeNodeLayerDisplayName();
                }
            }
        }

        private void LanguageChangeUpdate(object sender, EventArgs e)
        {
            UpdateNodeNameByLanguage();
        }

        private void InitHWTreeNode()
        {
            // The root node carries no double-click action; only the module-setting child opens
            // the view.
            parentNode = TreeNodeItem.Create(HWCONFIG_NODE_NAME, null, null, null);
            parentNode.Key = HWCONFIG_NODE_KEY;
            parentNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/HWC_HWConfig.ico"));

            nodeLay1 = TreeNode.GeneralMotherNode.Create(MODULE_SETTING_NODE_NAME, null);
            nodeLay1.Key = MODULE_SETTING_NODE_KEY;
            // A double-click on this node is the user's entry point to the hardware configuration
            // document.
            nodeLay1.DoubleClick = OnShowHWConfigView;
            nodeLay1.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_RIOHWConifg.ico"));

            nodeLay2 = TreeNode.GeneralMotherNode.Create(MODULE_GROUP_NODE_NAME, null);
            nodeLay2.Key = MODULE_GROUP_NODE_KEY;

            parameterSettingNode = TreeNode.GeneralMotherNode.Create(PARAMETER_SETTING_NODE_NAME, null);
            parameterSettingNode.Key = PARAMETER_SETTING_NODE_KEY;
            parameterSettingNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/ParameterSetting/CMS_ParameterSetting.ico"));

            parentNode.Nodes.Add(nodeLay1);
            // The parameter-setting node is first handed to the PLC resource's parameter unit and
            // then placed under the root.
            plcResource.ParameterUnit.AppendTreeNode(parameterSettingNode);
            parentNode.Nodes.Add(parameterSettingNode);
        }

        /// <summary>
        /// Call once the device node exists. The call records the device node, tells the module
        /// setting manager its name and the module-setting node's content id, and listens for later
        /// renames. It then attaches the root branch and returns the same node it was given.
        /// </summary>
        public ITreeNodeItem AppendHWConfigTreeNode(ITreeNodeItem sourceNode)
        {
            deviceTreeNode = sourceNode;

            moduleSettingManager.UpdateDeviceTreeNodeInfo(deviceTreeNode.EditName, nodeLay1.ContentId);
            deviceTreeNode.PropertyChanged += DeviceTreeNode_PropertyChanged;

            sourceNode.Nodes.Add(parentNode);
            // Runs after deviceTreeNode is set, so the caption now includes the device name.
            UpdateNodeNameByLanguage();
            return sourceNode;
        }

        private void DeviceTreeNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A rename changes both the manager's record and the visible caption.
                case "EditName":
                    moduleSettingManager.UpdateDeviceTreeNodeInfo(deviceTreeNode.EditName, nodeLay1.ContentId);
                    UpdateNodeNameByLanguage();
                    break;
                // Only the manager is updated here; the caption does not depend on the content id.
                case "ContentId":
                    moduleSettingManager.UpdateDeviceTreeNodeInfo(deviceTreeNode.EditName, nodeLay1.ContentId);
                    break;
            }
        }
        
        /// <summary>
        /// Creates the view and its view model only on the first call; later calls reuse them. The
        /// view model is re-read from the view's DataContext each time.
        /// </summary>
        private void OnShowHWConfigView()
        {
            ////Multi-Language
            UpdateNodeNameByLanguage();

            hwViewModel = null;
            if (hardwareConfigurationView == null)
            {
                hardwareConfigurationView = new HardwareConfigurationView(moduleSettingManager);
                hwViewModel = hardwareConfigurationView.DataContext as HardwareConfigurationViewModel;
                hwViewModel.DisplayName = HWViewModelDisplayName;
                hwViewModel.ToolTip = nodeLay1.GetTreeNodeLayerDisplayName();
                // Lets the view model ask for the module-setting node's layer path on demand
                // rather than keeping a fixed string.
                hwViewModel.GetNodeFullPath = GetToolTip;
            }

            hwViewModel = hardwareConfigurationView.DataContext as HardwareConfigurationViewModel;

            // Adds the document panel only if the layout does not already hold this view model;
            // otherwise the existing panel is just activated.
            if (UIFrameworkManager.LayoutManager.Layouts.Contains(hwViewModel) != true)
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(hardwareConfigurationView, true);
                hwViewModel.IsActive = true;
            }
            else
            {
                hwViewModel.IsActive = true;
            }
        }

        /// <summary>
        /// Returns null once nodeLay1 has been cleared by Dispose.
        /// </summary>
        private Object GetToolTip()
        {
            object toolTip = null;
            if (nodeLay1 != null)
            {
                toolTip = nodeLay1.GetTreeNodeLayerDisplayName();
            }
            return toolTip;
        }

        /// <summary>
        /// Creating the view through OnShowHWConfigView also adds it to the layout and activates
        /// it, so a first call to GetView opens the document.
        /// </summary>
        public object GetView()
        {
            UpdateNodeNameByLanguage();
            if (hardwareConfigurationView == null)
            {
                OnShowHWConfigView();
            }
            return hardwareConfigurationView;
        }

        #region Dispose
        #region IDisposable Support
        private bool disposedValue = false;
        /// <summary>
        /// The same steps run from Dispose and from the finalizer because disposing is not checked;
        /// disposedValue makes any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Multi-Language
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageChangeUpdate;

                if (hardwareConfigurationView != null)
                    hardwareConfigurationView.Dispose();
                hardwareConfigurationView = null;

                if (hwViewModel != null)
                {
                    hwViewModel = null;
                }

                if (parentNode != null)
                {
                    // The loop walks backwards so that removing a child does not shift the indices
                    // of children not yet visited.
                    for (int idx = parentNode.Nodes.Count() - 1; idx >= 0; idx--)
                    {
                        var node = parentNode.Nodes[idx];
                        // Clearing the handler drops the node's reference back to this instance.
                        node.DoubleClick = null;
                        parentNode.Nodes.Remove(node);
                        node = null;
                    }
                }
                
                if (deviceTreeNode != null)
                {
                    deviceTreeNode.PropertyChanged -= DeviceTreeNode_PropertyChanged;
                    // The root branch is removed from the device node and the rename subscription
                    // is dropped before the reference is cleared.
                    deviceTreeNode.Nodes.Remove(parentNode);
                    deviceTreeNode = null;
                }

                // Here to release Key Control
                parentNode = null;
                parameterSettingNode = null;
                nodeLay1 = null;
                nodeLay2 = null;

                plcResource = null;
                moduleSettingManager = null;
                hwModuleManager = null;

                // Here to release UIBase
                base.Dispose();

                // The flag is set only at the end, so an exception earlier in this block lets a
                // later call try again.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the same cleanup as Dispose when the object is collected without an explicit call.
        /// </summary>
        ~HWTreeManager()
        { Dispose(false); }

        public void Dispose()
        { Dispose(true); }
        #endregion
        #endregion
    }
}
