using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings
{
    /// <summary>
    /// Where the IIoT function card sits (station, rack, slot) and how its login password is had:
    /// the caller hands in a prompt and the current password; without them the password is empty
    /// and nothing is asked.
    /// </summary>
    public class IiotStructure
    {
        private Func<bool> _askLoginPassword;
        private Func<string> _getLoginPassword;

        public IiotStructure(short slaveId, int bid, int sid)
        {
            SlaveId = slaveId;
            BID = bid;
            SID = sid;
        }

        public short SlaveId { get; }

        public int BID { get; }

        public int SID { get; }

        public string LoginPassword => _getLoginPassword?.Invoke() ?? string.Empty;

        /// <summary>
        /// askLoginPassword asks the user for the password (true when one was given);
        /// getLoginPassword gives the current one.
        /// </summary>
        public void SetupLoginPasswordEventHandler(Func<bool> askLoginPassword, Func<string> getLoginPassword)
        {
            _askLoginPassword = askLoginPassword;
            _getLoginPassword = getLoginPassword;
        }

        /// <summary>
        /// Asks for the password again; false when the user declines or no prompt was handed in.
        /// </summary>
        public bool ShowAskLoginPasswordForm()
        {
            return _askLoginPassword != null && _askLoginPassword();
        }
    }

    /// <summary>
    /// The files of an IIoT function card: IoT (FTP/MQTT) settings and logs, OPC UA settings, and
    /// the OPC UA state now on the card. Both naming sets of the callers stand for the same files.
    /// </summary>
    public enum FileInfoType
    {
        Iot,
        Opcua,
        OpcuaNow,
    }

    /// <summary>
    /// The files to move to or from an IIoT function card, with the checksum of its settings.
    /// </summary>
    public class IiotFileInfo : IiotStructure
    {
        public IiotFileInfo(short slaveId, int bid, int sid) : base(slaveId, bid, sid)
        {
        }

        public string Name { get; set; }

        public uint Checksum { get; set; }

        public List<FileInfo> FileInfoList { get; } = new List<FileInfo>();

        /// <summary>
        /// A file at filePath on the card (drive, ';', then a '/' path); data is what is
        /// downloaded, or null for an upload.
        /// </summary>
        public void AddFileInfo(FileInfoType type, string filePath, byte[] data)
        {
            FileInfoList.Add(new FileInfo { Type = type, FilePath = filePath, Data = data });
        }

        public bool IsOpcuaNowUpload()
        {
            return FileInfoList.Any(x => x.Type == FileInfoType.OpcuaNow);
        }

        public class FileInfo
        {
            public FileInfoType Type { get; set; }

            public string FilePath { get; set; }

            public byte[] Data { get; set; }

            /// <summary>
            /// The path up to the last '/', e.g. "F;/media/data" of "F;/media/data/iot.zip".
            /// </summary>
            public string GetDirectoryPath()
            {
                int index = FilePath.LastIndexOf('/');
                return index < 0 ? string.Empty : FilePath.Substring(0, index);
            }

            public string GetFileName()
            {
                return FilePath.Substring(FilePath.LastIndexOf('/') + 1);
            }
        }
    }
}
