using System;
using System.ComponentModel.Composition;
using PelreLin.DIAStudio.BribeLor.Modules.Option;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.BribeLor.Modules.MainWindow.ViewModels
{
    /// <summary>
    /// The main window's view model: it holds the shell, says how the shell is shown, hands each
    /// command to the shell's routing and asks the window to close.
    /// </summary>
    [Export(typeof(IMainWindow))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainWindowViewModel : ViewModelBase, IMainWindow
    {
        private MainViewStatus viewStatus;

        [ImportingConstructor]
        public MainWindowViewModel(IShell shell)
        {
            Shell = shell;
        }

        public IShell Shell { get; }

        public MainViewStatus ViewStatus
        {
            get { return viewStatus; }
            set
            {
                if (Set(ref viewStatus, value))
                {
                    ViewChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ViewChanged;

        public event EventHandler CloseEvent;

        public event Action DXWindowsClosingResetEvent;

        /// <summary>Takes the view status of the applied options and tells the listeners to show it.</summary>
        public void OnViewChange()
        {
            viewStatus = EnvironmentGeneralSettingOption.Instance().ViewStatus;
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            CloseEvent?.Invoke(this, EventArgs.Empty);
        }

        public ICommandHandler GetCommandHandlerMethod(CommandViewModel command)
        {
            return (Shell as ICommandRerouterMethod)?.GetCommandHandlerMethod(command);
        }
    }
}
