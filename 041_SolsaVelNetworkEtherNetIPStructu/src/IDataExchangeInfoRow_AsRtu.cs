using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow_AsRtu : IDataExchangeInfoRow, INotifyPropertyChanged
    {
    }
}
