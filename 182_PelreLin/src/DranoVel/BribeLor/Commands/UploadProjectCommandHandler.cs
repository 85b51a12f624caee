/*
 * Opens the upload/download manager in upload mode after making sure there is a project to receive
 * the result. With no current project, Run creates one and opens the dialog. With a project open,
 * the user is asked whether to close it. Yes closes the project and creates a new one before the
 * dialog. No opens the dialog on the existing project. After a new project is created, the
 * selected device, device list and project are re-read from the solution explorer. The network
 * tree node manager stays as captured at construction.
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
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    public class UploadProjectCommandHandler : ICommandHandler
    {
        private ShellViewModel viewModel = null;
        private IDevice selectedDevices = null;
        private IEnumerable<IDevice> deviceList = null;
        private IProject project = null;
        private NetworkTreeNodeManager networkTreeNodeManager = null;

        /// <summary>
        /// Captures the same solution explorer state as the plain upload command; Run overwrites
        /// the selection, devices and project whenever it creates a new project.
        /// </summary>
        public UploadProjectCommandHandler(ShellViewModel vm)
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
            if (project == null)
            {
                // If CreateNewProject returns false, nothing changes and no dialog opens.
                if (viewModel.CreateNewProject())
                {
                    // Refreshes the fields because the constructor saw no project; the dialog
                    // always receives null as the selected device on this path.
                    var sev = viewModel.SolutionViewModel as SolutionExplorerViewModel;
                    selectedDevices = sev.SelectedDevice;
                    deviceList = sev.Solution?.CurrentProject?.Devices;
                    project = sev.Solution?.CurrentProject;
                    PopupUploadWindow(deviceList, project, null, networkTreeNodeManager);
                }
            }
            else
            {
                var res = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_CLOSE_PROJECT_QUESTION"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), "",
                    MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    // A Cancel result from Close stops the whole flow: no new project is created
                    // and no dialog opens.
                    if (BribeLorProject.Close(new System.ComponentModel.CancelEventArgs()) != MessageBoxResult.Cancel)
                    {
                        if (viewModel.CreateNewProject())
                        {
                            var sev = viewModel.SolutionViewModel as SolutionExplorerViewModel;
                            selectedDevices = sev.SelectedDevice;
                            deviceList = sev.Solution?.CurrentProject?.Devices;
                            project = sev.Solution?.CurrentProject;
                            PopupUploadWindow(deviceList, project, null, networkTreeNodeManager);
                        }
                    }
                }
                else if (res == MessageBoxResult.No)
                {
                    // When keeping the existing project, each device's upload item is flagged for
                    // label comparison, as in the plain upload command; this happens only on this
                    // path, not after a new project is created.
                    foreach (var dev in deviceList)
                    {
                        dev.UploadItem.IsLabelDifferentHaveToCompare = true;
                    }
                    PopupUploadWindow(deviceList, project, null, networkTreeNodeManager);
                }
            }
        }

        public void Update(CommandViewModel command)
        {
            // With a selected device captured at construction, the command is enabled only while
            // that device is offline. With none, it is enabled, since Run can create a project to
            // upload into.
            if (selectedDevices != null)
            {
                command.IsEnabled = !selectedDevices.IsOnLine;
            }
            else if (project == null || selectedDevices == null)
            {
                command.IsEnabled = true;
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

            UploadDownloadManagerView uploadDownloadView = new UploadDownloadManagerView(OnlineMode.Upload, deviceList, project, selectedDevices, networkTreeNodeManager);

            PopupWindowView popupWindow = new PopupWindowView();

            popupWindow.Title = IoC.Get<ILanguageManager>().GetString("BOP_UPDOWNLOAD_MANAGER");
            popupWindow.CustomContent = uploadDownloadView;
            popupWindow.ResizeMode = ResizeMode.CanResize;
            popupWindow.Width = 1100;
            // Same dialog setup as the plain upload command, except for a height of 400 instead of
            // 420.
            popupWindow.Height = 400;
            popupWindow.Owner = Application.Current.MainWindow;
            popupWindow.WindowStyle = WindowStyle.ToolWindow;
            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindow.ShowIcon = false;

            UploadDownloadManagerViewModel vm = uploadDownloadView.DataContext as UploadDownloadManagerViewModel;
            // Every close path, including Canceled closing the window, runs this cleanup on the
            // view model.
            popupWindow.Closed += (s, e) =>
            {
                vm.ReleasePropertyChanged(s, e);
                //避免視窗被直接關閉時,關閉遠端連線
                vm.OnWindowCancel();
            };
            // Lets the view model's cancel close the dialog, which ends ShowDialog.
            vm.Canceled += (s, e) => { popupWindow.Close(); };

            uploadDownloadView.LoadFinishEvent += () => viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadComplete, LoadType.Uploading));

            //Caliburn.Net的ShowDialog不能透過Resize調整視窗大小
            popupWindow.ShowDialog();
        }
    }
}
