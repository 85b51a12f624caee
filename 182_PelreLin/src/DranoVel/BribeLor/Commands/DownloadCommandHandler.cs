/*
 * Opens the modal upload/download manager in download mode for the device selected in the solution
 * explorer, and enables the command only for a selected device that is offline. The constructor
 * and Run both read the selected device, the current project and its devices from the shell's
 * solution explorer. Run reads them again so the dialog uses the selection at the moment the
 * command fires. The shell's load state is set to Loading before the dialog opens and to
 * LoadComplete when the view raises LoadFinishEvent.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Windows;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Project;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    public class DownloadCommandHandler : ICommandHandler
    {
        /// <summary>  
        /// viewModel
        /// </summary>      
        private ShellViewModel viewModel;
        /// <summary>
        /// Cached by the constructor and read again in Run and Update; null when nothing is
        /// selected.
        /// </summary>
        private IDevice selectedDevices;
        /// <summary>
        /// Devices of the current project; the null-conditional access leaves this null when there
        /// is no solution or no current project.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IDevice> deviceList;
        private IProject project;

        public DownloadCommandHandler(ShellViewModel vm)
        {
            viewModel = vm;
            var solutionExplorer = viewModel.SolutionViewModel as SolutionExplorerViewModel;
            selectedDevices = solutionExplorer.SelectedDevice;
            deviceList = solutionExplorer.Solution?.CurrentProject?.Devices;
            project = solutionExplorer.Solution?.CurrentProject;
        }

        public void Run(CommandViewModel command)
        {
            var solutionExplorer = viewModel.SolutionViewModel as SolutionExplorerViewModel;
            selectedDevices = solutionExplorer.SelectedDevice;
            deviceList = solutionExplorer.Solution?.CurrentProject?.Devices;
            project = solutionExplorer.Solution?.CurrentProject;
            // Set before the dialog is built so the shell shows loading while the manager works;
            // the matching LoadComplete comes from the LoadFinishEvent handler below.
            viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.Loading, LoadType.Downloading));
            // Unlike the project-wide download handler, the selected device is passed here, so the
            // manager opens for that device.
            UploadDownloadManagerView view = new UploadDownloadManagerView(OnlineMode.Download, deviceList, project, selectedDevices, null);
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
            // However the window is closed, this releases the view model's property-changed
            // hookups and runs its cancel handling.
            s.Closed += (ss, ee) => { vm.ReleasePropertyChanged(ss, ee); vm.OnWindowCancel(); };
            // A cancel raised by the view model closes the window, which in turn runs the Closed
            // handler above.
            vm.Canceled += (ss, ee) => { s.Close(); };
            view.LoadFinishEvent += () => { viewModel.UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadComplete, LoadType.Downloading)); };
            // Modal: Run does not return until the window is closed.
            s.ShowDialog();
        }

        /// <summary>
        /// Update re-reads the device currently selected in the solution explorer. The command is
        /// enabled only when that device exists and is offline.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            var solutionExplorer = viewModel.SolutionViewModel as SolutionExplorerViewModel;
            selectedDevices = solutionExplorer.SelectedDevice;
            if (selectedDevices != null)
            {
                command.IsEnabled = !selectedDevices.IsOnLine;
            }
            else
            {
                command.IsEnabled = false;
            }
        }
    }
}
