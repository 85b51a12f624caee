/*
 * Adds to a data exchange row a remote start address, kept as decimal type and integer parts, a
 * numbered map of supported address types, and a text check for it.
 */
using SolsaVel.Common.Utility;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow_PLC : IDataExchangeInfoRow, INotifyPropertyChanged
    {
        Dictionary<uint, string> SupportAddressTypeList { get; }
        decimal RemoteStartAddressType { get; set; }
        decimal RemoteStartAddressInteger { get; set; }
        BindingListEx<ConfigData> ConfigDataList { get; }
        bool IsAhCpuSeries { get; }

        MyResult SaveRemoteAddressIllegal(string value);
    }
}
