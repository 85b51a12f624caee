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

        /// <summary>
        /// While false (as during a bulk load), no object tells its observers of changes.
        /// </summary>
        public static bool IsEnableNotify { get; set; } = true;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (!IsEnableNotify)
                return;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
