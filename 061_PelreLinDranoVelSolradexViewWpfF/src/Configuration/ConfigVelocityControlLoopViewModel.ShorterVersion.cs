/*
 * Connects a ConfigVelocityControlLoop to a view that shows a selectable list of detection filter
 * items. The view model mirrors the configuration's DetectionFilterItems in its own
 * ObservableCollection and tracks the selection as an index. Setting the index pushes the matching
 * item into the configuration, while the configuration's PropertyChanged events either push a new
 * selection back as an index or trigger a rebuild of the mirror. It also forwards the
 * "SolradexConfigSpeedLimit" tool name to the configuration, for showing a view and for reporting
 * its enabled state.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Handler;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigVelocityControlLoopViewModel : ConfigViewModelBase
    {
        private ConfigVelocityControlLoop configVelocityControlLoop;
        private ObservableCollection<DetectionFilterItem> detectionFilterItems = new ObservableCollection<DetectionFilterItem>();	// 速度回授頻寬下拉式選單來源資料。

        /// <summary>取得使用該檢視模型的設定工具物件。
        /// </summary>
        public override IConfigTool ConfigTool
        {
            get { return this.configVelocityControlLoop; }
        }

        /// <summary>取得速度回授頻寬下拉式選單來源資料。
        /// </summary>
        public ObservableCollection<DetectionFilterItem> DetectionFilterItems
        {
            get { return this.detectionFilterItems; }
        }

        /// <summary>取得或設定選取的速度回授頻寬項目的索引值。
        /// </summary>
        public int SelectedDetectionFilterItemIndex
        {
            get { return GetProperty(() => SelectedDetectionFilterItemIndex); }
            // Assignments go through SetProperty with OnSelectedDetectionFilterItemIndexChanged as
            // the change callback, which writes the item at that index back into the
            // configuration.
            set { SetProperty(() => SelectedDetectionFilterItemIndex, value, OnSelectedDetectionFilterItemIndexChanged); }
        }

        /// <summary>建構一個速度控制迴路的檢視模型物件。
        /// </summary>
        /// <param name="configVelocityControlLoop">速度控制迴路的設定</param>
        public ConfigVelocityControlLoopViewModel(ConfigVelocityControlLoop configVelocityControlLoop)
        {
            this.configVelocityControlLoop = configVelocityControlLoop;
            this.Key = "CONFIG_VELOCITY_CONTROL_LOOP";
            this.DeviceInfo = configVelocityControlLoop.DeviceInfo;

            // The index is taken from the configuration's current item before the mirror is
            // filled, so the initial selection does not depend on the mirror.
            this.SelectedDetectionFilterItemIndex = configVelocityControlLoop.SelectedDetectionFilterItem.Index;
            if (configVelocityControlLoop.IsSurrportDetectionFilterItemCollection)
            {
                // Without this support flag the mirror stays empty until the configuration raises
                // a DetectionFilterItems change.
                this.UpdateDetectionFilterItems();
            }

            // Subscribing last keeps the constructor's own writes above from reaching
            // ConfigVelocityControlLoop_PropertyChanged.
            this.configVelocityControlLoop.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.ConfigVelocityControlLoop_PropertyChanged).MakeWeak();
        }

        /// <summary>根據工具名稱來顯示設定檢視畫面。
        /// </summary>
        /// <param name="toolName">設定工具名稱</param>
        public void ShowConfigView(string toolName)
        {
            // The tool name must match exactly, case included; any other name does nothing.
            if (toolName == "SolradexConfigSpeedLimit")
            {
                this.configVelocityControlLoop.ShowSpeedLimitView();
            }
        }

        /// <summary>判斷工具是否有效。
        /// </summary>
        /// <param name="toolName">設定工具名稱</param>
        /// <returns>若為「true」表示為有效；反之，則為「false」。</returns>
        public bool IsToolEnabled(string toolName)
        {
            // Starts false, so every unrecognised tool name reports disabled.
            bool enabled = false;

            if (toolName == "SolradexConfigSpeedLimit")
            {
                enabled = this.configVelocityControlLoop.IsSpeedLimitEnabled;
            }

            return enabled;
        }

        /// <summary>當速度回授頻寬項目的索引值修改時進行的處理。
        /// </summary>
        protected void OnSelectedDetectionFilterItemIndexChanged()
        {
            this.configVelocityControlLoop.SelectedDetectionFilterItem = this.configVelocityControlLoop.DetectionFilterItems.GetItem(this.SelectedDetectionFilterItemIndex);
        }

        /// <summary>更新速度回授頻寬項目。
        /// </summary>
        private void UpdateDetectionFilterItems()
        {
            // The current position is saved before Clear and reapplied after the refill, so the
            // selection keeps the same index in the new list. For example, index 2 still selects
            // the third item even if the items themselves changed.
            int selectedDetectionFilterItemIndex = this.SelectedDetectionFilterItemIndex;

            this.detectionFilterItems.Clear();
            foreach (DetectionFilterItem item in this.configVelocityControlLoop.DetectionFilterItems)
            {
                this.detectionFilterItems.Add(item);
            }

            // Raised for the property itself, in addition to the collection's own change events.
            this.RaisePropertyChanged(() => this.DetectionFilterItems);

            this.SelectedDetectionFilterItemIndex = selectedDetectionFilterItemIndex;
        }

        #region 註冊事件處理程序

        /// <summary>速度控制迴路的屬性變更事件處理程序。
        /// </summary>
        /// <param name="sender">事件觸發的來源</param>
        /// <param name="e">與事件關聯的參數</param>
        private void ConfigVelocityControlLoop_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedDetectionFilterItem")
            {
                // The configuration's item is turned back into an index. Assigning it runs the
                // index callback, which looks the item up again by that index and writes it to the
                // configuration.
                this.SelectedDetectionFilterItemIndex = this.configVelocityControlLoop.DetectionFilterItems.GetIndex(this.configVelocityControlLoop.SelectedDetectionFilterItem);
            }
            else if (e.PropertyName == "DetectionFilterItems")
            {
                this.UpdateDetectionFilterItems();
            }
        }

        #endregion
    }
}
