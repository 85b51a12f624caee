/*
 * Holds an address's AddressInfo with integer upper and lower bounds and an enabled flag, each of
 * the last three stored through the base class's SetProperty.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// EditRange
    /// </summary>
    public class EditRange: ViewModelBase
    {
        /// <summary>
        /// Backing fields start at 0 and false; nothing here keeps LowerBound at or below
        /// UpperBound.
        /// </summary>
        private int upperBound;
        private int lowerBound;
        private bool isEnabled;

        /// <summary>
        /// 地址属性
        /// </summary>
        public AddressInfo AddressInfo { set; get; }
        /// <summary>
        /// 上界
        /// </summary>
        public int UpperBound {
            get { return upperBound; }
            // The field goes by reference, with a lambda naming this property, so SetProperty can
            // assign it and identify which property changed.
            set { SetProperty<int>(ref upperBound, value, () => UpperBound); }
        }
        /// <summary>
        /// 下界
        /// </summary>
        public int LowerBound
        {
            get { return lowerBound; }
            set { SetProperty<int>(ref lowerBound, value, () => LowerBound); }
        }
        /// <summary>
        /// 可否输入
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty<bool>(ref isEnabled, value, () => IsEnabled); }
        }
    }
}
