/*
 * An identified parameter item with a read-only flag and change notification.
 */
using System.ComponentModel;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IEipParameterItem : INotifyPropertyChanged
    {
        string Id { get; }
        bool IsReadOnly { get; }
    }
}
