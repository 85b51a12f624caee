/*
 * Keeps the left-docked explorer tree in step with the solution held by the solution manager. A
 * created solution gets an optional solution node and one project node per project. Each project
 * node holds an add-device node, network-configuration children and the device nodes.
 * Collection-changed handlers then add or remove project, device and child nodes as the model
 * changes. OnNodeItemAdded and OnNodeItemRemoved walk whole subtrees, so registration with the
 * tree view manager and the node event subscriptions stay paired. Programming devices of one
 * runtime type share the library managers recorded in ProgramDevices, and selecting a node under a
 * device swaps the library tabs to that type's managers.
 */
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.DranoVel.Common.Device;
using PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.TreeNodes;
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Network.Configuration;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    public partial class SolutionExplorerViewModel : LayoutPanelViewModel
    {
        #region Fields

        /// <summary>
        /// Source of Solution; its SolutionCreated and SolutionClosed events drive building and
        /// tearing down the tree.
        /// </summary>
        private ISolutionManager solutionManager;
        private ITreeViewManager treeViewManager;
        /// <summary>
        /// Set only when IsShowSolutionNode is true at solution creation; while it is null, project
        /// nodes are registered as top-level nodes instead of being children of a solution node.
        /// </summary>
        private ITreeNodeItem solutionNode;
        private IEnumerable<ITreeNodeItem> initNodesAddToProjectTree;
        /// <summary>
        /// Created lazily on the first add, from the current project's own manager or a new one;
        /// OnProjectClose disposes and clears it so the next project gets its own.
        /// </summary>
        private DeviceOperationManager deviceOperationManager;
        /// <summary>
        /// Builds the network-configuration children, and carries IsAddByScan and
        /// AddScannedDevModel from AddScannedDevice to OnDeviceCreate.
        /// </summary>
        internal NetworkTreeNodeManager networkTreeNodeManager;

        //初始化的工程中,每个工程所包含的PLC设备模块(一个工程里的所有PLC库函数管理器都会指向同一个库函数管理器)
        private Dictionary<Type, LibraryFunction> ProgramDevices = new Dictionary<Type, LibraryFunction>();
        #endregion

        #region Ctor
        /// <summary>
        /// Subscribes to the network tree, the solution manager, tree selection and the layout
        /// manager's current-document change; the last goes through a WeakEventHandler wrapper
        /// rather than a direct handler.
        /// </summary>
        public SolutionExplorerViewModel(ITreeViewManager treeViewManager, ISolutionManager solutionManager)
        {
            this.Key = "EPT_PROJECTEXPLORER";

            this.solutionManager = solutionManager;
            this.networkTreeNodeManager = new NetworkTreeNodeManager();
            this.networkTreeNodeManager.AddDeviceTriggerEvent += AddDeviceFromProductList;
            // The scan event's delegate returns a value, so the lambda forwards to
            // AddScannedDevice and returns null.
            this.networkTreeNodeManager.AddScannedDeviceEvent += (model, prodCatalog) => { AddScannedDevice(model, prodCatalog); return null; };
            this.solutionManager.SolutionCreated += SolutionManager_SolutionCreated;
            this.solutionManager.SolutionClosed += SolutionManager_SolutionClosed;

            this.treeViewManager = treeViewManager;
            this.treeViewManager.SelectedItemChanged += TreeViewManager_SelectedItemChanged;
            UIFrameworkManager.LayoutManager.CurrentDocumentChanged += new WeakEventHandler<EventArgs>(LayoutManager_CurrentDocumentChanged).Handler;
        }

        /// <summary>
        /// Adds one device of the product picked in the product list: a default name is made for
        /// its catalog, SetBatchDevNames with a count of 1 turns it into a batch of one name, and
        /// AddDevice uses the latest version with no cloning. Solution.CurrentProject must be set
        /// when no operation manager exists yet. No tree node is built here; device nodes come from
        /// OnDeviceCreate via the project's ItemCollectionChanged.
        /// </summary>
        protected void AddDeviceFromProductList(object sender, ProductListEventArgs e)
        {
            if (this.deviceOperationManager == null)
                this.deviceOperationManager = this.Solution.CurrentProject.DeviceOperationManager ?? new DeviceOperationManager(this.Solution.CurrentProject);
            string defaultDeviceName = this.deviceOperationManager.GetDefaultDeviceName(e.ProdListData.ProductCatelog);
            var devNames = this.deviceOperationManager.SetBatchDevNames(defaultDeviceName, 1);
            this.deviceOperationManager.AddDevice(e.ProdListData.ProductClassCode, e.ProdListData.ProductCode, e.ProdListData.LastestVersion, devNames, CloneType.NONE, null);
        }

        /// <summary>
        /// 给工程树添加网络已扫描出的设备
        /// </summary>
        /// <param name="addScannedDevModel"></param>
        /// <param name="prodCatalog"></param>
        private void AddScannedDevice(AddScannedDevModel addScannedDevModel, string prodCatalog)
        {
            var model = addScannedDevModel.AddDeviceInfo;
            // The flag and the scan model are set before AddDevice, so that OnDeviceCreate can
            // pass the scan data to SynchronizeAddDeviceInNWCONFIG; OnDeviceCreate clears the flag
            // again.
            this.networkTreeNodeManager.IsAddByScan = true;
            this.networkTreeNodeManager.AddScannedDevModel = addScannedDevModel;
            if (this.deviceOperationManager == null)
                this.deviceOperationManager = this.Solution.CurrentProject.DeviceOperationManager ?? new DeviceOperationManager(this.Solution.CurrentProject);
            string defaultDeviceName = this.deviceOperationManager.GetDefaultDeviceName(prodCatalog);
            var devNames = this.deviceOperationManager.SetBatchDevNames(defaultDeviceName, 1);
            // Class code, product code and latest version come from the scanned device info, not
            // from a product list entry.
            this.deviceOperationManager.AddDevice(model.ProdClassCode, model.ProdCode, model.LatestVer, devNames, CloneType.NONE, null);
        }

        /// <summary>
        /// 添加新的设备
        /// </summary>
        private void CreateAddDeviceView()
        {
            NewDevice(this.Solution.CurrentProject);
        }
        /// <summary>
        /// 定位工程树选择的设备
        /// </summary>
        /// <param name="deviceId"></param>
        private void ChangeSelectedDevice(string deviceId)
        {
            // Devices are matched by comparing their ID's string form with the given id; with no
            // match the selection is left unchanged.
            var device = this.Solution.CurrentProject.Devices.FirstOrDefault(dev => dev.ID.ToString() == deviceId);
            if (device != null)
            {
                this.treeViewManager.SelectedItem = device.DeviceTreeNode;
            }
        }

        /// <summary>
        /// 根据Id找设备
        /// </summary>
        /// <param name="deviceId"></param>
        private IDevice GetDeviceById(string deviceId)
        {
            return DeviceCommonFunctionManager.GetDeviceById(Solution.CurrentProject, deviceId);
        }

        /// <summary>
        /// Removes every device in every project whose ID string matches one of the ids; an id with
        /// no match is skipped.
        /// </summary>
        private void DeleteDeviceFromProject(List<string> deviceIdList)
        {
            foreach (var solutionProject in Solution.Projects)
            {
                foreach (var deviceId in deviceIdList)
                {
                    var devices = solutionProject.Devices.Where(device => device.ID.ToString() == deviceId);
                    if (devices.Any())
                    {
                        // ToArray fixes the matches before RemoveDevice runs, so the loop does not
                        // enumerate the deferred Where over Devices while removals happen.
                        foreach (var device in devices.ToArray())
                        {
                            this.solutionManager.RemoveDevice(device);
                        }
                    }
                }
            }
        }

        #endregion Ctor

        protected ITreeNodeItem CreateSolutionNode(ISolution solution)
        {
            return new SolutionTreeNode(solution);
        }

        protected ITreeNodeItem CreateProjectNode(IProject project)
        {
            return new ProjectTreeNode(project);
        }

        protected ITreeNodeItem CreateAddDeviceNode(IProject project)
        {
            // The node has empty text and only an icon; its key NWC_ADDDEVICE identifies it, and a
            // double-click opens NewDevice for the project captured here.
            var node = TreeNodeItem.Create(
                  "",
                  "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico",
                  null, null, null);
            node.Key = "NWC_ADDDEVICE";
            node.DoubleClick += () => NewDevice(project);

            return node;
        }

        /// <summary>
        /// 添加设备,弹出规划设备页面
        /// </summary>
        /// <param name="project"></param>
        public static void NewDevice(IProject project)
        {
            // The select-device dialog opens only when no device of the project is online; if any
            // device is online the call does nothing.
            var onlineDevice = project.Devices.Where(dev => dev.IsOnLine);
            if (onlineDevice.Count() == 0)
            {
                var view = new SelectDeviceView(project);

                var win = new PopupWindowView();
                // The title is the view model's display name, or null when the data context is not
                // an IDisplayModel.
                win.Title = (view.DataContext as IDisplayModel)?.DisplayName;
                win.CustomContent = view;
                win.SizeToContent = SizeToContent.Manual;
                win.ResizeMode = ResizeMode.NoResize;
                win.Height = 570;
                win.Width = 900;
                win.Owner = Application.Current.MainWindow;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                win.ShowIcon = false;
                SelectDeviceViewModel viewModel = (view.DataContext as SelectDeviceViewModel);
                // Cancelling both closes the window and disposes the view model; ShowDialog below
                // blocks until the window closes.
                viewModel.Canceled += (s, e) =>
                {
                    win.Close();
                    viewModel.Dispose();
                };
                win.ShowDialog();
            }
        }

        protected virtual ITreeNodeItem InitialProjectTreeNode(IProject project)
        {
            var projectNode = this.CreateProjectNode(project);
            // Without a solution node the project node is registered directly; otherwise adding it
            // to the solution node's Nodes reaches OnNodeItemAdded through
            // Nodes_CollectionChanged.
            if (this.solutionNode == null)
                this.OnNodeItemAdded(projectNode);
            else
                this.solutionNode.Nodes.Add(projectNode);
            (project as INotifyPropertyChanged).PropertyChanged += Project_PropertyChanged;
            // Raised once the project node is in the tree but before any of its children are
            // added.
            ProjectNodeCreated?.Invoke(this, new ProjectNodeCreatedEventArgs(this, project, projectNode));

            // The add-device node is added before the network children, and device nodes are
            // appended later by OnProjectCreate. Each addition is registered through the project
            // node's Nodes_CollectionChanged subscription.
            var addDeviceNode = CreateAddDeviceNode(project);
            projectNode.Nodes.Add(addDeviceNode);
            // The network configuration children are built from the devices of the project passed in.
            this.networkTreeNodeManager.AppendNWCONFIGChildrenNodes(projectNode, project.Devices);
            // Lets the project ask for the current topology through SetNetworkFileInfo when it
            // needs it.
            project.SetNetworkFileInfoEvent += this.SetNetworkFileInfo;
            projectNode.IsExpanded = true;            
            return projectNode;
        }

        /// <summary>
        /// 添加设备树节点
        /// </summary>
        /// <param name="project"></param>
        /// <param name="projectNode"></param>
        private void SetDeviceTreeNode(IProject project, ITreeNodeItem projectNode)
        {
            // The foreach casts each entry of Items to IDevice, so every item is expected to be a
            // device.
            foreach (IDevice device in project.Items)
            {
                SetDeviceTreeNode(device, projectNode);
            }
        }

        /// <summary>
        /// 添加设备树节点
        /// </summary>
        /// <param name="device"></param>
        /// <param name="projectNode"></param>
        private void SetDeviceTreeNode(IDevice device, ITreeNodeItem projectNode)
        {
            // A device without a DeviceTreeNode gets no node, no library sharing and no delete
            // handler.
            if (device.DeviceTreeNode != null)
            {
                SetProgramDeviceManager(device);
                device.DeviceTreeNode.DeleteDeviceNode += TreeNode_DeleteDeviceNode;
                projectNode.Nodes.Add(device.DeviceTreeNode);
            }
        }

        /// <summary>
        /// 处理删除设备树节点
        /// </summary>
        /// <param name="deleteDevice"></param>
        private void TreeNode_DeleteDeviceNode(IDevice deleteDevice)
        {
            // The device is removed from the solution first, then its type's library entry is
            // dropped.
            solutionManager.RemoveDevice(deleteDevice);
            RemoveProgramDevice(deleteDevice);
        }

        /// <summary>
        /// 设置设备对应的Plc函数管理器
        /// </summary>
        /// <param name="device"></param>
        private void SetProgramDeviceManager(IDevice device)
        {
            // The first programming device of a runtime type registers its LibraryFunction; each
            // later one of that type gets both managers copied from it. Example: devices A then B
            // of one type, with A registered and B given A's ProgrammingLibraryManager and
            // ProjectLibraryManager. Other devices are ignored.
            if (device is IProgrammingDevice)
            {
                var deviceType = device.GetType();
                var programDevice = device as IProgrammingDevice;
                if (!ProgramDevices.ContainsKey(deviceType))
                    ProgramDevices.Add(deviceType, programDevice.LibraryFunction);
                else
                {
                    programDevice.LibraryFunction.ProgrammingLibraryManager = ProgramDevices[deviceType].ProgrammingLibraryManager;
                    programDevice.LibraryFunction.ProjectLibraryManager = ProgramDevices[deviceType].ProjectLibraryManager;
                }
            }
        }
        /// <summary>
        /// 清空库函数
        /// </summary>
        private void ResetLibraryManager()
        {
            // Clears the library node manager's data and the shared map, so the next project
            // starts with no recorded library managers.
            var libraryNodeManager = IoC.Get<ILibraryNodeManager>();
            libraryNodeManager.ClearAllDate();
            ProgramDevices.Clear();
        }

        public IDevice GetDevice(ITreeNodeItem node)
        {
            if (this.Solution != null && node != null)
            {
                // Starts at the node itself and climbs ParentNode links to the nearest
                // DeviceTreeNode. Project, solution and add-device nodes yield null, as do a null
                // node and a missing solution.
                for (ITreeNodeItem parent = node; parent != null; parent = parent.ParentNode)
                {
                    if (parent is DeviceTreeNode)
                        return (parent as DeviceTreeNode).Device;
                }
            }
            return null;
        }


        protected override void OnDispose()
        {
            base.OnDispose();
        }

        protected virtual void OnSolutionCreate(ISolution solution)
        {
            // IsShowSolutionNode is read only here, so it must be set before the solution is
            // created.
            if (this.IsShowSolutionNode)
            {
                this.solutionNode = this.CreateSolutionNode(solution);
                this.OnNodeItemAdded(this.solutionNode);
            }
            // Only projects already in the solution are built here; later ones arrive through
            // Projects_CollectionChanged.
            foreach (IProject project in solution.Projects)
                this.OnProjectCreate(project);
        }

        protected virtual void OnSolutionClose(ISolution solution)
        {
            // Only the solution node's subtree is removed here; when no solution node was made,
            // this method removes nothing.
            if (this.solutionNode != null)
                this.OnNodeItemRemoved(this.solutionNode);
            this.solutionNode = null;
        }

        protected virtual void OnProjectCreate(IProject project)
        {
            // Order matters: the project node and its fixed children come first, then existing
            // devices, then the ItemCollectionChanged subscription, so OnDeviceCreate only sees
            // devices added afterwards.
            var processNode = InitialProjectTreeNode(project);
            SetDeviceTreeNode(project, processNode);
            (IoC.Get<ITreeViewManager>() as TreeViewManager).RaiseExpenad();
            project.ItemCollectionChanged += Devices_CollectionChanged;

            // Runs last, once the network-configuration nodes exist.
            LoadNetworkFileInfo();
        }
        /// <summary>The network topology of the project (its file info), held by the network tree.</summary>
        private INetworkFileInfo NetworkFileInfo => this.networkTreeNodeManager?.NetworkTopologyView?.NetworkTopologyViewModel as INetworkFileInfo;

        /// <summary>On save: the project is given the network topology whose structure it writes.</summary>
        private void SetNetworkFileInfo()
        {
            if (NetworkFileInfo != null)
                (this.Solution.CurrentProject as PelreLin.DranoVel.Project.Project)?.AppendNetworkFileInfo(NetworkFileInfo);
        }

        /// <summary>On open: the network topology saved in the project is loaded into the network tree's topology.</summary>
        private void LoadNetworkFileInfo()
        {
            PelreLin.DranoVel.ProjectFile.Latest.Project_NetworkTopology networkTopology;
            // Nothing is loaded when there is no topology, the project's load fails or it yields
            // null; the topology then keeps its present content.
            if (NetworkFileInfo != null && this.Solution.CurrentProject.LoadProjectNetworkTopology(out networkTopology) && networkTopology != null)
            {
                NetworkFileInfo.Load(networkTopology);
            }
            // Called even when nothing was loaded, so the project holds the topology right after
            // it opens.
            SetNetworkFileInfo();
        }

        protected virtual void OnProjectClose(IProject project)
        {
            // The project node is found among the tree view manager's items by matching the
            // project's ContentID.
            var node = treeViewManager.TreeNodeItems.FirstOrDefault((ITreeNodeItem item) => project.ContentID.Equals(item.ContentId));
            this.OnNodeItemRemoved(node);
            // Disposing and clearing the operation manager, the paste callback and the library map
            // leaves no per-project state behind for the next project.
            deviceOperationManager?.Dispose();
            deviceOperationManager = null;
            DeviceCommonFunctionManager.RunDevicePasteEvent = null;
            this.ResetLibraryManager();
            project.ItemCollectionChanged -= Devices_CollectionChanged;
        }

        protected virtual void OnDeviceCreate(IDevice device, IProject project)
        {
            // A device added to an open project gets its node under the project's node, as at the project's creation.
            SetDeviceTreeNode(device, treeViewManager.TreeNodeItems.First(item => project.ContentID.Equals(item.ContentId)));
            // and its node in the network configuration, with the scanned data when a scan added it (as OnDeviceClose removes it).
            this.networkTreeNodeManager.SynchronizeAddDeviceInNWCONFIG(device, this.networkTreeNodeManager.IsAddByScan ? this.networkTreeNodeManager.AddScannedDevModel : null);
            // Cleared after each add so a later ordinary add is not treated as a scan.
            this.networkTreeNodeManager.IsAddByScan = false;
        }
        protected virtual void OnDeviceClose(IDevice device)
        {
            // The subtree is unregistered, its network-configuration counterpart removed, then the
            // node deleted; the library map is left alone here and is only changed through
            // TreeNode_DeleteDeviceNode.
            this.OnNodeItemRemoved(device.DeviceTreeNode);
            this.networkTreeNodeManager.SynchronizeDeleteDeviceInNWCONFIG(device);
            device.DeviceTreeNode.Delete(false);
        }

        protected virtual void OnSelectedItemChange(ITreeNodeItem node)
        {
            // Selection changes only re-raise ItemContent; the library tabs are handled by
            // OnChangeLibrary.
            this.RaisePropertyChanged(() => this.ItemContent);
        }

        protected virtual void OnChangeLibrary(ITreeNodeItem node)
        {
            var device = this.GetDevice(node);
            var libraryNodeManager = IoC.Get<ILibraryNodeManager>();
            if (device != null)
            {
                // Tabs are rebuilt only when the library node manager reports a different device,
                // so reselecting within one device keeps them.
                if (libraryNodeManager.CheckDeviceIsChange(device))
                {
                    libraryNodeManager.ClearAllTabItem();
                    if (device is IProgrammingDevice && this.Solution.CurrentProject != null)
                    {
                        var deviceType = device.GetType();
                        // A type not yet recorded is registered here, so the tabs always come from
                        // the shared entry for that type.
                        if (!ProgramDevices.ContainsKey(deviceType))
                            ProgramDevices.Add(deviceType, (device as IProgrammingDevice).LibraryFunction);

                        // With no ProgrammingLibraryManager, the null-conditional passes null to
                        // AddTabItem.
                        libraryNodeManager.AddTabItem(ProgramDevices[deviceType].ProgrammingLibraryManager?.SyvoNiaTabItem);
                        libraryNodeManager.AddTabItem(ProgramDevices[deviceType].ProgrammingLibraryManager?.UserDefinedLibraryTabItem);
                        return;
                    }
                }
            }
            else
                libraryNodeManager.ClearAllDate();
        }

        private void RemoveProgramDevice(IDevice deleteDevice)
        {
            ILibraryNodeManager libraryNodeManager = IoC.Get<ILibraryNodeManager>();
            if (deleteDevice != null)
            {
                Type deletedDeviceType = deleteDevice.GetType();
                // The entry is dropped even when other devices of that type remain; the next such
                // device that is attached or selected registers its own LibraryFunction.
                ProgramDevices.Remove(deletedDeviceType);
            }
        }

        protected virtual void OnNodeItemAdded(ITreeNodeItem node)
        {
            // Registers the node, subscribes to its children and display changes, then recurses so
            // the whole subtree is registered. Later additions to Nodes come in through
            // Nodes_CollectionChanged.
            treeViewManager.AddNode(node);

            node.Nodes.CollectionChanged += Nodes_CollectionChanged;
            (node as INotifyPropertyChanged).PropertyChanged += Node_PropertyChanged;

            foreach (ITreeNodeItem child in node.Nodes)
                this.OnNodeItemAdded(child);
        }

        protected virtual void OnNodeItemRemoved(ITreeNodeItem node)
        {
            // Children are unregistered before the node itself, reversing OnNodeItemAdded and
            // dropping the same subscriptions.
            foreach (ITreeNodeItem child in node.Nodes)
                this.OnNodeItemRemoved(child);
            treeViewManager.RemoveNode(node);

            node.Nodes.CollectionChanged -= Nodes_CollectionChanged;
            (node as INotifyPropertyChanged).PropertyChanged -= Node_PropertyChanged;
        }

        #region Event Handler
        private void Projects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace closes the old projects before creating the new ones; Move and Reset are not
            // handled.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<IProject>().Apply(this.OnProjectCreate);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<IProject>().Apply(this.OnProjectClose);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    e.OldItems.OfType<IProject>().Apply(this.OnProjectClose);
                    e.NewItems.OfType<IProject>().Apply(this.OnProjectCreate);
                    break;
            }
        }


        /// <summary>
        /// The sender is expected to be the project, since OnDeviceCreate uses it to find the
        /// project node.
        /// </summary>
        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IDevice device in e.NewItems)
                        this.OnDeviceCreate(device, sender as IProject);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IDevice device in e.OldItems)
                        this.OnDeviceClose(device);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (IDevice device in e.OldItems)
                        this.OnDeviceClose(device);
                    foreach (IDevice device in e.NewItems)
                        this.OnDeviceCreate(device, sender as IProject);
                    break;
            }
        }

        private void SolutionManager_SolutionCreated(object sender, ItemChangedEventArgs e)
        {
            (e.NewItem as ISolution).Projects.CollectionChanged += this.Projects_CollectionChanged;

            this.OnSolutionCreate(e.NewItem as ISolution);
        }
        private void SolutionManager_SolutionClosed(object sender, ItemChangedEventArgs e)
        {
            (e.NewItem as ISolution).Projects.CollectionChanged -= this.Projects_CollectionChanged;
            this.OnSolutionClose(e.NewItem as ISolution);
        }

        private void TreeViewManager_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            this.OnSelectedItemChange(e.NewItem as ITreeNodeItem);
            // A null selection still re-raises ItemContent but leaves the library tabs as they
            // are.
            if (e.NewItem != null)
            {
                this.OnChangeLibrary(e.NewItem as ITreeNodeItem);
            }
        }

        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps registration following tree edits, so nodes added anywhere below a registered node
        /// are registered too; Move and Reset are ignored.
        /// </summary>
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ITreeNodeItem node in e.NewItems)
                        this.OnNodeItemAdded(node);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ITreeNodeItem node in e.OldItems)
                        this.OnNodeItemRemoved(node);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (ITreeNodeItem node in e.NewItems)
                        this.OnNodeItemAdded(node);
                    foreach (ITreeNodeItem node in e.OldItems)
                        this.OnNodeItemRemoved(node);
                    break;
            }
        }

        private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a DisplayContent change on a registered node re-raises ItemContent.
            if (e.PropertyName == "DisplayContent")
                this.RaisePropertyChanged(() => this.ItemContent);
        }

        private void LayoutManager_CurrentDocumentChanged(object sender, EventArgs e)
        {
            var currentDocument = UIFrameworkManager.LayoutManager.CurrentDocument;
            if (currentDocument != null)
            {
                // When the active document changes, the first tree item with the same ContentId is
                // selected, which raises SelectedItemChanged in turn; with no match the selection
                // stays.
                var nodes = this.treeViewManager.TreeNodeItems.Where((ITreeNodeItem item) => item.ContentId.Equals(currentDocument.ContentId));
                if (nodes.Any())
                {
                    this.treeViewManager.SelectedItem = nodes.First();
                }
            }
        }
        #endregion

        #region Properties


        protected override LayoutPanelPosition WorkspaceName
        {
            get
            {
                return LayoutPanelPosition.Left;
            }
        }

        public override string ObjectName { get { return "SolutionExplorerPanel"; } }

        /// <summary>
        /// Read through on each access, so it is null whenever the manager holds no solution.
        /// </summary>
        public ISolution Solution { get { return solutionManager.Solution; } }

        public ITreeNodeItem SelectedItem { get { return this.treeViewManager.SelectedItem; } }

        /// <summary>
        /// Resolved from the selected node each time through GetDevice.
        /// </summary>
        public IDevice SelectedDevice { get { return this.GetDevice(this.SelectedItem); } }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public object ItemContent { get { return this.SelectedItem?.DisplayContent; } }

        public bool IsShowSolutionNode { get; set; }
        #endregion

        #region Events
        public event ProjectNodeCreatedEventHandler ProjectNodeCreated;
        public event Action ConfigurationDownloadCommandEvent;
        public event Action ConfigurationUploadCommandEvent;
        #endregion

        #region 项目修改
        private void DataModifty()
        {
            // Marks the current project as modified; does nothing when there is no solution or the
            // project is not a concrete Project.
            var projectData = this.Solution?.CurrentProject as Project.Project;
            projectData?.SetIsModified(true);
        }

        #endregion
    }

}
