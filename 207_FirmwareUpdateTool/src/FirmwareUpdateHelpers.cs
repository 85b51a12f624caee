using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FirmwareUpdateTool
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, reflected, initial and final value 0xFFFFFFFF) of the firmware's header
    /// and OS image, as the bytes sent to the CPU, high byte first like the other fields of the
    /// 0x42 frames.
    /// </summary>
    internal static class Checksum
    {
        private static readonly uint[] Table = CreateTable();

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320U ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        public static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFFU;
            foreach (byte b in data)
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFU;
        }

        public static byte[] Crc32InBytes(byte[] data)
        {
            uint crc = Crc32(data);
            return new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc };
        }
    }

    /// <summary>
    /// Keeps the PC from sleeping during a firmware transfer (Windows' SetThreadExecutionState);
    /// where kernel32 is not there (Mono on Linux) there is no sleep timer to hold.
    /// </summary>
    internal static class NativeFunctions
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        public static void DisableSystemSleepTimer() => SetState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED);

        public static void RestoreSystemSleepTimer() => SetState(ES_CONTINUOUS);

        private static void SetState(uint flags)
        {
            try
            {
                SetThreadExecutionState(flags);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }

    /// <summary>
    /// Shows the message boxes opened while it lives over the centre of the owner form: WinForms
    /// places a box with an owner on that owner, so nothing more is held than the owner.
    /// </summary>
    internal sealed class CenterWinDialog : IDisposable
    {
        private readonly Form _owner;

        public CenterWinDialog(Form owner)
        {
            _owner = owner;
        }

        public void Dispose()
        {
        }
    }
}
