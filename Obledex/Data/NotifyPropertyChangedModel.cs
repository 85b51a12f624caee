using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Obledex.CSharp;

namespace Obledex.Data
{
    /// <summary>Base of models whose properties raise PropertyChanged when their value changes.</summary>
    public abstract class NotifyPropertyChangedModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores the value and, when it differs from the old one, names the property in PropertyChanged.</summary>
        protected void OnPropertyChanged<T>(ref T field, T value, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyHelper.GetPropertyName(property)));
        }
    }
}
