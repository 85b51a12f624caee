using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// One word register read back from a monitor reply. The value is kept as the reply's bytes
    /// (little-endian words); a fixed-length entry holds 4 bytes.
    /// </summary>
    public class WordRegisterEntry
    {
        private byte[] registerValue;

        public WordRegisterEntry() : this(4)
        {
        }

        public WordRegisterEntry(int length)
        {
            this.registerValue = new byte[length];
        }

        public void setRegisterValue(uint value)
        {
            this.registerValue = BitConverter.GetBytes(value);
        }

        public void setRegisterValue(ref byte[] value)
        {
            this.registerValue = value;
        }

        /// <summary>The bytes as read (added for 117).</summary>
        public byte[] RawData => this.registerValue;

        /// <summary>The bytes in reverse order (added for 117).</summary>
        public byte[] ReverseRawData { get { var bytes = (byte[])this.registerValue.Clone(); Array.Reverse(bytes); return bytes; } }

        public short getIntValue()
        {
            return BitConverter.ToInt16(this.Pad(2), 0);
        }

        /// <summary>
        /// Both words in the order they came, low word first.
        /// </summary>
        public int getDIntValueNoSwapWord()
        {
            return BitConverter.ToInt32(this.Pad(4), 0);
        }

        private byte[] Pad(int length)
        {
            byte[] bytes = new byte[Math.Max(length, this.registerValue.Length)];
            Array.Copy(this.registerValue, bytes, this.registerValue.Length);
            return bytes;
        }
    }
}
