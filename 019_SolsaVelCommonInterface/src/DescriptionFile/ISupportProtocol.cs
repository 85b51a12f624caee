/*
 * Pairs an id with one protocol type.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ISupportProtocol
    {
        ushort Id { get; }
        ProtocolType ProtocolType { get; }
    }
}
