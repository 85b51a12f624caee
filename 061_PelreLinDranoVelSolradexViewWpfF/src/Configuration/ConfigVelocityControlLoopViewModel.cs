/*
 * Adapts a ConfigVelocityControlLoop model for binding. It exposes the model as its ConfigTool,
 * mirrors the model's detection filter list into an observable collection, and keeps a selected
 * index in step with the model's SelectedDetectionFilterItem in both directions. Index changes
 * from the view reach the model through OnSelectedDetectionFilterItemIndexChanged. Model
 * PropertyChanged notifications either update the index or rebuild the list. Speed-limit show and
 * enabled queries are forwarded to the model.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigVelocityControlLoopViewModel : ConfigViewModelBase
    {
        private ConfigVelocityControlLoop configVelocityControlLoop;
        /// <summary>
        /// Assigned only in the constructor; after that it is only cleared and refilled, so
        /// bindings keep the same instance.
        /// </summary>
        private ObservableCollection<DetectionFilterItem> detectionFilterItems;

        #region 屬性
        public override IConfigTool ConfigTool
        {
            get
            {
                return this.configVelocityControlLoop;
            }
        }

        public ObservableCollection<DetectionFilterItem> DetectionFilterItems
        {
            get
            {
                return detectionFilterItems;
            }
        }

        public int SelectedDetectionFilterItemIndex
        {
            get
            {
                return this.GetProperty(() => SelectedDetectionFilterItemIndex);
            }
            set
            {
                this.SetProperty(
                    () => SelectedDetectionFilterItemIndex,
                    value,
                    this.OnSelectedDetectionFilterItemIndexChanged);
            }
        }
        #endregion

        public ConfigVelocityControlLoopViewModel(ConfigVelocityControlLoop configVelocityControlLoop)
        {
            // Created first, so DetectionFilterItems is not null even when the model lacks
            // item-collection support and no refill runs.
            this.detectionFilterItems = new ObservableCollection<DetectionFilterItem>();

            this.configVelocityControlLoop = configVelocityControlLoop;
            this.Key = "CONFIG_VELOCITY_CONTROL_LOOP";
            this.DeviceInfo = configVelocityControlLoop.DeviceInfo;

            // The starting index comes from the selected item's own Index property. Later model
            // changes go through DetectionFilterItems.GetIndex instead.
            this.SelectedDetectionFilterItemIndex =
                configVelocityControlLoop.SelectedDetectionFilterItem.Index;

            // When this flag is false, the collection starts empty. A later DetectionFilterItems
            // notification still refills it regardless of the flag.
            if (configVelocityControlLoop.IsSurrportDetectionFilterItemCollection == true)
            {
                this.UpdateDetectionFilterItems();
            }

            // Subscribing after the initial index is set means neither that write nor any model
            // update made by its callback is echoed back through this handler.
            configVelocityControlLoop.PropertyChanged +=
                new WeakEventHandler<PropertyChangedEventArgs>(this.ConfigVelocityControlLoop_PropertyChanged).Handler;
        }

        /// <summary>
        /// Only SolradexConfigSpeedLimit is handled, and any other name does nothing.
        /// </summary>
        public void ShowConfigView(string toolName)
        {
            if (toolName == "SolradexConfigSpeedLimit")
            {
                this.configVelocityControlLoop.ShowSpeedLimitView();
            }
        }

        /// <summary>
        /// Any name other than SolradexConfigSpeedLimit returns false.
        /// </summary>
        public bool IsToolEnabled(string toolName)
        {
            bool isEnabled = false;

            if (toolName == "SolradexConfigSpeedLimit")
            {
                isEnabled = this.configVelocityControlLoop.IsSpeedLimitEnabled;
            }

            return isEnabled;
        }

        protected void OnSelectedDetectionFilterItemIndexChanged()
        {
            // Maps the index back to an item with GetItem and assigns it to the model, the reverse
            // of the GetIndex lookup in the property-changed handler.
            this.configVelocityControlLoop.SelectedDetectionFilterItem =
                this.configVelocityControlLoop.DetectionFilterItems.GetItem(this.SelectedDetectionFilterItemIndex);
        }

        private void UpdateDetectionFilterItems()
        {
            // The index is saved before clearing and reassigned after the refill. This re-applies
            // the selection to the same position in the new list and passes it to the model again
            // through the index callback.
            var currentDetectionFilterItemLevel = this.SelectedDetectionFilterItemIndex;

            this.detectionFilterItems.Clear();
            foreach (var detectionFilterItem in this.configVelocityControlLoop.DetectionFilterItems)
            {
                this.detectionFilterItems.Add(detectionFilterItem);
            }
            this.RaisePropertyChanged(() => DetectionFilterItems);

            this.SelectedDetectionFilterItemIndex = currentDetectionFilterItemLevel;
        }

        private void ConfigVelocityControlLoop_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedDetectionFilterItem")
            {
                this.SelectedDetectionFilterItemIndex =
                    this.configVelocityControlLoop.DetectionFilterItems.GetIndex(this.configVelocityControlLoop.SelectedDetectionFilterItem);
            }
            else if (e.PropertyName == "DetectionFilterItems")
            {
                this.UpdateDetectionFilterItems();
            }
        }
    }
}
