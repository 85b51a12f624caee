using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// Model of the axis unit page of a position plan table: for each of the controller's axes
    /// (productAxisNum of them, at most six) its user unit, the pulses per UserInputVal units, the
    /// pulse output and whether the unit is used; the values live in the table's AxisUnitItemManager.
    /// </summary>
    public class AxisSettingViewModel : ViewModelBase
    {
        private PositionPlanTableManager positionPlanTableManager;

        public AxisSettingViewModel(string productAxisNum)
        {
            int count;
            AxisCount = int.TryParse(productAxisNum, out count) ? Math.Min(Math.Max(count, 0), 6) : 6;
        }

        /// <summary>How many axes the controller has; the page offers Axis1 to this one.</summary>
        public int AxisCount { get; }

        public IEnumerable<OutputMode> OutputModes
        {
            get { return (OutputMode[])Enum.GetValues(typeof(OutputMode)); }
        }

        public PositionPlanTableManager PositionPlanTableManager
        {
            get { return positionPlanTableManager; }
            set
            {
                positionPlanTableManager = value;
                RaisePropertyChanged(string.Empty);
            }
        }

        public AxisDefine Axis1Define => positionPlanTableManager?.AxisUnitItem.Axis1Define;

        public AxisDefine Axis2Define => positionPlanTableManager?.AxisUnitItem.Axis2Define;

        public AxisDefine Axis3Define => positionPlanTableManager?.AxisUnitItem.Axis3Define;

        public AxisDefine Axis4Define => positionPlanTableManager?.AxisUnitItem.Axis4Define;

        public AxisDefine Axis5Define => positionPlanTableManager?.AxisUnitItem.Axis5Define;

        public AxisDefine Axis6Define => positionPlanTableManager?.AxisUnitItem.Axis6Define;

        public bool IsEnableAxis1 => Axis1Define?.IsEnable ?? false;

        public bool IsEnableAxis2 => Axis2Define?.IsEnable ?? false;

        public bool IsEnableAxis3 => Axis3Define?.IsEnable ?? false;

        public bool IsEnableAxis4 => Axis4Define?.IsEnable ?? false;

        public bool IsEnableAxis5 => Axis5Define?.IsEnable ?? false;

        public bool IsEnableAxis6 => Axis6Define?.IsEnable ?? false;
    }
}
