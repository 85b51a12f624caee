/*
 * Context-menu view model that ties a device to its tree node. Its cut, copy, paste and delete
 * checks read the node's matching Enable flags. Disposal clears both references once, guarded by
 * disposedValue. The finalizer also calls OnDispose, so the base cleanup runs at most once,
 * whichever path comes first.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using System;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Solradex.GUI
{
    public class SolradexDeviceContextMenu : DeviceContextMenuViewModel
    {
        private IDevice device;
        private DeviceTreeNode node;
        private bool disposedValue;

        public SolradexDeviceContextMenu(IDevice device, DeviceTreeNode node)
        {
            this.device = device;
            this.node = node;
        }

        #region IDisposable

        protected override void OnDispose()
        {
            // The flag makes repeat calls, such as an explicit dispose followed by the finalizer,
            // do nothing.
            if (!disposedValue)
            {
                device = null;
                node = null;
                base.OnDispose();
                disposedValue = true;
            }
        }

        ~SolradexDeviceContextMenu()
        {
            OnDispose();
        }

        #endregion

        /// <summary>
        /// After disposal node is null, so these checks are only valid before OnDispose runs.
        /// </summary>
        private Boolean CanCut()
        {
            return node.EnableCut;
        }

        private Boolean CanCopy()
        {
            return node.EnableCopy;
        }

        private Boolean CanPaste()
        {
            return node.EnablePaste;
        }

        private Boolean CanDelete()
        {
            return node.EnableDelete;
        }
    }
}
