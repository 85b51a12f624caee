/*
 * Supplies the editing view for a ConfigPCommandAndFilter object. The plugin class finds that
 * object among its arguments, wraps it in ConfigPCommandAndFilterViewModel and sets the view model
 * as the DataContext of a new ConfigPCommandAndFilterView. The view's Validate handlers read the
 * same object back through ConfigTool and check each typed value against the matching field's
 * Minimum and Maximum. The view model copies SupportedPulseFilterItems into a bindable collection.
 * It also keeps SelectedPulseFilterIndex and the config's SelectedPulseFilterItem matched in both
 * directions by listening to the config's PropertyChanged.
 */
namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    using PelreLin.DranoVel.Solradex.Function.Configuration;
    using PelreLin.DranoVel.Solradex.Plugin;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using DevExpress.Xpf.Editors;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ConfigPCommandAndFilterView : UserControl
    {
        public ConfigPCommandAndFilterView()
        {
            this.InitializeComponent();
        }   

        private void LowPassFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // The handler does nothing unless DataContext is this view model, so e keeps whatever
            // the editor set.
            var viewModel = this.DataContext as ConfigPCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigPCommandAndFilter;
                var maxValue = configTool.LowPassFilter.Maximum;
                var minVlaue = configTool.LowPassFilter.Minimum;
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    // BufferValue receives the raw entry as text only when it is rejected;
                    // accepted values leave it unchanged.
                    configTool.LowPassFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void MovingFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as ConfigPCommandAndFilterViewModel;
            if (viewModel != null)
            {
                var configTool = viewModel.ConfigTool as ConfigPCommandAndFilter;
                var maxValue = configTool.MovingFilter.Maximum;
                var minVlaue = configTool.MovingFilter.Minimum;
                // Same check as the low-pass field, against MovingFilter's own limits.
                string res = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxValue, minVlaue);
                if (!string.IsNullOrEmpty(res))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = res;
                    configTool.MovingFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void MovingFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }

    public class ConfigPCommandAndFilterViewModel : ConfigViewModelBase
    {
        private ConfigPCommandAndFilter configCommandAndFilter;

        /// <summary>
        /// This is the bindable copy of SupportedPulseFilterItems. UpdatePulseFilterItems refills
        /// it in place, so the instance created in the constructor is the one always exposed.
        /// </summary>
        private ObservableCollection<PulseFilterItem> pulseFilterItems;

        public override IConfigTool ConfigTool
        {
            get { return this.configCommandAndFilter; }
        }

        public int SelectedPulseFilterIndex
        {
            get => GetProperty(() => SelectedPulseFilterIndex);
            set
            {
                // The change callback passed to SetProperty is OnSelectedPulseFilterIndexChanged,
                // which writes the item at the new index back into the config.
                SetProperty(() => SelectedPulseFilterIndex, value, OnSelectedPulseFilterIndexChanged);
            }
        }

        public ObservableCollection<PulseFilterItem> PulseFilterItems
        {
            get
            {
                return this.pulseFilterItems;
            }
        }

        public ConfigPCommandAndFilterViewModel(ConfigPCommandAndFilter configCommandAndFilter)
        {
            this.pulseFilterItems = new ObservableCollection<PulseFilterItem>();
            this.configCommandAndFilter = configCommandAndFilter;
            Key = "CONFIG_POSITION_COMMAND";
            DeviceInfo = configCommandAndFilter.DeviceInfo;
            // The starting index comes from the config's current item. The PropertyChanged
            // subscription is attached last, so config changes raised by these setup writes are
            // not handled by ConfigCommandAndFilter_PropertyChanged.
            this.SelectedPulseFilterIndex = configCommandAndFilter.SelectedPulseFilterItem.Index;
            this.UpdatePulseFilterItems();
            configCommandAndFilter.PropertyChanged += new PropertyChangedEventHandler(this.ConfigCommandAndFilter_PropertyChanged);
        }

        protected void OnSelectedPulseFilterIndexChanged()
        {
            // GetItem turns the index into an item here, while
            // ConfigCommandAndFilter_PropertyChanged uses GetIndex for the reverse direction;
            // together they keep index and item matched.
            this.configCommandAndFilter.SelectedPulseFilterItem = this.configCommandAndFilter.SupportedPulseFilterItems.GetItem(this.SelectedPulseFilterIndex);
        }

        private void UpdatePulseFilterItems()
        {
            // The index is saved before clearing and written back after refilling. Whatever it
            // became while the list was empty, a saved 2 ends as 2 again and is pushed back into
            // the config through the setter.
            var temp = SelectedPulseFilterIndex;
            this.pulseFilterItems.Clear();
            foreach (var item in this.configCommandAndFilter.SupportedPulseFilterItems)
            {
                this.pulseFilterItems.Add(item);
            }

            this.SelectedPulseFilterIndex = temp;
        }

        private void ConfigCommandAndFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names are handled; other config changes are ignored.
            if (e.PropertyName == "SelectedPulseFilterItem")
            {
                this.SelectedPulseFilterIndex = this.configCommandAndFilter.SupportedPulseFilterItems.GetIndex(this.configCommandAndFilter.SelectedPulseFilterItem);
            }
            else if (e.PropertyName == "SupportedPulseFilterItems")
            {
                this.UpdatePulseFilterItems();
            }
        }
    }

    public class ConfigPCommandAndFilterViewPlugin : ISolradexPluginView
    {
        public string Name
        {
            get { return "SolradexConfigPCommandAndFilter"; }
        }

        public object GetView(params object[] param)
        {
            ConfigPCommandAndFilter config = null;
            if (param != null && param.Count() > 0)
            {
                // When several arguments are ConfigPCommandAndFilter, the last one wins; arguments
                // of other types are skipped.
                foreach (var p in param)
                {
                    if (p is ConfigPCommandAndFilter)
                    {
                        config = p as ConfigPCommandAndFilter;
                    }
                }
            }

            var configView = new ConfigPCommandAndFilterView();
            var viewModel = new ConfigPCommandAndFilterViewModel(config);
            configView.DataContext = viewModel;
            return configView;
        }
    }
}
