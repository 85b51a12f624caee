/*
 * Keeps pairs of DevExpress spin editors for four device kinds (D, M, T, C) consistent with the
 * allowed allocation range and with each other. SetSpinEditRange takes the allocation manager and
 * sets each pair's outer limits: the lower editor's minimum and the upper editor's maximum.
 * SpinEdiValue_EditValueChanged then narrows the inner limits as the user edits, so the lower
 * editor cannot rise above the current upper value and the upper editor cannot fall below the
 * current lower value. The handler reads those current values and ranges from the
 * DeviceResourceAssignSettingViewModel it expects as DataContext.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using DevExpress.Xpf.Editors;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    /// <summary>
    /// DeviceResourceAssignSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceResourceAssignSettingView : UserControl
    {
        public DeviceResourceAssignSettingView()
        {
            // Builds the XAML controls, including the word, bit, timer and counter Min/Max editors
            // used below.
            InitializeComponent();
        }

        /// <summary>
        /// 設定編輯區間
        /// </summary>
        /// <param name="allocationResource">編輯區間資源管理</param>
        public void SetSpinEditRange(PelreLin.DranoVel.Programming.Compilation.Function.Allocation.AllocationResourceManager allocationResource)
        {
            // Units are applied in list order, so if two units share a Location the last one's
            // bounds stay on the editors.
            foreach (var unit in allocationResource.AllocationUnitList)
            {
                SetBound(unit.Location, unit.LowerBound, unit.UpperBound);
            }
        }

        /// <summary>
        /// 設定Bound
        /// </summary>
        /// <param name="Type">元件型態</param>
        /// <param name="lowBound">Low Bound</param>
        /// <param name="upBound">Up Bound</param>
        private void SetBound(string Type, int lowBound, int upBound)
        {
            // D maps to the word editors, M to bit, T to timer and C to counter; any other code
            // matches no case and leaves every editor unchanged.
            switch (Type)
            {
                case "D":

                    // Only the outer ends are set here. For D bounds 0 and 7999 the min editor
                    // cannot go below 0 and the max editor cannot exceed 7999; the inner limits
                    // are left to the value-changed handler.
                    this.wordMinValue.MinValue = lowBound;
                    this.wordMaxValue.MaxValue = upBound;

                    break;

                case "M":

                    this.bitMinValue.MinValue = lowBound;
                    this.bitMaxValue.MaxValue = upBound;

                    break;

                case "T":

                    this.timerMinValue.MinValue = lowBound;
                    this.timerMaxValue.MaxValue = upBound;

                    break;

                case "C":

                    this.counterMinValue.MinValue = lowBound;
                    this.counterMaxValue.MaxValue = upBound;

                    break;
            }
        }

        /// <summary>
        /// SpinEdit Value Changed Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpinEdiValue_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // The editor kind is found by substring match on its Name, and Contains is
            // case-sensitive. A Name containing none of word, bit or timer falls to the counter
            // branch, and a Name without Max is treated as a lower editor.
            SpinEdit spinEdit = sender as SpinEdit;

            if (spinEdit.Name.Contains("word"))
            {
                if (spinEdit.Name.Contains("Max"))
                {
                    // Moving the upper word value caps the lower editor at it, but only when that
                    // value is not below WordRange[0]; with range [0 - 7999] and upper set to 500,
                    // the lower editor's MaxValue becomes 500. The value is read from the view
                    // model, not from e.NewValue.
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).WordRangeMaxValue >= (this.DataContext as DeviceResourceAssignSettingViewModel).WordRange[0])
                    {
                        this.wordMinValue.MaxValue = (this.DataContext as DeviceResourceAssignSettingViewModel).WordRangeMaxValue;
                    }
                }
                else
                {
                    // Mirror case: a new lower value becomes the upper editor's floor as long as
                    // it does not exceed WordRange[1].
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).WordRangeMinValue <= (this.DataContext as DeviceResourceAssignSettingViewModel).WordRange[1])
                    {
                        this.wordMaxValue.MinValue = (this.DataContext as DeviceResourceAssignSettingViewModel).WordRangeMinValue;
                    }
                }
            }
            else if (spinEdit.Name.Contains("bit"))
            {
                if (spinEdit.Name.Contains("Max"))
                {
                    // Same pairing for the bit editors, checked against BitRange.
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).BitRangeMaxValue >= (this.DataContext as DeviceResourceAssignSettingViewModel).BitRange[0])
                    {
                        this.bitMinValue.MaxValue = (this.DataContext as DeviceResourceAssignSettingViewModel).BitRangeMaxValue;
                    }
                }
                else
                {
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).BitRangeMinValue <= (this.DataContext as DeviceResourceAssignSettingViewModel).BitRange[1])
                    {
                        this.bitMaxValue.MinValue = (this.DataContext as DeviceResourceAssignSettingViewModel).BitRangeMinValue;
                    }
                }
            }
            else if (spinEdit.Name.Contains("timer"))
            {
                if (spinEdit.Name.Contains("Max"))
                {
                    // Timer editors follow the same rule with TimerMaxValue, TimerMinValue and
                    // TimerRange.
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).TimerMaxValue >= (this.DataContext as DeviceResourceAssignSettingViewModel).TimerRange[0])
                    {
                        this.timerMinValue.MaxValue = (this.DataContext as DeviceResourceAssignSettingViewModel).TimerMaxValue;
                    }
                }
                else
                {
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).TimerMinValue <= (this.DataContext as DeviceResourceAssignSettingViewModel).TimerRange[1])
                    {
                        this.timerMaxValue.MinValue = (this.DataContext as DeviceResourceAssignSettingViewModel).TimerMinValue;
                    }
                }
            }
            else
            {
                // Counter editors follow the same rule with CounterMaxValue, CounterMinValue and
                // CounterRange.
                if (spinEdit.Name.Contains("Max"))
                {
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).CounterMaxValue >= (this.DataContext as DeviceResourceAssignSettingViewModel).CounterRange[0])
                    {
                        this.counterMinValue.MaxValue = (this.DataContext as DeviceResourceAssignSettingViewModel).CounterMaxValue;
                    }
                }
                else
                {
                    if ((this.DataContext as DeviceResourceAssignSettingViewModel).CounterMinValue <= (this.DataContext as DeviceResourceAssignSettingViewModel).CounterRange[1])
                    {
                        this.counterMaxValue.MinValue = (this.DataContext as DeviceResourceAssignSettingViewModel).CounterMinValue;
                    }
                }
            }
        }
    }
}
