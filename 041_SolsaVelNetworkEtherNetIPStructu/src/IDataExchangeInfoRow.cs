/*
 * Describes one row of a data exchange: its row type and remote row type, a local start address
 * split into an address type and an integer, the quantity and transfer format, and text forms of
 * both addresses.
 */
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using DeviceType = SolsaVel.Define.Enum.DeviceType;
using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow : INotifyPropertyChanged
    {
        DataExchangeInfoRowTypeOptions RowType { get; }
        DataExchangeRemoteRowType RemoteRowType { get; }
        EthernetIPLocalAddressType LocalStartAddressType { get; set; }
        uint LocalStartAddressInteger { get; set; }
        ConfigData Quantity { get; set; }
        TransferFormat TransferFormat { get; set; }

        string GetLocalAddress();
        string GetRemoteAddress();
        MyResult SaveLocalAddressIllegal(DeviceType deviceType, string value);
    }
}
