/*
 * Backs the electronic-gear page. The constructor copies each EGearItem of the ConfigMechanism
 * into EGearItems, adds a numbered, localized label per item to NumNameList and listens for each
 * item's property changes. SelectedNumIndex chooses the item shown, and its setter runs
 * ChangeEGearItemContext, which sets NumTextName and raises change notices for every derived text.
 * Numerator or denominator edits refresh only CaclResult, while a language change rebuilds the
 * labels and keeps the selection. EGearItems and NumNameList must stay the same length, because
 * both are indexed with SelectedNumIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public class ConfigMechanismViewModel : ConfigViewModelBase
    {
        public List<EGearItem> EGearItems
        {
            get { return eGearItems; }
        }

        public ObservableCollection<string> NumNameList
        {
            get { return numNameList; }
        }

        /// <summary>
        /// This index is shared by EGearItems and NumNameList. The setter passes
        /// ChangeEGearItemContext so that everything derived from the selected gear is refreshed.
        /// </summary>
        public int SelectedNumIndex
        {
            get { return GetProperty<int>(() => SelectedNumIndex); }
            set { SetProperty<int>(() => SelectedNumIndex, value, ChangeEGearItemContext); }
        }

        public string SelectedGearName
        {
            // The label is one-based: index 0 gives "Gear 1" and index 2 gives "Gear 3".
            get { return "Gear " + (SelectedNumIndex + 1); }
        }

        public string NumTextName
        {
            get { return GetProperty<string>(() => NumTextName); }
            set { SetProperty<string>(() => NumTextName, value); }
        }

        public string NumScopeDescription
        {
            get
            {
                // Built from the selected item's limits; for example, NumMinimum 1 and NumMaximum
                // 100 give "pulse (1~100)".
                return "pulse (" + SelectedEGearItem.NumMinimum + "~" + SelectedEGearItem.NumMaximum + ")";
            }
        }

        public string DenScopeDescription
        {
            get
            {
                return "pulse (" + SelectedEGearItem.DenMinimum + "~" + SelectedEGearItem.DenMaximum + ")";
            }
        }

        public EGearItem SelectedEGearItem
        {
            // The List indexer throws when SelectedNumIndex lies outside EGearItems, so every text
            // below depends on a valid index.
            get { return eGearItems[SelectedNumIndex]; }
        }

        public string CaclResult
        {
            get 
            {
                // Uses float division formatted with the current culture, so 1 over 4 gives
                // "0.25". A zero denominator yields infinity or NaN rather than an exception.
                return ((float)SelectedEGearItem.Numerator / (float)SelectedEGearItem.Denominator).ToString();
            }
        }

        public override IConfigTool ConfigTool
        {
            get { return configMechanism; }
        }
        
        public ConfigMechanismViewModel(ConfigMechanism configMechanism)
        {
            // Both collections are created before the loop because ChangeNumName and the selection
            // code index into them.
            eGearItems = new List<EGearItem>();
            numNameList = new ObservableCollection<string>();


            this.configMechanism = configMechanism;
            Key = "CONFIG_MECHANISM";
            DeviceInfo = configMechanism.DeviceInfo;

            int i = 1;
            foreach (var gearItem in configMechanism.EGearItemCollection)
            {
                var item = gearItem as EGearItem;
                // Each item and its label are added in the same pass, so position k in EGearItems
                // matches position k in NumNameList.
                this.EGearItems.Add(item);
                ((NotifyPropertyChangedModel)item).PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(EGearItem_PropertyChanged).Handler;
                ChangeNumName(i);

                i++;
            }

            // Selects the first gear, then calls ChangeEGearItemContext directly so NumTextName
            // and the derived texts are set even if assigning 0 did not run the setter's callback.
            SelectedNumIndex = 0;
            ChangeEGearItemContext();

            // Labels follow language changes only when a LanguageManager exists at construction
            // time.
            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged += new WeakEventHandler<EventArgs>(LanguageManager_LanguageChanged).Handler;
            }
        }


        /// <summary>
        /// Gear number
        /// </summary>
        private void ChangeAllNumNameList()
        {
            // The selection is saved because the list is emptied and refilled below; it is written
            // back afterwards so the same gear stays selected under its new label.
            int selectedNumIndex = SelectedNumIndex;
            NumNameList.Clear();

            int i = 1;
            // Only the number of items matters here; i supplies the label number and the loop
            // variable is not read.
            foreach (var gearItem in configMechanism.EGearItemCollection)
            {
                ChangeNumName(i);

                i++;
            }
            SelectedNumIndex = selectedNumIndex;
        }

        /// <summary>
        /// Gear number
        /// </summary>
        private void ChangeNumName(int count)
        {
            // The label is the localized CONFIG_EGEAR_NUM text, then the count and an "(N" count
            // ")" suffix; with text "Num" and count 2 it reads "Num2 (N2)".
            var result = UIFrameworkManager.LanguageManager.GetString("CONFIG_EGEAR_NUM") + count + " (N" + count + ")";
            NumNameList.Add(result);
        }

        private void ChangeEGearItemContext()
        {
            // A negative index skips the refresh, so neither numNameList nor eGearItems is indexed
            // with it.
            if (SelectedNumIndex >= 0)
            {
                NumTextName = numNameList[SelectedNumIndex];

                RaisePropertyChanged<EGearItem>(() => SelectedEGearItem);
                RaisePropertyChanged<string>(() => SelectedGearName);
                RaisePropertyChanged<string>(() => NumScopeDescription);
                RaisePropertyChanged<string>(() => DenScopeDescription);
                RaisePropertyChanged<string>(() => CaclResult);
            }
        }

        private void EGearItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two ratio inputs affect CaclResult; other item properties raise nothing
            // here.
            if (e.PropertyName == "Numerator" || e.PropertyName == "Denominator")
            {
                RaisePropertyChanged<string>(() => CaclResult);
            }
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ChangeAllNumNameList();
        }

        private ConfigMechanism configMechanism;
        private List<EGearItem> eGearItems;
        private ObservableCollection<string> numNameList;
    }
}
