/*
 * Validates the slave property form: heartbeat producer time, master heartbeat consumer timeout,
 * node ID and the heartbeat consumer grid cells. IsNeedCheck gates every handler and skips the
 * work when the view model is missing or disabled or the value is empty. Producer time and
 * consumer timeout must each be at most 65535, and when both are set the consumer timeout must be
 * greater than the producer time. Each of these two handlers stores its value in the view model
 * and re-validates the other field, and two flags keep that pair from calling each other without
 * end.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Linq;
using System.Windows.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using System;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// SlavePropertyView.xaml 的互動邏輯
    /// </summary>
    public partial class SlavePropertyView : UserControl
    {
        public SlavePropertyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each handler sets its own flag while it re-validates the other field, and when the chain
        /// returns to it, the flag makes it stop. An edit of the producer time therefore runs the
        /// producer check, the consumer check and the producer check once more, and then ends.
        /// </summary>
        private bool consumerTimeoutFlag = false;
        private bool producerTimeFlag = false;
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {

            if (!IsNeedCheck(e))
                return;

            int producerTimeValue;
            // Text that is not a valid integer is rejected as out of range.
            if (Int32.TryParse(e.Value.ToString(), out producerTimeValue))
            {
                // vm is not null here because IsNeedCheck checked it. The consumer timeout is read
                // from the view model, and the comparison below is made only when it parses.
                SlavePropertyViewModel vm = this.DataContext as SlavePropertyViewModel;
                int consumTimeoutValue;
                bool isConsumerTimeoutOK = Int32.TryParse(vm.MasterHeartbeatConsumTimeout, out consumTimeoutValue);
                if (producerTimeValue > 65535)
                {
                    // A rejected value is still written to HeartbeatProducerTime, so the consumer
                    // timeout handler compares against the text the user typed.
                    vm.HeartbeatProducerTime = e.Value.ToString();
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SYNCCYCLE_OVERBOUND");
                    e.Handled = true;
                    return;
                }
                else if (isConsumerTimeoutOK && producerTimeValue > 0 && producerTimeValue >= consumTimeoutValue)
                {
                    // The producer time must be below the consumer timeout: with a consumer
                    // timeout of 1000, a producer time of 1000 is rejected and 999 is accepted. A
                    // producer time of 0 skips this check.
                    vm.HeartbeatProducerTime = e.Value.ToString();
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_CONSUMERTIME_BIGGER_PRODUCINGTIME");
                    e.Handled = true;
                    return;
                }
                else
                {
                    if (isConsumerTimeoutOK && !producerTimeFlag)
                    {//讓consumerTimeout對應修改HeartbeatProducerTime  
                        // An accepted value is stored before ConsumerTimeout is validated again,
                        // so that check sees the new producer time. An unparsable consumer timeout
                        // skips this step.
                        vm.HeartbeatProducerTime = e.Value.ToString();
                        producerTimeFlag = true;
                        ConsumerTimeout.DoValidate();
                        producerTimeFlag = false;
                    }
                }
            }
            else
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SYNCCYCLE_OVERBOUND");
                e.Handled = true;
            }
        }

        private void TextEdit_Validate_1(object sender, ValidationEventArgs e)
        {
            if (!IsNeedCheck(e))
                return;

            // Mirrors TextEdit_Validate for the consumer timeout: with a producer time of 1000, a
            // timeout of 1000 is rejected and 1001 is accepted.
            SlavePropertyViewModel vm = this.DataContext as SlavePropertyViewModel;

            int heartbeatValue = 0;
            int consumTimeoutValue = 0;
            Int32.TryParse(vm.HeartbeatProducerTime, out heartbeatValue);
            // Text that is not a valid integer is rejected. An unparsable producer time is treated
            // as 0, which turns off the comparison.
            bool isConsumTimeoutOK = Int32.TryParse(e.Value.ToString(), out consumTimeoutValue);

            if (!isConsumTimeoutOK)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SYNCCYCLE_OVERBOUND");
                e.Handled = true;
                return;
            }
            else if (consumTimeoutValue > 65535)
            {
                // Rejected values are still stored, as in the producer time handler.
                vm.MasterHeartbeatConsumTimeout = e.Value.ToString();
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SYNCCYCLE_OVERBOUND");
                e.Handled = true;
                return;
            }
            else if (heartbeatValue > 0 && consumTimeoutValue <= heartbeatValue)
            {
                vm.MasterHeartbeatConsumTimeout = e.Value.ToString();
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_CONSUMERTIME_BIGGER_PRODUCINGTIME");
                e.Handled = true;
                return;
            }
            else
            {
                if (!consumerTimeoutFlag)
                {//讓HeartbeatProducerTime對應修改consumerTimeout
                    // Stores the value and then validates ProducerTime against it;
                    // consumerTimeoutFlag stops that call from coming back into this branch.
                    vm.MasterHeartbeatConsumTimeout = e.Value.ToString();
                    consumerTimeoutFlag = true;
                    ProducerTime.DoValidate();
                    consumerTimeoutFlag = false;
                }
            }
        }

        private void SpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (!IsNeedCheck(e))
                return;

            SlavePropertyViewModel vm = this.DataContext as SlavePropertyViewModel;
            // The new node ID is rejected when it equals any ID that GetNodeIdOnNetwork(false)
            // returns.
            var nodeIdList = vm.CANopenConfigInfoModel.GetNodeIdOnNetwork(false);
            if (nodeIdList.Where(x => x == Convert.ToUInt32(e.Value)).Any())
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_STATIONID_REPEAT");
                e.Handled = true;
            }
        }

        /// <summary>
        /// A heartbeat consumer cell must be at most 65535 and greater than the selected item's
        /// ProducingTime. Text that is not a valid integer gets the out-of-range message.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!IsNeedCheck(e))
                return;

            // The producing time limit comes from SelectedHeartbeatItem, not from the row of the
            // cell, and with nothing selected no check is made. With a ProducingTime of 500, a
            // cell value of 500 is rejected and 501 is accepted.
            HeartbeatItem item = (this.DataContext as SlavePropertyViewModel).SelectedHeartbeatItem;
            if (item != null)
            {
                int consumerTime;
                if (!Int32.TryParse(e.Value.ToString(), out consumerTime) || consumerTime > 65535)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SYNCCYCLE_OVERBOUND");
                    e.Handled = true;
                }
                else if (consumerTime <= item.ProducingTime)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_WATCHTIME_BIGGER_PRODUCINGTIME");
                    e.Handled = true;
                }
            }
        }

        private bool IsNeedCheck(ValidationEventArgs e)
        {
            // Returns false, so the calling handler skips validation, when DataContext is not a
            // SlavePropertyViewModel, when vm.Enable is false, or when the value is null or empty;
            // these handlers never flag an empty field.
            SlavePropertyViewModel vm = this.DataContext as SlavePropertyViewModel;
            if (vm == null || !vm.Enable
                || e.Value == null || e.Value.ToString() == string.Empty)
                return false;
            return true;
        }

    }
}
