/*
 * Holds a node's parameter backup and restore settings: paths, password, download flags, station
 * number and a nested set of compatibility flags. Static readonly fields collect fixed timeouts,
 * addresses, counts and lengths for backup transfers. The nested SwitchMode and ErrorLog types
 * give the shapes of status and error records. Every type here is marked [Serializable], and Copy
 * moves user settings from one instance into another.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    [Serializable]

    internal class ParamBackup
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read the values at run time
        /// instead of compiling copies into their own code.
        /// </summary>
        public static readonly ushort DownloadToPLCTimeout = 1000;

        public static readonly ushort DownloadToPLCModuleLocation = 0;

        public static readonly byte DownloadToPLCASEthernetPort = 3;

        public static readonly byte DownloadToPLCPortType = 1;

        public static readonly byte StartUploadParamBackup = 3;

        public static readonly byte EndUploadParamBackup = 0;

        public static readonly byte StartDownloadParamBackup = 4;

        public static readonly byte EndDownloadParamBackup = 0;

        public static readonly int WriteDeviceStatusSettingAddress = 1;

        public static readonly byte ReadDeviceStatusStartAddressCheckSupportParamBackup = 0;

        public static readonly byte ReadDeviceStatusStartAddressCheckParamBackupMode = 11;

        public static readonly byte ReadDeviceStatusStartAddressCheckSuccess = 0;

        public static readonly byte ReadDeviceStatusCheckSupportParamBackup = 12;

        public static readonly byte ReadDeviceStatusCheckParamBackupMode = 1;

        public static readonly byte EndDownloadReadDeviceStatusCheckParamBackupMode = 3;

        public static readonly byte EndDownloadAccessErrorLogCount = 27;

        /// <summary>
        /// Gives the size, 32 bytes, of every ErrorLog.ErrorDescription buffer.
        /// </summary>
        public static readonly byte ErrorLogDescriptionLength = 32;

        public static readonly int ErrorLogBitDescription = 6;

        public static readonly byte ReadDeviceInformationStartAddress = 0;

        public static readonly byte WriteDeviceInformationStartAddress = 0;

        public static readonly byte ReadDeviceInformationReadCount = 3;

        public static readonly byte WriteDeviceInformationReadCount = 2;

        public static readonly byte ReadFileByteNumber = 6;

        public static readonly int BackupFromDeviceDataStartAddress = 0;

        public static readonly int ChecDeviceCompabilityByteLength = 24;

        public static readonly int ChecDeviceCompabilityStartAddress = 0;

        public static readonly int ChecDeviceCompabilityReadCount = 10;

        public static readonly int CheckCPUInformationExceptionCode = 1;

        public static readonly string PassowrdShow = "********";

        public static readonly int ProCodeLen = 8;

        public static readonly int VersionLen = 4;

        public static readonly int PasswordLen = 4;

        public static readonly int ByteCount = 6;

        public static readonly int RetryTimes = 3;

        public static readonly int TimesOut = 30000;

        public static readonly int CPUModuleStatus = 10;

        public static readonly int BackupToPLC_MAX_Len = 200;

        /// <summary>
        /// Defaults give station 1, an empty password, both download flags off and a new
        /// Compatibility, so CompatibilityCheck is non-null after construction; BackupPath and
        /// RestorePath stay null.
        /// </summary>
        public ParamBackup()
        {
            this.StationId = 1;
            this.Password = string.Empty;
            this.DownloadBeforeConn = false;
            this.DownloadFailStopConn = false;
            this.CompatibilityCheck = new ParamBackup.Compatibility();
        }

        public string BackupPath { get; set; }

        public string RestorePath { get; set; }

        public string Password { get; set; }

        public bool DownloadBeforeConn { get; set; }

        public bool DownloadFailStopConn { get; set; }

        public ParamBackup.Compatibility CompatibilityCheck { get; set; }

        public int StationId { get; set; }

        public void SetDefaultPath(int nodeId, string name)
        {
        }

        /// <summary>
        /// Writes this instance's password, download flags and six compatibility flags into the
        /// target. The flags are copied value by value into the target's existing
        /// CompatibilityCheck, so the two objects never share one Compatibility. Paths, StationId
        /// and CompatibilitySelect are not copied, and the target and its CompatibilityCheck must
        /// be non-null.
        /// </summary>
        public void Copy(ParamBackup newParamBackup)
        {
            newParamBackup.Password = this.Password;
            newParamBackup.DownloadBeforeConn = this.DownloadBeforeConn;
            newParamBackup.DownloadFailStopConn = this.DownloadFailStopConn;
            newParamBackup.CompatibilityCheck.DiffSeriesCopy = this.CompatibilityCheck.DiffSeriesCopy;
            newParamBackup.CompatibilityCheck.DiffVersionCopy = this.CompatibilityCheck.DiffVersionCopy;
            newParamBackup.CompatibilityCheck.DiffHorsepowerCopy = this.CompatibilityCheck.DiffHorsepowerCopy;
            newParamBackup.CompatibilityCheck.AllowFictoryCopy = this.CompatibilityCheck.AllowFictoryCopy;
            newParamBackup.CompatibilityCheck.AllowProduceParamCopy = this.CompatibilityCheck.AllowProduceParamCopy;
            newParamBackup.CompatibilityCheck.AllowProductParamCopy = this.CompatibilityCheck.AllowProductParamCopy;
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex digits: BitConverter yields pairs
        /// such as "0A-1B", and removing the dashes leaves "0A1B".
        /// </summary>
        private string CreateMd5CheckSum(string s)
        {
            // Use input string to calculate MD5 hash
            using (MD5 md5 = MD5.Create())
            {
                var inputBytes = Encoding.UTF8.GetBytes(s);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string.
                return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToUpperInvariant();
            }
        }

        [Serializable]

        internal class Compatibility
        {
            /// <summary>
            /// A new instance selects CompatibilitySelect.Commpatiable and leaves every copy flag
            /// off.
            /// </summary>
            public Compatibility()
            {
                this.CompatibilitySelect = CompatibilitySelect.Commpatiable;
                this.DiffSeriesCopy = false;
                this.DiffVersionCopy = false;
                this.DiffHorsepowerCopy = false;
                this.AllowFictoryCopy = false;
                this.AllowProduceParamCopy = false;
                this.AllowProductParamCopy = false;
            }

            public CompatibilitySelect CompatibilitySelect { get; set; }

            public bool DiffSeriesCopy { get; set; }

            public bool DiffVersionCopy { get; set; }

            public bool DiffHorsepowerCopy { get; set; }

            public bool AllowFictoryCopy { get; set; }

            public bool AllowProduceParamCopy { get; set; }

            public bool AllowProductParamCopy { get; set; }
        }

        /// <summary>
        /// Holds three ushort values with no constructor, so each starts at zero.
        /// </summary>
        [Serializable]

        internal class SwitchMode
        {
            public ushort Success { get; set; }

            public ushort ErrorCount { get; set; }

            public ushort ErrorLog { get; set; }
        }

        [Serializable]

        internal class ErrorLog
        {
            /// <summary>
            /// Every new record gets a zero-filled description buffer of ErrorLogDescriptionLength
            /// bytes, which is 32.
            /// </summary>
            public ErrorLog()
            {
                this.ErrorDescription = new byte[EIP.ParamBackup.ErrorLogDescriptionLength];
            }

            public int Number { get; set; }

            public ushort Reserved { get; set; }

            public ushort ModuleAdrress { get; set; }

            public uint ErrorParamArress { get; set; }

            public uint EnterValue { get; set; }

            public uint ErrorCode { get; set; }

            public byte[] ErrorDescription { get; set; }

            /// <summary>
            /// The timestamp is kept as six separate byte fields, each holding 0–255, and no
            /// DateTime is built from them here.
            /// </summary>
            public byte Year { get; set; }

            public byte Month { get; set; }

            public byte Day { get; set; }

            public byte Hour { get; set; }

            public byte Minute { get; set; }

            public byte Second { get; set; }
        }
    }
}
