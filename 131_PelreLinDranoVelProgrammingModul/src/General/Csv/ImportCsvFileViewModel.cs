/*
 * Builds the checkable trees shown when importing a CSV file and tracks whether anything is
 * selected. ImportCsvFileViewModel copies the project tree under the first tree-view root into
 * Node objects. It skips online devices, a set of localized section names and empty Program or
 * FunctionBlock folders. Leaves start enabled and containers disabled. Every Node reports property
 * changes to one handler: once any node is checked, that handler disables all unchecked nodes, and
 * it restores the initial layout when nothing is checked. ImportCsvDeviceViewModel offers a flat
 * device list of Item rows, and both view models expose CheckState through ICheckedState.
 */
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Modules.General.Csv
{
    public class ImportCsvFileViewModel : ViewModelBase,ICheckedState
    {
        /// <summary>
        /// Top-level nodes bound by the view. These are the children of the root item's node, not
        /// the root itself, and GetImportItems rebuilds them.
        /// </summary>
        private readonly ObservableCollection<Node> nodes = new ObservableCollection<Node>();
        /// <summary>
        /// True while at least one node in any tree is checked. Only MotherNode_PropertyChanged
        /// sets it, and it is assigned directly rather than through SetProperty.
        /// </summary>
        private bool checkState = false;
        ITreeViewManager treeViewManager;

        public ImportCsvFileViewModel(IEnumerable<IProgrammingDevice> deviceList, ITreeViewManager treeViewManager)
        {
            this.treeViewManager = treeViewManager;
            GetImportItems(this.treeViewManager);
        }

        public ObservableCollection<Node> Nodes
        {
            get
            {
                return nodes;
            }
        }

        public bool CheckState
        {
            get
            {
                return checkState;
            }
        }

        void GetImportItems(ITreeViewManager treeViewManager)
        {
            // Only the first root item is read, so TreeNodeItems must hold at least one entry.
            ITreeNodeItem Root = treeViewManager.TreeNodeItems[0];
            nodes.Clear();
            Node item = null;
            // The root's own node is dropped and only its children are published. The result is
            // null when the root is an online device with children, and then Nodes stays empty.
            item = GetGlobalVariableTableTree(Root);
            if (item != null)
            {
                foreach (var x in item.ChildNodes)
                {
                    nodes.Add(x);
                }
            }
        }

        /// <summary>
        /// Recursively converts a tree item and its admitted descendants into a Node. Items with
        /// children become disabled containers, and items without children become enabled leaves. A
        /// device item with children returns null while its device is online, which removes that
        /// whole branch. Device nodes are labelled with EditName, all others with DisplayName.
        /// </summary>
        private Node GetGlobalVariableTableTree(ITreeNodeItem nodeItem)
        {
            Node item = null;
            if (nodeItem.Nodes.Count > 0)
            {
                if (nodeItem is DeviceTreeNode)
                {
                    if (!(nodeItem as DeviceTreeNode).Device.IsOnLine)
                    {
                        item = new Node()
                        {
                            DisplayName = nodeItem.EditName,
                            NodeId = nodeItem.ContentId,
                            NodeIsChecked = false,
                            NodeIsEnabled = false,
                        };
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    item = new Node()
                    {
                        DisplayName = nodeItem.DisplayName,
                        NodeId = nodeItem.ContentId,
                        NodeIsChecked = false,
                        NodeIsEnabled = false,
                    };
                }
            }
            else
            {
                item = new Node()
                {
                    DisplayName = nodeItem.DisplayName,
                    NodeId = nodeItem.ContentId,
                    NodeIsChecked = false,
                    NodeIsEnabled = true,
                };
            }
            // Every node created here, container or leaf, reports to the same handler, which is
            // how a check anywhere updates the whole forest.
            item.PropertyChanged += MotherNode_PropertyChanged;
            foreach (var node in nodeItem.Nodes)
            {
                // Children whose display name exactly equals one of these localized section names,
                // or the literal CANopen_Tag_Table, are skipped along with their whole subtree.
                // The names are resolved in the current language.
                if (!node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("NWC_ADDDEVICE")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Root")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("HWC_HardwareConfiguration")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("SEC_Security")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("MOT_Motion")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Commission")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_Auxiliary")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_TaskManager")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Actions")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Transitions")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo")) && !node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_DataType")) && !node.DisplayName.Equals("CANopen_Tag_Table"))
                {
                    // Program and FunctionBlock folders are only descended into when they have
                    // children, so empty ones never appear.
                    if (!(node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Program")) || node.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock"))) ||  node.Nodes.Count!=0)
                    {
                        Node referencedNode = GetGlobalVariableTableTree(node);
                        if (referencedNode != null)
                        {
                            item.AddChildren(referencedNode);
                        }
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Limits the selection to one node. Example: with Device &gt; Globals &gt; Table1, Table2,
        /// checking Table1 sets CheckState to true and leaves only Table1 enabled. Unchecking it
        /// re-enables Table1 and Table2, keeps Device and Globals disabled, and sets CheckState to
        /// false.
        /// </summary>
        void MotherNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Node nodei = sender as Node;
                if (e.PropertyName == "NodeIsChecked")
                {
                    foreach (Node node in nodes)
                    {
                        // On the first top-level tree that contains a checked node, all trees
                        // switch to enabled-only-if-checked and the handler returns, so later
                        // trees are not inspected.
                        if (TrySearchNodeByNodeIsChecked(node))
                        {
                            checkState = true;
                            foreach (Node node_ in nodes)
                            {
                                SetOtherNodesToDisabled(node_);
                            }
                            return;
                        }
                        else
                        {
                            // This tree has no checked node, so every tree gets the initial layout
                            // back and the loop moves on to the next top-level node. This reset
                            // repeats for each unchecked tree.
                            foreach (Node node_ in nodes)
                            {
                                SetNodesToEnabled(node_);
                            }
                        }
                        checkState = false;
                    }
                }
                else if (e.PropertyName == "NodeIsEnabled"&&nodei.NodeIsEnabled)
                {
                    // When a node becomes enabled, the initial layout is reapplied to all trees,
                    // except when that node is a Program or FunctionBlock node with exactly one
                    // child.
                    if (!nodei.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Program")) || nodei.ChildNodes.Count!=1)
                    {
                        if (!nodei.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock")) || nodei.ChildNodes.Count != 1)
                        {
                            foreach (Node node in nodes)
                            {
                                SetNodesToEnabled(node);
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// Depth-first search that returns true as soon as parentNode or any descendant is checked.
        /// </summary>
        private bool TrySearchNodeByNodeIsChecked(Node parentNode)
        {
            if (parentNode.NodeIsChecked)
            {
                return true;
            }

            foreach (Node node in parentNode.ChildNodes)
            {
                if (node.NodeIsChecked)
                {
                    return true;
                }

                if (TrySearchNodeByNodeIsChecked(node))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets each node's NodeIsEnabled to its NodeIsChecked across the whole subtree, so only
        /// checked nodes stay enabled.
        /// </summary>
        private void SetOtherNodesToDisabled(Node parentNode)
        {
            if (parentNode.NodeIsChecked)
            {
                parentNode.NodeIsEnabled = true;
            }
            else
            {
                parentNode.NodeIsEnabled = false;
            }

            foreach (Node node in parentNode.ChildNodes)
            {
                SetOtherNodesToDisabled(node);
            }
        }

        /// <summary>
        /// Restores the layout built by GetGlobalVariableTableTree across the subtree: nodes
        /// without children are enabled and nodes with children are disabled, regardless of check
        /// marks.
        /// </summary>
        private void SetNodesToEnabled(Node parentNode)
        {
            if (parentNode.ChildNodes.Count == 0)
            {
                parentNode.NodeIsEnabled =true;
            }
            else
            {
                parentNode.NodeIsEnabled = false;
            }
            foreach (Node node in parentNode.ChildNodes)
            {
                SetNodesToEnabled(node);
            }
        }
    }

    /// <summary>
    /// Flat list of devices, each shown as a checkable Item. CheckState tells whether any device is
    /// checked.
    /// </summary>
    public class ImportCsvDeviceViewModel : ViewModelBase, ICheckedState
    {
        private   bool checkState = false;
        private  ObservableCollection<Item> deviceList = new ObservableCollection<Item>();

        public ImportCsvDeviceViewModel(IEnumerable<IProgrammingDevice> deviceList)
        {
            this.deviceList.Clear();
            foreach (var device in deviceList)
            {
                // Each device Item is keyed by the device's ID and labelled with its name, and all
                // start unchecked and enabled.
                Item item = new Item()
                {
                    DisplayName = device.DeviceInfoObject.Name,
                    ItemId = device.DeviceInfoObject.ID,
                    ItemIsChecked =false,
                    ItemIsEnabled = true,
                };
                item.PropertyChanged += Item_PropertyChanged;
                this.deviceList.Add(item);

                foreach (var worksheet in device.ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    Item item_ = new Item()
                    {
                        DisplayName = worksheet.Name,
                        ItemId = worksheet.GlobalId,
                        ItemIsChecked = false,
                        ItemIsEnabled = true,
                    };
                    item_.PropertyChanged += Item_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Recomputes checkState on an ItemIsChecked change. It becomes true at the first checked
        /// device and false only if none is checked, and an empty list leaves it unchanged.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemIsChecked")
            {
                foreach (Item item in deviceList)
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


        public ObservableCollection<Item> DeviceList
        {
            get
            {
                return deviceList;
            }
        }

        public   bool CheckState
        {
            get
            {
                return checkState;
            }
        }     
    }

    /// <summary>
    /// Bindable row used by ImportCsvDeviceViewModel. Every setter goes through SetProperty, and
    /// ItemId holds the device ID as an object.
    /// </summary>
    public class Item : ViewModelBase
    {
        private string diplayName = string.Empty;
        private object itemId;
        private bool itemIsChecked;
        private bool itemIsEnabled = true;
        public Item()
        {
        }

        public string DisplayName
        {
            get { return diplayName; }
            set { this.SetProperty(ref diplayName, value, () => this.DisplayName); }
        }

        public object ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                this.SetProperty(ref itemId, value, () => this.ItemId);
            }
        }

        public bool ItemIsChecked
        {
            get
            {
                return itemIsChecked;
            }
            set
            {
                this.SetProperty(ref itemIsChecked, value, () => this.ItemIsChecked);
            }
        }

        public bool ItemIsEnabled
        {
            get
            {
                return itemIsEnabled;
            }
            set
            {
                this.SetProperty(ref itemIsEnabled, value, () => this.ItemIsEnabled);
            }
        }
    }
}
