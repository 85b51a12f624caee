/*
 * A WPF control for editing a PlcTracerData object, which external code supplies through the
 * TracerData dependency property, together with the DeviceChannels list. Four validation handlers
 * take DevExpress ValidationEventArgs and check entered values against TracerData: compare and
 * source values against the range of the current CompareValueType and against each other, sampling
 * period and trigger position against the object's own min/max bounds, and the trigger variable's
 * address against the channel addresses. Between Loaded and Unloaded the view listens to the
 * static language event and then re-reads the boolean trigger combo's bindings. Changing the
 * compare value type revalidates the sibling editors and resets any that fail to "0".
 */
using TextEdit = DevExpress.Xpf.Editors.TextEdit;
using DXErrorProvider = DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;

using DevExpress.XtraEditors;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// Interaction logic for PlcTracerDataView.xaml
    /// </summary>
    public partial class PlcTracerDataView : UserControl
    {
        /// <summary>
        /// Defaults to null, and each Check* handler returns at once without touching the event
        /// args while it is null, so input is accepted until a tracer object is set.
        /// </summary>
        public static readonly DependencyProperty TracerDataProperty = DependencyProperty.Register("TracerData", typeof(PlcTracerData), typeof(PlcTracerDataView), new PropertyMetadata(null));
        public PlcTracerData TracerData
        {
            get { return (PlcTracerData)GetValue(TracerDataProperty); }
            set { SetValue(TracerDataProperty, value); }
        }
        /// <summary>
        /// The channels whose VariableItem addresses CheckTriggerRegister accepts as trigger
        /// sources; while this is null that check is skipped and the value passes.
        /// </summary>
        public static readonly DependencyProperty DeviceChannelsProperty = DependencyProperty.Register("DeviceChannels", typeof(IEnumerable<PlcDeviceChannel>), typeof(PlcTracerDataView), new PropertyMetadata(null));
        public IEnumerable<PlcDeviceChannel> DeviceChannels
        {
            get { return (IEnumerable<PlcDeviceChannel>)GetValue(DeviceChannelsProperty); }
            set { SetValue(DeviceChannelsProperty, value); }
        }
        public PlcTracerDataView()
        {
            InitializeComponent();
            //Language
            Loaded += (s, args) =>
            {
                // Removing before adding keeps exactly one subscription even when the view is
                // loaded several times, since the static event would otherwise call the handler
                // once per Loaded.
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManger_LanguageChanged;
                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManger_LanguageChanged;
                // A language change while the view was unloaded is taken up here.
                LanguageManger_LanguageChanged(this, EventArgs.Empty);
            };
            // Unsubscribing here drops the static event's reference, so an unloaded view is not
            // kept alive or refreshed by language changes.
            Unloaded += (s, args) => UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManger_LanguageChanged;
        }
        /// <summary>
        /// The static language event holds this view only between Loaded and Unloaded, so this
        /// finalizer runs once the view is unloaded and no longer referenced.
        /// </summary>
        ~PlcTracerDataView()
        {
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManger_LanguageChanged;
        }
        /// <summary>
        /// Queues the refresh on the application dispatcher with BeginInvoke, so the event can be
        /// raised from any thread and the combo is touched only on the UI thread.
        /// </summary>
        private void LanguageManger_LanguageChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The items source is re-read before the selected value so the selection is
                // matched against the list rebuilt for the new language.
                this.cmbBoolTrigCond.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                this.cmbBoolTrigCond.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
            }));
        }

        //檢查SourceValue值 範圍
        private void CheckSourceValue(object sender, ValidationEventArgs e)
        {
            // With no tracer object nothing is checked, and null or empty text also passes below,
            // so an empty field never shows an error.
            if (TracerData == null)
                return;
            else
            {
                if (e.Value != null && e.Value.ToString() != "")
                {
                    try
                    {
                        string str = e.Value.ToString();
                        // Set to true only when the sibling tedCompareValue editor in the sender's
                        // StackPanel is enabled; only then are source and compare values checked
                        // against each other.
                        bool clearValue = false;
                        if (sender is TextEdit)
                        {
                            StackPanel stackPanel = (sender as TextEdit).Parent as StackPanel;
                            foreach (var item in stackPanel.Children)
                            {
                                if (item is TextEdit && (item as TextEdit).Name == "tedCompareValue")
                                {
                                    clearValue = (item as TextEdit).IsEnabled;
                                    break;
                                }
                            }
                        }
                        
                        // There is no default case, so a CompareValueType other than Word, DWord
                        // or Real leaves the input valid.
                        switch (TracerData.CompareValueType)
                        {
                            case OscilloscopeCompareValueType.Word:
                                // The dot check runs before any conversion, so "12.5" gets the
                                // specific decimal-point message instead of falling through to the
                                // generic error from Convert.ToInt64.
                                if (str.IndexOf(".") != -1)
                                {
                                    e.IsValid = false;
                                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                    e.ErrorContent = "Do not enter a decimal point.";
                                    e.Handled = true;
                                }
                                else if ((Convert.ToInt64(e.Value) > 65535) || Convert.ToInt64(e.Value) < 0)
                                {
                                    e.IsValid = false;
                                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                    e.ErrorContent = "Input exceeds the definition of WORD.";
                                    e.Handled = true;

                                }
                                else if(clearValue)
                                {
                                    if (sender is TextEdit)
                                    {
                                        // Keeps compare value less than or equal to source value,
                                        // using the other value as held in TracerData: with
                                        // SourceValue 100, entering 150 in tedCompareValue fails
                                        // and 80 passes.
                                        if ((sender as TextEdit).Name == "tedCompareValue" && Convert.ToInt64(e.Value) > TracerData.SourceValue)
                                        {
                                            e.IsValid = false;
                                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                            e.ErrorContent = "The latter value is less than the previous value.";
                                            e.Handled = true;
                                        }
                                        else if ((sender as TextEdit).Name == "tedSourceValue" && Convert.ToInt64(e.Value) < TracerData.CompareValue)
                                        {
                                            e.IsValid = false;
                                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                            e.ErrorContent = "The latter value is less than the previous value.";
                                            e.Handled = true;
                                        }
                                    }
                                }
                                break;
                            case OscilloscopeCompareValueType.DWord:
                                if (str.IndexOf(".") != -1)
                                {
                                    e.IsValid = false;
                                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                    e.ErrorContent = "Do not enter a decimal point.";
                                    e.Handled = true;
                                }
                                else if ((Convert.ToInt64(e.Value) > 4294967295) || Convert.ToInt64(e.Value) < 0)
                                {
                                    e.IsValid = false;
                                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                    e.ErrorContent = "Input exceeds the definition of DWORD.";
                                    e.Handled = true;
                                }
                                else if (clearValue)
                                {
                                    if (sender is TextEdit)
                                    {
                                        if ((sender as TextEdit).Name == "tedCompareValue" && Convert.ToInt64(e.Value) > TracerData.SourceValue)
                                        {
                                            e.IsValid = false;
                                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                            e.ErrorContent = "The latter value is less than the previous value.";
                                            e.Handled = true;
                                        }
                                        else if ((sender as TextEdit).Name == "tedSourceValue" && Convert.ToInt64(e.Value) < TracerData.CompareValue)
                                        {
                                            e.IsValid = false;
                                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                            e.ErrorContent = "The latter value is less than the previous value.";
                                            e.Handled = true;
                                        }
                                    }
                                }
                                break;
                            case OscilloscopeCompareValueType.Real:
                                if ((Convert.ToDouble(e.Value) > 3.4028234663852886E+38) || (Convert.ToDouble(e.Value) < -3.4028234663852886E+38))
                                {
                                    e.IsValid = false;
                                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                    e.ErrorContent = "Input exceeds the definition of REAL.";
                                    e.Handled = true;
                                }
                                else if(clearValue)
                                {
                                    if (sender is TextEdit)
                                    {
                                        // Same ordering rule as for Word and DWord, compared as
                                        // doubles.
                                        if ((sender as TextEdit).Name == "tedCompareValue" && Convert.ToDouble(e.Value) > TracerData.SourceValue)
                                        {
                                            e.IsValid = false;
                                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                            e.ErrorContent = "The latter value is less than the previous value.";
                                            e.Handled = true;
                                        }
                                        else if ((sender as TextEdit).Name == "tedSourceValue" && Convert.ToDouble(e.Value) < TracerData.CompareValue)
                                        {
                                            e.IsValid = false;
                                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                                            e.ErrorContent = "The latter value is less than the previous value.";
                                            e.Handled = true;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception inside the try, such as a conversion failure, marks the
                        // field invalid with one generic message.
                        e.IsValid = false;
                        e.ErrorType = DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = "The value is out of specification.";
                        e.Handled = true;
                    }
                }
            }
        }

        //檢查SamplingPeriod值範圍
        private void CheckSamplingPeriod(object sender, ValidationEventArgs e)
        {
            if (TracerData == null)
                return;
            else
            {
                if (e.Value != null && e.Value.ToString() != "")
                {
                    try
                    {
                        // int.Parse throws on non-numeric or decimal text; that failure marks the
                        // field invalid and is also shown in a message box.
                        int str = int.Parse(e.Value.ToString());
                        // Both bounds are inclusive: with MinSamplingPeriod 1 and
                        // MaxSamplingPeriod 1000, the values 1 and 1000 pass while 0 and 1001
                        // fail.
                        if (str > TracerData.MaxSamplingPeriod || str < TracerData.MinSamplingPeriod)
                        {
                            e.IsValid = false;
                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                            // The message is built from the bounds TracerData holds at validation
                            // time.
                            e.ErrorContent = "Please fill in the number between " + TracerData.MinSamplingPeriod.ToString() + "~" + TracerData.MaxSamplingPeriod.ToString();
                            e.Handled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        e.IsValid = false;
                        e.ErrorType = DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = "Please fill in the number between " + TracerData.MinSamplingPeriod.ToString() + "~" + TracerData.MaxSamplingPeriod.ToString();
                        e.Handled = true;
                        // The message box shows the full exception text, including its type and
                        // stack trace, in addition to the inline error.
                        var content = ex.ToString();
                        var title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(content, title, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    }
                }
            }
        }
        
        //檢查TriggerPosition值範圍
        private void CheckTriggerPosition(object sender, ValidationEventArgs e)
        {
            if (TracerData == null)
                return;
            else
            {
                if (e.Value != null && e.Value.ToString() != "")
                {
                    try
                    {
                        // Parsed the same way as the sampling period, so decimal or non-numeric
                        // text throws and both marks the field invalid and shows a message box.
                        int str = int.Parse(e.Value.ToString());
                        // Inclusive bounds from TracerData: with MinTriggerPosition 0 and
                        // MaxTriggerPosition 100, the values 0 and 100 pass and 101 fails.
                        if (str > TracerData.MaxTriggerPosition || str < TracerData.MinTriggerPosition)
                        {
                            e.IsValid = false;
                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = "Please fill in the number between " + TracerData.MinTriggerPosition.ToString() + "~" + TracerData.MaxTriggerPosition.ToString();
                            e.Handled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        e.IsValid = false;
                        e.ErrorType = DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = "Please fill in the number between " + TracerData.MinTriggerPosition.ToString() + "~" + TracerData.MaxTriggerPosition.ToString();
                        e.Handled = true;
                        var content = ex.ToString();
                        var title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(content, title, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    }
                }
            }
        }

        /// <summary>
        /// The entered value is only tested for null or empty; the address that is checked comes
        /// from TracerData.TriggerVariableItem.
        /// </summary>
        private void CheckTriggerRegister(object sender, ValidationEventArgs e)
        {
            if (TracerData == null)
                return;
            else
            {
                if (e.Value != null && e.Value.ToString() != "" && DeviceChannels != null)
                {
                    try
                    {
                        // Starts invalid and is cleared by the first channel with an equal
                        // address, so an empty DeviceChannels list always fails; for example, a
                        // trigger address matching the second of three channels passes.
                        bool inValid = true;
                        foreach (var item in DeviceChannels)
                        {
                            if (item.VariableItem.Address == TracerData.TriggerVariableItem.Address)
                            {
                                inValid = false;
                                break;
                            }
                        }
                        if (inValid)
                        {
                            e.IsValid = false;
                            e.ErrorType = DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = "Trigger condition must from sampling variable/register";
                            e.Handled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        var content = ex.ToString();
                        var title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(content, title, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    }
                }
            }

        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each TextEdit in the combo's StackPanel is revalidated with DoValidate, which runs its
        /// validation handlers. An editor that fails has its text set to "0", a value inside the
        /// Word, DWord and Real ranges.
        /// </summary>
        private void CompValType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StackPanel stackPanel = (sender as ComboBox).Parent as StackPanel;
            foreach (var item in stackPanel.Children)
            {
                if (item is TextEdit)
                {
                    TextEdit txtedit = (item as TextEdit);
                    if (!txtedit.DoValidate())
                    {
                        txtedit.Text = "0";
                    }
                }
            }
        }
    }
}
