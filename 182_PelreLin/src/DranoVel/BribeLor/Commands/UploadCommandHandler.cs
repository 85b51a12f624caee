/*
 * Opens the upload/download manager in upload mode as a modal tool window over the main window.
 * The constructor reads the selected device, the current project, its device list and the network
 * tree node manager from the solution explorer once. Run and Update then work from those captured
 * values. Run flags every device's upload item for label comparison, tells the shell an upload
 * load has begun, and shows the dialog. The view's load-finished event reports completion, and
 * closing the window makes the manager's view model cancel.
 */
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs;
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Network.Configuration;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    public class UploadCommandHandler : ICommandHandler
    {
        private ShellViewModel viewModel = null;
        private IDevice selectedDevices = null;
        private IEnumerable<IDevice> deviceList = null;
        private IProject project = null;
        private NetworkTreeNodeManager networkTreeNodeManager = null;
        /// <summary>
        /// Reads from SolutionViewModel cast to SolutionExplorerViewModel. The values are fixed
        /// here, so later changes to the selection or project are not seen by this handler.
        /// </summary>
        public UploadCommandHandler(ShellViewModel vm)
        {
            viewModel = vm;

            var sev = viewModel.SolutionViewModel as SolutionExplorerViewModel;
            selectedDevices = sev.SelectedDevice;
            deviceList = sev.Solution?.CurrentProject?.Devices;
            project = sev.Solution?.CurrentProject;
            networkTreeNodeManager = sev.networkTreeNodeManager;
        }

        public void Run(CommandViewModel command)
        {
            foreach (var dev in deviceList)
            {
                dev.UploadItem.IsLabelDifferentHaveToCompare = true;
            }
            PopupUploadWindow(deviceList, project, selectedDevices, networkTreeNodeManager);
        }

        public void Update(CommandViewModel command)
        {
            // Upload is enabled only for a captured selected device that is not online; with no
            // selection at construction it stays disabled.
            if (selectedDevices != null)
            {
                command.IsEnabled = !selectedDevices.IsOnLine;
            }
            else
            {
                command.IsEnabled = false;
            }
        }

        private void PopupUploadWindow(IEnumerable<IDevice> deviceList, IProject project, IDevice selectedDevices, NetworkTreeNodeManager networkTreeNodeManager)
        {
            // Paired with the LoadComplete report sent when the view raises LoadFinishEvent.
            this.viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Uploading));

            UploadDownloadManagerView onlineView = new UploadDownloadManagerView(OnlineMode.Upload, deviceList, project, selectedDevices, networkTreeNodeManager);

            PopupWindowView popupWindow = new PopupWindowView();

            popupWindow.Title = IoC.Get<ILanguageManager>().GetString("BOP_UPDOWNLOAD_MANAGER");
            popupWindow.CustomContent = onlineView;
            popupWindow.ResizeMode = ResizeMode.CanResize;
            popupWindow.Width = 1100;
            popupWindow.Height = 420;
            popupWindow.Owner = Application.Current.MainWindow;
            popupWindow.WindowStyle = WindowStyle.ToolWindow;
            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindow.ShowIcon = false;

            UploadDownloadManagerViewModel vm = onlineView.DataContext as UploadDownloadManagerViewModel;
            // Runs on every close path, including the close triggered by Canceled below, so the
            // view model is released whichever way the window goes away.
            popupWindow.Closed += (s, e) =>
            {
                vm.ReleasePropertyChanged(s, e);
                //避免視窗被直接關閉時,關閉遠端連線
                vm.OnWindowCancel();
            };
            // The view model's Canceled event closes the window, which in turn triggers the Closed
            // cleanup above.
            vm.Canceled += (s, e) => { popupWindow.Close(); };

            onlineView.LoadFinishEvent += () => viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadComplete, LoadType.Uploading));

            //Caliburn.Net的ShowDialog不能透過Resize調整視窗大小
            popupWindow.ShowDialog();
        }
    }
}
