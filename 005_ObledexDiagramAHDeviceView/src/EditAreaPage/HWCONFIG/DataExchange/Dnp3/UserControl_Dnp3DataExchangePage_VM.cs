/*
 * Wraps one DNP3 data exchange row for grid display, turning its fields into display strings and a
 * direction arrow and guarding the enable switch. Most properties read Data on each access, so
 * they show the row's current values. Number comes from the row's present table position through a
 * delegate supplied by the controller. Switching Enabled on first checks the local address against
 * the CPU's register info, then the remote device range. If a check fails or overlapping tags are
 * found, a warning is shown and the row keeps its old state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3
{
    internal class UserControl_Dnp3DataExchangePage_VM : PropertyObservable, IDisposable
    {
        /// <summary>
        /// Supplied by the controller; it returns the row's current index in the table's Rows list,
        /// so Number changes with reordering.
        /// </summary>
        private readonly Func<IDnp3DataExchangeInfo, int> _getIndexInTable;
        private readonly IDnp3DataExchangeTable _table;
        /// <summary>
        /// Used only by the Enabled setter to reach the hardware configuration and its register
        /// info.
        /// </summary>
        private readonly ModuleBase _moduleBase;

        public UserControl_Dnp3DataExchangePage_VM(IDnp3DataExchangeInfo data, 
                                                    ModuleBase moduleBase, 
                                                    Func<IDnp3DataExchangeInfo, int> getIndexInTable, 
                                                    IDnp3DataExchangeTable table)
        {
            this.Data = data;
            this._moduleBase = moduleBase;
            this._table = table;
            this._getIndexInTable = getIndexInTable;
        }

        #region UiDisplay
        /// <summary>
        /// 資料
        /// </summary>
        [Display(AutoGenerateField = false)]
        public IDnp3DataExchangeInfo Data { get; }

        /// <summary>
        /// 唯一識別碼.
        /// </summary>
        [Display(AutoGenerateField = false, ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Id))]
        public int Id => this.Data.Id;

        /// <summary>
        /// 序號.
        /// </summary>
        [Display(Name = " ")]
        public int Number => _getIndexInTable(Data) + 1;

        /// <summary>
        /// 啟動/停用.
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Enable))]
        public bool Enabled
        {
            get => this.Data.IsEnabled;
            // Switching off skips every check and is always applied. Only switching on is
            // validated.
            set
            {
                //只有使用者把狀態設為啟動，才會進行地址檢查與Device使用範圍檢查
                if (value == true)
                {
                    // Only an AhCpu521Dnp configuration provides the register table indexed by the
                    // row's LocalDeviceType. Any other hardware configuration throws instead of
                    // enabling the row unchecked.
                    if (_moduleBase.FieldBus.HardwareConfiguration is AhCpu521Dnp ahCpu521Dnp)
                    {
                        MyResult myResult = this._table.CheckLocalAddressLegal(ahCpu521Dnp.RegisterInfo.RegistersInfo[Data.LocalDeviceType], this.Data);
                        if (myResult.Result == false)
                        {
                            MyRestrictMessageBox.ShowDialog(myResult.ErrorMessage, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            // Returning here leaves IsEnabled unchanged and raises no
                            // notification.
                            return;
                        }
                    }
                    else
                    {
                        throw new ArgumentException("This device is not implement with dnp protocol");
                    }

                    (MyResult rangeResult, List<(string Tag, string Handle, string CommentText)> bannedTags) = this._table.CheckRemoteDeviceRangeLegal(this.Data);
                    if (rangeResult.Result == false)
                    {
                        MyRestrictMessageBox.ShowDialog(rangeResult.ErrorMessage, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    else if (bannedTags.Any())
                    {
                        // The message is built from the remote start number and quantity, and the
                        // colliding tags are listed with their handle and comment.
                        var error = string.Format(Message.Dnp3DataPointSetOverlapsFollowing, Data.RemoteNodeNumber, Data.RemoteNodeQuantity);
                        MessageBoxService.Instance.AskYesNo(error, bannedTags, Common.Warning);
                        // Whatever AskYesNo returns, the setter exits without enabling the row.
                        return;
                    }
                }

                // Reached only when switching off, or when switching on and every check has
                // passed.
                this.Data.IsEnabled = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Session name
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.RemoteStationAddress))]
        public string SessionName => $"Session {this.Data.RemoteSessionNumber+1}";

        /// <summary>
        /// 對應Ddf標籤的L/U/AD開頭格式.
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.LocalAddress))]
        public string LocalAddress => $"{this.Data.LocalDeviceType.GetDisplayName()[0]}{this.Data.LocalStartAddress}";

        /// <summary>
        /// 方向，資料為輸入還是輸出.
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Direction))]
        public Image Direction
        {
            get
            {
                // Remote input types get a left-pointing arrow; every other type gets a
                // right-pointing one.
                if (Data.IsRemoteDataInputType())
                {
                    // Only the Dark skin uses the dark arrows; any other skin falls through to the
                    // light ones.
                    if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                    {
                        return Properties.Resources.arrow_left_dark_16x16;
                    }
                    else 
                    {
                        return Properties.Resources.arrow_left_light_16x16;
                    }
                    
                }
                else
                {
                    // The same skin test as above, applied to the right-pointing arrows.
                    if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                    {
                        return Properties.Resources.arrow_right_dark_16x16;
                    }
                    else 
                    {
                        return Properties.Resources.arrow_right_light_16x16;
                    }
                }
            }
        }

        /// <summary>
        /// Dnp3資料的目地類型.
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.RemoteDataPointType))]
        public string RemoteDataPointType => this.Data.RemoteDataType.GetDisplayName();

        /// <summary>
        /// Dnp3資料的目地位址.
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.RemoteDataPointAddress))]
        public string RemoteDataPointAddress => this.Data.RemoteNodeNumber.ToString();

        /// <summary>
        /// 欄位中的_QTY數量
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Quantity))]
        public string Quantity => this.Data.RemoteNodeQuantity.ToString();
        #endregion
        #region Interface

        /// <summary>
        /// Holds nothing to release. The controller's Dispose calls it on each view model.
        /// </summary>
        public void Dispose() { }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(null);
        }
        #endregion
    }
}
