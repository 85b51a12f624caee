using PelreLin.DranoVel.Localization;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Programming.Address.View.Function
{
    /// <summary>
    /// Holds the managers of one device's address features. Disposing closes the views and disposes
    /// the edit and usage managers.
    /// </summary>
    public class AddressFunction : IDisposable
    {
        #region Private Variable
        private bool disposed = false;
        #endregion

        #region Public Property
        /// <summary>
        /// Gets or sets the device information object.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject { get; set; }

        /// <summary>
        /// Gets or sets the register import manager.
        /// </summary>
        /// <value>
        /// The register import manager.
        /// </value>
        public IRegCmtImportManager RegCmtImportManager { get; set; }

        /// <summary>
        /// Gets or sets the register CMT copy manager.
        /// </summary>
        /// <value>
        /// The register CMT copy manager.
        /// </value>
        public IRegCmtCopyManager RegCmtCopyManager { get; set; }

        /// <summary>
        /// Gets or sets the register comment manager.
        /// </summary>
        public AddressCommentManager AddressCommentManager { get; set; }
        /// <summary>
        /// Gets or sets the address edit manager.
        /// </summary>
        public AddressEditManager AddressEditManager { get; set; }

        /// <summary>
        /// Gets or sets the register usage manager.
        /// </summary>
        public AddressUsageManager AddressUsageManager { get; set; }


        /// <summary>
        /// Gets or sets the register manager.
        /// </summary>
        public AddressManager AddressManager { get; set; }

        /// <summary>
        /// Gets or sets the device operation holder.
        /// </summary>
        public DeviceOperationHolder DeviceOperationHolder { get; set; }

        /// <summary>
        /// Gets or sets the register tree node manager.
        /// </summary>
        public AddressTreeNodeManager RegisterTreeNodeManager { get; set; }

        /// <summary>
        /// Gets or sets the register view manager.
        /// </summary>
        public AddressViewManager RegisterViewManager { get; set; }

        /// <summary>
        /// Gets or sets the communication process manager.
        /// </summary>
        public CommProcessManager CommunicationProcessMgr { get; set; }

        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Guards against running the teardown more than once.
            if (disposed)
            {
                return;
            }

            // Other objects are touched only when called from Dispose(). The finalizer path just
            // sets the flag.
            if (disposing)
            {
                // Views are closed first, then the edit and usage managers are disposed.
                RegisterViewManager?.CloseAllView();
                AddressEditManager?.Dispose();
                AddressUsageManager?.Dispose();

                // The remaining references are only released. Of these objects, only the edit and
                // usage managers are disposed.
                DeviceInfoObject = null;
                AddressCommentManager = null;
                AddressEditManager = null;
                AddressManager = null;
                AddressUsageManager = null;
                CommunicationProcessMgr = null;
                DeviceOperationHolder = null;
                RegisterTreeNodeManager = null;
                RegisterViewManager = null;
            }

            disposed = true;
        }

        ~AddressFunction()
        {
            // Passes false so no other objects are touched from the finalizer thread.
            Dispose(false);
        }
        #endregion
    }
}
