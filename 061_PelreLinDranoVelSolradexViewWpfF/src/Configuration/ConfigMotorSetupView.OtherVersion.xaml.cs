/*
 * Range-checks five motor setup values (RegenerativeResistor, RegenerativeResistorCapacity, MBT1,
 * MBT2 and ZeroSpeedRange) as they are typed into DevExpress editors. Every Validate handler
 * fetches the ConfigMotorSetupViewModel from DataContext, casts its ConfigTool to
 * ConfigMotorSetup, reads the matching setting's Minimum and Maximum, converts the entry to
 * double, and calls ValidateService.CheckValueRange. A non-empty message rejects the entry as a
 * critical error showing that message, and the typed value is still copied as text into the
 * setting's BufferValue. Each handler reads ConfigTool anew on every call, so a replaced
 * DataContext is picked up on the next validation.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.Windows.Controls;
using System.Windows;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigMotorSetupView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigMotorSetupView : UserControl
    {
        public ConfigMotorSetupView()
        {
            InitializeComponent();
        }

        private void RegenerativeResistorTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // A DataContext of another type skips the check entirely and leaves e as the editor
            // supplied it.
            ConfigMotorSetupViewModel vm = this.DataContext as ConfigMotorSetupViewModel;
            if (null != vm)
            {
                // ConfigTool is cast with as, so the bounds come from whatever ConfigMotorSetup
                // the view model holds at the moment of validation.
                ConfigMotorSetup configTool = vm.ConfigTool as ConfigMotorSetup;
                double maxRegenerativeRes = configTool.RegenerativeResistor.Maximum;
                double minRegenerativeRes = configTool.RegenerativeResistor.Minimum;
                double regenerativeRes = Convert.ToDouble(e.Value);
                // Only the returned message decides the result: a null or empty return accepts the
                // entry, and anything else rejects it.
                string errMsg = ValidateService.CheckValueRange(regenerativeRes, maxRegenerativeRes, minRegenerativeRes);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    // BufferValue is written only on the rejection path; this handler leaves it
                    // alone for accepted entries.
                    configTool.RegenerativeResistor.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void RegenerativeResistorTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Same sequence for RegenerativeResistorCapacity, which uses its own bounds, independent
        /// of RegenerativeResistor.
        /// </summary>
        private void RegenerativeResistorCapacityTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel vm = this.DataContext as ConfigMotorSetupViewModel;
            if (null != vm)
            {
                ConfigMotorSetup configTool = vm.ConfigTool as ConfigMotorSetup;
                double maxRegenerativeResCap = configTool.RegenerativeResistorCapacity.Maximum;
                double minRegenerativeResCap = configTool.RegenerativeResistorCapacity.Minimum;
                double regenerativeResCap = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(regenerativeResCap, maxRegenerativeResCap, minRegenerativeResCap);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.RegenerativeResistorCapacity.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void RegenerativeResistorCapacityTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Same sequence for MBT1. MBT1 and MBT2 are checked separately, so nothing here compares
        /// one against the other.
        /// </summary>
        private void MBT1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel vm = this.DataContext as ConfigMotorSetupViewModel;
            if (null != vm)
            {
                ConfigMotorSetup configTool = vm.ConfigTool as ConfigMotorSetup;
                double maxMBT1 = configTool.MBT1.Maximum;
                double minMBT1 = configTool.MBT1.Minimum;
                double mbt1 = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(mbt1, maxMBT1, minMBT1);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.MBT1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void MBT1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Mirrors the MBT1 handler against MBT2's own Minimum, Maximum and BufferValue.
        /// </summary>
        private void MBT2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel vm = this.DataContext as ConfigMotorSetupViewModel;
            if (null != vm)
            {
                ConfigMotorSetup configTool = vm.ConfigTool as ConfigMotorSetup;
                double maxMBT2 = configTool.MBT2.Maximum;
                double minMBT2 = configTool.MBT2.Minimum;
                double mbt2 = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(mbt2, maxMBT2, minMBT2);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.MBT2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void MBT2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        private void ZeroSpeedRangeTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel vm = this.DataContext as ConfigMotorSetupViewModel;
            if (null != vm)
            {
                ConfigMotorSetup configTool = vm.ConfigTool as ConfigMotorSetup;
                double maxZeroSpeedRange = configTool.ZeroSpeedRange.Maximum;
                double minZeroSpeedRange = configTool.ZeroSpeedRange.Minimum;
                double zeroSpeedRange = Convert.ToDouble(e.Value);
                // Whether an entry equal to a bound passes is left to CheckValueRange; the handler
                // adds no boundary test of its own.
                string errMsg = ValidateService.CheckValueRange(zeroSpeedRange, maxZeroSpeedRange, minZeroSpeedRange);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.ZeroSpeedRange.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void ZeroSpeedRangeTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {

        }
    }
}
