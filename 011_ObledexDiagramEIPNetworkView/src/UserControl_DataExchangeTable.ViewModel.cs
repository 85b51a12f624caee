/*
 * Exposes one direction row (input or output, fixed by RowType) of a data-exchange record as a
 * grid-bindable view model: scanner-side local address, direction arrow, adapter-side remote
 * address and length. Every property looks up the row whose RowType matches on each access, so it
 * always reflects the record's current contents. Setters and Check methods send user text through
 * the row's validating save calls and show a warning dialog on rejection instead of throwing. For
 * AH 5X1/560 devices with non-tag remote rows, lengths must be even and half the length is copied
 * into the record's config data. Dispose detaches the change handlers from the record and from
 * every row's Quantity.
 */
using Message = SolsaVel.Language.Message;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Basic;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.CustomUI;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Obledex.Diagram.EIP.NetworkView.Properties;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable
    {
        #region VM_DataExchangeTable

        public partial class VM_DataExchangeTable : PropertyObservable, IDisposable
        {
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.EipScannerColumn))]
            public string LocalAddress
            {
                // Reads the local address text from the row matching this view model's RowType.
                get => _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType).GetLocalAddress();
                set
                {
                    // The save call validates the text against scanner-device rules. Its result
                    // carries Result plus either a text ErrorMessage or an ErrorInfo1/ErrorInfo2
                    // pair used as range bounds.
                    var myResult = _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType)
                        .SaveLocalAddressIllegal(DeviceType.EIP_Scanner, value);
                    // A text message takes priority over the range dialog. If neither the message
                    // nor both bounds are present, the rejection passes without any dialog.
                    if (!myResult.Result)
                    {
                        // 在Cell裡顯示錯誤會導致只接受整數部份，故先改回彈視窗
                        if (!string.IsNullOrWhiteSpace(myResult.ErrorMessage))
                        {
                            MyRestrictMessageBox.ShowDialog(myResult.ErrorMessage,
                             Common.Warning,
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Warning);
                        }
                        else if (myResult.ErrorInfo1 != null && myResult.ErrorInfo2 != null)
                        {
                            MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value, $"{myResult.ErrorInfo1}", $"{myResult.ErrorInfo2}");
                        }
                        
                        // Leaves the setter without raising any change notification.
                        return;
                    }
                }
            }

            /// <summary>
            /// Input rows show a left arrow and every other row type shows a right arrow. The dark
            /// or light variant follows the skin currently set in the environment settings, read
            /// each time the property is read.
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Arrow))]
            public Image Arrow => RowType == DataExchangeInfoRowTypeOptions.Input 
                ? EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark 
                    ? Resources.arrow_left_dark_16x16 
                    : Resources.arrow_left_light_16x16
                : EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark 
                    ? Resources.arrow_right_dark_16x16
                    : Resources.arrow_right_light_16x16;

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.EipAdapterColumn))]
            public string RemoteAddress
            {
                // Reads the remote address text from the row matching RowType, whether that row is
                // in tag or PLC form.
                get => _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType).GetRemoteAddress();
                set
                {
                    // In tag mode the text is stored as the user-defined tag name with no
                    // validation. If the matching row is not a tag row, nothing happens.
                    if (RemoteRowType == DataExchangeRemoteRowType.Tag)
                    {
                        if (_dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType) is
                            IDataExchangeInfoRow_TAG dataExchangeInfoRow)
                        {
                            dataExchangeInfoRow.UserDefineTagName = value;
                        }
                    }
                    else
                    {
                        // In PLC mode the text goes through the row's validating save call. A
                        // matching row that is not a PLC row is ignored.
                        if (_dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType) is
                            IDataExchangeInfoRow_PLC dataExchangeInfoRow)
                        {
                            var myResult = dataExchangeInfoRow.SaveRemoteAddressIllegal(value);
                            // Uses the same dialog order as the local address: message text first,
                            // then the range dialog if both bounds exist.
                            if (!myResult.Result)
                            {
                                // 在Cell裡顯示錯誤會導致只接受整數部份，故先改回彈視窗
                                if (!string.IsNullOrWhiteSpace(myResult.ErrorMessage))
                                {
                                    MyRestrictMessageBox.ShowDialog(myResult.ErrorMessage,
                                        Common.Warning,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                                }
                                else if (myResult.ErrorInfo1 != null && myResult.ErrorInfo2 != null)
                                {
                                    MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value, $"{myResult.ErrorInfo1}", $"{myResult.ErrorInfo2}");
                                }
                                
                                return;
                            }
                        }
                    }
                }
            }

            [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Length))]
            public decimal Quantity
            {
                // Returns the current length held in the row's Quantity object.
                get => _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType).Quantity.Value;
                set
                {
                    // For AH 5X1/560 devices with non-tag rows, an odd length is dropped silently
                    // so the grid agrees with the save-time check. For example, 7 is discarded and
                    // 8 goes through. CheckQuantity is where the warning is shown.
                    if (EdsInfoExtension.IsAhSeries5X1And560(_dataExchangeInfo.EdsInfo) &&
                        _dataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.Tag)
                    {
                        if (value % 2 != 0)
                        {
                            //由於在編輯格子時, 系統會將小於或大於值做校正僅會跳出提醒, 故此處檢查應該要與存檔檢查一致, 直接做return
                            return;
                        }
                    }

                    IDataExchangeInfoRow dataExchangeInfoRow = _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType);
                    // CheckAndSetValue applies the Quantity's own range check before storing the
                    // value.
                    dataExchangeInfoRow.Quantity.CheckAndSetValue(value);

                    // After the store, half the length is mirrored into the config data. Input
                    // rows write index 1 and output rows write index 4, so a length of 8 writes 4.
                    // The length is known to be even here, so the division is exact.
                    if (EdsInfoExtension.IsAhSeries5X1And560(_dataExchangeInfo.EdsInfo) &&
                        _dataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.Tag)
                    {
                        // The check is on the concrete PLC row class, not the interface, so other
                        // row implementations skip the mirroring.
                        if (dataExchangeInfoRow is DataExchangeInfoRow_PLC)
                        {
                            if (dataExchangeInfoRow.RowType == DataExchangeInfoRowTypeOptions.Input)
                            {
                                _dataExchangeInfo.ConfigDataList[1].CheckAndSetValue(value / 2);
                            }
                            else
                            {
                                _dataExchangeInfo.ConfigDataList[4].CheckAndSetValue(value / 2);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The fields marked AutoGenerateField = false stay out of automatically generated grid
            /// columns but remain available to the editor code.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public Guid Id => _dataExchangeInfo.Id;

            /// <summary>
            /// The Quantity bounds are converted to long so a numeric cell editor can use them as
            /// its limits.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public long QuantityMax
                => Convert.ToInt64(_dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType).Quantity.Max);

            [Display(AutoGenerateField = false)]
            public long QuantityMin
                => Convert.ToInt64(_dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType).Quantity.Min);

            [Display(AutoGenerateField = false)]
            public bool QuantityReadOnly
                => _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType).Quantity.IsReadOnly;

            /// <summary>
            /// Fixed at construction; it selects which row of the record every other member reads
            /// and writes.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public DataExchangeInfoRowTypeOptions RowType { get; }

            [Display(AutoGenerateField = false)]
            public DataExchangeRemoteRowType RemoteRowType => _dataExchangeInfo.RemoteRowType;

            [Display(AutoGenerateField = false)]
            public bool IsSupportTag => _dataExchangeInfo.IsSupportTag;

            [Display(AutoGenerateField = false)]
            public OnlineStatus GetOnlineStatus => _dataExchangeInfo.OnlineStatus;

            [Display(AutoGenerateField = false)]
            public IDataExchangeInfoRow DataExchangeInfoRow =>
                _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType);

            /// <summary>
            /// Asks the network for the IP addresses that can take part in data exchange with this
            /// scanner building block, each paired with a display description.
            /// </summary>
            [Display(AutoGenerateField = false)]
            public List<(string Description, PortBasicInfo PortBasicInfo)> GetIpAddressComBox() =>
                _network.GetDataExchangeSupportIpAddress(_scannerBuildingBlock);

            /// <summary>
            /// Detaches the record handler and each row's Quantity handler, so later changes no
            /// longer raise notifications through this object.
            /// </summary>
            public void Dispose()
            {
                _dataExchangeInfo.PropertyChanged -= DataExchangeInfo_PropertyChanged;
                foreach (var vm in _dataExchangeInfo.Rows)
                {
                    vm.Quantity.PropertyChanged -= ViewModel_PropertyChanged;
                }
            }

            /// <summary>
            /// Pre-validates remote address text and returns false after showing the same dialogs
            /// as the RemoteAddress setter.
            /// </summary>
            public bool CheckRemoteAddress(string value)
            {
                // In tag mode no check is made and the method returns true.
                if (RemoteRowType == DataExchangeRemoteRowType.Tag)
                {
                    var dataExchangeInfoRow =
                                _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType) as
                                    IDataExchangeInfoRow_TAG;
                }
                else
                {
                    if (_dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType) is
                            IDataExchangeInfoRow_PLC dataExchangeInfoRow)
                    {
                        // Uses the same validating save call as the setter, so the outcome matches
                        // what an actual edit would do.
                        var myResult = dataExchangeInfoRow.SaveRemoteAddressIllegal(value);
                        if (!myResult.Result)
                        {
                            // 在Cell裡顯示錯誤會導致只接受整數部份，故先改回彈視窗
                            if (!string.IsNullOrWhiteSpace(myResult.ErrorMessage))
                            {
                                MyRestrictMessageBox.ShowDialog(myResult.ErrorMessage,
                                    Common.Warning,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                            }
                            else if(myResult.ErrorInfo1 != null && myResult.ErrorInfo2 != null)
                            {
                                MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value, $"{myResult.ErrorInfo1}", $"{myResult.ErrorInfo2}");
                            }
                            
                            return false;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Pre-validates local address text through the same scanner-device save call as the
            /// LocalAddress setter. It returns false after showing the warning dialog.
            /// </summary>
            public bool CheckLocalAddress(string value)
            {
                var myResult = _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType)
                                    .SaveLocalAddressIllegal(DeviceType.EIP_Scanner, value);
                if (!myResult.Result)
                {
                    // 在Cell裡顯示錯誤會導致只接受整數部份，故先改回彈視窗
                    if (!string.IsNullOrWhiteSpace(myResult.ErrorMessage))
                    {
                        MyRestrictMessageBox.ShowDialog(myResult.ErrorMessage,
                         Common.Warning,
                         MessageBoxButtons.OK,
                         MessageBoxIcon.Warning);
                    }
                    else if (myResult.ErrorInfo1 != null && myResult.ErrorInfo2 != null)
                    {
                        MyRestrictMessageBox.ShowDialogInputValueOutOfRangeError(value, $"{myResult.ErrorInfo1}", $"{myResult.ErrorInfo2}");
                    }
                    
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Unlike the Quantity setter, an odd length for AH 5X1/560 non-tag rows shows a
            /// warning naming the length column and the value.
            /// </summary>
            public bool CheckQuantity(decimal value)
            {
                if (EdsInfoExtension.IsAhSeries5X1And560(_dataExchangeInfo.EdsInfo) &&
                    _dataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.Tag)
                {
                    if (value % 2 != 0)
                    {
                        MyRestrictMessageBox.ShowDialog($"{UserInterface.Length}: {value}\n" +
                            $"{SolsaVel.Language.Message.AhCpu5X1CannotBeOdd}",
                        Common.Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                        return false;
                    }
                }

                IDataExchangeInfoRow dataExchangeInfoRow =
                    _dataExchangeInfo.Rows.FirstOrDefault(x => x.RowType == RowType);
                // Returns the Quantity's own range-check result. This path does not mirror half
                // the length into the config data the way the setter does.
                return dataExchangeInfoRow.Quantity.CheckAndSetValue(value);
            }

            /// <summary>
            /// Any property change on a row's Quantity is re-raised as a Quantity change so the
            /// bound cell refreshes.
            /// </summary>
            private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                OnPropertyChanged(nameof(Quantity));
            }

            private void DataExchangeInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Only OnlineStatus or ErrorCode changes on the record are forwarded. Both
                // re-raise OnlineState and Message, and nameof(Message) yields the plain string
                // "Message" in either case.
                if (e.PropertyName == nameof(IDataExchangeInfo.OnlineStatus) ||
                    e.PropertyName == nameof(IDataExchangeInfo.ErrorCode))
                {
                    OnPropertyChanged(nameof(OnlineState));
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        #endregion VM_DataExchangeTable
    }
}
