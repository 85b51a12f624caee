using System.Collections.Generic;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.EIPNET
{
    /// <summary>
    /// What online mode reads from an EtherNet/IP scanner: its version, the verify code of each
    /// connection, the LEDs and the state of each data exchange.
    /// </summary>
    public class EipOnlineInfo
    {
        public ushort Version { get; set; }

        public ushort MaxConnection { get; set; }

        public uint[] VerifyCode { get; set; }

        public bool IsConnected { get; set; }

        public bool IsSame { get; set; }

        public string ErrorMessage { get; set; }

        public RunLedLightState RunLedLightState { get; set; }

        public ErrorLedLightState ErrorLedLightState { get; set; }

        public MsLedLightState MsLedLightState { get; set; }

        public NsLedLightState NsLedLightState { get; set; }

        public List<EIPDataExchangeOnlineInfo> EIPDataExchangeOnlineInfoList { get; set; } = new List<EIPDataExchangeOnlineInfo>();
    }

    /// <summary>
    /// The state word and error code of one data exchange.
    /// </summary>
    public class EIPDataExchangeOnlineInfo
    {
        public EIPDataExchangeState EipDataExchangeState { get; set; }

        public ushort ErrorCode { get; set; }
    }

    /// <summary>
    /// The state word of a data exchange as the scanner reports it.
    /// </summary>
    public enum EIPDataExchangeState : ushort
    {
    }
}
