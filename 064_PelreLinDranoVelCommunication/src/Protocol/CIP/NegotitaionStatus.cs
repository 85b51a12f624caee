/*
 * Byte negotiation status whose values step by 4, from 0 to 16.
 */
namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    public enum NegotitaionStatus : byte
    {
        InProgress = 0,
        Failed = 4,
        SpeedDetected = 8,
        Success = 12,
        Forced = 16
    }
}
