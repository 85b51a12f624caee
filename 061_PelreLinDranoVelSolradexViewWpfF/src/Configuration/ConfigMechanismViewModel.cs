/*
 * Presents the EGear items of a ConfigMechanism as a selectable list. The constructor copies each
 * item into EGearItems, adds one localized label per item to NumNameList at the same index, and
 * subscribes to item and language changes. Picking an index refreshes the label and the derived
 * name, range and ratio properties; a numerator or denominator change refreshes only the ratio,
 * and a language change rebuilds all labels.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigMechanismViewModel : ConfigViewModelBase
    {
        private ConfigMechanism configMechanism;
        private List<EGearItem> eGearItems;
        /// <summary>
        /// Labels paired by index with eGearItems: index i holds the label for item number i + 1.
        /// </summary>
        private ObservableCollection<string> numNameList;

        public List<EGearItem> EGearItems { get { return eGearItems; } }
        public ObservableCollection<string> NumNameList { get { return numNameList; } }

        /// <summary>
        /// Index into both lists; ChangeEGearItemContext is passed as the setter's change callback
        /// to refresh everything that depends on the selection.
        /// </summary>
        public int SelectedNumIndex
        {
            get { return GetProperty(() => SelectedNumIndex); }
            set { SetProperty(() => SelectedNumIndex, value, ChangeEGearItemContext); }
        }

        /// <summary>
        /// One-based display name: index 0 gives "Gear 1".
        /// </summary>
        public string SelectedGearName { get { return "Gear " + (SelectedNumIndex + 1).ToString(); } }

        public string NumTextName
        {
            get { return GetProperty(() => NumTextName); }
            set { SetProperty(() => NumTextName, value); }
        }

        /// <summary>
        /// Range text for the selected item, e.g. minimum 1 and maximum 1000 give "pulse (1~1000)".
        /// </summary>
        public string NumScopeDescription { get { return "pulse" + " (" + SelectedEGearItem.NumMinimum + "~" + SelectedEGearItem.NumMaximum + ")"; } }

        public string DenScopeDescription { get { return "pulse" + " (" + SelectedEGearItem.DenMinimum + "~" + SelectedEGearItem.DenMaximum + ")"; } }
        /// <summary>
        /// Requires SelectedNumIndex to be a valid position in eGearItems.
        /// </summary>
        public EGearItem SelectedEGearItem { get { return eGearItems[SelectedNumIndex]; } }
        /// <summary>
        /// Numerator over denominator as float text, e.g. 3 and 4 give "0.75"; because the division
        /// is floating point, a zero denominator yields infinity or NaN text rather than an
        /// exception.
        /// </summary>
        public string CaclResult { get { return ((float)SelectedEGearItem.Numerator / (float)SelectedEGearItem.Denominator).ToString(); } }

        public override IConfigTool ConfigTool
        {
            get
            {
                return configMechanism;
            }
        }



        public ConfigMechanismViewModel(ConfigMechanism configMechanism)
        {
            eGearItems = new List<EGearItem>();
            numNameList = new ObservableCollection<string>();
            this.configMechanism = configMechanism;
            Key = "CONFIG_MECHANISM";
            DeviceInfo = configMechanism.DeviceInfo;

            int number = 1;
            foreach (EGearItem EGearItem in configMechanism.EGearItemCollection)
            {
                EGearItems.Add(EGearItem);
                EGearItem.PropertyChanged += new WeakEventHandler<System.ComponentModel.PropertyChangedEventArgs>(EGearItem_PropertyChanged).Handler;
                ChangeNumName(number);
                number++;
            }
            // The direct call fills NumTextName and raises the derived properties whether or not
            // the setter ran its callback for the value 0.
            SelectedNumIndex = 0;
            ChangeEGearItemContext();

            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged += new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler;
            }
        }


        private void ChangeAllNumNameList()
        {
            // Saved before Clear so the restore below reselects the same item once the labels are
            // rebuilt.
            int selectedNumIndex = SelectedNumIndex;
            NumNameList.Clear();
            int number = 1;
            foreach (EGearItem EGearItem in configMechanism.EGearItemCollection)
            {
                ChangeNumName(number);
                number++;
            }
            SelectedNumIndex = selectedNumIndex;
        }

        private void ChangeNumName(int count)
        {
            // Localized prefix followed by the number twice, e.g. count 2 gives prefix + "2 (N2)";
            // callers pass 1, 2, 3 in order, so each label lands at its item's index.
            string temp = UIFrameworkManager.LanguageManager.GetString("CONFIG_EGEAR_NUM") + count.ToString() + " (N" + count.ToString() + ")";
            NumNameList.Add(temp);
        }

        private void ChangeEGearItemContext()
        {
            // Negative indexes such as -1 are skipped because both list lookups below would fail
            // on them.
            if (SelectedNumIndex >= 0)
            {
                NumTextName = numNameList[SelectedNumIndex];
                RaisePropertyChanged(() => SelectedEGearItem);
                RaisePropertyChanged(() => SelectedGearName);
                RaisePropertyChanged(() => NumScopeDescription);
                RaisePropertyChanged(() => DenScopeDescription);
                RaisePropertyChanged(() => CaclResult);
            }
        }

        private void EGearItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two properties feed CaclResult, so other item changes raise nothing.
            if (e.PropertyName == "Numerator" || e.PropertyName == "Denominator")
                RaisePropertyChanged(() => CaclResult);
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ChangeAllNumNameList();
        }

    }
}
