using System;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Plc.Function.DownloadBackupFile
{
    /// <summary>
    /// The document of the backup-file download: the target devices of the controller's backup
    /// parameters (IP, ID, password, compatibility), of which the user checks the ones to
    /// download to; the download goes through the node's communication.
    /// </summary>
    public class PlcDownloadBackupFileViewModel : DocumentPanelViewModel
    {
        private readonly PlcDownloadBackupFile model;

        public PlcDownloadBackupFileViewModel(PlcDownloadBackupFile model)
        {
            this.model = model;
            DisplayName = UIFrameworkManager.LanguageManager?.GetString("CMS_DOWNLOAD_BACKUP_FILE") ?? PlcDownloadBackupFile.NODE_NAME;
            RefreshBackupRestoreFiles();
        }

        public ObservableCollection<ParameterBackupRestoreItem> ParameterBackupRestoreItemsList { get; private set; }

        /// <summary>Reads the target devices again from the controller's parameters.</summary>
        public void RefreshBackupRestoreFiles()
        {
            ParameterBackupRestoreItemsList = model.GetParameterBackupRestoreItemsList();
            RaisePropertyChanged(nameof(ParameterBackupRestoreItemsList));
        }

        /// <summary>
        /// Downloads the backup file to the checked targets: one request carrying the file, the
        /// first checked target's IP, station and password, and the bit mask of all checked ones.
        /// </summary>
        public void DownloadBackupFile(DownloadParameterBackupFileRequest file)
        {
            var target = ParameterBackupRestoreItemsList.FirstOrDefault(i => i.IsSelected == true);
            if (file == null || target == null)
                return;
            var request = new DownloadParameterBackupFileRequest(file)
            {
                IP = target.IPAddressParameter?.BufferValueText,
                Password = target.IPasswordParameter?.BufferValueText,
                ExecutedDevice = model.GetExecutedDevice(ParameterBackupRestoreItemsList)
            };
            if (int.TryParse(target.IDParameter?.BufferValueText, out int station))
                request.Station = station;
            model.DownloadBackupFile(new ObservableCollection<DownloadParameterBackupFileRequest> { request });
        }

        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            if (!needWriteToLogFile)
                return;
            if (ex == null)
                LogService.Error(ownTitle + " " + otherMessage);
            else
                LogService.Error(ownTitle + " " + otherMessage, ex);
        }
    }
}
