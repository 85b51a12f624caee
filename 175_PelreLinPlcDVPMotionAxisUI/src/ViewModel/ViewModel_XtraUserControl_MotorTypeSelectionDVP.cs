/*
 * Maps the DVP motor type parameter to the base class's linear and rotary choice. The parameter's
 * value is a hex string: 1 means linear and 0 means rotary. Changes to the parameter trigger the
 * base class's RefreshEditValue until DisposeEvent detaches it.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System;

namespace PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_MotorTypeSelectionDVP : ViewModel_XtraUserControl_MotorTypeSelection
    {
        private IDdfParameterValue pItemPtr;

        internal ViewModel_XtraUserControl_MotorTypeSelectionDVP(IDdfParameterValue paraItem)
        {
            pItemPtr = paraItem;
            pItemPtr.PropertyChanged += base.RefreshEditValue;
        }

        protected override void DisposeEvent()
        {
            pItemPtr.PropertyChanged -= base.RefreshEditValue;
        }
        /// <summary>
        /// True only for a non-null parameter with a non-empty value whose ConvertHexStringToUInt16
        /// result is 1. An empty value reads as rotary.
        /// </summary>
        protected override bool IsLinear()
        {
            var item = pItemPtr;
            return item != null &&
                    item.GetValue() != string.Empty &&
                    Convert.ToUInt16(item.GetValue().ConvertHexStringToUInt16()) == 1;
        }
        protected override void MultiLanguageImplement()
        {
        }
        protected override void SetLinearToParam()
        {
            var item = pItemPtr;
            // A parameter with an empty value is left untouched and raises no notification.
            if (item != null && item.GetValue() != string.Empty)
            {
                var valStr = Convert.ToUInt16(1);
                // ToString("X") of 1 gives "1". The parameter therefore receives the same hex text
                // that IsLinear reads back as linear.
                item.SetValue(valStr.ToString("X"));
                OnPropertyChanged("SetLinearToParam");
            }
        }
        protected override void SetRotaryToParam()
        {
            var item = pItemPtr;
            if (item != null && item.GetValue() != string.Empty)
            {
                var valStr = Convert.ToUInt16(0);
                // Writes "0", which IsLinear reads as not linear.
                item.SetValue(valStr.ToString("X"));
                OnPropertyChanged("SetRotaryToParam");
            }
        }
    }
}
