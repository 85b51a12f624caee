using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace OscilloscopeBase.General
{
    /// <summary>
    /// Base of the page data classes: raises PropertyChanged for the property named by an
    /// expression such as () => this.Value.
    /// </summary>
    public abstract class NotifyPropertyChangedModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
