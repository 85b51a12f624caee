using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.BackupRestore;
using PelreLin.DranoVel.Product.Function.Communication.Data;
using PelreLin.DranoVel.Vfd.Function.Communication.ParameterBackup;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;

namespace PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore
{
    /// <summary>
    /// The drive's parameter backup and restore: the backup is read from the drive into a file
    /// under the project's folder and written back from it; the password and the compatibility
    /// options go with the project and into the restore request.
    /// </summary>
    public class VfdParameterBackupRestore : VfdNodeBase, IParameterBackupRestore
    {
        public const string NODE_NAME = "ParameterBackupRestore";
        public const string FILE_EXTENSION = ".pbk";

        private string password = string.Empty;
        private CompatibilityCheckMode compatibilityCheckMode = CompatibilityCheckMode.PartiallyCompatible;
        private bool allowDiffPowerSegmentsCopy, allowDiffSeriesCopy, allowDiffVersionsCopy, allowDiffVoltagesCopy;

        public VfdParameterBackupRestore(IVfdResource deviceResource) : base(deviceResource)
        {
            Name = NODE_NAME;
            Enable = true;
        }

        public string Password { get => password; set => Change(ref password, value ?? string.Empty); }
        public CompatibilityCheckMode CompatibilityCheckMode { get => compatibilityCheckMode; set => Change(ref compatibilityCheckMode, value); }
        public bool AllowDiffPowerSegmentsCopy { get => allowDiffPowerSegmentsCopy; set => Change(ref allowDiffPowerSegmentsCopy, value); }
        public bool AllowDiffSeriesCopy { get => allowDiffSeriesCopy; set => Change(ref allowDiffSeriesCopy, value); }
        public bool AllowDiffVersionsCopy { get => allowDiffVersionsCopy; set => Change(ref allowDiffVersionsCopy, value); }
        public bool AllowDiffVoltagesCopy { get => allowDiffVoltagesCopy; set => Change(ref allowDiffVoltagesCopy, value); }

        private void Change<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            RaisePropertyChanged(name);
            RaiseOnDataChanged(this, EventArgs.Empty);
        }

        public CompatibilityCheckRule CompatibilityRule =>
            (AllowDiffSeriesCopy ? CompatibilityCheckRule.AllowDifferentSeries : 0)
            | (AllowDiffVersionsCopy ? CompatibilityCheckRule.AllowDifferentVersion : 0)
            | (AllowDiffVoltagesCopy ? CompatibilityCheckRule.AllowDifferentVoltage : 0)
            | (AllowDiffPowerSegmentsCopy ? CompatibilityCheckRule.AllowDifferentPower : 0);

        public string BackupRestorePath => Path.Combine(DeviceResource?.ProjectDirectory ?? string.Empty, "ParameterBackup");

        public string RestoreFileName => (DeviceResource?.DeviceName ?? "Vfd") + FILE_EXTENSION;

        /// <summary>Folder the solution's backup/restore manager chose for backups; the project's folder when unset.</summary>
        public string BackupPath { get; set; }

        /// <summary>Backup file the solution's backup/restore manager chose to restore from.</summary>
        public string RestorePath { get; set; }

        private string RestoreFilePath => RestorePath ?? Path.Combine(BackupRestorePath, RestoreFileName);

        private ushort PasswordWord => ushort.TryParse(Password, out ushort value) ? value : (ushort)0;

        /// <summary>Reads the drive's backup and keeps it in the restore file (hex words, one a line).</summary>
        public bool Backup(out string errorMessage)
        {
            errorMessage = string.Empty;
            var comm = DeviceResource?.Communication;
            if (comm == null || !comm.IsConnected)
            {
                errorMessage = "NotConnected";
                return false;
            }
            if (!comm.UploadParameterBackup(new UploadParameterBackupRequest { Password = PasswordWord }, out UploadParameterBackupResponse response))
            {
                errorMessage = response?.ErrorCode ?? string.Empty;
                return false;
            }
            Directory.CreateDirectory(BackupPath ?? BackupRestorePath);
            File.WriteAllLines(Path.Combine(BackupPath ?? BackupRestorePath, RestoreFileName), response.Data.Select(w => w.ToString("X4")));
            return true;
        }

