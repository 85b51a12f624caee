namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Identity and system data read back from a device; filled by the family managers' UploadSystemData.
    /// </summary>
    public class DeviceInfomation
    {
        public int MachineSeries { get; set; }

        public int MachineName { get; set; }

        public string MachineNameStr { get; set; } = string.Empty;

        public string CPUVersion { get; set; } = string.Empty;

        /// <summary>The firmware version word of 0x4229, as the PLC device (123) compares it.</summary>
        public int CPUModuleVer { get; set; }

        public string FirmWareDate { get; set; } = string.Empty;

        public string PLCLabel { get; set; } = string.Empty;

        public short StationID { get; set; }

        public ControllerState AH_PLC_State { get; set; }

        public int MemorySize { get; set; }

        public int MaxExeStep { get; set; }

        public byte PasswdLock { get; set; }

        public byte PLCIDLock { get; set; }

        public bool SupportPWDCount { get; set; }

        /// <summary>
        /// Password tries left; -1 where the device does not count them.
        /// </summary>
        public short PWDRemainCount { get; set; } = -1;

        public bool SyntaxErrorFlag { get; set; }

        public ushort ErrorAddress { get; set; }

        public string MinScanTime { get; set; } = string.Empty;

        public string MaxScanTime { get; set; } = string.Empty;

        public string AvgScanTime { get; set; } = string.Empty;

        /// <summary>
        /// The CPU module code (machine code) of the controller.
        /// </summary>
        public int CPUModuleNo { get; set; }

        /// <summary>
        /// Source capacity in K words.
        /// </summary>
        public int MaxSrcStep { get; set; }

        /// <summary>
        /// Steps of the program in the controller; 0xFFFFFFFF where it holds none that can be read.
        /// </summary>
        public int ILCodeStep { get; set; }

        /// <summary>
        /// Bytes of the source in the controller; 0xFFFFFFFF where it holds none that can be read.
        /// </summary>
        public int SrcCodeSize { get; set; }

        /// <summary>
        /// Checksum of the program in the controller.
        /// </summary>
        public uint newILCodeChkSum { get; set; }

        /// <summary>
        /// Checksum of the axis (motion) data in the controller, which the PLC device (123) compares
        /// with its own axis settings; 0 until a read fills it.
        /// </summary>
        public uint AxisCheckSum { get; set; }

        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// Clears what the last read left, before a new read.
        /// </summary>
        public void InitialDeviceInfo()
        {
            CPUModuleNo = 0;
            CPUVersion = string.Empty;
            AH_PLC_State = ControllerState.Stop;
            PLCIDLock = 0;
            PasswdLock = 0;
            SupportPWDCount = false;
            PWDRemainCount = -1;
            MaxExeStep = 0;
            MaxSrcStep = 0;
            ILCodeStep = 0;
            SrcCodeSize = 0;
            newILCodeChkSum = 0;
        }

        /// <summary>
        /// Reads the reply to 0x4229 (system data): after the 5-byte frame head, words high byte
        /// first: CPU code (0), firmware version (2), state (4, 1 = RUN), port (6), cycle times
        /// (8, 12, 16), program checksum (20), I/O states (22-53), PLC ID lock and password lock
        /// (54, 55), password retry support and count (56, 57), error word (58), log counts
        /// (60-69), system information (70-75), memory information (76, double words: program
        /// capacity, program steps, source capacity, source size), versions (112, 114).
        /// </summary>
        public bool Unpack4229(byte[] recv)
        {
            const int head = 5;
            if (recv == null || recv.Length < head + 6)
            {
                return false;
            }
            var data = new byte[head + 142];
            System.Array.Copy(recv, data, System.Math.Min(recv.Length, data.Length));
            CPUModuleNo = Word(data, head);
            // "E X.XX": edition letter (high byte), version digits in BCD.
            byte edition = data[head + 2], digits = data[head + 3];
            CPUVersion = string.Format("{0:X1}.{1:X2}", edition & 0x0F, digits);
            CPUModuleVer = Word(data, head + 2);
            AH_PLC_State = Word(data, head + 4) == 1 ? ControllerState.Run : ControllerState.Stop;
            newILCodeChkSum = (uint)Word(data, head + 20);
            PLCIDLock = data[head + 54];
            PasswdLock = data[head + 55];
            SupportPWDCount = data[head + 56] != 0;
            PWDRemainCount = SupportPWDCount ? data[head + 57] : (short)-1;
            MaxExeStep = DWord(data, head + 76);
            ILCodeStep = DWord(data, head + 80);
            MaxSrcStep = DWord(data, head + 84);
            SrcCodeSize = DWord(data, head + 88);
            return true;
        }

        /// <summary>
        /// Reads the reply to 0x4221 of the PLC label area: after the frame head, the area code
        /// and the word count (9 bytes), the label as ASCII, ended by the first zero.
        /// </summary>
        public bool Unpack4221(byte[] recv)
        {
            const int head = 9;
            if (recv == null || recv.Length < head)
            {
                return false;
            }
            var text = System.Text.Encoding.ASCII.GetString(recv, head, recv.Length - head);
            int end = text.IndexOf('\0');
            PLCLabel = end >= 0 ? text.Substring(0, end) : text;
            return true;
        }

        /// <summary>
        /// Reads the reply to 0x42E2 for the MAC address: the last six bytes of the reply.
        /// </summary>
        public bool Unpack42E2(byte[] recv)
        {
            if (recv == null || recv.Length < 5 + 6)
            {
                return false;
            }
            var mac = new string[6];
            for (int i = 0; i < 6; i++)
            {
                mac[i] = recv[recv.Length - 6 + i].ToString("X2");
            }
            MacAddress = string.Join("-", mac);
            return true;
        }

        private static int Word(byte[] data, int offset) => (data[offset] << 8) | data[offset + 1];

        private static int DWord(byte[] data, int offset) => (Word(data, offset) << 16) | Word(data, offset + 2);
    }
}
