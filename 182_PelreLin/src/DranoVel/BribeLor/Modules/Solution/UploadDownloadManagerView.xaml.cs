/*
 * Shows the upload/download manager as a WPF control whose constructor hands every argument to a
 * new view model, set as the data context, and raises LoadFinishEvent when the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Network.Configuration;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Project;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Interaction logic for UploadDownloadManagerView.xaml
    /// </summary>
    public partial class UploadDownloadManagerView : UserControl
    {
        public event System.Action LoadFinishEvent;
        public UploadDownloadManagerView(OnlineMode currOnlineMode,
            IEnumerable<IDevice> deviceList,
            IProject project,
            IDevice selectedDevices,
            NetworkTreeNodeManager networkTreeNodeManager = null)
        {
            InitializeComponent();
            // networkTreeNodeManager defaults to null and is passed on unchanged.
            DataContext = new UploadDownloadManagerViewModel(currOnlineMode, deviceList, project, selectedDevices, networkTreeNodeManager);
            // WPF can raise Loaded again each time the control rejoins the visual tree, so
            // LoadFinishEvent may fire more than once.
            Loaded += UploadDownloadManagerView_Loaded;
        }

        private void UploadDownloadManagerView_Loaded(object sender, RoutedEventArgs e)
        {
             LoadFinishEvent?.Invoke();
        }
    }
}
