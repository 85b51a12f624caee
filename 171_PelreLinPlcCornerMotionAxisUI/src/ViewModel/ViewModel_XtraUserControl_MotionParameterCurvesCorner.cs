/*
 * Supplies the motion-curve preview with its inputs. Each property reads the binding group's
 * target velocity, acceleration and deceleration times and ratios, and simulated acceleration,
 * deceleration and jerk at the moment it is read. No value is cached, so each read reflects the
 * parameter values at that moment.
 */
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using System;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_MotionParameterCurvesCorner : ViewModel_XtraUserControl_MotionParameterCurves
    {
        private GroupItem_ParaBindingCorner _groupItemPtr = null;
        internal ViewModel_XtraUserControl_MotionParameterCurvesCorner(GroupItem_ParaBindingCorner groupItemPtr)
        {
            this._groupItemPtr = groupItemPtr;
        }

        public override double MPC_MaxVel { get { return Convert.ToDouble(_groupItemPtr.Para_TargetVelocity?.GetValue()); } }
        public override double MPC_AccTime { get { return Convert.ToDouble(_groupItemPtr.Para_AccelerationTime?.GetValue()); } }
        public override double MPC_DecTime { get { return Convert.ToDouble(_groupItemPtr.Para_DecelerationTime?.GetValue()); } }
        /// <summary>
        /// Convert.ToByte gives 0 for null but throws OverflowException for values outside 0 to
        /// 255, so a ratio of 300 would throw.
        /// </summary>
        public override byte MPC_AccRatio { get { return Convert.ToByte(_groupItemPtr.Para_AccelerationRatio?.GetValue()); } }
        public override byte MPC_DecRatio { get { return Convert.ToByte(_groupItemPtr.Para_DecelerationRatio?.GetValue()); } }
        public override double MPC_Acc { get { return Convert.ToDouble(_groupItemPtr.Para_AccelerationSimulation?.GetValue()); } }
        public override double MPC_Dec { get { return Convert.ToDouble(_groupItemPtr.Para_DecelerationSimulation?.GetValue()); } }
        public override double MPC_AccJerk { get { return Convert.ToDouble(_groupItemPtr.Para_JerkSimulation?.GetValue()); } }
        protected override void DisposeEvent()
        {
        }

        protected override void FocusOnErrorImplement(Component.Common.Utils.Error.IErrorItem error)
        {
        }

        protected override void MultiLanguageImplement()
        {
        }
    }
}
