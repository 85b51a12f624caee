/*
 * Code-behind and view models for three command-and-filter configuration panels, one each for the
 * T, S and P configuration types. Each Validate handler gets the view model from DataContext and
 * the matching parameter from its ConfigTool. It then checks the edited number against that
 * parameter's Maximum and Minimum through ValidateService.CheckValueRange. A non-empty message
 * marks the edit as a critical error and copies the rejected text into the parameter's
 * BufferValue. The view models keep the configuration object, return it as ConfigTool and set Key
 * and DeviceInfo from it, and the P view model also keeps a pulse-filter list and selected index
 * in step with its configuration object in both directions.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using DevExpress.Xpf.Editors;
using DXErrorProvider = DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigTCommandAndFilterView.xaml
    /// </summary>
    public partial class ConfigTCommandAndFilterView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the element tree from the markup half of this partial class,
        /// so it must run before any named element is used.
        /// </summary>
        public ConfigTCommandAndFilterView()
        {
            InitializeComponent();
        }

        #region Event

        /// <summary>
        /// Range-checks a Torque Register 1 edit; if DataContext is not a
        /// ConfigTCommandAndFilterViewModel the edit passes untouched. Maximum and Minimum are read
        /// from the parameter on every validation, so changed limits apply to the next edit.
        /// CheckValueRange is given the value, then the maximum, then the minimum, and only a
        /// non-empty returned message counts as a failure.
        /// </summary>
        private void TorqueRegister1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigTCommandAndFilter;
                var max = configCommandAndFilter.TorqueRegister1.Maximum;
                var min = configCommandAndFilter.TorqueRegister1.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    // The editor shows ErrorContent with the critical error style; when the check
                    // passes, the event is left exactly as it arrived.
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    // The rejected input is still kept as text in BufferValue, so the parameter
                    // holds what was typed even while the editor reports it invalid.
                    configCommandAndFilter.TorqueRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same check as Torque Register 1, using TorqueRegister2's own Maximum, Minimum and
        /// BufferValue.
        /// </summary>
        private void TorqueRegister2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigTCommandAndFilter;
                var max = configCommandAndFilter.TorqueRegister2.Maximum;
                var min = configCommandAndFilter.TorqueRegister2.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.TorqueRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same check as Torque Register 1, using TorqueRegister3's limits and BufferValue.
        /// </summary>
        private void TorqueRegister3TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigTCommandAndFilter;
                var max = configCommandAndFilter.TorqueRegister3.Maximum;
                var min = configCommandAndFilter.TorqueRegister3.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.TorqueRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TorqueRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same check, against the T configuration's LowPassFilter limits; the S and P views have
        /// their own handler with this name for their own LowPassFilter.
        /// </summary>
        private void LowPassFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigTCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigTCommandAndFilter;
                var max = configCommandAndFilter.LowPassFilter.Maximum;
                var min = configCommandAndFilter.LowPassFilter.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.LowPassFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }

    /// <summary>
    /// Interaction logic for ConfigSCommandAndFilterView.xaml
    /// </summary>
    public partial class ConfigSCommandAndFilterView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds this control's element tree from its markup before anything
        /// else runs.
        /// </summary>
        public ConfigSCommandAndFilterView()
        {
            InitializeComponent();
        }

        #region Event

        /// <summary>
        /// Same pattern as the T view, except DataContext must be a
        /// ConfigSCommandAndFilterViewModel and the limits and BufferValue belong to
        /// SpeedRegister1.
        /// </summary>
        private void SpeedRegister1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigSCommandAndFilter;
                var max = configCommandAndFilter.SpeedRegister1.Maximum;
                var min = configCommandAndFilter.SpeedRegister1.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.SpeedRegister1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Range check against SpeedRegister2's Maximum and Minimum; a failure stores the raw text
        /// in SpeedRegister2.BufferValue.
        /// </summary>
        private void SpeedRegister2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigSCommandAndFilter;
                var max = configCommandAndFilter.SpeedRegister2.Maximum;
                var min = configCommandAndFilter.SpeedRegister2.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.SpeedRegister2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Range check against SpeedRegister3's limits, with the same critical error and
        /// BufferValue copy on failure.
        /// </summary>
        private void SpeedRegister3TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigSCommandAndFilter;
                var max = configCommandAndFilter.SpeedRegister3.Maximum;
                var min = configCommandAndFilter.SpeedRegister3.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.SpeedRegister3.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void SpeedRegister3TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks the S configuration's LowPassFilter; the lookup goes through
        /// ConfigSCommandAndFilter, not the T type used by the handler of the same name above.
        /// </summary>
        private void LowPassFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigSCommandAndFilter;
                var max = configCommandAndFilter.LowPassFilter.Maximum;
                var min = configCommandAndFilter.LowPassFilter.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.LowPassFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks the S configuration's MovingFilter limits in the same way.
        /// </summary>
        private void MovingFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigSCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigSCommandAndFilter;
                var max = configCommandAndFilter.MovingFilter.Maximum;
                var min = configCommandAndFilter.MovingFilter.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.MovingFilter.BufferValue = Convert.ToString(e.Value);
                }
            }

        }

        private void MovingFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }

    /// <summary>
    /// Interaction logic for ConfigPCommandAndFilterView.xaml
    /// </summary>
    public partial class ConfigPCommandAndFilterView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds this control's element tree from its markup.
        /// </summary>
        public ConfigPCommandAndFilterView()
        {
            InitializeComponent();
        }

        #region Event

        /// <summary>
        /// Same range check, with DataContext expected to be a ConfigPCommandAndFilterViewModel and
        /// limits taken from its LowPassFilter.
        /// </summary>
        private void LowPassFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigPCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigPCommandAndFilter;
                var max = configCommandAndFilter.LowPassFilter.Maximum;
                var min = configCommandAndFilter.LowPassFilter.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.LowPassFilter.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void LowPassFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Range check against the P configuration's MovingFilter Maximum and Minimum.
        /// </summary>
        private void MovingFilterTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var dataContext = this.DataContext as ConfigPCommandAndFilterViewModel;
            if (dataContext != null)
            {
                var configCommandAndFilter = dataContext.ConfigTool as ConfigPCommandAndFilter;
                var max = configCommandAndFilter.MovingFilter.Maximum;
                var min = configCommandAndFilter.MovingFilter.Minimum;
                var newValue = Convert.ToDouble(e.Value);
                string errorString = PelreLin.DranoVel.UIFramework.Helpers.ValidateService.CheckValueRange(newValue, max, min);
                if ((!string.IsNullOrEmpty(errorString)))
                {
                    e.IsValid = false;
                    e.ErrorType = DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorString;
                    configCommandAndFilter.MovingFilter.BufferValue = Convert.ToString(e.Value);
                }
            }

        }

        private void MovingFilterTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }

    /// <summary>
    /// View model for the T panel; ConfigTool returns the object passed in, and the T view's
    /// handlers cast it back to ConfigTCommandAndFilter to reach the register limits.
    /// </summary>
    public class ConfigTCommandAndFilterViewModel : ConfigViewModelBase
    {
        private ConfigTCommandAndFilter configCommandAndFilter;

        public override IConfigTool ConfigTool
        {
            get { return configCommandAndFilter; }
        }

        public ConfigTCommandAndFilterViewModel(ConfigTCommandAndFilter configCommandAndFilter)
        {
            this.configCommandAndFilter = configCommandAndFilter;
            // Key is fixed per panel type: "CONFIG_TORQUE_COMMAND" here, "CONFIG_VELOCITY_COMMAND"
            // for S and "CONFIG_POSITION_COMMAND" for P.
            this.Key = "CONFIG_TORQUE_COMMAND";
            // DeviceInfo is read from the argument, so the constructor needs a non-null
            // configuration object.
            this.DeviceInfo = configCommandAndFilter.DeviceInfo;
        }
    }

    /// <summary>
    /// View model for the S panel; the S view casts ConfigTool back to ConfigSCommandAndFilter.
    /// </summary>
    public class ConfigSCommandAndFilterViewModel : ConfigViewModelBase
    {
        private ConfigSCommandAndFilter configCommandAndFilter;

        public override IConfigTool ConfigTool
        {
            get { return configCommandAndFilter; }
        }

        public ConfigSCommandAndFilterViewModel(ConfigSCommandAndFilter configCommandAndFilter)
        {
            this.configCommandAndFilter = configCommandAndFilter;
            this.Key = "CONFIG_VELOCITY_COMMAND";
            this.DeviceInfo = configCommandAndFilter.DeviceInfo;
        }
    }

    /// <summary>
    /// View model for the P panel. Besides ConfigTool it exposes a pulse-filter list and a selected
    /// index, and it keeps both in step with the configuration object.
    /// </summary>
    public class ConfigPCommandAndFilterViewModel : ConfigViewModelBase
    {
        private ConfigPCommandAndFilter configCommandAndFilter;

        public override IConfigTool ConfigTool
        {
            get { return configCommandAndFilter; }
        }

        /// <summary>
        /// Only the constructor assigns this list; after that it is cleared and refilled in place,
        /// so anything bound to PulseFilterItems sees changes through the collection's
        /// notifications instead of a new list.
        /// </summary>
        ObservableCollection<PulseFilterItem> pulseFilterItems;

        /// <summary>
        /// Stored through the base class's GetProperty and SetProperty; setting it runs
        /// OnSelectedPulseFilterIndexChanged, which writes the matching item back to the
        /// configuration object.
        /// </summary>
        public int SelectedPulseFilterIndex
        {
            get { return this.GetProperty(() => SelectedPulseFilterIndex); }
            set { this.SetProperty(() => SelectedPulseFilterIndex, value, OnSelectedPulseFilterIndexChanged); }
        }

        public ObservableCollection<PulseFilterItem> PulseFilterItems
        {
            get { return pulseFilterItems; }
        }

        public ConfigPCommandAndFilterViewModel(ConfigPCommandAndFilter configCommandAndFilter)
        {
            // The list must exist before UpdatePulseFilterItems runs, because that method clears
            // and fills it.
            this.pulseFilterItems = new ObservableCollection<PulseFilterItem>();
            this.configCommandAndFilter = configCommandAndFilter;
            this.Key = "CONFIG_POSITION_COMMAND";
            this.DeviceInfo = configCommandAndFilter.DeviceInfo;
            // The index comes from the model's current item before the list is built, so
            // UpdatePulseFilterItems saves and restores this value; setting it also runs
            // OnSelectedPulseFilterIndexChanged, which sends GetItem of that index to the model.
            this.SelectedPulseFilterIndex = configCommandAndFilter.SelectedPulseFilterItem.Index;
            this.UpdatePulseFilterItems();
            // The subscription comes last, once the list and index are in place, so later model
            // changes reach a fully built view model; the handler is attached through
            // WeakEventHandler's Handler rather than as a direct method group.
            configCommandAndFilter.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(ConfigCommandAndFilter_PropertyChanged).Handler;
        }

        /// <summary>
        /// Maps the index to an item with SupportedPulseFilterItems.GetItem; for example, index 1
        /// stores GetItem(1) as SelectedPulseFilterItem. If the model then raises that property
        /// change, ConfigCommandAndFilter_PropertyChanged maps the item back with GetIndex.
        /// </summary>
        protected void OnSelectedPulseFilterIndexChanged()
        {
            configCommandAndFilter.SelectedPulseFilterItem = configCommandAndFilter.SupportedPulseFilterItems.GetItem(SelectedPulseFilterIndex);
        }

        /// <summary>
        /// Rebuilds the list in place from SupportedPulseFilterItems. The index is saved before
        /// Clear because a control bound to the emptied list can push its own selection into
        /// SelectedPulseFilterIndex. For example, if index 2 is saved, the list is refilled and 2
        /// is set again, so position 2 of the new list is selected.
        /// </summary>
        private void UpdatePulseFilterItems()
        {
            var oldSelectedIndex = this.SelectedPulseFilterIndex;
            this.pulseFilterItems.Clear();
            foreach (var item in configCommandAndFilter.SupportedPulseFilterItems)
            {
                this.pulseFilterItems.Add(item);
            }
            this.SelectedPulseFilterIndex = oldSelectedIndex;
        }

        /// <summary>
        /// Follows model changes. A new SelectedPulseFilterItem is turned into its index with
        /// GetIndex, a new SupportedPulseFilterItems triggers a rebuild, and every other property
        /// name is ignored. Names are compared as plain strings, so a renamed model property would
        /// no longer match.
        /// </summary>
        private void ConfigCommandAndFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPulseFilterItem")
            {
                this.SelectedPulseFilterIndex = configCommandAndFilter.SupportedPulseFilterItems.GetIndex(configCommandAndFilter.SelectedPulseFilterItem);
            }
            else if (e.PropertyName == "SupportedPulseFilterItems")
            {
                this.UpdatePulseFilterItems();
            }
        }
    }
}
