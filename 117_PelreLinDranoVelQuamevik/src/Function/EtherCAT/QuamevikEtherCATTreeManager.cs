/*
 * Creates one EtherCAT tree node at construction, with a fixed label and icon, and sets its
 * double-click to the given action. Callers add that node under a parent, then switch it between
 * enabled with a handler and disabled with none. Disposal only drops this manager's reference and
 * does not remove the node from its parent.
 */
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public class QuamevikEtherCATTreeManager : IDisposable
    {
        private ITreeNodeItem etherCATNode;
        private bool disposedValue;

        public QuamevikEtherCATTreeManager(Action openView)
        {
            etherCATNode = TreeNodeItem.Create(
                "EtherCAT",
                "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_Scm_Tool.ico",
                null,
                null,
                null
            );
            etherCATNode.DoubleClick = openView;
        }

        public ITreeNodeItem AppendEtherCATTreeNode(ITreeNodeItem sourceNode)
        {
            sourceNode.Nodes.Add(etherCATNode);
            // Returns the node held in the field, so later enable and disable calls act on the
            // node the caller received.
            return etherCATNode;
        }

        public void DisableEtherCATNode()
        {
            etherCATNode.IsEnabled = false;
            // Clearing the handler as well as the flag means a double-click runs nothing while the
            // node is disabled.
            etherCATNode.DoubleClick = null;
        }

        public void EnableEtherCATNode(Action openView)
        {
            etherCATNode.IsEnabled = true;
            // The action passed here replaces the one given to the constructor.
            etherCATNode.DoubleClick = openView;
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless. The disposing flag is not read.
            if (!disposedValue)
            {
                etherCATNode = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
