/*
 * Publishes the resource usage list through a tree node and a document view. The tree node is
 * built on first access, and double-clicking it opens the view; the view is cached under a
 * per-instance guid, so reopening reuses one view until its model raises Closed or CloseAllView
 * clears the cache. The view model receives this object's own collection instance, so both always
 * see the same items.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Resource
{
    public class ProgResourceFunction : IDisposable
    {
        #region 1.1 Constructor
        public ProgResourceFunction(DeviceInfoObject deviceInfoObject, AddressManager addressManager)
        {
            this.deviceInfoObject = deviceInfoObject;
            this.addressManager = addressManager;
        }
        #endregion

        #region 5.1 Public Method

        #region ObservableCollection<ProgResourceItem> ProgResourceList
        public ObservableCollection<ProgResourceItem> ProgResourceList
        {
            get
            {
                return this.progResourceList;
            }
        }
        #endregion

        #region DeviceInfoObject DeviceInfoObject
        protected DeviceInfoObject DeviceInfoObject
        {
            get
            {
                return this.deviceInfoObject;
            }
        }
        #endregion

        #region TreeNode

        #region CreateTreeNode
        private ITreeNodeItem CreateTreeNode()
        {
            var newTreeNode = TreeNodeItem.Create("Resource", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Resources.ico"
                    , null);
            newTreeNode.Key = "PRG_Resources";

            // Bound to OpenProgResourceView, so the double-click follows the same cache path as
            // any other call.
            newTreeNode.DoubleClick += new Action(OpenProgResourceView);

            newTreeNode.ContextMenuViewModel = new ProgResourceMenuViewModel(newTreeNode);

            return newTreeNode;
        }
        #endregion

        /// <summary>
        /// Created once per instance and then reused, so the double-click handler and context menu
        /// are attached only once.
        /// </summary>
        public ITreeNodeItem TreeNode
        {
            get
            {
                if (this.treeNode == null)
                {
                    this.treeNode = CreateTreeNode();
                }

                return this.treeNode;
            }
        }

        #endregion

        public void OpenProgResourceView()
        {
            UserControl progResourceView;
            // On a cache miss a fresh view and model are built and cached; on a hit the stored
            // view is shown again as is.
            if (!this.viewCache.CheckIsInCache(this.guid, out progResourceView))
            {
                progResourceView = new ProgResourceView();
                var progResourceViewModel = new ProgResourceViewModel(this.ProgResourceList);
                progResourceView.DataContext = progResourceViewModel;
                progResourceViewModel.Key = "PRG_Resources";
                progResourceViewModel.DeviceInfoObject = this.DeviceInfoObject;
                // A deferred lambda: the tooltip is read from the tree node each time it is asked
                // for, creating the node if needed.
                progResourceViewModel.GetToolTip = () => this.TreeNode.GetTreeNodeLayerDisplayName();

                // Removing the entry on close makes the next open build a new view instead of
                // showing a closed one.
                progResourceViewModel.Closed += (sender, e) =>
                {
                    this.viewCache.RemoveFromCache(this.guid);
                };
                this.viewCache.AddIntoCache(this.guid, progResourceView);
            }

            // Runs for both new and cached views.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(progResourceView, true);
        }

        public void CloseAllView()
        {
            // Drops every cached view so the next open builds a new one.
            viewCache.ClearCache();
        }

        public UserControl GetProgResourceView()
        {
            return null;
        }

        public virtual void GetCompileResult(object sender, CompileResultEventArgs e)
        {
            
        }

        public virtual void Dispose()
        {
            
        }
        #endregion

        #region 6.1 Private Method

        #endregion

        #region 7.1 Private Data Member
        private ViewCacheSystem viewCache = new ViewCacheSystem();

        /// <summary>
        /// One key per instance, so each ProgResourceFunction caches its own view.
        /// </summary>
        private Guid guid = Guid.NewGuid();

        private DeviceInfoObject deviceInfoObject;

        private ObservableCollection<ProgResourceItem> progResourceList = new ObservableCollection<ProgResourceItem>();

        private ITreeNodeItem treeNode;

        private AddressManager addressManager;
        #endregion
    }
}
