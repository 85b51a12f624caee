/*
 * Holds the monitor's managers and the device, project, address and comment objects, all assigned
 * from outside through settable properties rather than built by the constructor. Setting
 * CommunicationProcessMgr raises PropertyChanged only when the value actually changes. Disposal
 * follows the standard dispose pattern: the view, table and tree node managers are disposed once,
 * and only on an explicit Dispose call.
 */
using System;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Programming.Monitor
{
    public class MonitorFunction : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Set at the end of Dispose(bool) so that repeated calls, or the finalizer after an
        /// explicit Dispose, do nothing.
        /// </summary>
        private bool _isDisposed;
        private CommProcessManager communicationProcessMgr;

        public DeviceInfoObject DeviceInfoObject { get; set; }
        public MonitorViewManager MonitorViewManager { get; set; }
        public MonitorTreeNodeManager MonitorTreeNodeManager { get; set; }
        public MonitorTableManager MonitorTableManager { get; set; }
        public DeviceOperationHolder DeviceOperationHolder { get; set; }
        public ProgrammingProjectFunction ProgrammingProjectFunction { get; set; }
        public AddressManager AddressManager { get; set; }
        public AddressCommentManager AddressCommentManager { get; set; }

        public CommProcessManager CommunicationProcessMgr
        {
            get
            {
                return communicationProcessMgr;
            }

            set
            {
                // Assigning the same value again raises no event.
                if (communicationProcessMgr != value)
                {
                    communicationProcessMgr = value;
                    // The name passed must match the property name, or listeners that filter by
                    // name will miss the change.
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CommunicationProcessMgr"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorFunction"/> class.
        /// </summary>
        public MonitorFunction()
        {

        }

        /// <summary>
        /// Finalizes an instance of the <see cref="MonitorFunction"/> class.
        /// </summary>
        ~MonitorFunction()
        {
            // Passing false skips the managed managers, which may already have been finalized when
            // this runs.
            this.Dispose(false);
        }

        /// <summary>
        /// Releases the resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup is already done, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources held by this instance.
        /// </summary>
        /// <param name="disposing">True to release managed resources as well.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            // Managed objects are touched only on an explicit Dispose, never from the finalizer.
            if (disposing)
            {
                this.DetachPropertyChanged();

                // Each manager may never have been assigned, so each is null-checked before
                // disposal.
                if (this.MonitorViewManager != null)
                {
                    this.MonitorViewManager.Dispose();
                }

                if (this.MonitorTableManager != null)
                {
                    this.MonitorTableManager.Dispose();
                }

                if (this.MonitorTreeNodeManager != null)
                {
                    this.MonitorTreeNodeManager.Dispose();
                }
            }

            // The flag is set even when disposing is false, so a later call returns at once.
            this._isDisposed = true;
        }
    }
}
