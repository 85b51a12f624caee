/*
 * EtherNet/IP status codes stored as a uint; the members without a number take the values 1, 2, 3
 * and 101.
 */
namespace PelreLin.DranoVel.Communication.Protocol.EthenetIP
{
    public enum EipStatusType : uint
    {
        Success = 0,
        InvalidCommand,
        InsufficientResources,
        PoorlyFormedData,
        InvalidSessionHandle = 100,
        InvalidLength,
        UnsupportedEncapsVersion = 105
    }
}
