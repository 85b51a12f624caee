/*
 * Code-behind for a view that edits motion position tables in four DevExpress grids: single axis
 * (gridview5), single-axis multi-process (gridview6), double axis (gridview7) and double-axis
 * circle (gridview8), all bound to lists on the PositionTableViewModel in DataContext. For each
 * grid, ShowingEditor decides which cells may open an editor and CustomColumnDisplayText blanks
 * the cells that are switched off. ValidateCell checks each entry with PositionPlanTableChecker
 * and InputModeChecker, and CellValueChanging resets a cleared cell to zero. While a cell is
 * invalid, the validators disable the mode combo box, the panel and button1 through
 * SetEditerDisable. DragRecordOver accepts only one D-prefixed variable from the same device, and
 * DropRecord passes it to the view model. The print-preview event is subscribed on Loaded, must be
 * removed again through OnDispose, and its handler prints whichever grid matches the current axis
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.UIFramework;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.Programming.Project;
using Caliburn.Micro;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
  /// <summary>
  /// DranoVel PositionPlanTable projac control
  /// </summary>
  public partial class PositionTableView
  {
    #region Field

    /// <summary>
    /// Column index passed to each view-model DropVar2UpdatePosition call in the DropRecord
    /// handlers. It starts at -1 and is not assigned anywhere in this file.
    /// </summary>
    private int dragDropColumnIndex = -1;
    /// <summary>
    /// Set to true by gridview5_DragRecordOver once a "Variable" payload is dragged over the
    /// single-axis grid. No handler in this file reads it or clears it.
    /// </summary>
    private bool isDragDrop;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PositionTableView"/> class.
    /// class.
    /// </summary>
    public PositionTableView()
    {
      InitializeComponent();
      // DataContext is read in the Loaded handler rather than here, so the print-preview
      // subscription is made once the control has loaded with its view model.
      Loaded += PositionTableView_Loaded;
    }

    /// <summary>
    /// On load UserControl
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">RoutedEventArgs</param>
    void PositionTableView_Loaded(object sender, RoutedEventArgs e)
    {
      // Loaded can fire more than once for the same control, for example each time it is put back
      // into the visual tree. Checking GetPrintPreviewEventCount for zero keeps OnPrintPreview
      // from being subscribed twice, which would open two preview dialogs for one request. If
      // DataContext is not a PositionTableViewModel, nothing is subscribed.
      PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
      if ((vm != null) && (vm.GetPrintPreviewEventCount == 0))
      {
        vm.PrintPreviewEvent += OnPrintPreview;
      }
    }

    /// <summary>
    /// On Dispose UserControl
    /// </summary>
    public void OnDispose()
    {
      // Undoes both subscriptions made by the constructor and the Loaded handler. The DataContext
      // cast is used without a null check, so DataContext must still be a PositionTableViewModel
      // when this is called.
      Loaded -= PositionTableView_Loaded;
      (this.DataContext as PositionTableViewModel).PrintPreviewEvent -= OnPrintPreview;
    }

    #region Some Function Methods

    /// <summary>
    /// Called at the end of every ValidateCell handler whose cell ended up invalid. It locks the
    /// axis-mode combo box, the panel and button1 until a later validation passes or
    /// DelButton_Click runs.
    /// </summary>
    private void SetEditerDisable()
    {
      comboBoxEdit.IsEnabled = false;
      panel.IsEnabled = false;
      button1.IsEnabled = false;
    }

    /// <summary>
    /// The counterpart of SetEditerDisable. The validators call it whenever a cell validates, and
    /// DelButton_Click also calls it, so the controls become usable again after the offending row
    /// is removed.
    /// </summary>
    private void SetEditerEnable()
    {
      comboBoxEdit.IsEnabled = true;
      panel.IsEnabled = true;
      button1.IsEnabled = true;
    }

    /// <summary>
    /// Returns true when, in the given address mode, the named column takes a device or variable
    /// reference rather than a literal number. The validators then check it with the device
    /// checkers instead of parsing it. For example, GoalVelocity gives true in
    /// AbsolutePositionAddress_Speed and false in AbsolutePositionAddress. Any address mode outside
    /// the six listed gives false for every column. columnHeader is the last dotted segment of the
    /// cell's bound property, so "X.GoalPosition" is compared as "GoalPosition". A null header
    /// throws only when the mode matches one of the branches.
    /// </summary>
    private bool InputModeChecker(AddressMode AddressModeChoies, string columnHeader)
    {
      bool isSetVariable = false;
      // The plain address modes allow only the goal position to be a device reference.
      if ((AddressModeChoies == AddressMode.AbsolutePositionAddress) ||
          (AddressModeChoies == AddressMode.RelativePositionAddress))
      {
        if (columnHeader.Equals("GoalPosition"))
        {
          isSetVariable = true;
        }
      }
      else if ((AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed) ||
               (AddressModeChoies == AddressMode.RelativePositionAddress_Speed))
      {
        // The speed modes also allow the goal velocity and tangential velocity as references.
        if ((columnHeader.Equals("GoalPosition")) ||
            (columnHeader.Equals("GoalVelocity")) ||
            (columnHeader.Equals("TangentialVelocity")))
        {
          isSetVariable = true;
        }
      }
      else if ((AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time) ||
               (AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
      {
        // The velocity and acceleration/deceleration-time modes allow the widest set, adding the
        // acceleration, deceleration and combined acc/dec times.
        if ((columnHeader.Equals("GoalPosition")) ||
            (columnHeader.Equals("GoalVelocity")) ||
            (columnHeader.Equals("AccelerationTime")) ||
            (columnHeader.Equals("DecelerationTime")) ||
            (columnHeader.Equals("AccelerationDecelerationTime")) ||
            (columnHeader.Equals("TangentialVelocity")))
        {
          isSetVariable = true;
        }
      }
      // Stays false unless one of the branches above matched both the mode and the column.
      return isSetVariable;
    }
    #endregion

    #region PositionTable UserControl Events Function
    #region SingleAxis_Validate Event
    /// <summary>
    /// Validates one edited cell of the single-axis grid and chooses the check by the column's
    /// Name. In device-reference cases, a non-empty text is checked against the global variable and
    /// address managers. In numeric cases, the text is parsed and range-checked. Velocity and time
    /// values are written to the row as they are accepted. Whatever the branch, the result is
    /// reflected in the editor controls at the end.
    /// </summary>
    private void gridview5_ValidateCell(object sender, GridCellValidationEventArgs e)
    {
      // A null value means the cell was cleared. That is always accepted here, and
      // gridview5_CellValueChanging resets the row's fields to zero.
      if (e.Value != null)
      {
        // If the row is not a SingleAxis, row is null and the switch is skipped, so the cell keeps
        // its default validity.
        SingleAxis row = e.Row as SingleAxis;
        // FormatException and OverflowException from int.Parse become an "input is invalid" error
        // in the filtered catch below. Any other exception is caught and ignored, so the cell
        // keeps whatever IsValid value it had reached when the exception was thrown.
        try
        {
          PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
          if (row != null)
          {
            // Each case sets IsValid, ErrorType, ErrorContent and Handled together. Handled stops
            // the grid from applying its own validation result on top of these.
            switch (e.Column.Name)
            {
              // The address mode cell is not checked here. Changing it resets InitialVelocity in
              // gridview5_CellValueChanging.
              case "SingleAxis_AddressModeChoies":
                break;
              case "SingleAxis_GoalPosition":
                // In a device-reference mode an empty string passes, because the device checker is
                // only called on non-empty text.
                if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
                {
                  if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_Error_Out_Of_DataType_Only_D");
                    e.Handled = true;
                  }
                }
                else if (e.Value.ToString() != null)
                {
                  // The goal position is parsed as a double first, so that values such as "1e3" or
                  // "12.5" can be range-checked before the integer requirement below is applied.
                  double parseValue;
                  if (double.TryParse(e.Value.ToString(), out parseValue))
                  {
                    // An absolute output position must lie in 0..2147483647. Any other output mode
                    // allows the full Int32 range, so -5 is rejected only for AbsolutePosition.
                    if(row.OutPutMode == OutputMode.AbsolutePosition)
                    {
                      if(parseValue > 2147483647 ||
                         parseValue < 0)
                      {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                        e.Handled = true;
                      }
                    }
                    else
                    {
                      if (parseValue > 2147483647 ||
                         parseValue < -2147483648)
                      {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                        e.Handled = true;
                      }
                    }

                    // If the row's axis is disabled, or it is configured with a user-defined pulse
                    // setting that outputs pulses, the position must also be a whole number. For
                    // example, "12.5" passes the range check but fails int.TryParse here and gets
                    // the position range error. (int)row.AxisNum must be a valid index into
                    // AxisDefineList.
                    if (!vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].IsEnable ||
                        (vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].PLCActPulseNum == (int)PulseConfigInputType.UserDefine &&
                         vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].UserInputVal == (int)PulseConfigOutputType.Pulse))
                    {
                      int setValue;
                      if (!int.TryParse(e.Value.ToString(), out setValue))
                      {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                        e.Handled = true;
                      }
                    }
                  }
                  else
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                    e.Handled = true;
                  }
                }

                break;
              case "SingleAxis_GoalVelocity":
                // The goal velocity follows the same split as the goal position. The device error
                // message is formatted with the localized target-speed label.
                if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
                {
                  if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"), 
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetSpeed"));
                    e.ErrorContent = errMsg;
                    e.Handled = true;
                  }
                }
                else
                {
                  int goalVel;
                  // A numeric goal velocity must pass the checker's range test and must not be
                  // below the row's initial velocity. For example, with InitialVelocity 100, a
                  // goal of 50 is rejected with the stop-velocity error.
                  if (int.TryParse(e.Value.ToString(), out goalVel))
                  {
                    // The row is written only after the range checks pass.
                    if (PositionPlanTableChecker.IsObjVelIllegal(goalVel))
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                      e.Handled = true;
                    }
                    else if (goalVel < row.InitialVelocity)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_STOPVEL_IS_OVER_OBJVEL");
                      e.Handled = true;
                    }
                    else
                    {
                      // Only this path writes the goal velocity to the row. Rejected values leave
                      // the previous GoalVelocity in place.
                      row.GoalVelocity = goalVel;
                    }
                  }
                  else
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                    e.Handled = true;
                  }
                }
                break;
              case "SingleAxis_InitialVelocity":
                // Both branches parse the initial velocity with int.Parse; non-numeric text
                // throws, and the catch below marks the cell invalid. Only the non-speed modes also
                // require the initial velocity not to exceed the goal velocity.
                if ((row.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed) ||
                    (row.AddressModeChoies == AddressMode.RelativePositionAddress_Speed) ||
                    (row.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time) ||
                    (row.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                {
                  // The value is assigned to the row before IsStopVelIllegal runs, so an
                  // out-of-range initial velocity stays on the row even though the cell is marked
                  // invalid.
                  row.InitialVelocity = int.Parse(e.Value.ToString());
                  if (PositionPlanTableChecker.IsStopVelIllegal(row.InitialVelocity))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_STOPVEL_RANGE");
                    e.Handled = true;
                  }
                }
                else
                {
                  // In the other modes the initial velocity is also compared with the row's stored
                  // goal velocity. For example, GoalVelocity 200 and input 300 give the
                  // stop-velocity-over-goal error.
                  row.InitialVelocity = int.Parse(e.Value.ToString());
                  if (PositionPlanTableChecker.IsStopVelIllegal(row.InitialVelocity))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_STOPVEL_RANGE");
                    e.Handled = true;
                  }
                  else if (row.GoalVelocity < row.InitialVelocity)
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_STOPVEL_IS_OVER_OBJVEL");
                    e.Handled = true;
                  }
                }
                break;
              case "SingleAxis_AccelerationTime":
                // The acceleration time uses the acc/dec-time device checker rather than the
                // position/velocity one, and the "_1" message formatted with the acceleration-time
                // label.
                if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
                {
                  if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccelerationTime"));
                    e.ErrorContent = errMsg;
                    e.Handled = true;
                  }
                }
                else
                {
                  int accTime;
                  if (int.TryParse(e.Value.ToString(), out accTime))
                  {
                    // As with the initial velocity, the parsed time is stored before its range is
                    // checked, so a rejected value remains on the row.
                    row.AccelerationTime = accTime;
                    if (PositionPlanTableChecker.IsAccTimeIllegal(row.AccelerationTime))
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_ACCTIME_RANGE");
                      e.Handled = true;
                    }
                  }
                  else
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                    e.Handled = true;
                  }
                }
                break;
              case "SingleAxis_DecelerationTime":
                if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
                {
                  if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_DecelerationTime"));
                    e.ErrorContent = errMsg;
                    e.Handled = true;
                  }
                }
                else
                {
                  int decTime;
                  if (int.TryParse(e.Value.ToString(), out decTime))
                  {
                    // The deceleration time mirrors the acceleration time, using IsDecTimeIllegal
                    // and the deceleration range message.
                    row.DecelerationTime = decTime;
                    if (PositionPlanTableChecker.IsDecTimeIllegal(row.DecelerationTime))
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DECTIME_RANGE");
                      e.Handled = true;
                    }
                  }
                  else
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                    e.Handled = true;
                  }
                }
                break;
              case "SingleAxis_CompleteFlag":
                // The flag is stored on the row only after it is validated against the address
                // manager.
                if (PositionPlanTableChecker.IsFinishFlagIllegal(e.Value.ToString(), vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_EXEFLAG_IS_ILLEGAL");
                  e.Handled = true;
                }
                else
                {
                  row.CompleteFlag = e.Value.ToString();
                }
                break;
              case "SingleAxis_NextStep":
                // int.Parse throws on non-numeric text, and the catch then marks the cell invalid.
                // The parsed number is checked again as a string.
                row.NextStep = int.Parse(e.Value.ToString());
                // The round trip means text such as "007" is checked as "7".
                if (PositionPlanTableChecker.IsNextNoIllegal(row.NextStep.ToString()))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_NEXTNO_IS_ILLEGAL");
                  e.Handled = true;
                }
                break;
            }
          }

        }
        catch (Exception ex) when (ex is FormatException || ex is OverflowException)
        {
          // Reached from the int.Parse calls in the InitialVelocity and NextStep cases, for text
          // that is not a whole number or is outside the Int32 range, such as "abc" or
          // "99999999999".
          e.IsValid = false;
          e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
          e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
          e.Handled = true;
        }
        catch (Exception)
        { }
      }
      else
      {
        // Clearing a cell resets any earlier error so that the controls are re-enabled below.
        e.IsValid = true;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
        e.ErrorContent = null;
      }

      // Runs after every validation, whether valid or not, so the editor controls always track the
      // state of the most recently validated cell.
      if(e.IsValid)
      {
        SetEditerEnable();
      }
      else
      {
        SetEditerDisable();
      }

    }
    #endregion

    #region SingleAxisMutiProcess _Validate Event
    /// <summary>
    /// Validates the single-axis multi-process grid. The goal position and goal velocity checks
    /// match gridview5_ValidateCell, except that the goal velocity is not compared with an initial
    /// velocity. This grid has a combined acceleration/deceleration time and an interrupt signal.
    /// Only the goal velocity and the acc/dec time are written to the row here. There is no
    /// separate handler for parse exceptions, and a row that is not a SingleAxisMutiProcess makes
    /// the first member access throw into the empty catch.
    /// </summary>
    private void gridview6_ValidateCell(object sender, GridCellValidationEventArgs e)
    {
      if (e.Value != null)
      {
        SingleAxisMutiProcess row = e.Row as SingleAxisMutiProcess;
        try
        {
          PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
          switch (e.Column.Name)
          {
            case "SingleAxisMuti_GoalPosition":
              // When the mode takes a device reference, non-empty text must pass the position
              // device check.
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_Error_Out_Of_DataType_Only_D");
                  e.Handled = true;
                }
              }
              else if (e.Value.ToString() != null)
              {
                double parseValue;
                if (double.TryParse(e.Value.ToString(), out parseValue))
                {
                  if (row.OutPutMode == OutputMode.AbsolutePosition)
                  {
                    if (parseValue > 2147483647 ||
                       parseValue < 0)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }
                  else
                  {
                    if (parseValue > 2147483647 ||
                       parseValue < -2147483648)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }

                  // The axis configuration decides whether the goal position must also be a whole
                  // number, using the same rule as in the single-axis grid.
                  if (!vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].IsEnable ||
                      (vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].PLCActPulseNum == (int)PulseConfigInputType.UserDefine &&
                       vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].UserInputVal == (int)PulseConfigOutputType.Pulse))
                  {
                    int setValue;
                    if (!int.TryParse(e.Value.ToString(), out setValue))
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "SingleAxisMuti_GoalVelocity":
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetSpeed"));
                  e.ErrorContent = errMsg;
                  e.Handled = true;
                }
              }
              else
              {
                int goalVel;
                // Non-numeric text fails int.TryParse and gets the generic invalid-input error.
                // Numbers outside the checker's range get the target-velocity range error.
                if (int.TryParse(e.Value.ToString(), out goalVel))
                {
                  if (PositionPlanTableChecker.IsObjVelIllegal(goalVel))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                    e.Handled = true;
                  }
                  else
                  {
                    row.GoalVelocity = goalVel;
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "SingleAxisMuti_AccelerationDecelerationTime":
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccDecTime"));
                  e.ErrorContent = errMsg;
                  e.Handled = true;
                }
              }
              else
              {
                int accDecTime;
                if (int.TryParse(e.Value.ToString(), out accDecTime))
                {
                  // The combined time is written to the row before IsAccDecTimeIllegal runs, so a
                  // rejected value remains stored.
                  row.AccelerationDecelerationTime = accDecTime;
                  if (PositionPlanTableChecker.IsAccDecTimeIllegal(row.AccelerationDecelerationTime))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_ACCDECTIME_RANGE");
                    e.Handled = true;
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "SingleAxisMuti_InterruptSignal":
              // The interrupt signal is checked as an execution condition against the address
              // manager only. The value is never written to the row here.
              if (PositionPlanTableChecker.IsExeCondiIllegal(e.Value.ToString(), vm.AddressManager))
              {

                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_INTERRUPTSIGNAL_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
            case "SingleAxisMuti_CompleteFlag":
              // Unlike the single-axis grid, the complete flag and the next step are only checked
              // here and are left for the grid binding to store.
              if (PositionPlanTableChecker.IsFinishFlagIllegal(e.Value.ToString(), vm.AddressManager))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_EXEFLAG_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
            case "SingleAxisMuti_NextStep":
              // The next step is passed to the checker as the raw text, with no int.Parse
              // beforehand.
              if (PositionPlanTableChecker.IsNextNoIllegal(e.Value.ToString()))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_NEXTNO_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
          }
        }
        catch (Exception)
        { }
      }
      else
      {
        // A cleared cell is accepted and its error is removed. gridview6_CellValueChanging resets
        // the related fields.
        e.IsValid = true;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
        e.ErrorContent = null;
      }

      // Applies this validation result to the combo box, panel and button1.
      if (e.IsValid)
      {
        SetEditerEnable();
      }
      else
      {
        SetEditerDisable();
      }
    }
    #endregion

    #region DoubleAxis_Validate Event
    /// <summary>
    /// Validates the double-axis grid. The goal position is checked as in the other grids. The goal
    /// velocity has a range test but no comparison with an initial velocity. The acc/dec time,
    /// complete flag and next step are checked as in the multi-process grid, and this grid has no
    /// interrupt signal column. Any exception, including one from a row that is not a DoubleAxis,
    /// is swallowed by the empty catch.
    /// </summary>
    private void gridview7_ValidateCell(object sender, GridCellValidationEventArgs e)
    {
      if (e.Value != null)
      {
        DoubleAxis row = e.Row as DoubleAxis;
        try
        {
          PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
          switch (e.Column.Name)
          {
            case "DoubleAxis_GoalPosition":
              // Device-reference modes are checked against the global variable and address
              // managers. Other modes parse the value and apply the output-mode range.
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_Error_Out_Of_DataType_Only_D");
                  e.Handled = true;
                }
              }
              else if (e.Value.ToString() != null)
              {
                double parseValue;
                if (double.TryParse(e.Value.ToString(), out parseValue))
                {
                  if (row.OutPutMode == OutputMode.AbsolutePosition)
                  {
                    if (parseValue > 2147483647 ||
                       parseValue < 0)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }
                  else
                  {
                    if (parseValue > 2147483647 ||
                       parseValue < -2147483648)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }

                  if (!vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].IsEnable ||
                      (vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].PLCActPulseNum == (int)PulseConfigInputType.UserDefine &&
                       vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].UserInputVal == (int)PulseConfigOutputType.Pulse))
                  {
                    int setValue;
                    if (!int.TryParse(e.Value.ToString(), out setValue))
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "DoubleAxis_GoalVelocity":
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TargetSpeed"));
                  e.ErrorContent = errMsg;
                  e.Handled = true;
                }
              }
              else
              {
                int goalVel;
                if (int.TryParse(e.Value.ToString(), out goalVel))
                {
                  // An accepted goal velocity is copied to the row. A velocity outside the
                  // checker's range leaves the previous value.
                  if (PositionPlanTableChecker.IsObjVelIllegal(goalVel))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE");
                    e.Handled = true;
                  }
                  else
                  {
                    row.GoalVelocity = goalVel;
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "DoubleAxis_AccelerationDecelerationTime":
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1"),
                                              UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_AccDecTime"));
                  e.ErrorContent = errMsg;
                  e.Handled = true;
                }
              }
              else
              {
                int accDecTime;
                if (int.TryParse(e.Value.ToString(), out accDecTime))
                {
                  // The parsed acc/dec time is stored before its range check.
                  row.AccelerationDecelerationTime = accDecTime;
                  if (PositionPlanTableChecker.IsAccDecTimeIllegal(row.AccelerationDecelerationTime))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_ACCDECTIME_RANGE");
                    e.Handled = true;
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "DoubleAxis_CompleteFlag":
              if (PositionPlanTableChecker.IsFinishFlagIllegal(e.Value.ToString(), vm.AddressManager))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_EXEFLAG_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
            case "DoubleAxis_NextStep":
              // The next step text goes straight to IsNextNoIllegal.
              if (PositionPlanTableChecker.IsNextNoIllegal(e.Value.ToString()))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_NEXTNO_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
          }
        }
        catch (Exception)
        { }
      }
      else
      {
        e.IsValid = true;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
        e.ErrorContent = null;
      }

      if (e.IsValid)
      {
        SetEditerEnable();
      }
      else
      {
        SetEditerDisable();
      }
    }
    #endregion

    #region DoubleAxisCircle_Validate Event
    /// <summary>
    /// Validates the double-axis circle grid. The goal position and complete flag are checked as in
    /// the other grids. The tangential velocity uses the velocity range with its own error message.
    /// The circle offset must be a signed whole number that fits in Int32, and it is not written to
    /// the row here.
    /// </summary>
    private void gridview8_ValidateCell(object sender, GridCellValidationEventArgs e)
    {
      if (e.Value != null)
      {
        DoubleAxisCircle row = e.Row as DoubleAxisCircle;
        try
        {
          PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
          switch (e.Column.Name)
          {
            case "DoubleAxisCircle_GoalPosition":
              // Same goal-position rule as the other grids, including the whole-number requirement
              // for disabled or pulse-output axes.
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_Error_Out_Of_DataType_Only_D");
                  e.Handled = true;
                }
              }
              else if (e.Value.ToString() != null)
              {
                double parseValue;
                if (double.TryParse(e.Value.ToString(), out parseValue))
                {
                  if (row.OutPutMode == OutputMode.AbsolutePosition)
                  {
                    if (parseValue > 2147483647 ||
                       parseValue < 0)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }
                  else
                  {
                    if (parseValue > 2147483647 ||
                       parseValue < -2147483648)
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }

                  if (!vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].IsEnable ||
                      (vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].PLCActPulseNum == (int)PulseConfigInputType.UserDefine &&
                       vm.AxisUnitItem.AxisDefineList[(int)row.AxisNum].UserInputVal == (int)PulseConfigOutputType.Pulse))
                  {
                    int setValue;
                    if (!int.TryParse(e.Value.ToString(), out setValue))
                    {
                      e.IsValid = false;
                      e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                      e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE");
                      e.Handled = true;
                    }
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "DoubleAxisCircle_TangentialVelocity":
              // InputModeChecker is given "TangentialVelocity" here, which it accepts as a device
              // reference only in the speed and velocity/acc/dec-time modes.
              if (InputModeChecker(row.AddressModeChoies, e.Cell?.Property?.Split('.')?.Last()))
              {
                if (!string.IsNullOrEmpty(e.Value.ToString()) && PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(e.Value.ToString(), vm.GlobalVarManager, vm.AddressManager))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  string errMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D"),
                                                UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_TangentialSpeed"));
                  e.ErrorContent = errMsg;
                  e.Handled = true;
                }
              }
              else
              {
                int goalVel;
                if (int.TryParse(e.Value.ToString(), out goalVel))
                {
                  // The goal-velocity range checker is reused for the tangential velocity. Only an
                  // accepted value is copied to TangentialVelocity.
                  if (PositionPlanTableChecker.IsObjVelIllegal(goalVel))
                  {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_TANGENTIAL_SPEED_OUT_OF_RANGE");
                    e.Handled = true;
                  }
                  else
                  {
                    row.TangentialVelocity = goalVel;
                  }
                }
                else
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                  e.Handled = true;
                }
              }
              break;
            case "DoubleAxisCircle_CircleOffset":
              // The pattern allows an optional sign followed by digits only. "+12" and "-7" pass,
              // while "1.5", " 3" and an empty string get the "numbers only" error.
              if (!Regex.IsMatch(e.Value.ToString(), @"^[-+]?[0-9]+$"))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_ONLYNUMBER");
                e.Handled = true;
              }
              else
              {
                int setValue;
                // Text that matches the pattern but overflows Int32, such as "99999999999", fails
                // here and gets the centre-offset range error instead.
                if (!int.TryParse(e.Value.ToString(), out setValue))
                {
                  e.IsValid = false;
                  e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                  e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OUT_OF_CENTEROFFSET_RANGE");
                  e.Handled = true;
                }
              }
              break;
            case "DoubleAxisCircle_CompleteFlag":
              // The complete flag is checked against the address manager only and is not stored
              // here.
              if (PositionPlanTableChecker.IsFinishFlagIllegal(e.Value.ToString(), vm.AddressManager))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_EXEFLAG_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
            case "DoubleAxisCircle_NextStep":
              if (PositionPlanTableChecker.IsNextNoIllegal(e.Value.ToString()))
              {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_NEXTNO_IS_ILLEGAL");
                e.Handled = true;
              }
              break;
          }
        }
        catch (Exception)
        { }
      }
      else
      {
        e.IsValid = true;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
        e.ErrorContent = null;
      }

      if (e.IsValid)
      {
        SetEditerEnable();
      }
      else
      {
        SetEditerDisable();
      }
    }
    #endregion

    #region SingleAxis_ShowingEditor Event
    /// <summary>
    /// Decides whether an editor may open in the single-axis grid. The item number can never be
    /// edited. The complete flag can be edited only while the row's IsCompleteLock is true, and the
    /// next step only while IsContinue is true.
    /// </summary>
    private void gridview5_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      if (e != null)
      {
        // The checks are independent ifs. At most one column name matches per call, so their order
        // does not matter.
        if (e.Column.Name == "SingleAxis_ItemNumber")
        {
          e.Cancel = true;
        }
        // grid5_CustomColumnDisplayText blanks this column under the same condition, so a flag
        // that cannot be edited is also not shown.
        if (e.Column.Name == "SingleAxis_CompleteFlag")
        {
          if (!(e.Row as SingleAxis).IsCompleteLock)
          {
            e.Cancel = true;
          }
        }
        // The next step is only relevant while IsContinue is true. The display handler hides it
        // otherwise.
        if (e.Column.Name == "SingleAxis_NextStep")
        {
          if (!(e.Row as SingleAxis).IsContinue)
          {
            e.Cancel = true;
          }
        }
      }
    }
    #endregion

    #region SingleAxisMutiProcess_ShowingEditor Event
    /// <summary>
    /// The multi-process grid has no locked item-number column. Only the complete flag and the next
    /// step are gated, by IsCompleteLock and IsContinue respectively.
    /// </summary>
    private void gridview6_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      if (e != null)
      {
        if (e.Column.Name == "SingleAxisMuti_CompleteFlag")
        {
          if (!(e.Row as SingleAxisMutiProcess).IsCompleteLock)
          {
            e.Cancel = true;
          }
        }
        if (e.Column.Name == "SingleAxisMuti_NextStep")
        {
          if (!(e.Row as SingleAxisMutiProcess).IsContinue)
          {
            e.Cancel = true;
          }
        }
      }
    }
    #endregion

    #region DoubleAxis_ShowingEditor Event
    /// <summary>
    /// The double-axis grid always blocks editing of the item number and the coordinate. The goal
    /// velocity and the acc/dec time depend on the row's IsLock, the complete flag on
    /// IsCompleteLock and the next step on IsContinue.
    /// </summary>
    private void gridview7_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      if (e != null)
      {
        if (e.Column.Name == "DoubleAxis_ItemNumber")
        {
          e.Cancel = true;
        }
        // The coordinate column is always read-only in this grid.
        if (e.Column.Name == "DoubleAxis_Coordinate")
        {
          e.Cancel = true;
        }
        // grid7_CustomColumnDisplayText hides these IsLock-gated values whenever they cannot be
        // edited.
        if (e.Column.Name == "DoubleAxis_GoalVelocity")
        {
          if (!(e.Row as DoubleAxis).IsLock)
          {
            e.Cancel = true;
          }
        }
        if (e.Column.Name == "DoubleAxis_AccelerationDecelerationTime")
        {
          if (!(e.Row as DoubleAxis).IsLock)
          {
            e.Cancel = true;
          }
        }
        if (e.Column.Name == "DoubleAxis_CompleteFlag")
        {
          if (!(e.Row as DoubleAxis).IsCompleteLock)
          {
            e.Cancel = true;
          }
        }
        if (e.Column.Name == "DoubleAxis_NextStep")
        {
          if (!(e.Row as DoubleAxis).IsContinue)
          {
            e.Cancel = true;
          }
        }
      }
    }
    #endregion

    #region DoubleAxisCircle_ShowingEditor Event
    /// <summary>
    /// The circle grid follows the same pattern as the double-axis grid. The item number and the
    /// coordinate are never editable. The tangential velocity and the circle offset need IsLock,
    /// the complete flag needs IsCompleteLock and the next step needs IsContinue.
    /// </summary>
    private void gridview8_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      if (e != null)
      {
        if (e.Column.Name == "DoubleAxisCircle_ItemNumber")
        {
          e.Cancel = true;
        }
        if (e.Column.Name == "DoubleAxisCircle_Coordinate")
        {
          e.Cancel = true;
        }
        // While IsLock is false, the tangential velocity cannot be edited and
        // grid8_CustomColumnDisplayText shows it blank.
        if (e.Column.Name == "DoubleAxisCircle_TangentialVelocity")
        {
          if (!(e.Row as DoubleAxisCircle).IsLock)
          {
            e.Cancel = true;
          }
        }
        // The circle offset uses the same IsLock gate as the tangential velocity.
        if (e.Column.Name == "DoubleAxisCircle_CircleOffset")
        {
          if (!(e.Row as DoubleAxisCircle).IsLock)
          {
            e.Cancel = true;
          }
        }
        if (e.Column.Name == "DoubleAxisCircle_CompleteFlag")
        {
          if (!(e.Row as DoubleAxisCircle).IsCompleteLock)
          {
            e.Cancel = true;
          }
        }
        if (e.Column.Name == "DoubleAxisCircle_NextStep")
        {
          if (!(e.Row as DoubleAxisCircle).IsContinue)
          {
            e.Cancel = true;
          }
        }
      }
    }
    #endregion

    #region grid CustomColumnDisplayText Event

    /// <summary>
    /// DoubleAxis grid CustomColumnDisplayText Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">CustomColumnDisplayTextEventArgs</param>
    private void grid7_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
    {
      // Blanks the display text of double-axis cells whose values are switched off. The stored
      // values are not changed. The complete flag is shown only when both IsLock and
      // IsCompleteLock are true, and the next step only when both IsLock and IsContinue are true.
      if (e.Row != null)
      {
        if (e.Column.Name == "DoubleAxis_GoalVelocity")
        {
          if (!(e.Row as DoubleAxis).IsLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        if (e.Column.Name == "DoubleAxis_AccelerationDecelerationTime")
        {
          if (!(e.Row as DoubleAxis).IsLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        // Either false flag empties the text. Checking both in sequence gives the AND of the two
        // conditions.
        if (e.Column.Name == "DoubleAxis_CompleteFlag")
        {
          if (!(e.Row as DoubleAxis).IsLock)
          {
            e.DisplayText = string.Empty;
          }
          if (!(e.Row as DoubleAxis).IsCompleteLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        // The next step follows the same two-flag rule, with IsContinue in place of
        // IsCompleteLock.
        if (e.Column.Name == "DoubleAxis_NextStep")
        {
          if (!(e.Row as DoubleAxis).IsLock)
          {
            e.DisplayText = string.Empty;
          }
          if (!(e.Row as DoubleAxis).IsContinue)
          {
            e.DisplayText = string.Empty;
          }
        }
      }
    }

    /// <summary>
    /// DoubleAxisCircle grid CustomColumnDisplayText Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">CustomColumnDisplayTextEventArgs</param>
    private void grid8_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
    {
      // Circle-grid version of the display blanking. The tangential velocity and the offset are
      // hidden when IsLock is false, and the flag and next-step columns also need IsCompleteLock
      // or IsContinue respectively.
      if (e.Row != null)
      {
        if (e.Column.Name == "DoubleAxisCircle_TangentialVelocity")
        {
          if (!(e.Row as DoubleAxisCircle).IsLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        if (e.Column.Name == "DoubleAxisCircle_CircleOffset")
        {
          if (!(e.Row as DoubleAxisCircle).IsLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        // Shown only when IsLock and IsCompleteLock are both true. Editing in
        // gridview8_ShowingEditor checks IsCompleteLock alone.
        if (e.Column.Name == "DoubleAxisCircle_CompleteFlag")
        {
          if (!(e.Row as DoubleAxisCircle).IsLock)
          {
            e.DisplayText = string.Empty;
          }
          if (!(e.Row as DoubleAxisCircle).IsCompleteLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        if (e.Column.Name == "DoubleAxisCircle_NextStep")
        {
          if (!(e.Row as DoubleAxisCircle).IsLock)
          {
            e.DisplayText = string.Empty;
          }
          if (!(e.Row as DoubleAxisCircle).IsContinue)
          {
            e.DisplayText = string.Empty;
          }
        }
      }
    }

    /// <summary>
    /// SingleAxis grid CustomColumnDisplayText Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">CustomColumnDisplayTextEventArgs</param>
    private void grid5_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
    {
      // Single-axis rows have no IsLock gate on display. Only the complete flag and the next step
      // are blanked, matching the conditions in gridview5_ShowingEditor.
      if (e.Row != null)
      {
        if (e.Column.Name == "SingleAxis_CompleteFlag")
        {
          if (!(e.Row as SingleAxis).IsCompleteLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        if (e.Column.Name == "SingleAxis_NextStep")
        {
          if (!(e.Row as SingleAxis).IsContinue)
          {
            e.DisplayText = string.Empty;
          }
        }
      }
    }

    /// <summary>
    /// SingleAxisMutiProcess grid CustomColumnDisplayText Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">CustomColumnDisplayTextEventArgs</param>
    private void grid6_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
    {
      // The same blanking rules as the single-axis grid, applied to the multi-process rows.
      if (e.Row != null)
      {
        if (e.Column.Name == "SingleAxisMuti_CompleteFlag")
        {
          if (!(e.Row as SingleAxisMutiProcess).IsCompleteLock)
          {
            e.DisplayText = string.Empty;
          }
        }
        if (e.Column.Name == "SingleAxisMuti_NextStep")
        {
          if (!(e.Row as SingleAxisMutiProcess).IsContinue)
          {
            e.DisplayText = string.Empty;
          }
        }
      }
    }
    #endregion
    #endregion

    #region Drag & Drop Event
    #region SingleAxis DragDrop Event
    /// <summary>
    /// SingleAxis table DragRecordOver Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DragRecordOverEventArgs</param>
    private void gridview5_DragRecordOver(object sender, DragRecordOverEventArgs e)
    {
      // The drop is refused by default. Copy is allowed only once every check below has passed.
      e.Effects = System.Windows.DragDropEffects.None;
      try
      {
        // Only payloads with the "Variable" format are considered. The payload's Data dictionary
        // must hold a "Variable" list and a "DeviceInfo" entry. A missing key or a null value
        // throws into the catch, which refuses the drop.
        if (e.Data.GetDataPresent("Variable"))
        {
          // The returned hit info is not stored or used.
          gridview5.CalcHitInfo(e.OriginalSource as DependencyObject);
          isDragDrop = true;

          DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
          List<Variable> variableList = new List<Variable>();
          Dictionary<string, object> vbList = dragDropObject.Data;
          variableList = vbList["Variable"] as List<Variable>;
          DeviceInfoObject tempInfoObject = vbList["DeviceInfo"] as DeviceInfoObject;
          PositionTableViewModel tempVM = this.DataContext as PositionTableViewModel;
          // Variables dragged from a different device are refused. Device IDs are compared as
          // strings, and the handler returns at once with the event handled.
          if (tempInfoObject.ID.ToString() != tempVM.DeviceInfoObject.ID.ToString())
          {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
            return;
          }

          // Copy is set first and then withdrawn by any failing check, so reaching the end of this
          // block unchanged means the drop is accepted.
          e.Effects = System.Windows.DragDropEffects.Copy;
          // Exactly one variable is accepted. An empty list makes ElementAt(0) throw, which the
          // catch turns into a refused drop.
          if (variableList.Count() > 1)
          {
            e.Effects = System.Windows.DragDropEffects.None;
          }
          else
          {
            // The address must be non-empty, contain no '.', and start with D in either case.
            // "D100" and "d5" pass, while "D100.1", "M10" and "" are refused.
            if ("" != variableList.ElementAt(0).Address)
            {
              if (variableList.ElementAt(0).Address.IndexOf(".") != -1 ||
                   variableList.ElementAt(0).Address.Substring(0, 1).ToUpper() != "D")
              {
                e.Effects = System.Windows.DragDropEffects.None;
              }
            }
            else
            {
              e.Effects = System.Windows.DragDropEffects.None;
            }
          }

        }
        else
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        // Appending to the grid is never allowed. Any other drop position is rewritten to After,
        // so the drop always targets the row below the pointer.
        if (e.DropPosition == DropPosition.Append)
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        e.DropPosition = DropPosition.After;

        e.Handled = true;
      }
      catch
      {
        // Any exception while reading the payload or the view model refuses the drop rather than
        // letting it propagate out of the drag handler.
        e.Effects = System.Windows.DragDropEffects.None;
        e.Handled = true;
      }
    }

    /// <summary>
    /// SingleAxis table DropRecord Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DropRecordEventArgs</param>
    private void gridview5_DropRecord(object sender, DropRecordEventArgs e)
    {
      // The device, count and address checks are not repeated here. Only the payload format is
      // tested before the view model is updated.
      if (e.Data.GetDataPresent("Variable"))
      {
        DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
        List<Variable> variableList = new List<Variable>();
        Dictionary<string, object> vbList = dragDropObject.Data;
        variableList = vbList["Variable"] as List<Variable>;

        PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
        // The update method receives only the column index, so the target row and the dropped
        // variables are handed over through these view-model properties, which are set immediately
        // before the call.
        vm.TargetRowHandle = e.TargetRowHandle;
        vm.DropVariable = variableList;
        // Passes dragDropColumnIndex, which still holds its initial -1 unless it is assigned
        // elsewhere.
        vm.SingleAxisDropVar2UpdatePosition(dragDropColumnIndex);
      }

      // Handled is set even when no "Variable" data is present, so the grid does not reorder
      // records for foreign drags.
      e.Handled = true;
    }
    #endregion

    #region SingleAxisMutiProcess DragDrop Event
    /// <summary>
    /// SingleAxisMutiProcess table DragRecordOver Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DragRecordOverEventArgs</param>
    private void gridview6_DragRecordOver(object sender, DragRecordOverEventArgs e)
    {
      // The same acceptance rules as gridview5_DragRecordOver, applied to the multi-process grid,
      // without the hit-info call and the isDragDrop flag.
      e.Effects = System.Windows.DragDropEffects.None;
      try
      {
        if (e.Data.GetDataPresent("Variable"))
        {
          DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
          List<Variable> variableList = new List<Variable>();
          Dictionary<string, object> vbList = dragDropObject.Data;
          variableList = vbList["Variable"] as List<Variable>;
          DeviceInfoObject tempInfoObject = vbList["DeviceInfo"] as DeviceInfoObject;
          PositionTableViewModel tempVM = this.DataContext as PositionTableViewModel;
          // A variable from another device is refused and the event is handled at once.
          if (tempInfoObject.ID.ToString() != tempVM.DeviceInfoObject.ID.ToString())
          {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
            return;
          }

          e.Effects = System.Windows.DragDropEffects.Copy;
          if (variableList.Count() > 1)
          {
            e.Effects = System.Windows.DragDropEffects.None;
          }
          else
          {
            if ("" != variableList.ElementAt(0).Address)
            {
              if (variableList.ElementAt(0).Address.IndexOf(".") != -1 ||
                   variableList.ElementAt(0).Address.Substring(0, 1).ToUpper() != "D")
              {
                e.Effects = System.Windows.DragDropEffects.None;
              }
            }
            else
            {
              e.Effects = System.Windows.DragDropEffects.None;
            }
          }

        }
        else
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        if (e.DropPosition == DropPosition.Append)
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        e.DropPosition = DropPosition.After;

        e.Handled = true;
      }
      catch
      {
        e.Effects = System.Windows.DragDropEffects.None;
        e.Handled = true;
      }
    }

    /// <summary>
    /// SingleAxisMutiProcess table DropRecord Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DropRecordEventArgs</param>
    private void gridview6_DropRecord(object sender, DropRecordEventArgs e)
    {
      // Hands a dropped variable list and its target row to the view model's multi-process update.
      if (e.Data.GetDataPresent("Variable"))
      {
        DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
        List<Variable> variableList = new List<Variable>();
        Dictionary<string, object> vbList = dragDropObject.Data;
        variableList = vbList["Variable"] as List<Variable>;

        PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
        vm.TargetRowHandle = e.TargetRowHandle;
        vm.DropVariable = variableList;
        vm.SingleAxisMutiDropVar2UpdatePosition(dragDropColumnIndex);
      }

      e.Handled = true;
    }
    #endregion

    #region DoubleAxis DragDrop Event
    /// <summary>
    /// DoubleAxis table DragRecordOver Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DragRecordOverEventArgs</param>
    private void gridview7_DragRecordOver(object sender, DragRecordOverEventArgs e)
    {
      // The double-axis grid uses the identical filter: one D-prefixed address with no dot, from
      // the view model's own device, never appended.
      e.Effects = System.Windows.DragDropEffects.None;
      try
      {
        if (e.Data.GetDataPresent("Variable"))
        {
          DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
          List<Variable> variableList = new List<Variable>();
          Dictionary<string, object> vbList = dragDropObject.Data;
          variableList = vbList["Variable"] as List<Variable>;
          DeviceInfoObject tempInfoObject = vbList["DeviceInfo"] as DeviceInfoObject;
          PositionTableViewModel tempVM = this.DataContext as PositionTableViewModel;
          if (tempInfoObject.ID.ToString() != tempVM.DeviceInfoObject.ID.ToString())
          {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
            return;
          }

          e.Effects = System.Windows.DragDropEffects.Copy;
          if (variableList.Count() > 1)
          {
            e.Effects = System.Windows.DragDropEffects.None;
          }
          else
          {
            if ("" != variableList.ElementAt(0).Address)
            {
              if (variableList.ElementAt(0).Address.IndexOf(".") != -1 ||
                   variableList.ElementAt(0).Address.Substring(0, 1).ToUpper() != "D")
              {
                e.Effects = System.Windows.DragDropEffects.None;
              }
            }
            else
            {
              e.Effects = System.Windows.DragDropEffects.None;
            }
          }

        }
        else
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        if (e.DropPosition == DropPosition.Append)
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        e.DropPosition = DropPosition.After;

        e.Handled = true;
      }
      catch
      {
        e.Effects = System.Windows.DragDropEffects.None;
        e.Handled = true;
      }
    }

    /// <summary>
    /// DoubleAxis table DropRecord Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DropRecordEventArgs</param>
    private void gridview7_DropRecord(object sender, DropRecordEventArgs e)
    {
      // Forwards the drop to DoubleAxisDropVar2UpdatePosition after setting the target row and the
      // dropped list on the view model.
      if (e.Data.GetDataPresent("Variable"))
      {
        DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
        List<Variable> variableList = new List<Variable>();
        Dictionary<string, object> vbList = dragDropObject.Data;
        variableList = vbList["Variable"] as List<Variable>;

        PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
        vm.TargetRowHandle = e.TargetRowHandle;
        vm.DropVariable = variableList;
        vm.DoubleAxisDropVar2UpdatePosition(dragDropColumnIndex);
      }

      e.Handled = true;
    }
    #endregion

    #region DoubleAxisCircle DragDrop Event
    /// <summary>
    /// DoubleAxisCircle table DragRecordOver Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DragRecordOverEventArgs</param>
    private void gridview8_DragRecordOver(object sender, DragRecordOverEventArgs e)
    {
      // The circle grid's drag filter, identical to the other grids', including the forced After
      // drop position.
      e.Effects = System.Windows.DragDropEffects.None;
      try
      {
        if (e.Data.GetDataPresent("Variable"))
        {
          DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
          List<Variable> variableList = new List<Variable>();
          Dictionary<string, object> vbList = dragDropObject.Data;
          variableList = vbList["Variable"] as List<Variable>;
          DeviceInfoObject tempInfoObject = vbList["DeviceInfo"] as DeviceInfoObject;
          PositionTableViewModel tempVM = this.DataContext as PositionTableViewModel;
          if (tempInfoObject.ID.ToString() != tempVM.DeviceInfoObject.ID.ToString())
          {
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;
            return;
          }

          e.Effects = System.Windows.DragDropEffects.Copy;
          if (variableList.Count() > 1)
          {
            e.Effects = System.Windows.DragDropEffects.None;
          }
          else
          {
            if ("" != variableList.ElementAt(0).Address)
            {
              if (variableList.ElementAt(0).Address.IndexOf(".") != -1 ||
                   variableList.ElementAt(0).Address.Substring(0, 1).ToUpper() != "D")
              {
                e.Effects = System.Windows.DragDropEffects.None;
              }
            }
            else
            {
              e.Effects = System.Windows.DragDropEffects.None;
            }
          }

        }
        else
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        if (e.DropPosition == DropPosition.Append)
        {
          e.Effects = System.Windows.DragDropEffects.None;
        }
        e.DropPosition = DropPosition.After;

        e.Handled = true;
      }
      catch
      {
        e.Effects = System.Windows.DragDropEffects.None;
        e.Handled = true;
      }
    }

    /// <summary>
    /// DoubleAxisCircle table DropRecord Event
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">DropRecordEventArgs</param>
    private void gridview8_DropRecord(object sender, DropRecordEventArgs e)
    {
      // Forwards the drop to DoubleAxisCircleDropVar2UpdatePosition, using the same handover as
      // the other DropRecord handlers.
      if (e.Data.GetDataPresent("Variable"))
      {
        DragDropObject dragDropObject = e.Data.GetData("Variable") as DragDropObject;
        List<Variable> variableList = new List<Variable>();
        Dictionary<string, object> vbList = dragDropObject.Data;
        variableList = vbList["Variable"] as List<Variable>;

        PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
        vm.TargetRowHandle = e.TargetRowHandle;
        vm.DropVariable = variableList;
        vm.DoubleAxisCircleDropVar2UpdatePosition(dragDropColumnIndex);
      }

      e.Handled = true;
    }
    #endregion

    #region private void gridview_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
    /// <summary>
    /// 当GridControl完成拖放操作以重新定位记录时发生
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">CompleteRecordDragDropEventArgs</param>
    private void gridview5_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
    {
      // Marks the completion as handled so the grid does no further processing of its own for the
      // finished drag-and-drop. gridview6 to gridview8 below do the same.
      e.Handled = true;
    }

    private void gridview6_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
    {
      e.Handled = true;
    }

    private void gridview7_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
    {
      e.Handled = true;
    }

    private void gridview8_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
    {
      e.Handled = true;
    }
    #endregion
    #endregion

    #region StartRecordDrag Event
    /// <summary>
    /// A row drag cannot start while a cell editor is open in this grid, so an unfinished edit is
    /// not carried into a drag. The three handlers below apply the same rule to their grids.
    /// </summary>
    private void gridview8_StartRecordDrag(object sender, StartRecordDragEventArgs e)
    {
      if (gridview8.ActiveEditor != null)
      {
        e.AllowDrag = false;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The double-axis grid refuses to start a record drag while its ActiveEditor is set.
    /// </summary>
    private void gridview7_StartRecordDrag(object sender, StartRecordDragEventArgs e)
    {
      if (gridview7.ActiveEditor != null)
      {
        e.AllowDrag = false;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The multi-process grid refuses to start a record drag while its ActiveEditor is set.
    /// </summary>
    private void gridview6_StartRecordDrag(object sender, StartRecordDragEventArgs e)
    {
      if (gridview6.ActiveEditor != null)
      {
        e.AllowDrag = false;
        e.Handled = true;
      }
    }

    /// <summary>
    /// The single-axis grid refuses to start a record drag while its ActiveEditor is set.
    /// </summary>
    private void gridview5_StartRecordDrag(object sender, StartRecordDragEventArgs e)
    {
      if (gridview5.ActiveEditor != null)
      {
        e.AllowDrag = false;
        e.Handled = true;
      }
    }
    #endregion

    #region PromptBox Events
    private void PART_Editor_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Opens the drop-down on any left click in the combo box, not only on its button. Senders
      // that are not ComboBoxEdit are ignored.
      var editor = sender as ComboBoxEdit;
      if (editor != null)
        editor.ShowPopup();
    }

    private void DelButton_Click(object sender, RoutedEventArgs e)
    {
      // Re-enables the controls that an invalid cell had locked, so the user can carry on after
      // deleting a row.
      SetEditerEnable();
    }

    /// <summary>
    /// Goto the Position of error on table.
    /// </summary>
    /// <param name="error">error message</param>
    public void GotoPosition(ErrorMessage error)
    {
      // Switches the view model to the error's grid and selects the row that the error names, by
      // setting DelListItem. For single-axis and multi-process errors, error.Row is compared with
      // each row's ItemNumber. For double-axis and circle errors, it is a zero-based position in
      // the list.
      PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
      object delItem = null;
      // The loops do not stop at the first match. If several rows share the ItemNumber, the last
      // one is selected. If none matches, DelListItem is set to null.
      if (error.GroupIndex == (int)AxisModel.SingleAxis_Index)
      {
        vm.AxisModeIndex = (int)AxisModel.SingleAxis_Index;
        foreach (SingleAxis axis in vm.SingleAxisList)
        {
          if (axis.ItemNumber == error.Row)
            delItem = axis;
        }
      }
      else if (error.GroupIndex == (int)AxisModel.SingleAxisMutiProcess_Index)
      {
        vm.AxisModeIndex = (int)AxisModel.SingleAxisMutiProcess_Index;
        foreach (SingleAxisMutiProcess axis in vm.SingleAxisMutiList)
        {
          if (axis.ItemNumber == error.Row)
            delItem = axis;
        }
      }
      else if (error.GroupIndex == (int)AxisModel.DoubleAxis_Index)
      {
        vm.AxisModeIndex = (int)AxisModel.DoubleAxis_Index;
        // Here error.Row counts rows from 0. For example, Row 2 selects the third DoubleAxis in
        // the list.
        int idx = 0;
        foreach (DoubleAxis axis in vm.DoubleAxisList)
        {
          if (idx == error.Row)
            delItem = axis;
          idx++;
        }
      }
      else
      {
        // Any GroupIndex that is not one of the three indexes above is treated as the double-axis
        // circle grid.
        vm.AxisModeIndex = (int)AxisModel.DoubleAxisCircle_Index;
        int idx = 0;
        foreach (DoubleAxisCircle axis in vm.DoubleAxisCircleList)
        {
          if (idx == error.Row)
            delItem = axis;
          idx++;
        }
      }
      // Assigned once after the search, so the view model receives the found row, or null when no
      // row matched.
      vm.DelListItem = delItem;
    }
    #endregion

    #region printControl

    private void OnPrintPreview()
    {
      // The localized title is used for both the preview window title and the document name.
      string printTitle = UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table");
      // Only the grid for the current axis mode is previewed. An AxisModeChoose value outside the
      // four cases does nothing. The dialog is owned by the application's main window.
      switch ((this.DataContext as PositionTableViewModel).AxisModeChoose)
      {
        case AxisMode.SingleAxis:
          this.gridview5.ShowPrintPreviewDialog(System.Windows.Application.Current.MainWindow, printTitle, printTitle);
          break;
        case AxisMode.SingleAxisMutiProcess:
          this.gridview6.ShowPrintPreviewDialog(System.Windows.Application.Current.MainWindow, printTitle, printTitle);
          break;
        case AxisMode.DoubleAxis:
          this.gridview7.ShowPrintPreviewDialog(System.Windows.Application.Current.MainWindow, printTitle, printTitle);
          break;
        case AxisMode.DoubleAxisCircle:
          this.gridview8.ShowPrintPreviewDialog(System.Windows.Application.Current.MainWindow, printTitle, printTitle);
          break;
      }
    }
    #endregion

    private void PART_Editor_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
    {
      // An empty axis selection is always rejected with the out-of-range message.
      if (e.Value == null)
      {
        e.IsValid = false;
        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
        e.Handled = true;
      }
      else
      {
        Axis addressInfoList;
        // Text that does not parse as an Axis value is accepted unchanged. Enum.TryParse also
        // accepts numeric text, and such a number is range-checked the same way.
        if (Enum.TryParse(e.Value.ToString(), out addressInfoList))
        {
          PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
          int enumValue = (int)addressInfoList;
          // Axis values are zero-based against the product's axis count. With ProductAxisNum "4",
          // values 0 to 3 pass and 4 or higher are rejected. ProductAxisNum must be numeric text,
          // or int.Parse throws.
          if (int.Parse(vm.ProductAxisNum) - 1 < enumValue)
          {
            e.IsValid = false;
            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
            e.Handled = true;
          }
        }
      }
    }

    private void gridview5_CellValueChanging(object sender, CellValueChangedEventArgs e)
    {
      // When a single-axis cell is cleared, its numeric field is set to 0 and, where the row keeps
      // a text form, that text is set to "D0". This happens before validation treats the null
      // value as valid.
      if (e.Row != null)
      {
        if (e.Column.Name == "SingleAxis_GoalPosition")
        {
          // The type test keeps rows of other types from being reset. The same check guards each
          // column below.
          if ((e.Row is SingleAxis) && (e.Value == null))
          {
            (e.Row as SingleAxis).GoalPosition = 0;
            (e.Row as SingleAxis).GoalPositionString = "D0";
          }
        }
        if (e.Column.Name == "SingleAxis_GoalVelocity")
        {
          if ((e.Row is SingleAxis) && (e.Value == null))
          {
            (e.Row as SingleAxis).GoalVelocity = 0;
            (e.Row as SingleAxis).GoalVelocityString = "D0";
          }
        }
        // The initial velocity has no text form, so only the number is reset.
        if (e.Column.Name == "SingleAxis_InitialVelocity")
        {
          if ((e.Row is SingleAxis) && (e.Value == null))
          {
            (e.Row as SingleAxis).InitialVelocity = 0;
          }
        }
        if (e.Column.Name == "SingleAxis_AccelerationTime")
        {
          if ((e.Row is SingleAxis) && (e.Value == null))
          {
            (e.Row as SingleAxis).AccelerationTime = 0;
            (e.Row as SingleAxis).AccelerationTimeString = "D0";
          }
        }
        if (e.Column.Name == "SingleAxis_DecelerationTime")
        {
          if ((e.Row is SingleAxis) && (e.Value == null))
          {
            (e.Row as SingleAxis).DecelerationTime = 0;
            (e.Row as SingleAxis).DecelerationTimeString = "D0";
          }
        }
        // Any change of address mode, whatever the new value, clears the initial velocity to 0, so
        // a value entered under the old mode is not kept.
        if (e.Column.Name == "SingleAxis_AddressModeChoies")
        {
          (e.Row as SingleAxis).InitialVelocity = 0;
        }
      }
    }
    /// <summary>
    /// Multi-process counterpart: clearing the goal position, goal velocity or combined acc/dec
    /// time resets the number to 0 and its text to "D0".
    /// </summary>
    private void gridview6_CellValueChanging(object sender, CellValueChangedEventArgs e)
    {
      if (e.Row != null)
      {
        if (e.Column.Name == "SingleAxisMuti_GoalPosition")
        {
          if ((e.Row is SingleAxisMutiProcess) && (e.Value == null))
          {
            (e.Row as SingleAxisMutiProcess).GoalPosition = 0;
            (e.Row as SingleAxisMutiProcess).GoalPositionString = "D0";
          }
        }
        if (e.Column.Name == "SingleAxisMuti_GoalVelocity")
        {
          if ((e.Row is SingleAxisMutiProcess) && (e.Value == null))
          {
            (e.Row as SingleAxisMutiProcess).GoalVelocity = 0;
            (e.Row as SingleAxisMutiProcess).GoalVelocityString = "D0";
          }
        }
        if (e.Column.Name == "SingleAxisMuti_AccelerationDecelerationTime")
        {
          if ((e.Row is SingleAxisMutiProcess) && (e.Value == null))
          {
            (e.Row as SingleAxisMutiProcess).AccelerationDecelerationTime = 0;
            (e.Row as SingleAxisMutiProcess).AccelerationDecelerationTimeString = "D0";
          }
        }
      }
    }
    /// <summary>
    /// Double-axis counterpart: it covers the goal position, goal velocity and acc/dec time in the
    /// same way.
    /// </summary>
    private void gridview7_CellValueChanging(object sender, CellValueChangedEventArgs e)
    {
      if (e.Row != null)
      {
        if (e.Column.Name == "DoubleAxis_GoalPosition")
        {
          if ((e.Row is DoubleAxis) && (e.Value == null))
          {
            (e.Row as DoubleAxis).GoalPosition = 0;
            (e.Row as DoubleAxis).GoalPositionString = "D0";
          }
        }
        if (e.Column.Name == "DoubleAxis_GoalVelocity")
        {
          if ((e.Row is DoubleAxis) && (e.Value == null))
          {
            (e.Row as DoubleAxis).GoalVelocity = 0;
            (e.Row as DoubleAxis).GoalVelocityString = "D0";
          }
        }
        if (e.Column.Name == "DoubleAxis_AccelerationDecelerationTime")
        {
          if ((e.Row is DoubleAxis) && (e.Value == null))
          {
            (e.Row as DoubleAxis).AccelerationDecelerationTime = 0;
            (e.Row as DoubleAxis).AccelerationDecelerationTimeString = "D0";
          }
        }
      }
    }
    /// <summary>
    /// Circle counterpart: the goal position and tangential velocity reset both forms, and the
    /// circle offset resets only the number.
    /// </summary>
    private void gridview8_CellValueChanging(object sender, CellValueChangedEventArgs e)
    {
      if (e.Row != null)
      {
        if (e.Column.Name == "DoubleAxisCircle_GoalPosition")
        {
          if ((e.Row is DoubleAxisCircle) && (e.Value == null))
          {
            (e.Row as DoubleAxisCircle).GoalPosition = 0;
            (e.Row as DoubleAxisCircle).GoalPositionString = "D0";
          }
        }
        if (e.Column.Name == "DoubleAxisCircle_TangentialVelocity")
        {
          if ((e.Row is DoubleAxisCircle) && (e.Value == null))
          {
            (e.Row as DoubleAxisCircle).TangentialVelocity = 0;
            (e.Row as DoubleAxisCircle).TangentialVelocityString = "D0";
          }
        }
        if (e.Column.Name == "DoubleAxisCircle_CircleOffset")
        {
          // The circle offset is stored only as a number, so clearing it sets just CircleOffset to
          // 0.
          if ((e.Row is DoubleAxisCircle) && (e.Value == null))
          {
            (e.Row as DoubleAxisCircle).CircleOffset = 0;
          }
        }
      }
    }

    private void comboBoxEdit_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      // After the axis-mode popup closes, every row in the list for the selected mode has
      // NullTextStr cleared and then SetNullText called. The assignment comes first, so
      // SetNullText runs with the empty string.
      PositionTableViewModel vm = this.DataContext as PositionTableViewModel;
      // SelectedIndex is compared with the AxisModel index values, which assumes the combo items
      // are in the same order.
      if (comboBoxEdit.SelectedIndex == (int)AxisModel.SingleAxis_Index)
      {

        foreach (SingleAxis axis in vm.SingleAxisList)
        {
          axis.NullTextStr = string.Empty;
          axis.SetNullText();
        }
      }
      else if (comboBoxEdit.SelectedIndex == (int)AxisModel.SingleAxisMutiProcess_Index)
      {
        foreach (SingleAxisMutiProcess axis in vm.SingleAxisMutiList)
        {
          axis.NullTextStr = string.Empty;
          axis.SetNullText();
        }
      }
      else if (comboBoxEdit.SelectedIndex == (int)AxisModel.DoubleAxis_Index)
      {
        foreach (DoubleAxis axis in vm.DoubleAxisList)
        {
          axis.NullTextStr = string.Empty;
          axis.SetNullText();
        }
      }
      else
      {
        // Any index other than the first three, including -1 when nothing is selected, goes to the
        // double-axis circle list.
        foreach (DoubleAxisCircle axis in vm.DoubleAxisCircleList)
        {
          axis.NullTextStr = string.Empty;
          axis.SetNullText();
        }
      }
    }
  }
}
