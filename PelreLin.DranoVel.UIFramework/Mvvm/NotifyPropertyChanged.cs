using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    /// <summary>
    /// Property change notification for view models: fields set through Set/SetProperty, or values
    /// kept by property name through GetProperty/SetProperty with a property expression.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(ref T field, T value, Action changedCallback, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref field, value, propertyName, changedCallback);
        }

        protected bool SetProperty<T>(ref T field, T value, string propertyName, Action changedCallback = null)
        {
            if (!Set(ref field, value, propertyName))
            {
                return false;
            }
            changedCallback?.Invoke();
            return true;
        }

        protected bool SetProperty<T>(ref T field, T value, Expression<Func<T>> property)
        {
            return Set(ref field, value, GetPropertyName(property));
        }

        protected bool SetProperty<T>(ref T field, T value, Expression<Func<T>> property, Action changedCallback)
        {
            return SetProperty(ref field, value, GetPropertyName(property), changedCallback);
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return Set(ref field, value, propertyName);
        }

        protected T GetProperty<T>(Expression<Func<T>> property)
        {
            return _values.TryGetValue(GetPropertyName(property), out object value) ? (T)value : default(T);
        }

        protected bool SetProperty<T>(Expression<Func<T>> property, T value, Action changedCallback = null)
        {
            string propertyName = GetPropertyName(property);
            if (EqualityComparer<T>.Default.Equals(GetProperty(property), value))
            {
                return false;
            }
            _values[propertyName] = value;
            RaisePropertyChanged(propertyName);
            changedCallback?.Invoke();
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(GetPropertyName(property));
        }

        /// <summary>Drops every PropertyChanged subscriber, so a disposed model keeps none of them alive.</summary>
        protected void DetachPropertyChanged()
        {
            PropertyChanged = null;
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
