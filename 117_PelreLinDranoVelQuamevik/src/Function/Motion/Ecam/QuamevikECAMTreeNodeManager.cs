/*
 * Keeps one "ECAM" parent node for a tree view, built in the constructor with the key "MOT_ECAM"
 * and a motion icon. Callers attach this parent under another node, then add child table nodes
 * below it, remove children by content id, and enable or disable the parent together with all its
 * children. Dispose releases the parent node and sets the field to null.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    public class QuamevikECAMTreeNodeManager : IDisposable
    {
        private ITreeNodeItem ecamMotherNode;

        public QuamevikECAMTreeNodeManager()
        {
            string logoPath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico";
            ecamMotherNode = TreeNodeItem.Create("ECAM", logoPath, null);
            ecamMotherNode.Key = "MOT_ECAM";
        }
        public ITreeNodeItem AppendEcamMotherNode(ITreeNodeItem sourceNode) 
        {
            // The same parent instance is added on each call, and the source node is left
            // collapsed.
            sourceNode.Nodes.Add(ecamMotherNode);
            sourceNode.IsExpanded = false;
            return ecamMotherNode;
        }
        public ITreeNodeItem AppendEcamTableNode(string nodeName,bool isExpanded = false) 
        {
            string logoPath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico";
            var newNode = TreeNodeItem.Create(nodeName, logoPath, null);
            ecamMotherNode.Nodes.Add(newNode);
            // Each append sets the parent's expansion, so the last call's isExpanded value wins.
            ecamMotherNode.IsExpanded = isExpanded;
            return newNode;
        }
        public bool RemoveEcamTableNode(object contentId) 
        {
            bool bSuccess = false;
            if (ecamMotherNode?.Nodes?.Any() == true)
            {
                // The == on object operands compares references, so a boxed value or a separate
                // but equal string will not match.
                var node = ecamMotherNode.Nodes.FirstOrDefault(x => x.ContentId == contentId);
                bSuccess = ecamMotherNode.Nodes.Remove(node);
            }
            return bSuccess;
        }
        public void EnableECAMNode()
        {
            // The parent's flag is set first, and then every existing child is set to the same
            // value.
            ecamMotherNode.IsEnabled = true;
            if (ecamMotherNode?.Nodes?.Any() == true)
            {
                foreach (var item in ecamMotherNode?.Nodes)
                {
                    item.IsEnabled = true;
                }
            }
        }
        public void DisableECAMNode() 
        {
            ecamMotherNode.IsEnabled = false;
            if (ecamMotherNode?.Nodes?.Any() == true)
            {
                foreach (var item in ecamMotherNode?.Nodes)
                {
                    item.IsEnabled = false;
                }
            }
        }



        #region IDispose
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes later Dispose calls do nothing.
            if (!disposedValue)
            {
                ecamMotherNode?.Dispose();
                ecamMotherNode = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
