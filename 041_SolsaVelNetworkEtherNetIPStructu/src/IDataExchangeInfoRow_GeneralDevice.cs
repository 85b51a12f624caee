using System.ComponentModel;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow_GeneralDevice : IDataExchangeInfoRow, INotifyPropertyChanged
    {
        TransferFormat TransferFormat { get; set; }
    }
}
