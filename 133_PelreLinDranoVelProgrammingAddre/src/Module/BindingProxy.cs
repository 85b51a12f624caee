/*
 * A Freezable that holds one object in its Data dependency property. A Freezable placed in
 * resources can resolve bindings against the surrounding data context, so bindings can reach a
 * value through it.
 */
using System.Windows;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class BindingProxy : Freezable
    {
        #region [ Constructors ]

        /// <summary>
        /// Freezable needs this override so it can create new instances, for example when it is
        /// cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion [ Constructors ]

        #region [ Properties ]

        public object Data
        {
            get => this.GetValue(DataProperty);
            set => this.SetValue(DataProperty, value);
        }

        #endregion [ Properties ]

        #region [ Fields ]

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        #endregion [ Fields ]
    }
}
