/*
 * Provides view models for choosing where CSV data is imported. ImportCsvDeviceViewModel lists
 * devices with an active controller function as checkable Items. Its CheckState reports whether
 * any of those items is checked. ImportCsvFileViewModel mirrors the project tree into a Node
 * hierarchy, dropping tool nodes, online devices and empty program folders. In that tree only
 * leaves start out enabled. When a node is checked, every unchecked node is disabled, so the tree
 * behaves as a single choice until the check is cleared.
 */
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    public class ImportCsvDeviceViewModel : ViewModelBase, ICheckedState
    {
        private bool checkState = false;
        private ObservableCollection<Item> deviceList = new ObservableCollection<Item>();
        public ObservableCollection<Item> DeviceList { get { return deviceList; } }

        public ImportCsvDeviceViewModel(IEnumerable<IProgrammingDevice> deviceList)
        {
            // The field is meant here; the constructor parameter of the same name is the source
            // enumeration.
            this.deviceList.Clear();
            foreach (var device in deviceList)
            {
                // Devices whose controller function is inactive get no entry at all.
                if (!device.IsActiveControllerFucntion)
                    continue;
                var uLogicalDeviceItem = new Item
                {
                    DisplayName = device.DeviceInfoObject.Name,
                    ItemId = device.DeviceInfoObject.ID,
                    ItemIsChecked = false,
                    ItemIsEnabled = true
                };
                uLogicalDeviceItem.PropertyChanged += Item_PropertyChanged;
                this.deviceList.Add(uLogicalDeviceItem);

                var variableTableManager = device.ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager;

                foreach (var variableWorkSheet in variableTableManager.GlobalVarWorkSheetList)
                {
                    var item = new Item
                    {
                        DisplayName = variableWorkSheet.Name,
                        ItemId = variableWorkSheet.GlobalId,
                        ItemIsChecked = false,
                        ItemIsEnabled = true
                    };
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Sets checkState from the device items only, stopping at the first checked one. For
        /// example, with items [A unchecked, B checked], A sets false and B sets true, then the
        /// loop returns. With an empty list the value is left unchanged.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemIsChecked")
            {
                foreach (Item item in this.deviceList)
                {
                    if (item.ItemIsChecked)
                    {
                        checkState = true;
                        return;
                    }
                    else
                    {
                        checkState = false;
                    }
                }
            }
        }

        /// <summary>
        /// Updated only when an Item reports an ItemIsChecked change; it is never recalculated on
        /// read.
        /// </summary>
        public bool CheckState { get { return checkState; } }
    }

    /// <summary>
    /// Bindable entry whose setters go through SetProperty. Item_PropertyChanged compares against
    /// the literal "ItemIsChecked", so renaming that property would stop CheckState from updating.
    /// </summary>
    public class Item : ViewModelBase
    {
        private string diplayName = string.Empty;
        public string DisplayName
        {
            get { return diplayName; }
            set { SetProperty(ref diplayName, value, () => DisplayName); }
        }

        private object itemId;
        public object ItemId
        {
            get { return this.itemId; }
            set { SetProperty(ref itemId, value, () => ItemId); }
        }

        private bool itemIsChecked;
        public bool ItemIsChecked
        {
            get { return this.itemIsChecked; }
            set { SetProperty(ref itemIsChecked, value, () => ItemIsChecked); }
        }

        private bool itemIsEnabled = true;
        public bool ItemIsEnabled
        {
            get { return this.itemIsEnabled; }
            set { SetProperty(ref itemIsEnabled, value, () => ItemIsEnabled); }
        }
    }

    public class ImportCsvFileViewModel : ViewModelBase, ICheckedState
    {
        private bool checkState = false;
        private ITreeViewManager treeViewManager = null;
        private ObservableCollection<Node> nodes = new ObservableCollection<Node>();
        public ObservableCollection<Node> Nodes { get { return nodes; } }

        public ImportCsvFileViewModel(IEnumerable<IProgrammingDevice> deviceList, ITreeViewManager treeViewManager)
        {
            this.treeViewManager = treeViewManager;
            // Builds the node tree once, when the view model is constructed; later changes to the
            // project tree are not reflected.
            GetImportItems(this.treeViewManager);
        }

        public bool CheckState { get { return checkState; } }

        private void GetImportItems(ITreeViewManager treeViewManager)
        {
            // Uses the first top-level tree item as the root.
            ITreeNodeItem iTreeNodeItem = treeViewManager.TreeNodeItems[0];

            nodes.Clear();

            Node rootNode = null;
            rootNode = GetGlobalVariableTableTree(iTreeNodeItem);
            if (rootNode == null)
                return;

            // The root node itself is not shown; its children become the top-level entries.
            foreach (var nodeItem in rootNode.ChildNodes)
            {
                this.nodes.Add(nodeItem);
            }
        }

        /// <summary>
        /// Recursively converts a tree item and its children into Nodes. It returns null for an
        /// online device, which removes that whole subtree. Items with children become disabled
        /// branches and items without children become enabled leaves, so only leaves are selectable
        /// at first.
        /// </summary>
        private Node GetGlobalVariableTableTree(ITreeNodeItem nodeItem)
        {
            if (nodeItem == null)
                return null;

            Node rootNode = null;
            if (nodeItem.Nodes.Count > 0)
            {
                // A device node is labelled with EditName rather than DisplayName.
                if (nodeItem is DeviceTreeNode)
                {
                    if (!(nodeItem as DeviceTreeNode).Device.IsOnLine)
                    {
                        rootNode = new Node
                        {
                            DisplayName = nodeItem.EditName,
                            NodeId = nodeItem.ContentId,
                            NodeIsChecked = false,
                            NodeIsEnabled = false
                        };
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    rootNode = new Node
                    {
                        DisplayName = nodeItem.DisplayName,
                        NodeId = nodeItem.ContentId,
                        NodeIsChecked = false,
                        NodeIsEnabled = false
                    };
                }
            }
            else
            {
                rootNode = new Node
                {
                    DisplayName = nodeItem.DisplayName,
                    NodeId = nodeItem.ContentId,
                    NodeIsChecked = false,
                    NodeIsEnabled = true
                };
            }
            // Every node created by the recursion subscribes here, so a check change at any depth
            // reaches MotherNode_PropertyChanged.
            rootNode.PropertyChanged += MotherNode_PropertyChanged;

            var ethercatString = UIFrameworkManager.LanguageManager.GetString("HWC_ETHERCAT");
            foreach (var node in nodeItem.Nodes)
            {
                // Tool and configuration nodes are matched by their localized display names, so
                // the comparison follows the current UI language. The four tag-table names are
                // compared as fixed strings.
                if (node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("NWC_ADDDEVICE"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Root"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("HWC_HardwareConfiguration"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_IOMAPPING"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("SEC_Security"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_SelectLibrarySeries"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_LIBRARY_MANAGER"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_PRINT_PROJECT_INFORMATION"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Add_Image"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("MOT_Motion"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Commission"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_Auxiliary")) 
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_TaskManager")) 
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Actions")) 
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Transitions")) 
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_CResource")) 
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo"))
                    || node.DisplayName.Equals(ethercatString)
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_DataType"))
                    || node.DisplayName.Equals("CANopen_Tag_Table")
                    || node.DisplayName.Equals("HwConfig_Tag_Table")
                    || node.DisplayName.Equals("EtherCAT_Tag_Table")
                    || node.DisplayName.Equals("ECAM_Tag_Table")
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OSCILLOSCOPE"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_SolradexTuning"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_VFD_FUNCTION"))
                    || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("MOT_SERVO_SETTING")))

                {
                    continue;
                }

                // Global variable, program and function-block folders are dropped only when empty;
                // non-empty ones are recursed into like any other node.
                if ((node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_GlobalVar"))
                   || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Program"))
                   || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock")))
                   && node.Nodes.Count == 0)
                {
                    continue;
                }


                Node subtreeRootNode = GetGlobalVariableTableTree(node);
                if (subtreeRootNode != null)
                    rootNode.AddChildren(subtreeRootNode);
            }
            return rootNode;
        }

        /// <summary>
        /// Responds to changes reported by any node in the tree.
        /// </summary>
        private void MotherNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var node = sender as Node;
            if (e.PropertyName == "NodeIsChecked")
            {
                foreach (var childPI in nodes)
                {
                    // Scans the top-level entries in order. The first one with a checked node
                    // anywhere in its subtree sets CheckState true and disables every unchecked
                    // node in all trees, then returns. Each entry with no check first resets all
                    // trees to the leaf-enabled pattern and sets CheckState false. For example,
                    // with entries [X, Y] and a leaf under Y checked, X resets and clears the
                    // state, then Y sets it and disables the rest.
                    if (TrySearchNodeByNodeIsChecked(childPI))
                    {
                        this.checkState = true;
                        foreach (var child in nodes)
                        {
                            SetOtherNodesToDisabled(child);
                        }
                        return;
                    }
                    foreach (var child in nodes)
                    {
                        SetNodesToEnabled(child);
                    }
                    this.checkState = false;
                }
            }
            else if (e.PropertyName == "NodeIsEnabled")
            {
                // When a node reports that it has become enabled, all trees are reset to the
                // leaf-enabled pattern. The reset is skipped when that node is a Program or
                // FunctionBlock node with exactly one child.
                if (node.NodeIsEnabled)
                {
                    if (node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Program")) && node.ChildNodes.Count == 1 
                        || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock")) && node.ChildNodes.Count == 1)
                    {
                    }
                    else
                    {
                        foreach (var child in nodes)
                        {
                            SetNodesToEnabled(child);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Depth-first search that returns true as soon as this node or any node below it is
        /// checked.
        /// </summary>
        private bool TrySearchNodeByNodeIsChecked(PelreLin.DranoVel.Programming.Modules.General.Node parentNode)
        {
            if (parentNode.NodeIsChecked)
            {
                return true;
            }

            foreach (var childNode in parentNode.ChildNodes)
            {
                if (childNode.NodeIsChecked)
                {
                    return true;
                }
                if (this.TrySearchNodeByNodeIsChecked(childNode))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves checked nodes enabled and disables every other node in the subtree, whatever its
        /// depth.
        /// </summary>
        private void SetOtherNodesToDisabled(PelreLin.DranoVel.Programming.Modules.General.Node parentNode)
        {
            if(parentNode.NodeIsChecked)
            {
                parentNode.NodeIsEnabled = true;
            }
            else
            {
                parentNode.NodeIsEnabled = false;
            }

            foreach (var childNode in parentNode.ChildNodes)
            {
                SetOtherNodesToDisabled(childNode);
            }
        }

        /// <summary>
        /// Restores the construction pattern for the subtree: leaves are enabled and branches are
        /// disabled.
        /// </summary>
        private void SetNodesToEnabled(PelreLin.DranoVel.Programming.Modules.General.Node parentNode)
        {
            if (parentNode.ChildNodes.Count == 0)
            {
                parentNode.NodeIsEnabled = true;
            }
            else
            {
                parentNode.NodeIsEnabled = false;
            }

            foreach (var childNode in parentNode.ChildNodes)
            {
                SetNodesToEnabled(childNode);
            }
        }
    }
}
