/*
 * Builds and holds the IO mapping tree nodes: a root node made once in the constructor and an
 * EtherCAT child node created on demand. AppendIOMapTreeNode adds the root under a caller's node.
 * The EtherCAT node is added under a given parent, switched between enabled-with-handler and
 * disabled, and removed again. Removing it clears the field, so the next append builds a fresh
 * node. Disposal releases whichever nodes still exist.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;

namespace PelreLin.DranoVel.Plc.Function.IOMapping {
    public class IOMappingTreeNodeManager : IDisposable {

        private ITreeNodeItem etherCATIOMappingNode;
        public ITreeNodeItem IOMappingNode;

        #region IDisposable Support
        private bool disposedValue = false;

        public IOMappingTreeNodeManager() {
            // The text comes from the language manager under the same key that becomes the node's
            // Key.
            string description = UIFrameworkManager.LanguageManager.GetString( "HWC_IOMAP_IOMAPPING" );
            IOMappingNode = TreeNodeItem.Create( description, null );
            IOMappingNode.Key = "HWC_IOMAP_IOMAPPING";
            IOMappingNode.Glyph = new System.Windows.Media.Imaging.BitmapImage( new Uri( @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/HWC_IOMapping.ico" ) );
        }

        public ITreeNodeItem AppendIOMapTreeNode( ITreeNodeItem sourceNode ) {
            sourceNode.Nodes.Add( IOMappingNode );
            return sourceNode;
        }

        public ITreeNodeItem AppendEtherCATIOMapTreeNode( ITreeNodeItem sourceNode, Action action ) {
            // Creation happens once. While a node exists, repeated calls skip the add, ignore the
            // new parent and action, and return the existing node.
            if ( etherCATIOMappingNode == null ) {
                string etherCATIOMappingDescription = UIFrameworkManager.LanguageManager.GetString( "HWC_IOMAP_ETHERCAT_IOMAPPING" );
                etherCATIOMappingNode = TreeNodeItem.Create( etherCATIOMappingDescription, @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/HWC_IOMapping.ico" );
                etherCATIOMappingNode.Key = "HWC_IOMAP_ETHERCAT_IOMAPPING";
                etherCATIOMappingNode.DoubleClick = action;
                sourceNode.Nodes.Add( etherCATIOMappingNode );
                return etherCATIOMappingNode;
            }

            return etherCATIOMappingNode;
        }

        public void RemoveEtherCATIOMapTreeNode( ITreeNodeItem sourceNode ) {
            sourceNode.Nodes.Remove( etherCATIOMappingNode );
            // Cleared so that a later AppendEtherCATIOMapTreeNode creates and adds a new node.
            etherCATIOMappingNode = null;
        }

        /// <summary>
        /// The EtherCAT node must exist. Before any append or after a remove, the field is null and
        /// these accesses throw NullReferenceException.
        /// </summary>
        public void SetEtherCATNode( bool visible, Action action ) {
            if ( visible ) {
                etherCATIOMappingNode.IsEnabled = true;
                etherCATIOMappingNode.DoubleClick = action;
            } else {
                etherCATIOMappingNode.IsEnabled = false;
                // A disabled node keeps no reference to the earlier double-click action.
                etherCATIOMappingNode.DoubleClick = null;
            }
        }

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Both nodes are disposed whatever the value of disposing, and the flag makes repeated
            // calls do nothing.
            if (!disposedValue)
            {
                etherCATIOMappingNode?.Dispose();
                etherCATIOMappingNode = null;
                IOMappingNode?.Dispose();
                IOMappingNode = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
