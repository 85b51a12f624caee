/*
 * Keeps a tree-view branch in step with the monitor table collection. The constructor subscribes
 * to the table list's change events and gives the view manager a way to look up a node's layer
 * name. Each added table gets a tree node with a context menu and an editor-open handler, and each
 * removed table loses its node. Tables added before AppendMonitorMotherNode creates the parent
 * node wait in a pending list and are attached when it is created. Dispose unsubscribes from the
 * collection.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Monitor.TreeNode
{
    public class MonitorTreeNodeManager : IDisposable
    {
        private bool _isDisposed;
        protected ITreeNodeItem monitorMotherNode;
        protected MonitorTableManager monitorTableManager;
        protected MonitorViewManager viewManager;
        protected DeviceOperationHolder deviceOperationHolder;

        public ITreeNodeItem MonitorMotherNode { get { return monitorMotherNode; } }

        public MonitorTreeNodeManager(MonitorTableManager monitorTableManager, MonitorViewManager viewManager, DeviceOperationHolder deviceOperationHolder)
        {
            this.monitorTableManager = monitorTableManager;
            this.viewManager = viewManager;
            this.deviceOperationHolder = deviceOperationHolder;

            // Subscribing here means tables added at any time after construction produce nodes,
            // even before the mother node exists.
            ResisterMonitorTableCollectionChanged();

            // The view manager resolves layer names through this manager's tree lookup.
            viewManager.GetNodeLayerName = GetMonitorNodeLayerName;
        }

        ~MonitorTreeNodeManager()
        {
            // Passing false skips the event unsubscribe, which touches another managed object.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the handler is removed only once.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                monitorTableManager.MonitorTableList.CollectionChanged -= MonitorTableCollectionChanged;
            }

            _isDisposed = true;
        }

        protected virtual void ResisterMonitorTableCollectionChanged()
        {
            monitorTableManager.MonitorTableList.CollectionChanged += MonitorTableCollectionChanged;
        }

        public virtual void AppendMonitorMotherNode(ITreeNodeItem baseNode)
        {
            // The predicate passed here matches only monitor table nodes.
            monitorMotherNode = GeneralMotherNode.Create(
                    "CMS_Monitor_Table",
                    @"/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Monitor/CMS_MonitorTable.ico",
                    null,
                    null,
                    (x) => x is MonitorTableTreeNode,
                    null,
                    null);

            monitorMotherNode.Key = "CMS_Monitor_Table";
            monitorMotherNode.ContextMenuViewModel = new MonitorMotherNodeMenuViewModel(monitorMotherNode, deviceOperationHolder, monitorTableManager);
            (monitorMotherNode.ContextMenuViewModel as MonitorMotherNodeMenuViewModel).AddMonitorTable += viewManager.OnAddMonitorTable;


            // Nodes buffered by earlier Add events are moved under the new mother node. The buffer
            // is then cleared so they are not attached a second time.
            if (tempMonitorTableTreeNode != null)
            {
                foreach (var node in tempMonitorTableTreeNode)
                {
                    monitorMotherNode.Nodes.Add(node);
                }
                tempMonitorTableTreeNode = null;
            }

            baseNode.Nodes.Add(monitorMotherNode);
        }

        /// <summary>
        /// Holds nodes created while no mother node exists. It stays null until the first such
        /// node.
        /// </summary>
        private List<MonitorTableTreeNode> tempMonitorTableTreeNode;

        protected virtual object GetMonitorNodeLayerName(Guid id)
        {
            // Returns null when no node under the mother node carries the given id.
            return monitorMotherNode.GetFirstOrDefaultNode(id)?.GetTreeNodeLayerDisplayName();
        }

        protected virtual void MonitorTableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Replace, Move and Reset events leave the tree
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // The table manager's existence check is passed to the node as a delegate.
                    MonitorTableTreeNode monitorTableTreeNode = new MonitorTableTreeNode((MonitorTable)item, monitorTableManager.IsMonitorTableExist);
                    monitorTableTreeNode.ContextMenuViewModel = new MonitorNodeMenuViewModel(monitorTableTreeNode, deviceOperationHolder, monitorTableManager);


                    if (monitorMotherNode != null)
                    {
                        monitorMotherNode.Nodes.Add(monitorTableTreeNode);
                    }
                    else
                    {
                        if (tempMonitorTableTreeNode == null)
                        {
                            tempMonitorTableTreeNode = new List<MonitorTableTreeNode>();
                        }
                        tempMonitorTableTreeNode.Add(monitorTableTreeNode);
                    }

                    // The editor handler is attached whether the node went straight into the tree
                    // or into the pending list.
                    monitorTableTreeNode.OpenEditor += viewManager.OnMonitorTable;
                    monitorTableTreeNode.IsExpanded = true;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    var monitorTable = (MonitorTable)item;

                    // Without a mother node the table's node, if any, is still in the pending list.
                    if (monitorMotherNode == null)
                    {
                        tempMonitorTableTreeNode?.RemoveAll(x => x.MonitorTable == monitorTable);
                        continue;
                    }

                    // Attached nodes are found by the table's GlobalId rather than by reference.
                    var delNode = monitorMotherNode.GetFirstOrDefaultNode(monitorTable.GlobalId);

                    monitorMotherNode.Nodes.Remove(delNode);
                }
            }
        }
    }
}
