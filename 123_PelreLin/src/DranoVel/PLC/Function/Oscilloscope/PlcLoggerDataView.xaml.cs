/*
 * Validates three numeric inputs of a PLC logger view (sampling period, samples per channel and
 * trigger address) against limits read from the PlcLoggerData held in the LoggerData dependency
 * property. Each handler has the shape of a DevExpress editor validation callback. It parses the
 * entered value as an int and, when the value falls outside an inclusive range, marks it invalid
 * with a critical error naming that range. The handlers share no state besides LoggerData, which
 * must be set before validation runs for any limit to apply.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// PlcLoggerDataView 的互動提示
    /// </summary>
    public partial class PlcLoggerDataView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so LoggerData stays null until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty LoggerDataProperty = DependencyProperty.Register("LoggerData", typeof(PlcLoggerData), typeof(PlcLoggerDataView));
        public PlcLoggerData LoggerData { get { return GetValue(LoggerDataProperty) as PlcLoggerData; } set { SetValue(LoggerDataProperty, value); } }
        public PlcLoggerDataView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Range is inclusive: with limits 1 and 100, an input of 100 passes and 101 is marked
        /// invalid.
        /// </summary>
        void CheckSamplingPeriod(object sender, ValidationEventArgs e)
        {
            // Null or empty input skips the range check entirely.
            if (e.Value != null && e.Value.ToString() != "")
            {
                try
                {
                    // Non-integer or int-overflowing text makes Parse throw, and the empty catch
                    // then leaves the event arguments unchanged, as it does for any other
                    // exception in the block.
                    int value = int.Parse(e.Value.ToString());

                    if (value > LoggerData.MaxSamplingPeriod || value < LoggerData.MinSamplingPeriod)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = ("Please fill in the number between " + LoggerData.MinSamplingPeriod.ToString() + "~" + LoggerData.MaxSamplingPeriod.ToString());
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        void CheckSamplingNumber(object sender, ValidationEventArgs e)
        {
            if (e.Value != null && e.Value.ToString() != "")
            {
                try
                {
                    int value = int.Parse(e.Value.ToString());

                    // The upper bound is the per-channel maximum, while the lower bound is
                    // MinSamplingNumber.
                    if (value > LoggerData.PerChannelMaxSamplingNumber || value < LoggerData.MinSamplingNumber)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = ("Please fill in the number between " + LoggerData.MinSamplingNumber.ToString() + "~" + LoggerData.PerChannelMaxSamplingNumber.ToString());
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        void CheckTriggerAddress(object sender, ValidationEventArgs e)
        {
            if (e.Value != null && e.Value.ToString() != "")
            {
                try
                {
                    int value = int.Parse(e.Value.ToString());

                    // Same inclusive check, bounded by MinTriggerAddress and MaxTriggerAddress.
                    if (value > LoggerData.MaxTriggerAddress || value < LoggerData.MinTriggerAddress)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = ("Please fill in the number between " + LoggerData.MinTriggerAddress.ToString() + "~" + LoggerData.MaxTriggerAddress.ToString());
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
