using System;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// One mail trigger of an AH5x0 CPU as its parameter holds it, words high byte first: name (32
    /// bytes), trigger timer, mode and its argument (CPU error, bit or register state), trigger
    /// address (double word), trigger value, user message enable, user message (64 bytes), error
    /// log enable, attachments 1 and 2, recipient, attachment file, two attachment addresses
    /// (double words) and two lengths. A shorter record leaves the rest 0.
    /// </summary>
    public class AH5x0TriggerConfigurationInfo
    {
        public const int NameLength = 32;
        public const int UserMessageLength = 64;

        public byte[] Name { get; set; } = new byte[NameLength];
        public ushort TriggerTimer { get; set; }
        public ushort[] Mode { get; set; } = new ushort[2];
        public uint TriggerAddress { get; set; }
        public ushort TriggerValue { get; set; }
        public bool UserMessageEnable { get; set; }
        public byte[] UserMessage { get; set; } = new byte[UserMessageLength];
        public bool ErrorLogEnable { get; set; }
        public ushort Attachment_1 { get; set; }
        public ushort Attachment_2 { get; set; }
        public ushort SendAddress { get; set; }
        public ushort AttachmentFile { get; set; }
        public uint[] AttachAddress { get; set; } = new uint[2];
        public ushort[] AttachLength { get; set; } = new ushort[2];

        public void Unpack(byte[] data)
        {
            var d = new byte[Math.Max(data?.Length ?? 0, 140)];
            if (data != null)
                Array.Copy(data, d, data.Length);
            var o = 0;
            Name = Bytes(d, ref o, NameLength);
            TriggerTimer = Word(d, ref o);
            Mode = new[] { Word(d, ref o), Word(d, ref o) };
            TriggerAddress = Long(d, ref o);
            TriggerValue = Word(d, ref o);
            UserMessageEnable = Word(d, ref o) != 0;
            UserMessage = Bytes(d, ref o, UserMessageLength);
            ErrorLogEnable = Word(d, ref o) != 0;
            Attachment_1 = Word(d, ref o);
            Attachment_2 = Word(d, ref o);
            SendAddress = Word(d, ref o);
            AttachmentFile = Word(d, ref o);
            AttachAddress = new[] { Long(d, ref o), Long(d, ref o) };
            AttachLength = new[] { Word(d, ref o), Word(d, ref o) };
        }

        private static byte[] Bytes(byte[] d, ref int o, int n)
        {
            var b = new byte[n];
            Array.Copy(d, o, b, 0, n);
            o += n;
            return b;
        }

        private static ushort Word(byte[] d, ref int o)
        {
            var w = (ushort)((d[o] << 8) | d[o + 1]);
            o += 2;
            return w;
        }

        private static uint Long(byte[] d, ref int o)
        {
            var high = Word(d, ref o);
            return ((uint)high << 16) | Word(d, ref o);
        }
    }
}
