/*
 * Adapts the shared acceleration and deceleration logic to the corner group item, whose parameters
 * are stored as strings. MotionParameterCalControllerCorner parses those strings for the base
 * calculator and writes results back. ViewModel_XtraUserControl_AccDecCorner binds one graphic
 * view model to each acc/dec parameter and supplies the controller through CreateController. The
 * two small classes wrap an optional parameter in a checkbox view model.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using System;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Every getter parses the parameter text with TryParse, so empty or unparsable text yields 0,
    /// or false for the flags. Every setter writes with SetValidValue and raises PropertyChanged
    /// even when that write throws, so listeners always re-read what the parameter actually holds.
    /// </summary>
    internal class MotionParameterCalControllerCorner : MotionParameterCalController
    {
        private GroupItem_ParaBindingCorner _groupItemPtr=null;

        internal MotionParameterCalControllerCorner(GroupItem_ParaBindingCorner groupItemPtr)
        {
            _groupItemPtr=groupItemPtr;

        }

        protected override bool IsDirectSetting
        {
            get
            {
                // For example, "1" returns true, while "0", an empty string or "abc" all end up as
                // 0 and return false.
                _=int.TryParse(_groupItemPtr.Para_AccDecSettingMode.GetValue(),out int value);
                return value==1;
            }
        }

        protected override bool IsSameAsAbove
        {
            get
            {
                _=int.TryParse(_groupItemPtr.Para_SameAsAbove.GetValue(),out int value);
                return value==1;
            }
        }

        protected override double MaxVelocity
        {
            get
            {
                // The target-velocity parameter serves as the maximum velocity for the
                // calculation.
                _=double.TryParse(_groupItemPtr.Para_TargetVelocity.GetValue(),out var maxVelocity);
                return maxVelocity;
            }
        }

        protected override double Acceleration
        {
            get
            {
                _=double.TryParse(_groupItemPtr.Para_AccelerationSimulation.GetValue(),out var accValue);
                return accValue;
            }
            set
            {
                try
                {
                    // Both double.TryParse and double.ToString use the current culture, so a value
                    // written here parses back the same way in the getter.
                    _groupItemPtr.Para_AccelerationSimulation.SetValidValue(value.ToString());
                    OnPropertyChanged("Acceleration");
                }
                catch(Exception)
                {
                    // Any exception, including a rejected value, is swallowed here, and the
                    // notification still makes the bound editor reload the stored value.
                    OnPropertyChanged("Acceleration");
                }
            }
        }

        protected override double Deceleration
        {
            get
            {
                _=double.TryParse(_groupItemPtr.Para_DecelerationSimulation.GetValue(),out var decValue);
                return decValue;
            }
            set
            {
                try
                {
                    _groupItemPtr.Para_DecelerationSimulation.SetValidValue(value.ToString());
                    OnPropertyChanged("Deceleration");
                }
                catch(Exception)
                {
                    OnPropertyChanged("Deceleration");
                }


            }
        }

        protected override double Jerk
        {
            get
            {
                _=double.TryParse(_groupItemPtr.Para_JerkSimulation.GetValue(),out var jerkValue);
                return jerkValue;
            }
            set
            {
                try
                {
                    _groupItemPtr.Para_JerkSimulation.SetValidValue(value.ToString());
                    OnPropertyChanged("Jerk");
                }
                catch(Exception)
                {
                    OnPropertyChanged("Jerk");
                }


            }
        }

        protected override double AccTime
        {
            get
            {
                _=double.TryParse(_groupItemPtr.Para_AccelerationTime.GetValue(),out var accTime);
                return accTime;
            }
            set
            {
                try
                {
                    // Acceleration and deceleration times follow the same write-then-notify
                    // pattern as the simulated values above.
                    _groupItemPtr.Para_AccelerationTime.SetValidValue(value.ToString());
                OnPropertyChanged("AccTime");
                }
                catch(Exception)
                {
                    OnPropertyChanged("AccTime");
                }

            }
        }

        protected override double DecTime
        {
            get
            {
                _=double.TryParse(_groupItemPtr.Para_DecelerationTime.GetValue(),out var decTime);
                return decTime;
            }
            set
            {
                try
                {
                    _groupItemPtr.Para_DecelerationTime.SetValidValue(value.ToString());

                    _=_groupItemPtr.Para_DecelerationTime.GetValue();
                    OnPropertyChanged("DecTime");
                }
                catch(Exception)
                {
                    OnPropertyChanged("DecTime");
                }

            }
        }

        protected override int AccRatio
        {
            get
            {
                // Ratios parse as int, so text such as "50.5" fails and reads as 0.
                _=int.TryParse(_groupItemPtr.Para_AccelerationRatio.GetValue(),out var accRatio);
                return accRatio;
            }
            set
            {
                try
                {
                    _groupItemPtr.Para_AccelerationRatio.SetValidValue(value.ToString());
                    OnPropertyChanged("AccRatio");
                }
                catch(Exception)
                {
                    OnPropertyChanged("AccRatio");
                }


            }
        }

        protected override int DecRatio
        {
            get
            {
                _=int.TryParse(_groupItemPtr.Para_DecelerationRatio.GetValue(),out var decRatio);
                return decRatio;
            }
            set
            {
                try
                {
                    _groupItemPtr.Para_DecelerationRatio.SetValidValue(value.ToString());
                    OnPropertyChanged("DecRatio");
                }
                catch(Exception)
                {
                    OnPropertyChanged("DecRatio");
                }


            }
        }
    }
    internal class ViewModel_AxisUseCorner:ViewModel_AxisUse
    {
        internal ViewModel_AxisUseCorner(IDdfParameterValue ddfParameterValue)
        {
            // With a null parameter, vm_AxisUse is left at whatever the base class holds.
            if(ddfParameterValue!=null)
            {
                vm_AxisUse=new VM_GraphicCheckBox_Para(ddfParameterValue);
            }
        }

        protected override void DisposeEvent()
        {
        }
        protected override void MultiLanguageImplement()
        {
        }
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }
    internal class ViewModel_VirtualModeCorner:ViewModel_VirtualMode
    {
        internal ViewModel_VirtualModeCorner(IDdfParameterValue ddfParameterValue)
        {
            if(ddfParameterValue!=null)
            {
                // Uses the corner-specific checkbox view model in place of the generic
                // VM_GraphicCheckBox_Para used for axis use.
                vm_VirtualMode=new VM_GraphicCheckBox_ParaVirtualModeCorner(ddfParameterValue);
            }
        }

        protected override void DisposeEvent()
        {
        }
        protected override void MultiLanguageImplement()
        {
        }
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }
    internal class ViewModel_XtraUserControl_AccDecCorner: ViewModel_XtraUserControl_AccDecSetting
    {
        private GroupItem_ParaBindingCorner _groupItemPtr=null;


        internal ViewModel_XtraUserControl_AccDecCorner(GroupItem_ParaBindingCorner groupItemPtr)
        {
            _groupItemPtr=groupItemPtr;
            // Each graphic view model wraps one parameter of the group item: checkboxes for the
            // two flags, double editors for the times and simulated values, and track bars for the
            // integer ratios.
            vm_DirectSettingChecked=new VM_GraphicCheckBox_Para(_groupItemPtr.Para_AccDecSettingMode);
            vm_SameAsAbove=new VM_GraphicCheckBox_Para(_groupItemPtr.Para_SameAsAbove);
            vm_AccelerationTime=new VM_GraphicTextEditor_ParamDouble(_groupItemPtr.Para_AccelerationTime);
            vm_DecelerationTime=new VM_GraphicTextEditor_ParamDouble(_groupItemPtr.Para_DecelerationTime);
            vm_AccelerationRatio=new VM_GraphicTrackBar_ParaInt(_groupItemPtr.Para_AccelerationRatio);
            vm_DecelerationRatio=new VM_GraphicTrackBar_ParaInt(_groupItemPtr.Para_DecelerationRatio);
            vm_AccelerationSimulation=new VM_GraphicTextEditor_ParamDouble(_groupItemPtr.Para_AccelerationSimulation);
            vm_DecelerationSimulation=new VM_GraphicTextEditor_ParamDouble(_groupItemPtr.Para_DecelerationSimulation);
            vm_AccelerationJerkSimulation=new VM_GraphicTextEditor_ParamDouble(_groupItemPtr.Para_JerkSimulation);
            vm_UnitDisplay=new VM_GraphicLabel_UnitDisplayEx(_groupItemPtr.UnitDisplay);


            // This is called last, once every vm_ field above has been assigned.
            BindingEvent();
        }

        protected override MotionParameterCalController CreateController()
        {
            // Each call returns a new controller that reads and writes the same group item, so it
            // holds no state of its own beyond that reference.
            return new MotionParameterCalControllerCorner(_groupItemPtr);
        }

        protected override void DisposeEvent()
        {
            // The base cleanup runs first, and then each child view model created in the
            // constructor is disposed.
            base.DisposeEvent();
            vm_DirectSettingChecked?.Dispose();
            vm_SameAsAbove?.Dispose();
            vm_AccelerationTime?.Dispose();
            vm_DecelerationTime?.Dispose();
            vm_AccelerationRatio?.Dispose();
            vm_DecelerationRatio?.Dispose();
            vm_AccelerationSimulation?.Dispose();
            vm_DecelerationSimulation?.Dispose();
            vm_AccelerationJerkSimulation?.Dispose();
            vm_UnitDisplay?.Dispose();
        }
        /// <summary>
        /// Errors are not focused on this page.
        /// </summary>
        protected override void FocusOnErrorImplement(IErrorItem error)
        {

        }
    }
}
