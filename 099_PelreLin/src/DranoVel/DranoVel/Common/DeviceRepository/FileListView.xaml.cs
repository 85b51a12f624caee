namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using PelreLin.DranoVel.Product.FileManager;
    using DevExpress.Xpf.Grid;

    /// <summary>
    /// FileListView.xaml 的互動邏輯
    /// </summary>
    public partial class FileListView : UserControl, IDisposable
    {
        private bool disposedValue = false;
        private FileListViewModel fileListViewModel = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileListView" /> class.
        /// </summary>
        /// <param name="deviceRepositories">An instance of the IDeviceRepository objects collection.</param>
        /// <param name="fileManagers">fileManagers.</param>
        public FileListView(List<IDeviceRepository> deviceRepositories, List<IFileManager> fileManagers)
        {
            this.InitializeComponent();
            // The view creates and owns this view model and disposes it in Dispose.
            this.fileListViewModel = new FileListViewModel(deviceRepositories, fileManagers);
            this.DataContext = this.fileListViewModel;
        }

        /// <summary>
        /// Resets the expand node status.
        /// </summary>
        public void ResetExpandNodeStatus()
        {
            // Collapsing first matters because expanding to a level does not close deeper nodes
            // the user opened, so without it the reset would not match the initial state.
            this.DeviceTreeListView.CollapseAllNodes();
            this.DeviceTreeListView.ExpandToLevel(0);
        }

        /// <summary>
        /// Wired from the XAML, and runs again if the control is re-added to the visual tree.
        /// </summary>
        private void DeviceTreeListView_Loaded(object sender, RoutedEventArgs e)
        {
            this.DeviceTreeListView.ExpandToLevel(0);
        }

        /// <summary>
        /// Method to dispose object.
        /// </summary>
        /// <param name="disposing">Field to monitor disposion state.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!this.disposedValue)
            {
                this.fileListViewModel?.Dispose();
                this.fileListViewModel = null;

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Method to dispose object.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
