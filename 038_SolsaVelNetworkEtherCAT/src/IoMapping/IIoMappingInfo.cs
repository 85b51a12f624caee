/*
 * One I/O mapping row: fixed name, type, offset and bit length, an editable symbol and comment,
 * and a replaceable Guid-and-text symbol check.
 */
using SolsaVel.Common.Utility;
using System;

namespace SolsaVel.Network.EtherCAT.IoMapping
{
    public interface IIoMappingInfo
    {
        string Name { get; }

        string DataType { get; }

        string Offset { get; }

        int BitLen { get; }

        string Symbol { get; set; }

        string Comment { get; set; }

        bool IsSymbolEditable { get; }

        Func<Guid, string, MyResult> CheckSymbolLegal { get; set; }
        MyResult SetNewValue(string newValue);
    }
}
