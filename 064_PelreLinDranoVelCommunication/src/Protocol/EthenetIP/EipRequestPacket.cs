using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.Protocol.EthenetIP
{
    /// <summary>
    /// The EtherNet/IP encapsulation commands.
    /// </summary>
    public enum EipCommandType : ushort
    {
        Nop = 0x0000,
        ListServices = 0x0004,
        ListIdentity = 0x0063,
        ListInterfaces = 0x0064,
        RegisterSession = 0x0065,
        UnRegisterSession = 0x0066,
        SendRRData = 0x006F,
        SendUnitData = 0x0070,
    }

    /// <summary>
    /// An EtherNet/IP encapsulation packet: the 24-byte header (little-endian) and its data.
    /// </summary>
    public class EipRequestPacket
    {
        protected EipRequestPacket()
        {
        }

        public EipRequestPacket(EipCommandType command, uint sessionHandle, EipStatusType status, uint optionsFlags)
        {
            Command = command;
            SessionHandle = sessionHandle;
            Status = status;
            OptionsFlags = optionsFlags;
            SenderContext = new byte[8];
        }

        public EipCommandType Command { get; protected set; }

        /// <summary>
        /// The length of the encapsulated data.
        /// </summary>
        public ushort Length { get; protected set; }

        public uint SessionHandle { get; protected set; }

        public EipStatusType Status { get; protected set; }

        public byte[] SenderContext { get; protected set; }

        public uint OptionsFlags { get; protected set; }

        public byte[] EncapsulatedData
        {
            get { return encapsulatedData; }
            set
            {
                encapsulatedData = value;
                Length = (ushort)(value?.Length ?? 0);
            }
        }
        private byte[] encapsulatedData;

        public byte[] ToByteArray()
        {
            var result = new List<byte>();
            result.AddRange(BitConverter.GetBytes((ushort)Command));
            result.AddRange(BitConverter.GetBytes(Length));
            result.AddRange(BitConverter.GetBytes(SessionHandle));
            result.AddRange(BitConverter.GetBytes((uint)Status));
            result.AddRange(SenderContext ?? new byte[8]);
            result.AddRange(BitConverter.GetBytes(OptionsFlags));
            result.AddRange(EncapsulatedData ?? new byte[0]);
            return result.ToArray();
        }
    }
}
