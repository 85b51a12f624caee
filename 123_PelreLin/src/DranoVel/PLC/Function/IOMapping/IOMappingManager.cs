/*
 * Owns the IO mapping tree node and an EtherCAT mapping manager created on demand, and attaches
 * them to a PLC tree. The constructor builds the tree node manager, and AppendTreeNode hangs its
 * root node under a given parent. CreateEtherCATIOMapping must run before AppendEtherCATIOMapping
 * or RemoveEtherCATIOMapping, which do nothing while no EtherCAT manager exists. The EtherCAT
 * manager gets the same tree node manager, so its entries land under the same IO mapping root
 * node.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;

namespace PelreLin.DranoVel.Plc.Function.IOMapping {
    public class IOMappingManager : PlcNodeBase, IDisposable {
        public const string NODE_NAME = "HWC_IOMAP_IOMAPPING";
        public EtherCATIOMappingManager EtherCATIOMappingManager { get; private set; }

        private bool _isDisposed;
        private IOMappingTreeNodeManager _ioMapTreeNodeManager;
        private MonitorAdaptor _monitorAdaptor;

        public IOMappingManager(PlcResource resource, MonitorAdaptor monitorAdaptor) : base( resource ) {
            _monitorAdaptor = monitorAdaptor;
            _ioMapTreeNodeManager = new IOMappingTreeNodeManager();
        }

        ~IOMappingManager() {
            Dispose(false);
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode) {
            _ioMapTreeNodeManager.AppendIOMapTreeNode(sourceNode);
        }

        public void CreateEtherCATIOMapping( PlcEtherCAT plcEtherCAT ) {
            // Only the first call builds the manager; later calls keep it, even if they pass a
            // different plcEtherCAT.
            if ( EtherCATIOMappingManager == null ) {
                EtherCATIOMappingManager = new EtherCATIOMappingManager( plcEtherCAT, PlcResource as PlcResource, resource.GlobalVariableManager, _monitorAdaptor, _ioMapTreeNodeManager );
            }
        }

        public void AppendEtherCATIOMapping() {
            if ( EtherCATIOMappingManager != null ) {
                // The IO mapping root node serves as the parent for the EtherCAT entries.
                EtherCATIOMappingManager.AppendTreeNode( _ioMapTreeNodeManager.IOMappingNode );
            }
        }

        public void RemoveEtherCATIOMapping() {
            if ( EtherCATIOMappingManager != null ) {
                EtherCATIOMappingManager.RemoveTreeNode( _ioMapTreeNodeManager.IOMappingNode );
            }
        }

        public override void CleanBeforeRemoveToolNode() {
            base.CleanBeforeRemoveToolNode();
        }



        #region IDisposable Support

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Calls after the first return at once. When called from the finalizer, disposing is
        /// false, so the child managers are left alone and only the flag is set.
        /// </summary>
        protected virtual void Dispose( bool disposing ) {
            if ( _isDisposed ) {
                return;
            }

            if ( disposing ) {
                if ( _ioMapTreeNodeManager != null ) {
                    _ioMapTreeNodeManager.Dispose();
                    _ioMapTreeNodeManager = null;
                }
                if ( EtherCATIOMappingManager != null ) {
                    EtherCATIOMappingManager.Dispose();
                    EtherCATIOMappingManager = null;
                }
            }

            _isDisposed = true;
        }

        #endregion
    }
}
