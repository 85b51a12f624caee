/*
 * Adds to a data exchange row a read-only flag and two config data lists, one of names and one of
 * values.
 */
using SolsaVel.Common.Utility;
using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow_VFD : IDataExchangeInfoRow, INotifyPropertyChanged
    {
        bool IsReadOnly { get; }
        BindingListEx<ConfigData> ConfigNameList { get; }
        BindingListEx<ConfigData> ConfigValueList { get; }
    }
}
