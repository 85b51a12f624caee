/*
 * Grid view for editing temperature program plan rows, plus a converter between decimal time
 * values and time strings. The constructor builds the grid view model from the plan manager and
 * gives it UpdateLayout as its RefreshUI callback, so a manager notification ends in a grid data
 * refresh queued on the UI dispatcher. Cell validation picks a check by column: loop and step
 * columns are tested against ranges carried by the row itself, while temperature and execution
 * time are tested by the manager. A failed check marks the cell invalid with a critical error and
 * the message that check returned.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Interface;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Models;
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.View
{
    /// <summary>
    /// TcProgramPlanGridView.xaml 的互動邏輯
    /// </summary>
    public partial class TcProgramPlanGridView : UserControl
    {
        /// <summary>
        /// These strings are matched against grid column names in TableView_ValidateCell, some
        /// exactly and some as substrings.
        /// </summary>
        private const string STR_EXECUTION_LOOP = "ExecutionLoop";
        private const string STR_EFFECTIVE_STEP = "EffectiveStep";
        private const string STR_GOAL_TEMPERTURE = "GoalTemperture";
        private const string STR_EXECUTION_TIME = "ExecutionTime";

        /// <summary>
        /// The same manager the view model wraps; used here directly for the temperature and time
        /// checks.
        /// </summary>
        TcProgramPlanManager Manager;

        /// <summary>
        /// Serializes UpdateLayout calls, but it only covers queuing the refresh, not the refresh
        /// itself, which runs later on the dispatcher.
        /// </summary>
        private object _lock = new object();

        public TcProgramPlanGridView(TcProgramPlanManager manager)
        {
            InitializeComponent();
            Manager = manager;
            TcProgramPlanGridViewModel vm = new TcProgramPlanGridViewModel(manager);
            // The view model invokes this when the manager raises "RaiseAll", so manager changes
            // reach the grid without rebinding.
            vm.RefreshUI = UpdateLayout;
            this.DataContext = vm;
        }

        /// <summary>
        /// 專門用來更新畫面上的東西, rerender
        /// </summary>
        private void UpdateLayout()
        {
            lock (_lock)
            {
                try
                {
                    if (this.DataContext != null)
                    {
                        // BeginInvoke queues the refresh on the UI thread asynchronously, so the
                        // callback may come from any thread and returns before the grid redraws.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.gridControl.RefreshData();
                        }));
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error("Program Plan View Thread issue");
                }
            }
        }

        private void TableView_ValidateCell(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            var view = sender as DevExpress.Xpf.Grid.TableView;
            // Rows that do not implement ITcProgramPlanRow give null and are left unvalidated.
            var curRowData = view.Grid.GetRow(e.RowHandle) as ITcProgramPlanRow;

            if (curRowData != null)
            {
                // This is an exact FieldName match, whereas the step branch below uses Contains,
                // so any field whose name includes "EffectiveStep" gets the same range check.
                if (e.Column.FieldName == STR_EXECUTION_LOOP)
                {
                    // Repeat loop 
                    string strValue = e.Value?.ToString();
                    string errMessage = string.Empty;

                    // The bounds come from the row, so each row can carry its own limits; a null
                    // cell value reaches the check as a null string.
                    if (!curRowData.CheckNumericRange(curRowData.ExecutionLoopRange.Min, curRowData.ExecutionLoopRange.Max, strValue, out errMessage))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = errMessage;
                    }

                }
                else if (e.Column.FieldName.Contains(STR_EFFECTIVE_STEP))
                {
                    // Effective Step
                    string strValue = e.Value?.ToString();
                    string errMessage = string.Empty;

                    if (!curRowData.CheckNumericRange(curRowData.EffectiveStepRange.Min, curRowData.EffectiveStepRange.Max, strValue, out errMessage))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = errMessage;
                    }
                }
                else if (e.Column.Name.Contains(STR_GOAL_TEMPERTURE))
                {
                    // Temperture
                    CheckGoalTemperture(curRowData, e);
                }
                else if (e.Column.Name.Contains(STR_EXECUTION_TIME))
                {
                    // Execution Time
                    var strValue = e.Value?.ToString();

                    string errMessage = string.Empty;
                    // Checked by the manager rather than the row, so one time limit applies to all
                    // rows.
                    if (!Manager.CheckExectionTimeRange(strValue, out errMessage))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = errMessage;
                    }
                }
            }
        }

        /// <summary>
        /// Validates a goal temperature cell through the manager's range check, so every row shares
        /// the same temperature limits; the row argument is not consulted.
        /// </summary>
        private void CheckGoalTemperture(ITcProgramPlanRow curRowData, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Temperture
            string strValue = e.Value?.ToString();
            string errMessage = string.Empty;
            if (!Manager.CheckTempertureNumericRange(strValue, out errMessage))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errMessage;
            }
        }

        private void TableView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {

        }

        private void TableView_HiddenEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {

        }

        private void GridControlEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void TcProcedure_TableView_CustomCellAppearance(object sender, DevExpress.Xpf.Grid.CustomCellAppearanceEventArgs e)
        {
            if (e.Handled)
                return;
        }
    }

    /// <summary>
    /// Display converter for time cells: a decimal becomes a time string through
    /// TcProgramPlanStringToTimeFormat, and anything else shows "00:00".
    /// </summary>
    public class IntToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is decimal)
            {
                return TcProgramPlanStringToTimeFormat.DecimalToDateTimeStringConverter((decimal)value);
            }
            else
            {
                return "00:00";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is string)
            {
                // The edited string is first normalized by GetUnifiedDateTimeString and then
                // parsed back to a decimal.
                return TcProgramPlanStringToTimeFormat.DateTimeStringToDecimalConverter(TcProgramPlanStringToTimeFormat.GetUnifiedDateTimeString((string)value));
            }
            else
            {
                // Non-string input converts back to a boxed int zero.
                return 0;
            }
        }
    }
}
