using System;

namespace OscilloscopeBase.Communication
{
    /// <summary>
    /// Byte order helper of the communication manager: the controller sends the most significant
    /// byte first, so each value is reversed on its way to and from the wire.
    /// </summary>
    public class COMMGRLib
    {
        public ushort ReverseBytes(ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        public uint ReverseBytes(uint value)
        {
            return ((uint)ReverseBytes((ushort)value) << 16) | ReverseBytes((ushort)(value >> 16));
        }

        public ulong ReverseBytes(ulong value)
        {
            return ((ulong)ReverseBytes((uint)value) << 32) | ReverseBytes((uint)(value >> 32));
        }
    }
}
