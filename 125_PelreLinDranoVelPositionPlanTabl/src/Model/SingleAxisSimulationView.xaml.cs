/*
 * Hosts a chart canvas and an editable grid for simulating a position plan table on one axis or on
 * a pair of axes. The constructor gets the canvas from ViewService and sets up centered linear
 * axes. It then fills the canvas's DistanceData string with the unit decimal count, followed by
 * the scaling data of the axis or axes chosen by mode, Show and focus. On Loaded, a view model
 * built from the same constructor arguments becomes the DataContext and the canvas is placed into
 * the grid. Position_Validate checks each edited cell against a numeric range set by the row's
 * OutputMode, then against a rule for the property named by the row's Owner.
 */
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Grid;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// SingleAxisSimulationView.xaml 的互動邏輯
    /// </summary>
    public partial class SingleAxisSimulationView : UserControl
    {
        /// <summary>
        /// Created in the constructor but put into the visual tree only in the Loaded handler.
        /// </summary>
        private ICanvasControl canvas;
        private PositionPlanTableManager positionPlanTableManager;
        /// <summary>
        /// Values 1 and 2 read the single-axis lists AxisList and AxisListMuti. Any value above 2
        /// takes the pair branch, where 3 reads DoubleAxisList and 4 reads DoubleAxisCircleList.
        /// </summary>
        private int mode;
        /// <summary>
        /// When true, the first entry or entries of the selected list are used; when false, the
        /// entry or pair at focus is used.
        /// </summary>
        private bool Show;
        private int focus; //Mode 1 ,2 axis index . 3 pair of axis  4 pair of circle axis 
        /// <summary>
        /// Not used by the view itself; it is only passed on to the view model in the Loaded
        /// handler.
        /// </summary>
        private string productAxisNum;

        public SingleAxisSimulationView(PositionPlanTableManager positionPlanTableManager, int mode, bool Show, int focus, string productAxisNum)
        {            
            this.InitializeComponent();

            this.positionPlanTableManager = positionPlanTableManager;
            this.mode = mode;
            this.Show = Show;
            this.focus = focus;
            this.productAxisNum = productAxisNum;

            canvas = ViewService.CreateView();
            canvas.XAxisType = AxisType.LinearAxis;
            canvas.YAxisType = AxisType.LinearAxis;
            Thickness NewBorderThickness = new Thickness(0, 2, 0, 0);
            Thickness NewBorderThickness2 = new Thickness(2, 0, 0, 0);

            canvas.XAxisControl.AxisBorderThickness = NewBorderThickness;
            canvas.YAxesControl[0].AxisBorderThickness = NewBorderThickness2;
            canvas.XAxisControl.IsCenter = true;
            canvas.YAxesControl[0].IsCenter = true;
            canvas.CenterAxesPanel = CenterAxesPanelMode.All;
            canvas.IsEnableZoomBox = false;
            canvas.IsEnableCursorLine = true;
            // DistanceData starts with the unit decimal count and a comma. Each later append adds
            // "UserInputVal,PLCActPulseNum,UserInputUnit" per axis. For example, a decimal count
            // of 3 and one axis with 10, 1000 and unit u gives "3,10,1000,u".
            canvas.DistanceData += ((int)positionPlanTableManager.AxisUnitItem.decimalNumber).ToString() + ",";

            if (mode <= 2)
            {
                canvas.XAxisControl.Title = "Pulse";
                canvas.YAxesControl[0].Title = "Hz";
                
                if (Show)
                {

                    switch (mode)
                    {
                        case 1:
                            // The empty-list guard leaves DistanceData holding only the decimal
                            // count and its trailing comma.
                            if (positionPlanTableManager.PositionItem.AxisList.Count() != 0)
                            {
                                canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.AxisList[0].AxisNum);
                            }

                            break;
                        case 2:
                            if (positionPlanTableManager.PositionItem.AxisListMuti.Count() != 0)
                            {
                                canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.AxisListMuti[0].AxisNum);
                            }

                            break;
                    }

                }
                else
                {
                    switch (mode)
                    {
                        case 1:
                            // No guard here: focus must be a valid index into the list, or the
                            // indexer throws.
                            canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.AxisList[focus].AxisNum);
                            break;
                        case 2:
                            canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.AxisListMuti[focus].AxisNum);
                            break;
                    }

                }

            }
            else
            {
                canvas.XAxisControl.Title = "X Axis";
                canvas.YAxesControl[0].Title = "Y Axis";
                if (Show)
                {
                    // A non-empty list must hold at least two entries, because entries 0 and 1 are
                    // both read. DoubleAxisList wins when both lists have entries, and nothing is
                    // appended when both are empty.
                    if (positionPlanTableManager.PositionItem.DoubleAxisList.Count != 0)
                    {
                        canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.DoubleAxisList[0].AxisNum, positionPlanTableManager.PositionItem.DoubleAxisList[1].AxisNum);
                    }
                    else if (positionPlanTableManager.PositionItem.DoubleAxisCircleList.Count != 0)
                    {
                        canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.DoubleAxisCircleList[0].AxisNum, positionPlanTableManager.PositionItem.DoubleAxisCircleList[1].AxisNum);
                    }


                }
                else
                {
                    int one, two;
                    // The entries are paired as (0,1), (2,3) and so on, so either member of a pair
                    // picks the same two axes. For example, focus 3 gives one = 2 and two = 3, and
                    // focus 2 gives 2 and 3 as well. When focus is even, focus + 1 must also
                    // exist.
                    if (focus % 2 == 0)
                    {
                        one = focus;
                        two = focus + 1;
                    }
                    else
                    {
                        one = focus - 1;
                        two = focus;
                    }

                    // Any mode other than 3 or 4 in this branch appends nothing.
                    switch (mode)
                    {
                        case 3:
                            canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.DoubleAxisList[one].AxisNum, positionPlanTableManager.PositionItem.DoubleAxisList[two].AxisNum);
                            break;
                        case 4:
                            canvas.DistanceData += getDistanceData(positionPlanTableManager.PositionItem.DoubleAxisCircleList[one].AxisNum, positionPlanTableManager.PositionItem.DoubleAxisCircleList[two].AxisNum);
                            break;
                    }

                }
            }




            // This is set only after DistanceData has been fully built.
            canvas.IsInitPositionPlanTable = true;
            // Adding the canvas and creating the view model are deferred until the control is
            // loaded.
            Loaded += new RoutedEventHandler(SingleAxisSimulationView_Loaded);
        }

        /// <summary>
        /// Maps the names "Axis1" through "Axis6" to their own defines. Any other name returns an
        /// empty string, which leaves the preceding comma with nothing after it.
        /// </summary>
        private string getDistanceData(string axis)
        {
            switch (axis)
            {
                case "Axis1":
                    return positionPlanTableManager.AxisUnitItem.Axis1Define.UserInputVal.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis1Define.PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis1Define.UserInputUnit;
                case "Axis2":
                    return positionPlanTableManager.AxisUnitItem.Axis2Define.UserInputVal.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis2Define.PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis2Define.UserInputUnit;
                case "Axis3":
                    return positionPlanTableManager.AxisUnitItem.Axis3Define.UserInputVal.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis3Define.PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis3Define.UserInputUnit;
                case "Axis4":
                    return positionPlanTableManager.AxisUnitItem.Axis4Define.UserInputVal.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis4Define.PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis4Define.UserInputUnit;
                case "Axis5":
                    return positionPlanTableManager.AxisUnitItem.Axis5Define.UserInputVal.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis5Define.PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis5Define.UserInputUnit;
                case "Axis6":
                    return positionPlanTableManager.AxisUnitItem.Axis6Define.UserInputVal.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis6Define.PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis6Define.UserInputUnit;
            }
            return string.Empty;
        }

        /// <summary>
        /// Joins the two single-axis strings with a comma. For example, "10,1000,u" and "5,500,u"
        /// give "10,1000,u,5,500,u".
        /// </summary>
        private string getDistanceData(string axis1, string axis2)
        {
            return getDistanceData(axis1) + "," + getDistanceData(axis2);
        }

        private string getDistanceData(Axis axis1, Axis axis2)
        {
            return getDistanceData(axis1)+ "," + getDistanceData(axis2);
        }

        /// <summary>
        /// The enum value is used directly as an index into AxisDefineList, so it has to fall
        /// within that list. The unit text in every return comes from Axis1Define, whichever axis
        /// is passed in.
        /// </summary>
        private string getDistanceData(Axis axis)
        {
            if (positionPlanTableManager.AxisUnitItem.AxisDefineList[(int)axis].IsEnable == true)
            {
                if (positionPlanTableManager.AxisUnitItem.AxisDefineList[(int)axis].UserInputVal == 1 && positionPlanTableManager.AxisUnitItem.AxisDefineList[(int)axis].PLCActPulseNum == 1)
                {
                    // An enabled axis with a value of 1 and a pulse count of 1 returns "1,1,"
                    // followed by the unit.
                    return 1.ToString() + "," + 1.ToString() + "," + positionPlanTableManager.AxisUnitItem.Axis1Define.UserInputUnit;
                }
                return positionPlanTableManager.AxisUnitItem.AxisDefineList[(int)axis].UserInputVal.ToString() + "," +
                       positionPlanTableManager.AxisUnitItem.AxisDefineList[(int)axis].PLCActPulseNum.ToString() + "," +
                        positionPlanTableManager.AxisUnitItem.Axis1Define.UserInputUnit;
            }
            // A disabled axis is reported as a 1-to-1 ratio, "1,1," followed by the unit, instead
            // of its stored values.
            return 1.ToString() + "," + 1.ToString() + "," + positionPlanTableManager.AxisUnitItem.Axis1Define.UserInputUnit;
        }

        private void SingleAxisSimulationView_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded event builds a new view model, so DataContext is replaced whenever the
            // control is loaded again.
            SingleAxisSimulationViewModel viewModel = new SingleAxisSimulationViewModel(positionPlanTableManager, mode, Show, focus, productAxisNum);
            this.DataContext = viewModel;

            FrameworkElement element = canvas as FrameworkElement;
            // The canvas is added only while it has no parent, so a control that is reloaded
            // keeps the one element.
            if (element.Parent == null)
                grid.Children.Add(element);
        }

        /// <summary>
        /// Cell-validation handler for the grid. Each failure sets IsValid to false, marks the
        /// error Critical, sets a localized message and marks the event handled.
        /// </summary>
        private void Position_Validate(object sender, GridCellValidationEventArgs e)
        {
            // A null value skips every check, so the edit is accepted.
            if ((e.Value != null) && (e.Value.ToString() != null))
            {
                AxisSimulationModel row = e.Row as AxisSimulationModel;
                // With OutputMode 0, the value must lie between 0 and 2147483647 (Int32.MaxValue).
                // Any other mode allows the full Int32 range. Either way the range check runs
                // first, so the Convert.ToInt32 calls below receive a value that fits in an int.
                if ((int)row.OutputMode == 0)
                {
                    if ((Convert.ToDouble(e.Value) > 2147483647) || (Convert.ToDouble(e.Value) < 0))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent  = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    // For example, -5 passes here but fails under OutputMode 0.
                    if ((Convert.ToDouble(e.Value) > 2147483647) || (Convert.ToDouble(e.Value) < -2147483648))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                        e.Handled = true;
                        return;
                    }
                }
                // A range failure above returns at once, so the owner checks below do not run
                // and the range message is kept.
                if (row.Owner.Equals("GoalVelocityString") == true)
                {
                    // The goal velocity may not be below the row's InitialVelocity. For example,
                    // with an InitialVelocity of 100, a value of 50 is rejected with the
                    // stop-velocity message before the checker is called. A value at or above 100
                    // is then passed to IsObjVelIllegal as an int.
                    if (Convert.ToDouble(e.Value) < row.InitialVelocity)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_STOPVEL_IS_OVER_OBJVEL");
                        e.Handled = true;
                        return;
                    }
                    else if(PositionPlanTableChecker.IsObjVelIllegal(Convert.ToInt32(e.Value)))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                        e.Handled = true;
                        return;
                    }

                }
                else if(row.Owner.Equals("AccelerationTimeString") == true)
                {
                    
                    //加速度時間
                    if(PositionPlanTableChecker.IsAccTimeIllegal(Convert.ToInt32(e.Value)))
                    {
                        // The acceleration, deceleration and combined time rows each use their own
                        // PositionPlanTableChecker rule with the same generic invalid-input
                        // message. A row whose Owner matches none of the four names gets only the
                        // range check.
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                        e.Handled = true;
                        return;
                    }

                }
                else if (row.Owner.Equals("DecelerationTimeString") == true)
                {
                    //減速度時間
                    if (PositionPlanTableChecker.IsDecTimeIllegal(Convert.ToInt32(e.Value)))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                        e.Handled = true;
                        return;
                    }

                }
                else if (row.Owner.Equals("AccelerationDecelerationTimeString") == true)
                {
                    //加減速度時間
                    if (PositionPlanTableChecker.IsAccDecTimeIllegal(Convert.ToInt32(e.Value)))
                    {
                        // This branch has no return, but none is needed because the handler ends
                        // right after it.
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                        e.Handled = true;
                    }

                }
            }
        }
    }
}
