/*
 * Backs a fixed-size modal popup where the user picks an existing global variable to map to one
 * I/O mapping item. Choosing a worksheet rebuilds a list of display names from the variable
 * manager's available and address-occupied variables. Choosing a name resolves it back to a
 * Variable by the text before "[". Confirming releases any variable the item already had, records
 * the new one and closes the window. ShowDialog then reports whether that happened.
 */
using System;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Tag;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.EtherCATComponentAdapter;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    public class SelectEtherCATMapExistingVariableVM : ViewModelBase, IDisposable
    {
        private IOMapVariableManager variableMgr;
        private IIOMappingItem ioMapItem;
        private ICommand confirmAssignedVariableCmd;
        private ICommand cancelCommand;
        private SelectMappingVariableView selectExistingVarView;
        private PopupWindowView popupWindowView;
        private bool isAssigned;
        private IOMappingType ioMappingType;
        private ObservableCollection<Variable> avaiableVariableList;
        private ObservableCollection<Variable> duplicatedAddressVariableList;
        private ObservableCollection<string> variableNameList = new ObservableCollection<string>();

        /// <summary>
        /// This is a language-resource key; InitialPopupWindowView looks up the localized window
        /// title with it.
        /// </summary>
        private readonly string WINDOW_TITLE_KEY = "HWC_IOMAP_SELECT_EXISTING_VARIABLE";

        public GlobalVarWorkSheet SelectedVariableWorkSheet
        {
            get
            {
                return GetProperty(() => SelectedVariableWorkSheet);
            }
            set
            {
                // The rebuild only runs when the worksheet actually changes, so assigning the same
                // worksheet again keeps the current name list.
                if (SelectedVariableWorkSheet != value)
                {
                    SetProperty(() => SelectedVariableWorkSheet, value);
                    GetVariableNameList();
                }
            }
        }
        public Variable SelectedVariable
        {
            get
            {
                return GetProperty(() => SelectedVariable);
            }
            private set { SetProperty(() => SelectedVariable, value); }
        }
        public string SelectedVariableName
        {
            get
            {
                return GetProperty(() => SelectedVariableName);
            }
            set
            {
                SetProperty(() => SelectedVariableName, value);
                // Each name change resolves the Variable again. A null or empty name yields null,
                // which keeps the confirm command disabled.
                SelectedVariable = GetSelectedVariable(SelectedVariableName);
            }
        }
        public ObservableCollection<GlobalVarWorkSheet> VariableWorkSheetList
        {
            get
            {
                return GetProperty(() => VariableWorkSheetList);
            }
            set { SetProperty(() => VariableWorkSheetList, value); }
        }
        public ObservableCollection<string> VariableNameList
        {
            get { return variableNameList; }
            private set { SetProperty(ref variableNameList, value, () => VariableNameList); }
        }
        public ICommand ConfirmAssignedVariableCommand
        {
            get
            {
                if (confirmAssignedVariableCmd == null)
                {
                    // The command is created on first access and cached, and it can run only while
                    // CanAssignVariableExecute returns true.
                    confirmAssignedVariableCmd = DelegateCommandFactory.Create(
                     OnAssignVariable,
                     CanAssignVariableExecute);
                }

                return confirmAssignedVariableCmd;
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    // Cancel is always enabled.
                    cancelCommand = DelegateCommandFactory.Create(OnCancel, true);
                }

                return cancelCommand;
            }
        }



        public SelectEtherCATMapExistingVariableVM(IOMapVariableManager variableMgr, IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            this.variableMgr = variableMgr;
            this.ioMapItem = ioMapItem;
            this.ioMappingType = ioMappingType;
            this.selectExistingVarView = new SelectMappingVariableView();
            this.selectExistingVarView.DataContext = this;

            // The worksheet list must be set before the selection below, because the selection is
            // looked up in this list.
            this.VariableWorkSheetList = variableMgr.GlobalVariableSheetList;
            // This gives both variable lists an initial fill before any worksheet is chosen, so
            // name resolution has lists to search.
            avaiableVariableList = variableMgr.GetAvailableVariableList(ioMapItem, SelectedVariableWorkSheet, ioMappingType, out duplicatedAddressVariableList);
            // Assigning the worksheet runs its setter, which fills VariableNameList. The item's
            // current worksheet is preferred, and the first worksheet is the fallback.
            SelectedVariableWorkSheet = VariableWorkSheetList?.FirstOrDefault(x => x == ioMapItem?.AssignedVarWorkSheet);
            if (SelectedVariableWorkSheet == null)
                SelectedVariableWorkSheet = VariableWorkSheetList?.FirstOrDefault();
            if (ioMapItem.AssignedVariable != null)
            {
                // Display names take the form Name[address], so matching on the prefix "Name["
                // finds the entry for the assigned variable. For example, variable Motor1 at
                // %QX0.0 appears as "Motor1[%QX0.0]".
                SelectedVariableName = VariableNameList.FirstOrDefault(x => x.StartsWith(ioMapItem.AssignedVariable.Name + "["));
            }
            InitialPopupWindowView();
        }
        public Boolean ShowDialog()
        {
            // This blocks until the window closes. The result is true only if OnAssignVariable
            // ran; Escape or Cancel leaves it false.
            popupWindowView.ShowDialog();
            return isAssigned;
        }

        #region Private Method
        private void GetVariableNameList()
        {
            // The old names are cleared first, so a null worksheet leaves the list empty.
            variableNameList?.Clear();
            if (SelectedVariableWorkSheet != null)
            {
                avaiableVariableList = variableMgr?.GetAvailableVariableList(ioMapItem, SelectedVariableWorkSheet, ioMappingType, out duplicatedAddressVariableList);
                if (avaiableVariableList?.Count() > 0)
                {
                    foreach (var variable in avaiableVariableList)
                    {

                        string showName = string.Empty;
                        string address = variable.Address as string;
                        // A non-empty address that does not start with %I, %Q or %M is shown as
                        // empty brackets ("Name[]"). Other addresses, including a null or empty
                        // one, are shown inside the brackets, so %IX1.0 gives "Name[%IX1.0]".
                        if (!string.IsNullOrEmpty(address) && !address.StartsWith("%I", StringComparison.Ordinal) && !address.StartsWith("%Q", StringComparison.Ordinal) && !address.StartsWith("%M", StringComparison.Ordinal))
                        {
                            showName = variable.Name + "[]";
                        }
                        else
                        {
                            showName = variable.Name + "[" + variable.Address + "]";
                        }
                        variableNameList.Add(showName);
                    }
                }
                if (duplicatedAddressVariableList?.Count > 0)
                {
                    foreach (var variable in duplicatedAddressVariableList)
                    {
                        // Variables whose address is already in use are listed after the available
                        // ones, with a localized "occupied" suffix after the brackets, so the user
                        // can still pick them.
                        string showName = variable.Name + "[" + variable.Address + "](" + UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ADDRESS_OCCUPIED") + ")";
                        variableNameList.Add(showName);
                    }
                }
            }
        }

        private Variable GetSelectedVariable(string name)
        {
            Variable variable = null;
            if (!string.IsNullOrEmpty(name))
            {
                // Every name built by GetVariableNameList contains "[". The text before the first
                // "[" is the variable name, so "Motor1[%QX0.0](...)" gives Motor1.
                string modName = name.Substring(0, name.IndexOf("["));
                variable = avaiableVariableList.FirstOrDefault(x => x.Name == modName);
                if (variable == null)
                {
                    // The available list is searched first, and the occupied-address list is used
                    // only when no available variable matches.
                    variable = duplicatedAddressVariableList.FirstOrDefault(x => x.Name == modName);
                }
            }
            return variable;
        }

        private void InitialPopupWindowView()
        {
            this.popupWindowView = new PopupWindowView();
            this.popupWindowView.Content = selectExistingVarView;
            this.popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString(WINDOW_TITLE_KEY);
            this.popupWindowView.Content = selectExistingVarView;
            this.popupWindowView.ResizeMode = System.Windows.ResizeMode.NoResize;
            // The popup is owned by the application's main window and centred on it.
            this.popupWindowView.Owner = System.Windows.Application.Current.MainWindow;
            this.popupWindowView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            this.popupWindowView.ShowIcon = false;
            this.popupWindowView.Width = 480;
            this.popupWindowView.Height = 480;
            this.popupWindowView.KeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    // Escape closes the window without setting isAssigned.
                    this.popupWindowView.Close();
                }
            };
        }
        #endregion
        #region Command
        private void OnCancel()
        {
            this.popupWindowView.Close();
        }

        private void OnAssignVariable()
        {
            if (ioMapItem != null)
            {
                // The item's existing variable is released before the new one is recorded, so
                // reassigning an item replaces its variable.
                if (ioMapItem.AssignedVariable != null)
                    this.variableMgr.RemoveUsedVariable(ioMapItem, ioMappingType);
                this.variableMgr.RecordUsedVariable(ioMappingType, ioMapItem, SelectedVariableWorkSheet, SelectedVariable);
                this.isAssigned = true;
                popupWindowView.Close();
            }
        }
        private Boolean CanAssignVariableExecute()
        {
            // A worksheet and a resolved variable are both required before confirming.
            if (SelectedVariableWorkSheet != null && SelectedVariable != null)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.popupWindowView.KeyDown -= (s, e) => { };
                this.variableMgr = null;
                this.ioMapItem = null;
                this.confirmAssignedVariableCmd = null;
                this.cancelCommand = null;
                // This goes through the property setter, which clears the name list and then stops
                // because the worksheet is null.
                this.SelectedVariableWorkSheet = null;
                this.SelectedVariable = null;
                this.VariableWorkSheetList = null;
                this.avaiableVariableList = null;
                this.selectExistingVarView = null;
                this.popupWindowView = null;
                // The flag makes later Dispose calls do nothing, so the already-cleared references
                // are not touched again.
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
