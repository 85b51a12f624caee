/*
 * Code-behind for a control that lets the user pick which sampled device channel drives the scope
 * trigger. The control binds to itself and exposes the channel list and the tracer data as
 * dependency properties. Pressing Return or left-clicking in the grid copies the selected
 * channel's variable into the tracer data as the trigger variable, then refreshes its compare
 * value type. The lookup editor's validation rejects a trigger variable whose address matches no
 * listed channel.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// PlcTriggerVariableView.xaml 的互動邏輯
    /// </summary>
    public partial class PlcTriggerVariableView : UserControl
    {
        /// <summary>
        /// Both dependency properties are null until the host sets or binds them; the validation
        /// handler checks TracerData for that case.
        /// </summary>
        public static readonly DependencyProperty DeviceChannelsProperty =
            DependencyProperty.Register(
                "DeviceChannels",
                typeof(IEnumerable<PlcDeviceChannel>),
                typeof(PlcTriggerVariableView), 
                new PropertyMetadata(null));

        public static readonly DependencyProperty TracerDataProperty =
            DependencyProperty.Register(
                "TracerData", 
                typeof(PlcTracerData), 
                typeof(PlcTriggerVariableView), 
                new PropertyMetadata(null));

        /// <summary>
        /// Backs SelectedDeviceChannel. Because it is a plain field, changing it raises no change
        /// notification.
        /// </summary>
        private PlcDeviceChannel selectedDeviceChannel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcTriggerVariableView"/> class.
        /// </summary>
        public PlcTriggerVariableView()
        {
            this.InitializeComponent();

            // Using the control itself as DataContext lets bindings in the view resolve against
            // its own properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Gets or sets DeviceChannels
        /// </summary>
        public IEnumerable<PlcDeviceChannel> DeviceChannels
        {
            get { return (IEnumerable<PlcDeviceChannel>)this.GetValue(PlcTriggerVariableView.DeviceChannelsProperty); }
            set { this.SetValue(PlcTriggerVariableView.DeviceChannelsProperty, value); }
        }

        /// <summary>
        /// Gets or sets TracerData
        /// </summary>
        public PlcTracerData TracerData
        {
            get { return (PlcTracerData)this.GetValue(PlcTriggerVariableView.TracerDataProperty); }
            set { this.SetValue(PlcTriggerVariableView.TracerDataProperty, value); }
        }

        /// <summary>
        /// Gets or sets SelectedDeviceChannel
        /// </summary>
        public PlcDeviceChannel SelectedDeviceChannel
        {
            get { return this.selectedDeviceChannel; }
            set { this.selectedDeviceChannel = value; }
        }

        #region event
        private void paraGrid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Acts only when Return is down at the time of the event; any other key leaves the
            // trigger unchanged.
            if (e.KeyboardDevice?.IsKeyDown(Key.Return) == true)
            {
                // A selected channel without a variable item is ignored. Otherwise the trigger
                // variable is replaced first and SetCompareValueType runs after it, so the compare
                // type follows the new variable.
                if (this.selectedDeviceChannel?.VariableItem != null)
                {
                    this.TracerData.TriggerVariableItem = this.selectedDeviceChannel.VariableItem;
                    this.TracerData.SetCompareValueType();
                }
            }
        }

        private void paraGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.selectedDeviceChannel?.VariableItem != null)
            {
                this.TracerData.TriggerVariableItem = this.selectedDeviceChannel.VariableItem;
                this.TracerData.SetCompareValueType();
            }
        }



        /// <summary>
        /// Occurs when validating.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DevExpress.Xpf.Editors.ValidationEventArgs"/> instance containing the event data.</param>
        private void searchLookUpEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.TracerData == null)
            {
                return;
            }

            // Validation runs only when the editor holds a non-empty value and a channel list
            // exists. The check uses the trigger variable already stored in TracerData, not
            // e.Value.
            if (e.Value != null && e.Value.ToString() != "" && this.DeviceChannels != null)
            {
                try
                {
                    bool isNotExist = true;
                    // 先檢查選出的TriggerVariable有沒有出現在 PLCDeviceChannel 裡
                    foreach (PlcDeviceChannel plcDeviceChannel in this.DeviceChannels)
                    {
                        // Scans the channels in order by address; the first channel whose variable
                        // address equals the trigger variable's address marks it as present. For
                        // example, with channels at three addresses and the trigger on the second,
                        // the loop stops at the second channel and no error is set.
                        if (plcDeviceChannel.VariableItem.Address == this.TracerData.TriggerVariableItem.Address)
                        {
                            isNotExist = false;
                            break;
                        }
                    }

                    // 沒有出現在裡面就提示錯誤
                    if (isNotExist == true)
                    {
                        // Marks the value invalid with a critical error and the fixed message, and
                        // flags the event as handled.
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = "Trigger condition must from sampling variable/register";
                        e.Handled = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception raised during the scan is reported with its full text in a
                    // warning message box instead of propagating.
                    MessageBoxService.Show(ex.ToString(), "Warning", "", MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
            }
        }
        #endregion
    }
 }
