namespace PelreLin.DranoVel.Vfd.GUI
{
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.Modules.TreeNodes;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;

    /// <summary>
    /// VFD DeviceContextMenu.
    /// </summary>
    public class VfdDeviceContextMenu : DeviceContextMenuViewModel
    {
        #region 私有成員宣告
        /// <summary>
        /// To detect redundant calls.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// device object of node.
        /// </summary>
        private IDevice device;

        /// <summary>
        /// Device tree node.
        /// </summary>
        private DeviceTreeNode node;
        #endregion 私有成員宣告

        #region 建構式
        /// <summary>
        /// Initializes a new instance of the <see cref="VfdDeviceContextMenu" /> class.
        /// </summary>
        /// <param name="device">VFD device.</param>
        /// <param name="node">VFD device tree node.</param>
        public VfdDeviceContextMenu(IDevice device, DeviceTreeNode node)
        {
            this.node = node;
            this.device = device;
        }
        #endregion 建構式

        #region 解構
        /// <summary>
        /// Finalizes an instance of the <see cref="VfdDeviceContextMenu" /> class.
        /// </summary>
        ~VfdDeviceContextMenu()
        {
            // The finalizer runs the same teardown as explicit disposal.
            this.OnDispose();
        }
        #endregion 解構

        #region 屬性
        #region Cut
        /// <summary>
        /// Gets a value indicating whether is enable cut.
        /// </summary>
        private new bool EnableCut
        {
            // These properties are private, so they hide the base Enable members only inside this
            // class. Code outside it, including bindings, still reaches the base members.
            get { return this.node.EnableCut; }
        }
        #endregion Cut

        #region Copy
        /// <summary>
        /// Gets a value indicating whether is enable copy.
        /// </summary>
        private new bool EnableCopy
        {
            get { return this.node.EnableCopy; }
        }
        #endregion Copy

        #region Paste
        /// <summary>
        /// Gets a value indicating whether is enable paste.
        /// </summary>
        private new bool EnablePaste
        {
            get { return this.node.EnablePaste; }
        }
        #endregion Paste

        #region Delete
        /// <summary>
        /// Gets a value indicating whether is enable delete.
        /// </summary>
        private new bool EnableDelete
        {
            get { return this.node.EnableDelete; }
        }
        #endregion Delete
        #endregion 屬性

        #region OnDispose
        /// <summary>
        /// Tear-off logic.
        /// </summary>
        protected override void OnDispose()
        {
            // The flag makes repeated calls no-ops, so base.OnDispose runs at most once. The
            // references are cleared before the base teardown runs.
            if (!this.disposedValue)
            {
                this.device = null;
                this.node = null;
                base.OnDispose();

                this.disposedValue = true;
            }
        }
        #endregion OnDispose
    }
}
