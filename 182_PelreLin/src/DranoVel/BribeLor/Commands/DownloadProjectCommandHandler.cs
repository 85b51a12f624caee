/*
 * Opens the modal upload/download manager in download mode for the whole current project, with no
 * device preselected. RefreshSelection pulls the selected device, project and device list from the
 * shell's solution explorer. Run and Update both call it first so they act on the current
 * selection. Run sets the shell's load state to Loading before showing the dialog and to
 * LoadComplete on the view's LoadFinishEvent.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Project;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    public class DownloadProjectCommandHandler : ICommandHandler
    {
        /// <summary>  
        /// viewModel
        /// </summary>      
        private ShellViewModel viewModel;
        private IDevice selectedDevices;
        private System.Collections.Generic.IEnumerable<IDevice> deviceList;
        private IProject project;

        /// <summary>
        /// Selected device, device list and project are captured here and read again from the
        /// solution explorer before each Run and Update.
        /// </summary>
        public DownloadProjectCommandHandler(ShellViewModel vm)
        {
            viewModel = vm;
            var solutionExplorer = viewModel.SolutionViewModel as SolutionExplorerViewModel;
            selectedDevices = solutionExplorer.SelectedDevice;
            deviceList = solutionExplorer.Solution?.CurrentProject?.Devices;
            project = solutionExplorer.Solution?.CurrentProject;
        }

        /// <summary>
        /// Shared by Run and Update; the three fields are reassigned together, so none keeps a
        /// value from an earlier selection.
        /// </summary>
        private void RefreshSelection()
        {
            var solutionExplorer = viewModel.SolutionViewModel as SolutionExplorerViewModel;
            selectedDevices = solutionExplorer.SelectedDevice;
            deviceList = solutionExplorer.Solution?.CurrentProject?.Devices;
            project = solutionExplorer.Solution?.CurrentProject;
        }

        public void Run(CommandViewModel command)
        {
            RefreshSelection();
            viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.Loading, LoadType.Downloading));
            // The selected-device argument is null, so the manager gets the whole device list
            // instead of a single device.
            UploadDownloadManagerView view = new UploadDownloadManagerView(OnlineMode.Download, deviceList, project, null, null);
            PopupWindowView s = new PopupWindowView();
            s.Title = IoC.Get<ILanguageManager>().GetString("BOP_UPDOWNLOAD_MANAGER");
            s.CustomContent = view;
            s.ResizeMode = ResizeMode.CanResize;
            s.Width = 1100;
            s.Height = 400;
            s.Owner = System.Windows.Application.Current.MainWindow;
            s.WindowStyle = WindowStyle.ToolWindow;
            s.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            s.ShowIcon = false;
            UploadDownloadManagerViewModel vm = view.DataContext as UploadDownloadManagerViewModel;
            // Closing the window, by the user or through Canceled below, releases the view model's
            // property-changed hookups and runs its cancel handling.
            s.Closed += (ss, ee) => { vm.ReleasePropertyChanged(ss, ee); vm.OnWindowCancel(); };
            vm.Canceled += (ss, ee) => { s.Close(); };
            // Ends the Loading state set above once the view reports it has finished loading.
            view.LoadFinishEvent += () => { viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadComplete, LoadType.Downloading)); };
            s.ShowDialog();
        }

        public void Update(CommandViewModel command)
        {
            RefreshSelection();
            // A selected device decides alone: the command is enabled only while that device is
            // offline.
            if (selectedDevices != null)
            {
                command.IsEnabled = !selectedDevices.IsOnLine;
            }
            else
            {
                // With nothing selected, the command is enabled when the project has at least one
                // device. For example, three devices give true, while no project leaves deviceList
                // null and gives false.
                command.IsEnabled = deviceList != null && deviceList.Count() > 0 ? true : false;
            }
        }
    }
}
