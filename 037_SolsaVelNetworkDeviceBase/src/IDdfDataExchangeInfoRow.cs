/*
 * Describes one row of a DDF data exchange: its row type, where the local and remote blocks start,
 * how many items move and which function code is used. Each start address is held as a register
 * type plus separate integer and decimal-point parts.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Ddf data exchange Info Row行為。
    /// </summary>
    public interface IDdfDataExchangeInfoRow
    {
        DataExchangeInfoRowTypeOptions RowType { get; set; }

        RegisterType LocalStartAddressType { get; set; }

        uint LocalStartAddressInteger { get; set; }

        uint LocalStartAddressDecimalPoint { get; set; }

        RegisterType RemoteStartAddressType { get; set; }

        uint RemoteStartAddressInteger { get; set; }

        uint RemoteStartAddressDecimalPoint { get; set; }

        ushort Quantity { get; set; }
        ushort FunctionCode { get; set; }
    }
}
