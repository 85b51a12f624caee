// Stand-in for a drive with a built-in PLC on Modbus TCP, as the drive's process manager (070) reaches
// the PLC's password through the second protocol (function 0x64, request type 0x01, command, data length,
// data): 0x0B writes the 4-byte password, 0x0C with 01 asks the lock state and with 00 locks with the
// written password, 0x0D with the password unlocks, 0x25 reads the tries left (none counted), 0x2A the
// ID lock state. State replies are 64 02 command 01 value (lock: 01 open, FF locked; ID: 00 open);
// accepted writes are echoed; a wrong password is answered 64 02 0D 01 00. Request type 0x00 with
// command 0x0B erases the PLC's program and is echoed. The rest as ModbusTcpDevice.
using System;

namespace DeviceSim
{
    public class VfdPlcDrive : ModbusTcpDevice
    {
        private byte[] written;

        public VfdPlcDrive(int port = 0, byte unitId = 1) : base(port, unitId)
        {
        }

        /// <summary>The password the PLC is locked with (null when open).</summary>
        public string Password { get; private set; }

        /// <summary>Whether the PLC's program has been erased.</summary>
        public bool ProgramErased { get; private set; }

        protected override byte[] Answer(byte[] pdu)
        {
            if (pdu.Length >= 4 && pdu[0] == 0x64 && pdu[1] == 0x00 && pdu[2] == 0x0B)
            {
                ProgramErased = true;
                return pdu;
            }
            if (pdu.Length < 5 || pdu[0] != 0x64 || pdu[1] != 0x01)
                return base.Answer(pdu);
            var data = new byte[Math.Min(pdu[3], pdu.Length - 4)];
            Array.Copy(pdu, 4, data, 0, data.Length);
            lock (this)
            {
                switch (pdu[2])
                {
                    case 0x0B:
                        written = data;
                        return pdu;
                    case 0x0C:
                        if (data.Length > 0 && data[0] == 0x00 && written != null)
                            Password = System.Text.Encoding.ASCII.GetString(written);
                        return State(0x0C, Password == null ? (byte)0x01 : (byte)0xFF);
                    case 0x0D:
                        if (Password == null || Password != System.Text.Encoding.ASCII.GetString(data))
                            return State(0x0D, 0x00);
                        Password = null;
                        written = null;
                        return pdu;
                    case 0x25:
                        return State(0x25, 0x00);
                    case 0x2A:
                        return State(0x2A, 0x00);
                    default:
                        return base.Answer(pdu);
                }
            }
        }

        private static byte[] State(byte command, byte value) => new byte[] { 0x64, 0x02, command, 0x01, value };
    }
}
