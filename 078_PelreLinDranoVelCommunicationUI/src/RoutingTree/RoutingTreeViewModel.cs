using PelreLin.DranoVel.Communication.RoutingTree;
using PelreLin.DranoVel.Communication.UI.RoutingTree.Component;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq;
using System.Windows.Input;

namespace PelreLin.DranoVel.Communication.UI.RoutingTree
{
    /// <summary>
    /// Wraps a RoutingTreeControl and owns it, since Dispose disposes it. It copies the selected
    /// node's details into the properties below and raises OnGetDeviceInfoEvent.
    /// </summary>
    public class RoutingTreeViewModel : ViewModelBase, IDisposable
    {
        RoutingTreeControl routingTreeControl;

        #region private fields
        public string RoutingPath { get; private set; }
        public string ProductCode { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string ParentProductCode { get; private set; }
        public string ParentFirmwareVersion { get; private set; }

        /// <summary>
        /// Get the scan mode of the control, and set it.
        /// </summary>
        public RoutingTreeScanMode Mode {
            get
            {
                // Only values defined in the enum are converted. Any other int reads as Disable,
                // including 3 (Enable | Disable), because IsDefined rejects flag combinations.
                if (Enum.IsDefined(typeof(RoutingTreeScanMode), routingTreeControl.Mode))
                {
                    return (RoutingTreeScanMode)Enum.ToObject(typeof(RoutingTreeScanMode), routingTreeControl.Mode);
                }

                return RoutingTreeScanMode.Disable;
            }
            // The int goes straight to the control: Enable is 1, Disable is 2.
            set { this.routingTreeControl.Mode = (int)value; }
        }

        /// <summary>
        /// Gets a value indicating whether is to get path button visible.
        /// </summary>
        public bool IsGetPathVisible
        {
            get { return GetProperty(() => IsGetPathVisible); }
            set { SetProperty(() => IsGetPathVisible, value); }
        }

        /// <summary>
        /// Gets a value indicating whether is to get device info button hidden.
        /// </summary>
        public bool IsGetDeviceInfoVisible
        {
            get { return GetProperty(() => IsGetDeviceInfoVisible); }
            set { SetProperty(() => IsGetDeviceInfoVisible, value); }
        }

        /// <summary>
        /// Gets the handles of the get path button.
        /// </summary>
        public ICommand GetPathCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance.
                return getPathCommand ?? (getPathCommand = DelegateCommandFactory.Create(OnGetDeviceInfo, true));
            }
        }

        /// <summary>
        /// Gets the handles of the get device info button.
        /// </summary>
        public ICommand GetDeviceInfoCommand
        {
            get
            {
                return getDeviceInfo ?? (getDeviceInfo = DelegateCommandFactory.Create(OnGetDeviceInfo, true));
            }
        }
        /// <summary>
        /// Occurs when get device from RoutingTree.
        /// </summary>
        public event Action<RoutingTreeViewModel, IRoutingNode> OnGetDeviceInfoEvent;

        /// <summary>
        /// Synchronize the required OnGetDeviceInfoEvent(requires a variable to hold the OnGetDeviceInfoEvent).
        /// </summary>
        private ICommand getPathCommand;

        /// <summary>
        /// Synchronize the required OnGetDeviceInfoEvent(requires a variable to hold the OnGetDeviceInfoEvent).
        /// </summary>
        private ICommand getDeviceInfo;

        /// <summary>
        /// If resources have been released.
        /// </summary>
        private bool disposed = false;

        #endregion
        /// <param name="routingTreeControl">Host the resource contribute.</param>
        /// <param name="enableGetPath">The flag indicating to get the path.</param>
        public RoutingTreeViewModel(RoutingTreeControl routingTreeControl,bool enableGetPath =true)
        {
            this.routingTreeControl = routingTreeControl;
            // This must come after the control is stored, because the Mode setter dereferences
            // routingTreeControl.
            this.Mode = RoutingTreeScanMode.Disable;
            this.IsGetPathVisible = enableGetPath;
            // Exactly one of the two buttons is visible.
            this.IsGetDeviceInfoVisible = !IsGetPathVisible;
        }
        /// <summary>
        /// Finalize the file memory resources.
        /// </summary>
        ~RoutingTreeViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Frees the resources used by the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees the resources used by the object.
        /// </summary>
        /// <param name="disposing">If whetger to free managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second call a no-op. Without it, that call would reach the control
            // after it has been set to null.
            if (!disposed)
            {
                if (disposing)
                {
                    // The event is cleared only on explicit disposal, which releases its
                    // subscribers.
                    OnGetDeviceInfoEvent = null;
                    // The control is a managed UI object: only an explicit Dispose disposes it,
                    // never the finalizer thread.
                    this.routingTreeControl.Dispose();
                }

                // After this, the ?. calls below return null instead of reaching the control.
                this.routingTreeControl = null;

                disposed = true;
                GC.Collect();
            }
        }
        /// <summary>
        /// Reload routing with path.
        /// </summary>
        /// <param name="path">Specify the path.</param>
        public void ReloadDataWithPath(string path)
        {
            // The path is stored even when the control is already gone.
            this.RoutingPath = path;
            routingTreeControl?.SetPath(RoutingPath);
        }
        /// <summary>
        /// Update value of select node.
        /// </summary>
        private void UpdateSelectNode()
        {
            // After disposal, these three all read null.
            ProductCode = routingTreeControl?.GetDeviceProductCode(); 
            FirmwareVersion = routingTreeControl?.GetDeviceFirmwareVersion();
            RoutingPath = routingTreeControl?.GetPath();
            // Reset on every call so a non-card node never reports the previous card's parent.
            ParentProductCode = "";
            ParentFirmwareVersion = "";
            // The check is case-sensitive and ordinal. A null path skips parent lookup and leaves
            // both parent values empty.
            if (RoutingPath != null && RoutingPath.Contains("CommCard"))
            {
                ParentProductCode = routingTreeControl?.GetParentNodeProductCode();
                ParentFirmwareVersion = routingTreeControl?.GetParentNodeFirmwareVersion();
            }
        }

        /// <summary>
        ///  Get device's Path, ProductCode, Firmware from controller and fill in.
        /// </summary>
        private void OnGetDeviceInfo()
        {
            // Refreshed before raising the event so the payload matches the public properties.
            UpdateSelectNode();
            // trigger Select device Event
            this.OnGetDeviceInfoEvent?.Invoke(this, new RoutingNode()
            {
                ProductCode = ProductCode,
                FirmwareVersion = FirmwareVersion,
                RoutingPath = RoutingPath,
                ParentProductCode = ParentProductCode,
                ParentFirmwareVersion = ParentFirmwareVersion
            });
        }
    }
}
