using System.Windows;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Solradex.Function.Communication
{
    /// <summary>
    /// The device keeps its communication among its tool nodes; the communication's view is its
    /// setting window. Messages go to the user as message boxes.
    /// </summary>
    public partial class SolradexCommunication : IToolNode
    {
        private DeviceCommunicationSetupView deviceCommunicationSetupView;

        public string Name => NODE_NAME;
        public bool Enable => true;
        public object PasswordWindows => null;
        public bool IsOnline => this.IsConnected;
        public bool HasToBeRetainData => false;
        public DownloadItem DownloadItem => null;
        public UploadItem UploadItem => null;
        public PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace FindReplace => null;
        public object GetLatestProjectStructure() => null;
        public void LoadProjectStructure(PelreLin.DranoVel.ProjectFile.Latest.Project_Device projectDevice) { }
        public void DownloadToDevice(object information) { }
        public void UploadFromDevice(object information) { }
        public void StartDownloadToDevice(object information) { }
        public void StopDownloadToDevice(object information) { }
        public void StartUploadFromDevice(object information) { }
        public void StopUploadFromDevice(object information) { }
        public void CleanBeforeRemoveToolNode() { }

        /// <summary>Opens the communication setting window; the view while it is open.</summary>
        public override FrameworkElement GetView()
        {
            this.OnShowCommunicationSettingView();
            return this.deviceCommunicationSetupView;
        }

        private void ShowErrorMessage(string message, string caption)
        {
            MessageBoxService.Show(message, caption, MessageBoxImage.Error);
        }

        private void ShowWarningMessage(string message)
        {
            MessageBoxService.Show(message, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), MessageBoxImage.Exclamation);
        }
    }
}
