namespace SolsaVel.Common.Communication.Protocol.EIPNET
{
    /// <summary>
    /// What a parameter backup or restore over QIP needs: the station, the files, the password and
    /// the compatibility check that the device applies to a restore.
    /// </summary>
    public class ParamBackupInfo
    {
        public string BackupPath { get; set; }

        public string RestorePath { get; set; }

        public string Password { get; set; }

        public int StationId { get; set; }

        public Compatibility CompatibilityCheck { get; set; } = new Compatibility();
    }

    /// <summary>
    /// The compatibility check mode and, for the default mode, which differences are allowed.
    /// </summary>
    public class Compatibility
    {
        public CompatibilitySelect CompatibilitySelect { get; set; }

        public bool DiffSeriesCopy { get; set; }

        public bool DiffVersionCopy { get; set; }

        public bool DiffHorsepowerCopy { get; set; }

        public bool AllowFactoryCopy { get; set; }

        public bool AllowProduceParamCopy { get; set; }

        public bool AllowProductParamCopy { get; set; }
    }

    /// <summary>
    /// The check mode; the first three values are the mode word that the device is sent.
    /// </summary>
    public enum CompatibilitySelect : ushort
    {
        Default = 0,
        DisableVersionChecking = 1,
        DisableModelChecking = 2,
        All,
        Network,
        None
    }
}
