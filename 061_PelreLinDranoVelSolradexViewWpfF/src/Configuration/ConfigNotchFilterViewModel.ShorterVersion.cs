/*
 * Presents a ConfigNotchFilter tool to the notch-filter view. Besides the key and DeviceInfo, the
 * constructor fills an observable list with the tool's notch-filter items so the view can bind to
 * them.
 */
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Function;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigNotchFilterViewModel : ConfigViewModelBase
    {
        public override IConfigTool ConfigTool
        {
            get { return configNotchFilter; }
        }


        public ObservableCollection<NotchFilterItem> NotchFilterItems
        {
            get { return notchFilterItems; }
        }


        public ConfigNotchFilterViewModel(ConfigNotchFilter configNotchFilter)
        {
            this.configNotchFilter = configNotchFilter;
            Key = "CONFIG_NOTCH_FILTER";
            DeviceInfo = configNotchFilter.DeviceInfo;

            // Runs after configNotchFilter is assigned, because InitNotchFilterItems reads from
            // it.
            InitNotchFilterItems();
        }


        /// <summary>
        /// 初始化陷波濾波設置項目。
        /// </summary>
        private void InitNotchFilterItems()
        {
            // The list is cleared first so a repeated call does not duplicate entries. It then
            // holds the tool's items in the same order, and later changes to the tool's own
            // collection are not mirrored.
            notchFilterItems.Clear();
            foreach (var item in configNotchFilter.NotchFilterItems)
            {
                notchFilterItems.Add(item);
            }
        }


        private ConfigNotchFilter configNotchFilter;
        /// <summary>
        /// Initialized at its declaration so it already exists when the constructor calls
        /// InitNotchFilterItems.
        /// </summary>
        private ObservableCollection<NotchFilterItem> notchFilterItems = new ObservableCollection<NotchFilterItem>();
    }
}
