/*
 * Three WPF code-behind classes for network topology screens hook DevExpress validation and sort
 * events and pass the real checks to the view model in each control's DataContext. The two grid
 * handlers find the edited row and pick which column and fieldbus cases to check. They pass the
 * typed text to the view model's CheckAndUpdateInputValueForParameter and turn the returned
 * message into an error marker on the cell. The IP setting editors store a validity flag on the
 * view model for each field, as well as setting the editor's own result. The line table also sorts
 * columns with a natural comparison, so digit runs compare by number instead of by character.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using PelreLin.DranoVel.ProjectFile.Latest;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework;
using System;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkDeviceListTableView.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkDeviceListTableView : UserControl
    {
        public NetworkDeviceListTableView()
        {

            this.InitializeComponent();
        }

        /// <summary>
        /// Cell validation for the port list grid. The handler sets the error fields on e only in
        /// the cases below, so every other column and fieldbus combination passes without a check.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            // With no NetworkDeviceListTableViewModel as DataContext, nothing is checked and the
            // edit is accepted as it is.
            var viewModel = DataContext as NetworkDeviceListTableViewModel;
            if(viewModel == null)
            {
                return;
            }
            if (e != null)
            {
                // The sender must be a TableView whose Grid is a GridControl, and the row at
                // e.RowHandle must be a PortListTableRowModel; any other row type skips
                // validation.
                var lineData = ((sender as TableView).Grid as GridControl).GetRow(e.RowHandle) as PortListTableRowModel;
                if (lineData != null)
                {
                    List<FieldbusType> fieldBusList = new List<FieldbusType>();

                    // FieldbusType holds one or more enum descriptions joined by commas. Each part
                    // is trimmed and mapped back to its FieldbusType value, so two descriptions
                    // give a two-item list.
                    lineData.FieldbusType.Split(',').ToList().ForEach(str => 
                    {
                        fieldBusList.Add(EnumHelper.GetEnumFromDescription<FieldbusType>(str.Trim()));
                    });

                    // StationSubInfo is rejected whatever value is typed when the row hides its
                    // parameter button. It is marked Information rather than Critical, to show
                    // that the field is read-only rather than wrong.
                    if (e.Column.FieldName == "RowData.Row.StationSubInfo")
                    {
                        if (lineData.NWParaButtonInfoVisible == false)
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("NWC_PARAMETER_READONLY");
                        }
                    }                     

                    // Only two pairs go to the view model: StationInfo on a DeviceNet slave or
                    // master port, and IPAddress on an EtherNet/IP scanner or adapter port.
                    if ((e.Column.FieldName == "RowData.Row.StationInfo" && (fieldBusList.Contains(FieldbusType.DeviceNetSlave) || fieldBusList.Contains(FieldbusType.DeviceNetMaster))) ||
                        (e.Column.FieldName == "RowData.Row.IPAddress" && (fieldBusList.Contains(FieldbusType.EtherNetIPScanner) || fieldBusList.Contains(FieldbusType.ETHERNETIP_ADAPTER))))
                    {
                        string portID = lineData.PortID;
                        var deviceModel = lineData.DeviceModel;
                        if (deviceModel != null)
                        {
                            // A null cell value becomes an empty string, so the view model always
                            // receives a string.
                            string inputValue = string.Empty;
                            if (e.Value != null)
                            {
                                inputValue = e.Value.ToString();
                            }
                            // The view model checks the value and may write it into the device
                            // model. A null or empty return means the value was accepted. The
                            // message is also kept in ErrorMessage, which is cleared on success.
                            string errorMessage = viewModel.CheckAndUpdateInputValueForParameter(deviceModel, portID, inputValue, fieldBusList);
                            viewModel.ErrorMessage = errorMessage;
                            if (!string.IsNullOrEmpty(errorMessage))
                            {
                                e.IsValid = false;
                                // The localized read-only text is matched as a substring of the
                                // message to choose the marker type: Information for read-only and
                                // Critical for all other failures.
                                if (errorMessage.Contains(UIFrameworkManager.LanguageManager.GetString("NWC_PARAMETER_READONLY")))
                                {
                                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                                }
                                else
                                {
                                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                }
                                // Only the text shown on the cell rewrites the hex range to
                                // decimal. viewModel.ErrorMessage keeps the message unchanged.
                                e.ErrorContent = errorMessage.Replace("0x0001~0x007F", "1~127");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// NetworkIPSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkIPSettingView : UserControl
    {
        public NetworkIPSettingView()
        {
            InitializeComponent();
        }

        #region Validate UI
        
        /// <summary>
        /// Cached view model shared by all four validators. It is filled from DataContext on the
        /// first validation and then kept, even if DataContext changes later.
        /// </summary>
        private NetworkIPSettingViewModel viewModel;

        /// <summary>
        /// txtEdit_IPConfig
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEdit_IPConfig_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Takes the cached view model, or casts DataContext on first use. With neither, the
            // editor's own validation result is left unchanged.
            viewModel = viewModel ?? (this.DataContext as NetworkIPSettingViewModel);
            if (viewModel == null)
            {
                return;
            }
            // A null, empty or whitespace-only value makes IP Config invalid, so this field is
            // required.
            if (e != null)
            {
                //IP Config 必填檢驗
                viewModel.IPConfig_IsValid = !string.IsNullOrWhiteSpace(e.Value?.ToString());

                // The editor result and the IPConfig_IsValid flag on the view model are kept
                // equal, so the view model can read field validity without reaching into the
                // editor.
                e.IsValid = viewModel.IPConfig_IsValid;
                if (viewModel.IPConfig_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                }

                // Setting Handled marks the editor's validation as handled by this method.
                e.Handled = true;
            }
        }

        /// <summary>
        /// txtEdit_IPAddress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEdit_IPAddress_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            viewModel = viewModel ?? (this.DataContext as NetworkIPSettingViewModel);
            if (viewModel == null)
            {
                return;
            }

            // A null value skips the check, so IPAddress_IsValid keeps whatever the last non-null
            // value set.
            if (e != null && e.Value != null)
            {
                // The view model checks the text by the name of its input property. A non-blank
                // returned string is the error to show, and a blank one means the address is
                // valid.
                string errorContent = viewModel.CheckIsValidInputValue(nameof(viewModel.Input_IPAddress), e.Value.ToString());
                viewModel.IPAddress_IsValid = string.IsNullOrWhiteSpace(errorContent);

                e.IsValid = viewModel.IPAddress_IsValid;
                if (viewModel.IPAddress_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// txtEdit_Mask
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEdit_Mask_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            viewModel = viewModel ?? (this.DataContext as NetworkIPSettingViewModel);
            if (viewModel == null)
            {
                return;
            }

            if (e != null && e.Value != null)
            {
                // Same pattern as the address check, with the subnet mask property name and the
                // SubnetMask_IsValid flag. A null value again leaves the flag as it was.
                string errorContent = viewModel.CheckIsValidInputValue(nameof(viewModel.Input_SubnetMask), e.Value.ToString());
                viewModel.SubnetMask_IsValid = string.IsNullOrWhiteSpace(errorContent);

                e.IsValid = viewModel.SubnetMask_IsValid;
                if (viewModel.SubnetMask_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// txtEdit_GWay
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtEdit_GWay_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            viewModel = viewModel ?? (this.DataContext as NetworkIPSettingViewModel);
            if (viewModel == null)
            {
                return;
            }

            if (e != null && e.Value != null)
            {
                // Same pattern for the gateway. The view model's result decides Gateway_IsValid
                // and the message on the editor.
                string errorContent = viewModel.CheckIsValidInputValue(nameof(viewModel.Input_Gateway), e.Value.ToString());
                viewModel.Gateway_IsValid = string.IsNullOrWhiteSpace(errorContent);

                e.IsValid = viewModel.Gateway_IsValid;
                if (viewModel.Gateway_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                }

                e.Handled = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// NetworkLineTableView.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkLineTableView : UserControl
    {
        public NetworkLineTableView()
        {
            this.InitializeComponent();
            // This control makes its own view model instead of taking one from its parent, so
            // GridColumn_Validate below always finds a NetworkLineTableViewModel.
            this.DataContext = new NetworkLineTableViewModel();
        }

        #region CustomSortEvents       
        /// <summary>
        /// Replaces the grid's default ordering for the columns this handler is attached to with
        /// the natural comparison below.
        /// </summary>
        private void GridControl_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            e.Result = CustomCompare(e.Value1, e.Value2);
            e.Handled = true;
        }

        /// <summary>
        /// To Compare Every Property Which Include Number Value
        /// Example : Slave_0_0_9 -> Result : Slave_0_0_9
        ///           Slave_0_0_1 -> Result : Slave_0_0_1
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int CustomCompare(object x, object y)
        {
            // If either value is not a string, the pair is treated as equal (0).
            string strx = x as string;
            if (strx == null)
            {
                return 0;
            }
            string stry = y as string;
            if (stry == null)
            {
                return 0;
            }
            int lx = strx.Length;
            int ly = stry.Length;

            int index1 = 0, index2 = 0;
            // Each pass cuts the next run from both strings. A run is a block of characters that
            // are all digits or all non-digits. The runs are compared, and the first difference
            // decides the order.
            while (index1 < lx && index2 < ly)
            {
                char ch1 = strx[index1];
                char ch2 = stry[index2];

                // The buffers are sized to the whole string, so a run can never overflow them,
                // even when one run covers the full length.
                char[] space1 = new char[lx];
                int loc1 = 0;
                char[] space2 = new char[ly];
                int loc2 = 0;
                // Collects characters while each has the same digit-ness as the run's first
                // character. It stops at a change of kind or at the end of the string.
                do
                {
                    space1[loc1++] = ch1;
                    index1++;

                    if (index1 < lx)
                        ch1 = strx[index1];
                    else
                        break;
                }
                while (char.IsDigit(ch1) == char.IsDigit(space1[0]));

                do
                {
                    space2[loc2++] = ch2;
                    index2++;

                    if (index2 < ly)
                        ch2 = stry[index2];
                    else
                        break;
                }
                while (char.IsDigit(ch2) == char.IsDigit(space2[0]));

                string str1 = new string(space1);
                string str2 = new string(space2);

                int result;

                // When both runs are digits they are compared as integers. For "Slave_10" and
                // "Slave_9", the runs "Slave_" tie, then 10 against 9 gives a positive result, so
                // "Slave_9" sorts first. A digit run too long to parse counts as 0.
                if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
                {
                    int firstNum = 0;
                    if (!int.TryParse(str1, out firstNum))
                       firstNum = 0;
                    int secondNum = 0;
                    if (!int.TryParse(str2, out secondNum))
                       secondNum = 0;

                    result = firstNum.CompareTo(secondNum);
                }
                else
                {
                    // If either run is not numeric, the runs are compared with string.CompareTo,
                    // which uses the current culture.
                    result = str1.CompareTo(str2);
                }

                if (result != 0)
                {
                    return result;
                }
            }
            // When every compared run ties, the shorter string comes first. For example, "A1"
            // against "A1B" returns 2 - 3 = -1.
            return lx - ly;
        }
        #endregion
        /// <summary>
        /// Cell validation for the line table. Only the NetworkInfo column is checked, and only for
        /// rows of type DeviceListTableRowModel that have a device model.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            var viewModel = DataContext as NetworkLineTableViewModel;
            if (viewModel == null)
            {
                return;
            }
            if (e != null)
            {
                var data = ((sender as TableView).Grid as GridControl).GetRow(e.RowHandle) as DeviceListTableRowModel;
                if (data != null)
                {
                    if (e.Column.FieldName == "RowData.Row.NetworkInfo")
                    {
                        string portID = data.PortID;
                        var deviceModel = data.DeviceModel;
                        if (deviceModel != null)
                        {
                            // The value is checked only when the row has a fieldbus type and
                            // NetworkDataAPI lists at least one network info entry for that
                            // device, port and type. PortID must parse as an integer here, because
                            // int.Parse is used.
                            if (data.FieldBusType != null &&
                                NetworkDataAPI.GetNetworkInfoList(deviceModel, int.Parse(portID), data.FieldBusType.Value).Any())
                            {
                                string inputValue = string.Empty;
                                if (e.Value != null)
                                {
                                    inputValue = e.Value.ToString();
                                }
                                // As in the port list grid, an empty result means the value was
                                // accepted. Any message also goes to viewModel.ErrorMessage.
                                string errorMessage = viewModel.CheckAndUpdateInputValueForParameter(deviceModel, portID, inputValue, data.FieldBusType);
                                viewModel.ErrorMessage = errorMessage;
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    e.IsValid = false;
                                    if (errorMessage.Contains(UIFrameworkManager.LanguageManager.GetString("NWC_PARAMETER_READONLY")))
                                    {
                                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                                    }
                                    else
                                    {
                                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                    }

                                    // Read-only messages get an Information marker and all others
                                    // Critical. The hex range is shown in decimal only on the
                                    // cell.
                                    e.ErrorContent = errorMessage.Replace("0x0001~0x007F", "1~127");
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
