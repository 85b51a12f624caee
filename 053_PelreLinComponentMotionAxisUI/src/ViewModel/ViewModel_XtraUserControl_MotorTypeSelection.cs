/*
 * Maps a linear or rotary motor choice to a combo-box index. Derived classes answer IsLinear and
 * write the choice into their parameters, and MotorTypeIndex routes reads and writes through them.
 */
using PelreLin.Component.Common.UI;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraUserControl_MotorTypeSelection : ViewModelBase
    {
        protected abstract bool IsLinear();

        protected abstract void SetLinearToParam();

        protected abstract void SetRotaryToParam();

        public virtual int MotorTypeIndex
        {
            get
            {
                return IsLinear() ? (int)eMotorSelector.LinearMotor : (int)eMotorSelector.RotateMotor;
            }
            set
            {
                // Only the LinearMotor index selects linear; every other value, including
                // out-of-range ones, sets rotary.
                if (value == (int)eMotorSelector.LinearMotor)
                    SetLinearToParam();
                else
                    SetRotaryToParam();
                this.OnPropertyChanged(nameof(MotorTypeIndex));
            }
        }

        /// <summary>
        /// Derived classes can subscribe this to parameter changes so bound controls re-read the
        /// index.
        /// </summary>
        protected void RefreshEditValue(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(this.MotorTypeIndex));
        }
    }
}
