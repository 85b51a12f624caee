namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    using System.Collections.Generic;

    /// <summary>
    /// The kinds of file an IIoT (function card) request carries: the FTP/MQTT/log configuration, the
    /// OPC UA settings in force or saved, the CSV settings file and the OPC UA zip files.
    /// </summary>
    public enum FileInfoType
    {
        Config,
        OpcuaNow,
        OpcuaSave,
        CSV_FILE,
        OPCUA_NOW_ZIP,
        OPCUA_UPLOAD_LIST,
    }

    /// <summary>
    /// One file of an IIoT request: its kind, its name on the card and its content (null until
    /// uploaded, or when nothing is sent).
    /// </summary>
    public class FileInfo
    {
        public FileInfoType Type { get; set; }
        public string FileName { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// An IIoT request to a card: its location (board id and slot id), the password (and the new one
    /// for a password change), the files to send or to read back, the settings checksum and the card
    /// version reported by the upload.
    /// </summary>
    public class IiotStructure
    {
        public IiotStructure(int bid, int sid, string password, string newPassword = null)
        {
            Bid = bid;
            Sid = sid;
            Password = password;
            NewPassword = newPassword;
        }

        public int Bid { get; }
        public int Sid { get; }
        public string Password { get; }
        public string NewPassword { get; }
        public uint Checksum { get; set; }
        public ushort Card2Version { get; set; }
        public List<FileInfo> FileInfoList { get; } = new List<FileInfo>();

        public void AddFileInfo(FileInfoType type, string fileName, byte[] data = null)
        {
            FileInfoList.Add(new FileInfo { Type = type, FileName = fileName, Data = data });
        }
    }
}

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Locations of IIoT requests. The device's numbering is not in the tree: the CPU is board 0 and
    /// the AS300 function card 2 is slot 2, as the names say.
    /// </summary>
    public static class AsIotProcessMgr
    {
        public const int CPU_BID = 0;
        public const int AS300_FUNCTION_CARD_2_SID = 2;
    }
}
