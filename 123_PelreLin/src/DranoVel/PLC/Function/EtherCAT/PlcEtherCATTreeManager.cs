/*
 * Builds one EtherCAT node for a hardware tree view and places it among a parent's children,
 * keeping its enabled state and double-click action in step. The constructor must run first, since
 * append, enable and disable all act on the node it creates, and disposing only releases the
 * manager's reference to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Plc.Function.HWConfig;
namespace PelreLin.DranoVel.Plc.Function.EtherCAT
{
    internal class PlcEtherCATTreeManager : IDisposable
    {
        ITreeNodeItem etherCATNode;
        public Guid TreeNodeContentId { get; private set; }
        public PlcEtherCATTreeManager(Action openView)
        {
            etherCATNode = TreeNodeItem.Create(
                PlcEtherCAT.NODE_NAME,
                @"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Hardware/Menu/HWC_Scm_Tool.ico",
                null,
                null);
            etherCATNode.Key = PlcEtherCAT.NODE_NAME;
            etherCATNode.DoubleClick = openView;
            this.TreeNodeContentId = (Guid)etherCATNode.ContentId;
        }

        public ITreeNodeItem AppendEtherCATTreeNode(ITreeNodeItem sourceNode)
        {
            List<ITreeNodeItem> nodes = sourceNode.Nodes.ToList();
            ITreeNodeItem hardwareConfigNode = nodes
                .FirstOrDefault(x => x.Key == HWTreeManager.HWCONFIG_NODE_KEY);

            // With no hardware config child, the EtherCAT node goes to the end of the list.
            if(hardwareConfigNode == null)
            {
                sourceNode.Nodes.Add(etherCATNode);
                return etherCATNode;
            }
            // Inserting at the config node's own index puts EtherCAT directly before it: children
            // [A, HW, B] give index 1 and become [A, EtherCAT, HW, B]. The snapshot's index still
            // matches the live list because nothing changes in between.
            int index = nodes.IndexOf(hardwareConfigNode);
            sourceNode.Nodes.Insert(index, etherCATNode);

            return etherCATNode;
        }

        public void DisableEtherCATNode(Action checkFunctionCard)
        {
            // The double-click action is replaced rather than cleared, so the disabled node's
            // handler becomes the function-card check instead of the view opener.
            etherCATNode.IsEnabled = false;
            etherCATNode.DoubleClick = checkFunctionCard;
        }

        public void EnableEtherCATNode(Action openView)
        {
            etherCATNode.IsEnabled = true;
            etherCATNode.DoubleClick = openView;
        }

        #region IDisposable Support
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if(!disposedValue)
            {
                this.etherCATNode = null;
                this.disposedValue = true;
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
