/*
 * One data exchange entry: read and write functions, area code, address, protocol and connection
 * limits. Every member except Id and ProtocolType is text.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDataExchange
    {

        ushort Id { get; }
        string Name { get; }
        string ReadFunc { get; }
        string WriteFunc { get; }
        string AreaCode { get; }
        string Address { get; }
        ProtocolType ProtocolType { get; }
        string Connections { get; }
        string DupData { get; }


        string MaxConnections { get; }
    }
}
