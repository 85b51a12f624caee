/*
 * Bindable range for one address. The lower bound, upper bound and enabled flag each raise a
 * change notification through SetProperty, while AddressInfo is a plain property with no
 * notification.
 */
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Address.View.Function
{
    public class EditRange : ViewModelBase
    {
        #region Variables

        private int upperBound;
        private int lowerBound;
        private bool isEnabled;

        #endregion Variables

        public AddressInfo AddressInfo { get; set; }
        public int UpperBound { get => upperBound; set => SetProperty(ref upperBound, value, () => UpperBound); }
        public int LowerBound { get => lowerBound; set => SetProperty(ref lowerBound, value, () => LowerBound); }
        public bool IsEnabled { get => isEnabled; set => SetProperty(ref isEnabled, value, () => IsEnabled); }
    }
}
