using System.ComponentModel;

namespace PelreLin.DranoVel.UIFramework.MVVM
{
    /// <summary>
    /// A bindable object that tells its bindings when a property changed.
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
