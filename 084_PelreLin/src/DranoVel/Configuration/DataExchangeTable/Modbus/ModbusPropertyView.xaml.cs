/*
 * Code-behind for a WPF control that edits the properties of one Modbus data-exchange row. Create
 * builds the control, wraps the row in a ModbusPropertyViewModel, attaches four register-table
 * view models (local read and write, remote read and write), and sets the DataContext last. For
 * each remote table, a standard slave gets a plain register table and any other Modbus row gets a
 * standard-Modbus reference view. The four validation handlers pass the editor text to matching
 * check methods on the view model and mark a failed input as critical with the message that method
 * returns.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Windows.Controls;
using PelreLin.DranoVel.DevExpressExtension;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// ModbusPropertyView.xaml 的互動邏輯
    /// </summary>
    public partial class ModbusPropertyView : UserControl
    {
        /// <summary>
        /// Null whenever the DataContext is not a ModbusPropertyViewModel, which is why every
        /// validation handler checks it first.
        /// </summary>
        public ModbusPropertyViewModel ViewModel => DataContext as ModbusPropertyViewModel;

        public ModbusPropertyView()
        {
            InitializeComponent();
        }

        public static ModbusPropertyView Create(ICommonData rowData)
        {
            var result = new ModbusPropertyView();
            var viewModel = new ModbusPropertyViewModel(rowData);
            // Both local tables share one localized title and both remote tables share the other.
            var localStartAddress = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_LOCAL_START_ADDRESS");
            var remoteStartAddress= UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_REMOTE_START_ADDRESS");

            var readLocalDataType = rowData.GetSelectedReadDataType();
            // Only the local tables see this substitution: a row whose read type is DeviceNative
            // gets a UINT16 local read table, but its remote read table is still built from the
            // unconverted GetSelectedReadDataType().
            if (readLocalDataType== Product.DDF.Parser.Type.DeviceNative)
            {
                readLocalDataType = Product.DDF.Parser.Type.UINT16; //Read DataType Fixed - 注意此處屬於連動設定
            }
            var writeLocalDataType = rowData.GetSelectedWriteDataType();
            if (writeLocalDataType == Product.DDF.Parser.Type.DeviceNative)
            {
                writeLocalDataType = Product.DDF.Parser.Type.UINT16; //Write DataType Fixed - 注意此處屬於連動設定
            }
            
            // The view model's ChangeSelectedDataType is handed in as a callback together with the
            // row's length list, so the local tables can report type changes back to the view
            // model.
            viewModel.ReadLocalRegisterTableViewModel = new RegisterTableViewModel(rowData.RegisterTables.ReadLocalRegTableList, readLocalDataType, rowData.ReadLocalReg,
                localStartAddress, true, RWAttribute.Read, viewModel.ChangeSelectedDataType, rowData.ReadLengthList);

            viewModel.WriteLocalRegisterTableViewModel = new RegisterTableViewModel(rowData.RegisterTables.WriteLocalRegTableList, writeLocalDataType, rowData.WriteLocalReg,
                localStartAddress, true, RWAttribute.Write, viewModel.ChangeSelectedDataType, rowData.WriteLengthList);


            // The view model itself is passed as the IRegisterTableData for the remote tables, and
            // the result may be null.
            viewModel.ReadRemoteRegisterTableViewModel = CreateReadRemoteRegisterTableViewModel(remoteStartAddress, rowData, viewModel);
            viewModel.WriteRemoteRegisterTableViewModel = CreateWriteRemoteRegisterTableViewModel(remoteStartAddress, rowData, viewModel);

            // Assigned only after all four tables are attached, so the bound view sees a fully
            // built view model.
            result.DataContext = viewModel;
            return result;
        }

        /// <summary>
        /// Returns a RegisterTableViewModel for a standard slave, a
        /// StandardModbusReferenceViewModel for any other ModbusData row, and null when the remote
        /// read list is null or the row fits neither case. registerTableData is used only in the
        /// ModbusData branch.
        /// </summary>
        public static object CreateReadRemoteRegisterTableViewModel(string groupBoxTitle, ICommonData rowData, IRegisterTableData registerTableData)
        {
            object result = null;
            var registerUnitList = rowData.RegisterTables.ReadRemoteRegTableList;
            var slaveProductClass = rowData.SlaveProductClass;

            if (registerUnitList != null)
            {
                if (slaveProductClass == ProductClassCode.SlaveStandard)
                {
                    // The standard slave table gets no callback and no length list, unlike the
                    // local tables.
                    result = new RegisterTableViewModel(rowData.RegisterTables.ReadRemoteRegTableList, rowData.GetSelectedReadDataType(),
                        rowData.ReadRemoteReg, groupBoxTitle, true, RWAttribute.Read, null);
                }
                else if(rowData is ModbusData)
                {
                    // The as-cast cannot yield null here because the is check has just passed.
                    var standardRegType = (rowData as ModbusData).StandardModbusRegReadType;
                    result = new StandardModbusReferenceViewModel(rowData.RegisterTables.ReadRemoteRegTableList, rowData.GetSelectedReadDataType(),
                                rowData.ReadRemoteReg, standardRegType, groupBoxTitle, RWAttribute.Read, registerTableData);
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors the read variant, using the remote write list, the write data type and
        /// StandardModbusRegWriteType.
        /// </summary>
        public static object CreateWriteRemoteRegisterTableViewModel(string groupBoxTitle, ICommonData rowData, IRegisterTableData registerTableData)
        {
            object result = null;
            var registerUnitList = rowData.RegisterTables.WriteRemoteRegTableList;
            var slaveProductClass = rowData.SlaveProductClass;

            if (registerUnitList != null)
            {
                if (slaveProductClass == ProductClassCode.SlaveStandard)
                {
                    result = new RegisterTableViewModel(rowData.RegisterTables.WriteRemoteRegTableList, rowData.GetSelectedWriteDataType(),
                        rowData.WriteRemoteReg, groupBoxTitle, true, RWAttribute.Write, null);
                }
                else if (rowData is ModbusData)
                {
                    var standardRegType = (rowData as ModbusData).StandardModbusRegWriteType;
                    result = new StandardModbusReferenceViewModel(rowData.RegisterTables.WriteRemoteRegTableList, rowData.GetSelectedWriteDataType(),
                                rowData.WriteRemoteReg, standardRegType, groupBoxTitle, RWAttribute.Write, registerTableData);
                }
            }
            return result;
        }

        private void UpdateCycle_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            string ErrMsg = null;
            // Takes the value only if it is already a string, so a value of any other type reaches
            // the check as null.
            string updateCycleString = e.Value as string;

            // With no view model there is nothing to check against, so the input is left valid.
            if (ViewModel == null)
            {
                return;
            }

            // The check returns false on a bad format and fills ErrMsg through the ref argument,
            // which becomes the shown error.
            if (!ViewModel.CheckUpdateCycleTextFormat(updateCycleString, ref ErrMsg))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ErrMsg;
            }
        }

		private void ConnectionTimeout_TextEdit_Validate(object sender, ValidationEventArgs e)
		{
			string ErrMsg = null;
			// Same string-only conversion as the update cycle handler, so a non-string value is
			// checked as null.
			string connTimeoutString = e.Value as string;

            if (ViewModel == null)
            {
                return;
            }

            // Applies the same pattern as the update cycle handler, delegating the format rule to
            // the view model.
            if (!ViewModel.CheckConnectionTimeoutTextFormat(connTimeoutString, ref ErrMsg))
			{
				e.IsValid = false;
				e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
				e.ErrorContent = ErrMsg;
			}
		}

        private void ReadLength_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            string ErrMsg = null;
            // ToString lets a numeric editor value reach the check as text, and a null value stays
            // null.
            string ReadLengthString = e.Value?.ToString();

            if (ViewModel == null)
            {
                return;
            }

            // Fails the input as critical when the view model's read-length check rejects it.
            if (!ViewModel.CheckReadLengthTextFormat(ReadLengthString, ref ErrMsg))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ErrMsg;
            }
        }

        private void WriteLength_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            string ErrMsg = null;
            // Converted the same way as the read length, so numeric values are checked as text.
            string WriteLengthString = e.Value?.ToString();

            if (ViewModel == null)
            {
                return;
            }

            // Fails the input as critical when the view model's write-length check rejects it.
            if (!ViewModel.CheckWriteLengthTextFormat(WriteLengthString, ref ErrMsg))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ErrMsg;
            }
        }
    }
}
