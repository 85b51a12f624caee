using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Base of data objects that tell their observers (views, modified flags) when a property changes.
    /// </summary>
    public abstract class PropertyObservable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