        /// <summary>The backup of the solution's backup/restore manager; the revision is the drive's firmware.</summary>
        public bool UploadParameterBackup(out string backupFileRevision, out string errorMessage)
        {
            backupFileRevision = DeviceResource?.FirmwareVersionText ?? string.Empty;
            return Backup(out errorMessage);
        }

        /// <summary>The restore of the solution's backup/restore manager, from RestorePath.</summary>
        public bool DownloadParameterBackup(out string backupFileRevision, out string errorMessage)
        {
            backupFileRevision = DeviceResource?.FirmwareVersionText ?? string.Empty;
            bool done = Restore(out DownloadParameterBackupResponse response);
            errorMessage = done ? string.Empty : response?.ErrorCode ?? string.Empty;
            return done;
        }

        /// <summary>Writes the restore file back to the drive; the drive's error log explains a refusal.</summary>
        public bool Restore(out DownloadParameterBackupResponse response)
        {
            response = null;
            var comm = DeviceResource?.Communication;
            if (comm == null || !comm.IsConnected || !File.Exists(RestoreFilePath))
                return false;
            ushort[] data = File.ReadAllLines(RestoreFilePath).Where(l => l.Trim().Length > 0)
                .Select(l => Convert.ToUInt16(l.Trim(), 16)).ToArray();
            return comm.DownloadParameterBackup(new DownloadParameterBackupRequest { Password = PasswordWord, Data = data }, out response);
        }

        public bool GetDownloadParameterBackupFileRequest(IDevice device, out string errorMessage, out DownloadParameterBackupFileRequest downloadParameterBackupFileRequest)
        {
            errorMessage = string.Empty;
            downloadParameterBackupFileRequest = null;
            if (!File.Exists(RestoreFilePath))
            {
                errorMessage = RestoreFilePath;
                return false;
            }
            downloadParameterBackupFileRequest = new DownloadParameterBackupFileRequest
            {
                DeviceName = device?.Name ?? DeviceResource?.DeviceName,
                ProductCode = DeviceResource?.DeviceDescription?.Product?.ProdCode,
                Version = DeviceResource?.FirmwareVersionText,
                Compatibility = CompatibilityCheckMode,
                CompatibilityRule = CompatibilityRule,
                Password = Password,
                AllParameters = File.ReadAllText(RestoreFilePath),
            };
            downloadParameterBackupFileRequest.FileSize = downloadParameterBackupFileRequest.AllParameters.Length;
            return true;
        }

        public override void AppendXml(XElement source)
        {
            source.Add(new XElement(NODE_NAME,
                new XAttribute(nameof(Password), Password),
                new XAttribute(nameof(CompatibilityCheckMode), CompatibilityCheckMode),
                new XAttribute(nameof(AllowDiffPowerSegmentsCopy), AllowDiffPowerSegmentsCopy),
                new XAttribute(nameof(AllowDiffSeriesCopy), AllowDiffSeriesCopy),
                new XAttribute(nameof(AllowDiffVersionsCopy), AllowDiffVersionsCopy),
                new XAttribute(nameof(AllowDiffVoltagesCopy), AllowDiffVoltagesCopy)));
        }

        public override void ParserXml(XElement source)
        {
            XElement node = source?.Element(NODE_NAME);
            if (node == null)
                return;
            password = (string)node.Attribute(nameof(Password)) ?? string.Empty;
            Enum.TryParse((string)node.Attribute(nameof(CompatibilityCheckMode)), out compatibilityCheckMode);
            allowDiffPowerSegmentsCopy = (bool?)node.Attribute(nameof(AllowDiffPowerSegmentsCopy)) ?? false;
            allowDiffSeriesCopy = (bool?)node.Attribute(nameof(AllowDiffSeriesCopy)) ?? false;
            allowDiffVersionsCopy = (bool?)node.Attribute(nameof(AllowDiffVersionsCopy)) ?? false;
            allowDiffVoltagesCopy = (bool?)node.Attribute(nameof(AllowDiffVoltagesCopy)) ?? false;
        }

    }
}
