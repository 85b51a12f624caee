/*
 * Maps a single DDF parameter holding a hex string onto the motor-type selection of the base view
 * model: value 0 reads as linear, and any other parsed value reads as rotary. The constructor
 * subscribes the base RefreshEditValue to the parameter's PropertyChanged, so parameter changes
 * refresh the selection, and DisposeEvent removes that handler. The setters write "0" or "1" back
 * and raise a change notification named after the method.
 */
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using System;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_AxisFormSelectCorner:ViewModel_XtraUserControl_MotorTypeSelection
    {
        IDdfParameterValue pItemPtr = null;
        internal ViewModel_XtraUserControl_AxisFormSelectCorner(IDdfParameterValue paraItem)
        {
            pItemPtr=paraItem;
            pItemPtr.PropertyChanged += base.RefreshEditValue;

        }

        protected override bool IsLinear()
        {
            if(pItemPtr!=null)
            {
                // An empty parameter value is never treated as linear, so IsLinear returns false.
                if(pItemPtr.GetValue()!=string.Empty)
                {
                    // The text is parsed as hex: "0" gives 0 and returns true, while "1" gives 1
                    // and falls through to false.
                    if(Convert.ToUInt16(pItemPtr.GetValue().ConvertHexStringToUInt16())==0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void SetLinearToParam()
        {
            if(pItemPtr!=null)
            {
                // The write happens only when the parameter already holds a value; an empty
                // parameter is left untouched and no notification is raised.
                if(pItemPtr.GetValue()!=string.Empty)
                {
                    var linear=Convert.ToUInt16(0);
                    // Hex formatting of 0 gives "0", the same text IsLinear parses back to 0.
                    pItemPtr.SetValue(linear.ToString("X"));
                    OnPropertyChanged("SetLinearToParam");
                }



            }
        }

        protected override void SetRotaryToParam()
        {
            if(pItemPtr!=null)
            {
                if(pItemPtr.GetValue()!=string.Empty)
                {
                    var rotary=Convert.ToUInt16(1);
                    pItemPtr.SetValue(rotary.ToString("X"));
                    // Rotary is written as "1", so a later IsLinear call returns false.
                    OnPropertyChanged("SetRotaryToParam");
                }



            }
        }

        protected override void DisposeEvent()
        {
            pItemPtr.PropertyChanged -= base.RefreshEditValue;
        }
        protected override void MultiLanguageImplement()
        {
            /*it is dummy*/
        }
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            /*it is dummy*/
        }
    }
}
