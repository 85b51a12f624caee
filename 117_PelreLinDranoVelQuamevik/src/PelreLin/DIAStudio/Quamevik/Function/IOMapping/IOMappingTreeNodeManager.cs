/*
 * Builds and keeps the tree nodes for an I/O mapping section of a hardware tree view. The
 * constructor creates a root node with a localized caption, a fixed key and an icon, and
 * AppendIOMapTreeNode attaches it under a parent. Two more nodes are made on demand under any
 * given parent, each opened by double-click. SetEtherCATNode then switches the EtherCAT node on or
 * off. Dispose releases all three nodes and clears the fields.
 */
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Text;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.Quamevik.Function.IOMapping
{
    public class IOMappingTreeNodeManager:IDisposable
    {
        /// <summary>
        /// Stay null until the matching append method runs. SetEtherCATNode dereferences
        /// etherCATIOMappingNode without a check, so AppendEtherCATIOMapTreeNode must be called
        /// first.
        /// </summary>
        ITreeNodeItem etherCATIOMappingNode = null;
        ITreeNodeItem hwIOMappingNode = null;
        public ITreeNodeItem IOMappingNode = null;

        public IOMappingTreeNodeManager()
        {
            string mappingString = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_IOMAPPING");
            IOMappingNode = TreeNodeItem.Create(mappingString);
            // The key stays the resource name, so lookups by key do not depend on the display
            // language.
            IOMappingNode.Key = "HWC_IOMAP_IOMAPPING";
            IOMappingNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Hardware/HWC_IOMapping.ico"));
        }

        public ITreeNodeItem AppendIOMapTreeNode(ITreeNodeItem sourceNode)
        {
            // If sourceNode or its Nodes is null, nothing is added. The parent is returned, not
            // the added node, unlike AppendEtherCATIOMapTreeNode.
            sourceNode?.Nodes?.Add(IOMappingNode);
            return sourceNode;
        }


        /// <summary>
        /// 添加Ethercat设备节点
        /// </summary>
        /// <param name="sourceNode">节点</param>
        /// <param name="action">节点双击事件函数</param>
        public ITreeNodeItem AppendEtherCATIOMapTreeNode(ITreeNodeItem sourceNode, Action action)
        {
            string keyStr = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_ETHERCAT_IOMAPPING");
            // Each call makes a new node and overwrites the field, so SetEtherCATNode and Dispose
            // act only on the latest one.
            etherCATIOMappingNode = TreeNodeItem.Create(keyStr, "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Hardware/HWC_IOMapping.ico");
            etherCATIOMappingNode.Key = "HWC_IOMAP_ETHERCAT_IOMAPPING";
            etherCATIOMappingNode.DoubleClick = action;
            sourceNode?.Nodes?.Add(etherCATIOMappingNode);
            return etherCATIOMappingNode;
        }

        /// <summary>
        /// True enables the node and installs the handler; false disables it and removes the
        /// handler.
        /// </summary>
        public void SetEtherCATNode(bool visible,Action action)
        {
            if (visible)
            {
                etherCATIOMappingNode.IsEnabled = true;
                etherCATIOMappingNode.DoubleClick = action;
                return;
            }
            etherCATIOMappingNode.IsEnabled = false;
            etherCATIOMappingNode.DoubleClick = null;
        }

        /// <summary>
        /// 添加Hardware I/O Mapping
        /// </summary>
        /// <param name="sourceNode">节点</param>
        /// <param name="action">节点双击事件函数</param>
        private void AppendHWIOMapTreeNode(ITreeNodeItem sourceNode, Action action)
        {
            string keyStr = UIFrameworkManager.LanguageManager.GetString("HARDWARE_IOMAPPING");
            hwIOMappingNode = TreeNodeItem.Create(keyStr, "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Hardware/HWC_IOMapping.ico");
            hwIOMappingNode.Key = "HARDWARE_IOMAPPING";
            hwIOMappingNode.DoubleClick = action;
            sourceNode?.Nodes?.Add(hwIOMappingNode);
        }

        #region IDisposable Support
        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls no-ops. The nodes are disposed whatever value disposing
            // has.
            if (!disposedValue)
            {
                etherCATIOMappingNode?.Dispose();
                etherCATIOMappingNode = null;

                hwIOMappingNode?.Dispose();
                hwIOMappingNode = null;

                IOMappingNode?.Dispose();
                IOMappingNode = null;

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
