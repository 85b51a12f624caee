namespace PelreLin.DranoVel.Vfd.Function.Communication.ParameterBackup
{
    /// <summary>Reads the drive's parameter backup; the password opens it.</summary>
    public class UploadParameterBackupRequest
    {
        public ushort Password { get; set; }
    }

    /// <summary>The backup as the drive keeps it, one word per entry.</summary>
    public class UploadParameterBackupResponse
    {
        public ushort[] Data { get; set; }
        public string ErrorCode { get; set; }
    }

    /// <summary>Writes a backup back to the drive.</summary>
    public class DownloadParameterBackupRequest
    {
        public ushort Password { get; set; }
        public ushort[] Data { get; set; }
    }
}
