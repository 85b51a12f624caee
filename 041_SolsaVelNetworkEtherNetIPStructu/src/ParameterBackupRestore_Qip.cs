/*
 * Holds the user's parameter backup and restore settings: station number, backup and restore
 * paths, password, and the compatibility-check option and condition. Each property raises
 * PropertyChanged when set. CopyFrom copies all six values from another instance.
 */
using SolsaVel.Common.Utility;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public sealed class ParameterBackupRestore_Qip : PropertyObservable
    {
        private string _password;
        private CompatibilityCheckOption _compatibilityCheck;
        private CompatibilityCheckConditions _compatibilityCheckCondition;
        /// <summary>
        /// Defaults are station 1 and empty paths. The password starts null, and the two
        /// compatibility options start at their enum defaults.
        /// </summary>
        private int _stationNumber = 1;
        private string _backupPath = string.Empty;
        private string _restorePath = string.Empty;

        /// <summary>
        /// Internal, so only this assembly creates instances; EtherNetIP creates one when its EDS
        /// supports parameter backup.
        /// </summary>
        internal ParameterBackupRestore_Qip()
        {
        }

        /// <summary>
        /// Setters do no validation and no equality check, so every assignment notifies, even when
        /// the value is unchanged.
        /// </summary>
        public int StationNumber
        {
            get => this._stationNumber;
            set
            {
                this._stationNumber = value;
                this.OnPropertyChanged(nameof(this.StationNumber));
            }
        }

        public string BackupPath
        {
            get => this._backupPath;
            set
            {
                this._backupPath = value;
                this.OnPropertyChanged(nameof(this.BackupPath));
            }
        }

        public string RestorePath
        {
            get => this._restorePath;
            set
            {
                this._restorePath = value;
                this.OnPropertyChanged(nameof(this.RestorePath));
            }
        }

        public string Password
        {
            get => this._password;
            set
            {
                this._password = value;
                this.OnPropertyChanged(nameof(this.Password));
            }
        }

        public CompatibilityCheckOption CompatibilityCheck
        {
            get => this._compatibilityCheck;
            set
            {
                this._compatibilityCheck = value;
                this.OnPropertyChanged(nameof(this.CompatibilityCheck));
            }
        }

        public CompatibilityCheckConditions CompatibilityCheckCondition
        {
            get => this._compatibilityCheckCondition;
            set
            {
                this._compatibilityCheckCondition = value;
                this.OnPropertyChanged(nameof(this.CompatibilityCheckCondition));
            }
        }

        /// <summary>
        /// A null source is ignored. Each value goes through its setter, so one copy raises six
        /// PropertyChanged notifications, even for values that do not change.
        /// </summary>
        public void CopyFrom(ParameterBackupRestore_Qip q)
        {
            if (q is null)
            {
                return;
            }

            this.StationNumber = q.StationNumber;
            this.Password = q.Password;
            this.CompatibilityCheck = q.CompatibilityCheck;
            this.CompatibilityCheckCondition = q.CompatibilityCheckCondition;
            this.BackupPath = q.BackupPath;
            this.RestorePath = q.RestorePath;
        }
    }
}
