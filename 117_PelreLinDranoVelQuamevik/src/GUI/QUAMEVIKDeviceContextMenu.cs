/*
 * A context-menu view model for a device tree node that keeps the node it was built for and guards
 * disposal so the base cleanup runs once. Its enable checks each read one edit flag straight from
 * that node.
 */
using System;
using PelreLin.DranoVel.Product.Modules.TreeNodes;

namespace PelreLin.DranoVel.Quamevik.GUI
{
    public class QUAMEVIKDeviceContextMenu : DeviceContextMenuViewModel
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every enable check reads its flags.
        /// </summary>
        private DeviceTreeNode node;

        public QUAMEVIKDeviceContextMenu(DeviceTreeNode node)
        {
            this.node = node;
        }        

        #region IDisposable Support
        /// <summary>
        /// Becomes true after the first OnDispose. An explicit dispose followed by the finalizer
        /// therefore runs base.OnDispose only once.
        /// </summary>
        private bool disposedValue = false;

        protected override void OnDispose()
        {
            if (!disposedValue)
            {
                base.OnDispose();

                // Set after the base call, so a second call, including the one from the finalizer,
                // skips the base cleanup.
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer routes into the same guarded OnDispose, so a menu that was never disposed
        /// explicitly still gets its base cleanup.
        /// </summary>
        ~QUAMEVIKDeviceContextMenu()
        {
            OnDispose();
        }
        #endregion

        /// <summary>
        /// 剪下測試
        /// </summary>
        /// <returns>是否可剪下</returns>
        private bool IsCutEnabled()
        {
            return node.EnableCut;
        }

        /// <summary>
        /// 複製測試
        /// </summary>
        /// <returns>是否可複製</returns>
        private bool IsCopyEnabled()
        {
            return node.EnableCopy;
        }

        /// <summary>
        /// 貼上測試
        /// </summary>
        /// <returns>是否可貼上</returns>
        private bool IsPasteEnabled()
        {
            return node.EnablePaste;
        }

        /// <summary>
        /// 刪除測試
        /// </summary>
        /// <returns>是否可刪除</returns>
        private bool IsDeleteEnabled()
        {
            return node.EnableDelete;
        }        
    }
}
