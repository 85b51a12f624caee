/*
 * Builds and manages the rows of a parameter-settings grid. For each requested parameter number it
 * looks up the parameter's description in the DDF info and the parameter's current value. It then
 * creates one VM_ParameterSetting row for the parameter, or rows for its bit parts when the
 * parameter itself yields none. The rows sit in a BindingList that a grid can bind to directly,
 * and every row's PropertyChanged is routed to the RefreshDataSource callback so any edit asks the
 * view to redraw. The grid asks per cell for colour, editability and IME mode, and these calls are
 * answered by the row itself. Dispose detaches the handlers and disposes each row.
 */
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.ViewModel;
using SolsaVel.ViewModel;
using SolsaVel.ViewModel.DdfGeneralPageParameterSetting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ParameterSettingTextEditDecimalBitPar = SolsaVel.ViewModel.DdfGeneralPageParameterSetting.ParameterSettingTextEditDecimalBitPar;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewController
    {
        #region ForBinding
        /// <summary>
        /// Filled only by the constructor and never cleared here; Dispose releases the rows but
        /// leaves them in the list.
        /// </summary>
        public BindingList<VM_ParameterSetting> ViewModelList { get; } = new BindingList<VM_ParameterSetting>();
        /// <summary>
        /// Invoked on every PropertyChanged of any row. It is null until the view assigns it, and
        /// changes raised before that are ignored through the null-conditional call.
        /// </summary>
        public Action RefreshDataSource { get; set; }
        #endregion

        /// <summary>
        /// Holds every value of the device. Rows find their own value in it by Param_N, and some
        /// row types receive the whole collection as well.
        /// </summary>
        private IEnumerable<IDdfParameterValue> _ddfParameterValues = null;
        /// <summary>
        /// Parameter numbers in display order; a null list yields an empty grid.
        /// </summary>
        private IEnumerable<uint> _paramNoList = null;
        private IDdfInfo _ddfInfo = null;

        /// <summary>
        /// All three arguments are kept as given and the rows are built at once, so
        /// RefreshDataSource can only be set after construction has finished.
        /// </summary>
        public ViewController(IDdfInfo ddfInfo, IEnumerable<IDdfParameterValue> ddfParameterValues, IEnumerable<uint> paramNoList)
        {
            _ddfInfo = ddfInfo;
            _ddfParameterValues = ddfParameterValues;
            _paramNoList = paramNoList;
            InitializeViewModel();
        }

        #region Dispose
        /// <summary>
        /// Unhooks ViewModel_PropertyChanged from each row before disposing it, so later changes on
        /// that row no longer reach RefreshDataSource.
        /// </summary>
        public void Dispose()
        {
            /* Close Events */
            ViewModelList.ForEach(x =>
            {
                x.PropertyChanged -= ViewModel_PropertyChanged;
                x.Dispose();
            });
        }
        #endregion

        /* Method */
        #region GetCellColor
        public (CellForeColor foreColor, CellBackColor backColor) GetCellColor(VM_ParameterSetting viewModel, string columnFieldName)
        {
            // Delegates to the row, passing false as the second argument for every column.
            return viewModel.GetCellColor(columnFieldName, false);
        }
        #endregion
        #region IsCellEditable
        public bool IsCellEditable(VM_ParameterSetting viewModel, string columnFieldName)
        {
            // Same delegation as GetCellColor, with false fixed as the second argument.
            return viewModel.IsCellEditable(columnFieldName, false);
        }
        #endregion
        #region GetCellImeMode
        public ImeMode GetCellImeMode(VM_ParameterSetting viewModel, string columnFieldName)
        {
            // Only the SetValue column gets an IME mode; every other column leaves the input
            // method untouched.
            if (columnFieldName != nameof(VM_ParameterSetting.SetValue))
            {
                return ImeMode.NoControl;
            }
            // A Normal row whose field is Float, for example, gets Disable. A Normal MemoString
            // row, or any row with another ControlType, falls through to NoControl.
            if ((viewModel.ControlType == ControlType.Normal) &&
                (viewModel.FieldType != FieldType.UnicodeString) &&
                (viewModel.FieldType != FieldType.TextEdit_String) &&
                (viewModel.FieldType != FieldType.MemoString))
            {
                return ImeMode.Disable;
            }
            return ImeMode.NoControl;
        }
        #endregion


        /* Helper Method */
        #region InitializeViewModel
        // Initial PLC Setting ViewModel
        private void InitializeViewModel()
        {
            // With no parameter numbers the list stays empty and nothing is subscribed.
            if (_paramNoList == null)
            {
                return;
            }
            foreach (var param_N in _paramNoList)
            {
                // First throws InvalidOperationException when a number is missing from
                // ParameterList. The call sits outside the try, so such a number ends the whole
                // build instead of being skipped.
                var parameter = _ddfInfo.Parameter.ParameterList.First(x => x.Id == param_N);
                // Only OverflowException is caught, and it skips this parameter with no row. A
                // NotSupportedException from GetViewModel for an unmapped field type is not caught
                // here and leaves the constructor.
                try
                {
                    var field = parameter.Field.ChangeToEnum<FieldType>();
                    // The value is matched by number; with no match GetViewModel receives null and
                    // returns null.
                    var viewModel = GetViewModel(field, parameter, _ddfParameterValues.FirstOrDefault(x => x.Param_N == param_N));
                    // A non-null row means the parameter is shown as a single row and its bit
                    // parts are not visited.
                    if (viewModel != null)
                    {
                        AddViewModel(viewModel);
                        continue;
                    }
                    // Reached when the parameter-level call returned null, which with the shown
                    // switch means either no value exists or the field is
                    // PLC_Recipe_File_Directory. With no value every bit-part call also returns
                    // null. Bit rows are therefore added only for a directory-type parameter that
                    // has a value, and they all share that one value object.
                    foreach (var parameterBitPar in parameter.BitParList)
                    {
                        try
                        {
                            // field is reused for each bit part. A bit part whose conversion
                            // raises OverflowException is skipped on its own, while the remaining
                            // bit parts are still processed.
                            field = parameterBitPar.Field.ChangeToEnum<FieldType>();
                        }
                        catch (OverflowException)
                        {
                            continue;
                        }
                        // This call matches the IBitPar overload. The trailing id argument is the
                        // parent's number, cast from uint to int. A null value here adds no row.
                        viewModel = GetViewModel(field, parameterBitPar, _ddfParameterValues.FirstOrDefault(x => x.Param_N == parameter.Id), (int)parameter.Id);
                        // Bit rows are appended in BitParList order. An unsupported bit field type
                        // throws NotSupportedException from the bit-part overload, and only the
                        // outer OverflowException catch surrounds it.
                        if (viewModel != null)
                        {
                            AddViewModel(viewModel);
                        }
                    }
                }
                catch (OverflowException) { }
            }
        }

        #endregion
        #region AddViewModel
        // Add Vm
        private void AddViewModel(VM_ParameterSetting viewModel)
        {
            // Subscribing before adding means the row is already wired to the refresh callback
            // when the grid first sees it.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModelList.Add(viewModel);
        }
        #endregion

        #region ViewModel_PropertyChanged
        // View Model PropertyChanged
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sender and property name are ignored; any change on any row triggers a full refresh.
            RefreshDataSource?.Invoke();
        }
        #endregion

        #region GetViewModel                
        /// <summary>
        /// Bit-part overload: it handles four field types, and each row is built from the bit-part
        /// description together with the parent's value.
        /// </summary>
        private VM_ParameterSetting GetViewModel(FieldType fieldType, IBitPar parameter, IDdfParameterValue ddfParameterValue, int paramN)
        {
            // A missing value gives no row, which InitializeViewModel treats as nothing to add.
            if (ddfParameterValue == null)
            {
                return null;
            }
            switch (fieldType)
            {
                case FieldType.Decimal: // Dec
                    return new ParameterSettingTextEditDecimalBitPar(parameter, ddfParameterValue);
                case FieldType.ComboPar:
                    return new ParameterSettingComboBitPar(parameter, ddfParameterValue);
                case FieldType.CheckBoxPar:
                    return new ParameterSettingCheckBoxBitPar(parameter, ddfParameterValue);
                case FieldType.ComboParTimeZone:
                    return new ParameterSettingComboParTimeZoneBitPar(parameter, ddfParameterValue);
            }
            // Any other field type is rejected here, including types the parameter-level overload
            // accepts.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Parameter-level overload: the returned row type decides the editor. Null means the
        /// parameter has no row of its own, and InitializeViewModel then tries its bit parts.
        /// </summary>
        private VM_ParameterSetting GetViewModel(FieldType fieldType, IParameterInfo parameter, IDdfParameterValue ddfParameterValue, bool isRedundant = false)
        {
            if (ddfParameterValue == null)
            {
                return null;
            }
            switch (fieldType)
            {
                case FieldType.Decimal: // Dec
                    return new ParameterSettingTextEditDecimal(ddfParameterValue);
                case FieldType.Hex4: // HEX 4 byte
                    return new ParameterSettingTextEditDecimal(ddfParameterValue);
                case FieldType.Float: // float
                    return new ParameterSettingTextEditFloat(ddfParameterValue);
                case FieldType.Double: // double
                    return new ParameterSettingTextEditDouble(ddfParameterValue);
                case FieldType.Decimal_Readonly:
                    return new ParameterSettingTextEdit8(ddfParameterValue);
                case FieldType.IPv4: // IP
                    return new ParameterSettingTextEditIp(ddfParameterValue);
                case FieldType.MAC:
                    return new ParameterSettingTextEditMac(ddfParameterValue);
                case FieldType.TextEdit_String: // String
                    return new ParameterSettingTextEditString(ddfParameterValue);
                case FieldType.UnicodeString: // String
                case FieldType.UnicodeString_LimitAnsi:
                    return new ParameterSettingTextUnicodeString(ddfParameterValue);
                case FieldType.MemoString: // Memo String
                    return new ParameterSettingMemoString(ddfParameterValue);
                case FieldType.ComboParTimeZone:
                    return new ParameterSettingComboParTimeZone(ddfParameterValue);
                case FieldType.ComboPar:
                    return new ParameterSettingComboPar(ddfParameterValue);
                case FieldType.CheckBoxPar:
                    return new ParameterSettingCheckBoxPar(ddfParameterValue);

                case FieldType.Latch_Device_Start_Address:
                    // This case, and the Field130, Field131, Field132, Field134 and Field136
                    // cases, also pass the full value collection, so those rows can see other
                    // parameters' values as well as their own.
                    return new ParameterSettingButtonEditLatchDeviceStartAddress(_ddfParameterValues, ddfParameterValue);
                case FieldType.Latch_Device_End_Address:
                    return new ParameterSettingTextEditLatchDeviceEndAddress(ddfParameterValue);

                case FieldType.ComboRepeat:
                    return new ParameterSettingComboboxNoRepeat(ddfParameterValue);
                case FieldType.BitValueAddress: 
                    return new ParameterSettingButtonEditBitValue(ddfParameterValue);
                case FieldType.BitValueState:
                    return new ParameterSettingTextEditBitValue(ddfParameterValue);
                case FieldType.WordAddress:
                    return new ParameterSettingButtonEditWordAddress(ddfParameterValue);
                case FieldType.WordTriggerState:
                    return new ParameterSettingTextEditWordTriggerState(ddfParameterValue);
                case FieldType.WordValue:
                    return new ParameterSettingTextEditWordValue(ddfParameterValue);
                case FieldType.Socket_Function_Address:
                    return new ParameterSettingButtonEditSocketFunctionAddress(ddfParameterValue);
                case FieldType.Socket_Function_Index:
                    return new ParameterSettingTextEditSocketFunctionAddress(ddfParameterValue);

                case FieldType.ICP_Username:
                    return new ParameterSettingButtonEditUserName(ddfParameterValue);
                case FieldType.ICP_Password:
                    return new ParameterSettingTextEditPasswordReadonly(ddfParameterValue);
                case FieldType.ICP_Password_Original:
                    return new ParameterSettingTextEditPassword(ddfParameterValue);
                case FieldType.PlcDeviceAddress:
                    return new ParameterSettingButtonEditPLCDeviceAddress(ddfParameterValue);
                case FieldType.PlcDeviceLength:
                    return new ParameterSettingTextEditPLCDeviceLength(ddfParameterValue);
                case FieldType.RTUBitValueAddress: // MX
                    return new ParameterSettingButtonEditRTUBitValueAddress(ddfParameterValue);
                case FieldType.RTUBitValueLength: // MY
                    return new ParameterSettingTextEditRTUBitValueLength(ddfParameterValue);

                case FieldType.PLC_Recipe_File_Directory: // Directory
                    // Returning null while a value exists is the case that makes
                    // InitializeViewModel build rows from the parameter's bit parts instead.
                    return null;
                case FieldType.DAddress: // DAddress
                    return new ParameterSettingButtonEditDAddress(ddfParameterValue);
                case FieldType.DLength: // DLength
                    return new ParameterSettingTextEditDLength(ddfParameterValue);

                case FieldType.Field104:
                    return new ParameterSettingButtonEdit104(ddfParameterValue);
                case FieldType.Field105:
                    return new ParameterSettingTextEdit105(ddfParameterValue);
                case FieldType.Field106:
                    return new ParameterSettingTextEdit106(ddfParameterValue);
                case FieldType.Field107:
                    return new ParameterSettingButtonEdit107(ddfParameterValue);
                case FieldType.Field108:
                    return new ParameterSettingTextEdit108(ddfParameterValue);
                case FieldType.Field109:
                    return new ParameterSettingTextEdit109(ddfParameterValue);
                case FieldType.Field129: // TriggerName
                    return new ParameterSettingTextEditTriggerName(ddfParameterValue);
                case FieldType.Field130: // TriggerMode
                    return new ParameterSettingTextEditTriggerMode(_ddfParameterValues, ddfParameterValue);
                case FieldType.Field131: // TriggerAttached
                    return new ParameterSettingTextEditTriggerAttached(_ddfParameterValues, ddfParameterValue);
                case FieldType.Field132: // Ip Begin
                    return new ParameterSettingTextEditIpBegin(_ddfParameterValues, ddfParameterValue);
                case FieldType.Field133: // Ip End
                    return new ParameterSettingTextEditIpEnd(ddfParameterValue);
                case FieldType.Field134: // Remote Run Begin
                    return new ParameterSettingTextEditRemoteRunBegin(_ddfParameterValues, ddfParameterValue);
                case FieldType.Field135: // Remote Run End
                    return new ParameterSettingTextEditRemoteRunEnd(ddfParameterValue);
                case FieldType.Field136: // Sampling Date: Month
                    return new ParameterSettingButtonEditDateMonth(_ddfParameterValues, ddfParameterValue);
                case FieldType.Field137: // Sampling Date: Day
                    return new ParameterSettingButtonEditDateDay(ddfParameterValue);
            }
            // Field types not listed throw NotSupportedException, which InitializeViewModel lets
            // propagate out of the constructor.
            throw new NotSupportedException();
        }
        #endregion        
    }
}
