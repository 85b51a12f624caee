using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow_Other : IDataExchangeInfoRow, INotifyPropertyChanged
    {
    }
}
