/*
 * Wraps a ConfigNotchFilter for the notch filter screen and exposes its filter items through an
 * observable collection that the constructor fills once.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigNotchFilterViewModel : ConfigViewModelBase
    {
        private ConfigNotchFilter configNotchFilter;

        /// <summary>
        /// Created once and never replaced, so bindings to NotchFilterItems stay attached;
        /// InitNotchFilterItems only refills it.
        /// </summary>
        private ObservableCollection<NotchFilterItem> notchFilterItems = new ObservableCollection<NotchFilterItem>();

        public override IConfigTool ConfigTool
        {
            get
            {
                return configNotchFilter;
            }
        }

        public ObservableCollection<NotchFilterItem> NotchFilterItems
        {
            get
            {
                return notchFilterItems;
            }
        }

        public ConfigNotchFilterViewModel(ConfigNotchFilter configNotchFilter)
        {
            this.configNotchFilter = configNotchFilter;
            Key = "CONFIG_NOTCH_FILTER";
            DeviceInfo = configNotchFilter.DeviceInfo;

            InitNotchFilterItems();
        }

        /// <summary>
        /// Clears, then adds each item of the tool's collection in order, so repeated calls never
        /// duplicate entries; later changes to the tool's collection are not mirrored until this
        /// runs again.
        /// </summary>
        private void InitNotchFilterItems()
        {
            notchFilterItems.Clear();
            foreach (NotchFilterItem notchFilterItem in configNotchFilter.NotchFilterItems)
            {
                notchFilterItems.Add(notchFilterItem);
            }
        }
    }
}
