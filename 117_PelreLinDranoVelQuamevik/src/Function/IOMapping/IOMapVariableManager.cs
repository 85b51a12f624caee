/*
 * Keeps track of which global variables are bound to I/O mapping items and offers candidate
 * variables for a given item. GetAvailableVariableList filters a sheet's variables by data type
 * and address, then asks IOMapAddressManager about each one. AddNewVariable creates and binds a
 * new variable, while RecordUsedVariable and RemoveUsedVariable keep beUsedVariableDict and the
 * address allocator records in step. Event handlers on the global sheet list, each sheet's
 * variable list and each bound variable release or recheck a mapping when a sheet, variable,
 * address or data type changes. Dispose unhooks all of these handlers.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Tag.Helper;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    public class IOMapVariableManager : ViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Per mapping type, maps each bound item to its variable. The constructor creates entries
        /// only for EtherCAT and HardwareConfiguration, so indexing with any other type throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<IOMappingType, Dictionary<IIOMappingItem, Variable>> beUsedVariableDict;
        private IOMapAddressManager ioMapAddressManager;
        private ObservableCollection<GlobalVarWorkSheet> globalVariableSheetList;
        private GlobalVarManager globalVarManager;
        private KeyWordManager keyWordManager;
        private IOMapMessage ioMapMessage;
        /// <summary>
        /// Raised with the owning item when a bound variable's Address property changes, so a
        /// subscriber can recheck that address. Dispose sets it to null.
        /// </summary>
        public Action<IIOMappingItem> UsedVariableAddressChanged;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Holds only sheets whose type is Local or Global when it is built.
        /// GlobalVarWorkSheetList_CollectionChanged then keeps it in step with the manager's list.
        /// </summary>
        public ObservableCollection<GlobalVarWorkSheet> GlobalVariableSheetList
        {
            get { return globalVariableSheetList; }
            private set
            {
                SetProperty(() => globalVariableSheetList, value);
            }
        }

        #endregion // Properties

        #region Constructors
        public IOMapVariableManager(IOMapAddressManager ioMapAddressMgr,
                                    GlobalVarManager globalVarMgr, KeyWordManager keyWordManager)
        {
            this.ioMapAddressManager = ioMapAddressMgr;
            this.globalVarManager = globalVarMgr;
            this.keyWordManager = keyWordManager;
            ioMapMessage = new IOMapMessage();
            // The sheet list must exist before InitialRegisterEvent runs, because that method
            // subscribes to every sheet's variable list.
            globalVariableSheetList = GetVariableSheetLsit();

            // Both inner dictionaries are created up front, so later lookups by EtherCAT or
            // HardwareConfiguration never find a missing key.
            beUsedVariableDict = new Dictionary<IOMappingType, Dictionary<IIOMappingItem, Variable>>();
            var ethercatVarDictionary = new Dictionary<IIOMappingItem, Variable>();
            var hardwareVarDictionary = new Dictionary<IIOMappingItem, Variable>();
            beUsedVariableDict.Add(IOMappingType.EtherCAT, ethercatVarDictionary);
            beUsedVariableDict.Add(IOMappingType.HardwareConfiguration, hardwareVarDictionary);

            InitialRegisterEvent();
        }

        #endregion // Constructors

        #region Public-Methods

        /// <summary>
        /// Returns the variables an item may be bound to, sorted by name. For
        /// HardwareConfiguration, or when varSheet is null, it returns null and leaves
        /// duplicatedAddrVariableList null.
        /// </summary>
        public ObservableCollection<Variable> GetAvailableVariableList(IIOMappingItem ioMapItem, GlobalVarWorkSheet varSheet,
            IOMappingType iOMappingType, out ObservableCollection<Variable> duplicatedAddrVariableList)
        {
            duplicatedAddrVariableList = null;
            ObservableCollection<Variable> filteredVarList = null;
            ObservableCollection<Variable> resultList = null;
            switch (iOMappingType)
            {
                case IOMappingType.EtherCAT:
                    var item = ioMapItem as EtherCATIOMappingItem;
                    if (varSheet != null)
                    {
                        // With a PDO model, only the data type must match. Without one, the
                        // variable's address must also equal the item's address.
                        if (item?.PdoModel != null)
                        {
                            filteredVarList = new ObservableCollection<Variable>(varSheet?.VariableWorkSheet?.Where(
                                            x => (x.DataType.ToString() == ioMapItem.DataType)));
                        }
                        else if (item?.PdoModel == null)
                        {
                            filteredVarList = new ObservableCollection<Variable>(varSheet?.VariableWorkSheet?.Where(
                                x => (x.DataType.ToString() == ioMapItem.DataType && x.Address == ioMapItem.Address)));
                        }
                    }
                    break;
                case IOMappingType.HardwareConfiguration:
                    break;
                default:
                    break;
            }

            if (filteredVarList != null)
            {
                resultList = new ObservableCollection<Variable>();
                // Variables already at the item's address, including its own assigned variable.
                // The query runs lazily over the unfiltered list, so bound variables stay in it
                // even after the Except below.
                var addrMatchedVarList = filteredVarList.Where(x => (!string.IsNullOrEmpty(x.Address) || x == ioMapItem.AssignedVariable ) && x.Address == ioMapItem.Address);
                // Drops every variable already bound under this mapping type, including the item's
                // own. The address-matched set restores that variable later.
                filteredVarList = new ObservableCollection<Variable>(filteredVarList.Except(beUsedVariableDict[iOMappingType]?.Values));

                foreach (var variable in filteredVarList)
                {
                    // A result of 1 accepts the variable and -3 sends it to the duplicate list.
                    // Any other result drops it.
                    var checkAddressResult = ioMapAddressManager.IsAddressAvailable(ioMapItem, variable.Address, ioMapItem.BitLength, ioMapItem.BasicDataType, varSheet, iOMappingType, out _);
                    if (checkAddressResult == 1)
                    {
                        resultList.Add(variable);
                    }
                    else if (checkAddressResult == -3)
                    {
                        // The duplicate list is created lazily on the first qualifying variable.
                        // It skips repeats and variables that already sit at the item's address.
                        if (duplicatedAddrVariableList != null)
                        {
                            if (duplicatedAddrVariableList?.Contains(variable) == false)
                            {
                                if (addrMatchedVarList?.Contains(variable) != true)
                                {
                                    duplicatedAddrVariableList.Add(variable);
                                }
                            }
                        }
                        else
                        {
                            if (addrMatchedVarList?.Contains(variable) != true)
                            {
                                duplicatedAddrVariableList = new ObservableCollection<Variable>();
                                duplicatedAddrVariableList.Add(variable);
                            }
                        }
                    }
                }
                // Union adds back the address-matched variables without duplicates. For example,
                // if V is bound to this item at the item's address, Except removed V, and this
                // step puts it back so the current binding still appears.
                resultList = new ObservableCollection<Variable>(resultList?.Union(addrMatchedVarList)?.ToList()?.OrderBy(x => x.Name));
            }
            return resultList;
        }

        /// <summary>
        /// True only when the name passes CanVarNameBeUsed and the item's BasicDataType parses,
        /// ignoring case, as an ElementaryDataType. A failed name check also posts an error list
        /// entry.
        /// </summary>
        public bool CanVariableBeAdded(IIOMappingItem ioMapItem, string varName, IOMappingType ioMappingType)
        {
            var result = false;
            if (CanVarNameBeUsed(varName, ioMappingType))
            {
                if (Enum.TryParse(ioMapItem?.BasicDataType, true, out ElementaryDataType dataType))
                {
                    result = true;
                }
            }
            return result;
        }

        public void AddNewVariable(IIOMappingItem ioMapItem, string varName, IOMappingType ioMappingType)
        {
            if (CanVariableBeAdded(ioMapItem, varName, ioMappingType))      // Double check
            {
                // The address is read before any old binding is released, so the new variable
                // takes over the address the item already shows.
                string address = ioMapItem.Address;
                // A name that clashes with an existing global variable is replaced with a unique
                // name from the manager instead of being rejected.
                if (globalVarManager.CheckNameDuplicated(varName))
                {
                    varName = globalVarManager.GetVaildGlobalVarNameWithoutDuplicate(varName);
                }
                if (Enum.TryParse(ioMapItem?.BasicDataType, true, out ElementaryDataType dataType))
                {
                    // Nothing is created unless the item already has a target sheet with a
                    // variable list.
                    if (ioMapItem?.AssignedVarWorkSheet?.VariableWorkSheet != null)
                    {
                        // The old binding is released first. RecordUsedVariable uses
                        // Dictionary.Add, which throws if the item is still recorded.
                        if (ioMapItem.AssignedVariable != null)
                        {
                            RemoveUsedVariable(ioMapItem, ioMappingType);
                        }
                        var dataTypeItem = new ElementaryType(dataType);
                        Variable newVariable;
                        if (!ioMapItem.IsArrayType)
                        {
                            newVariable = new Variable(varName, dataTypeItem, VarScope.VAR_GLOBAL);
                        }
                        else
                        {
                            var deminsionList = new List<Dimension>();
                            // Array items get one zero-based dimension. An ArrayCount of 8 gives
                            // the bounds 0..7.
                            var deminsion = new Dimension(0, ioMapItem.ArrayCount - 1);
                            deminsionList.Add(deminsion);
                            var arrayType = new ArrayType(deminsionList, dataTypeItem);
                            newVariable = new Variable(varName, arrayType, VarScope.VAR_GLOBAL);
                        }
                        newVariable.Address = address;
                        ioMapItem.AssignedVarWorkSheet.VariableWorkSheet.Add(newVariable);
                        ioMapItem.AssignedVariable = newVariable;
                        ioMapItem.SetAddress(newVariable.Address);
                        RecordUsedVariable(ioMappingType, ioMapItem, ioMapItem.AssignedVarWorkSheet, ioMapItem.AssignedVariable);
                        // After a new variable is created, the item is no longer marked as mapping
                        // an existing variable.
                        if ((ioMapItem as EtherCATIOMappingItem) is EtherCATIOMappingItem item)
                        {
                            if (item?.IsMappingExistingVariable == true)
                            {
                                item.IsMappingExistingVariable = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds the variable to the item, records it for the mapping type, registers its address
        /// with the allocator and starts watching it for changes. The item must not already be
        /// recorded under that type, or Dictionary.Add throws.
        /// </summary>
        public void RecordUsedVariable(IOMappingType ioMappingType, IIOMappingItem ioMapItem, GlobalVarWorkSheet sheet, Variable variable)
        {
            // No branch does anything yet, so every mapping type takes the same path below.
            switch (ioMappingType)
            {
                case IOMappingType.EtherCAT:
                    break;
                case IOMappingType.HardwareConfiguration:
                    break;
                default:
                    break;
            }
            ioMapItem.AssignedVarWorkSheet = sheet;
            ioMapItem.AssignedVariable = variable;
            ioMapItem.SetAddress(variable.Address); // Set the address to item, for possible address that is not in iomap table
            beUsedVariableDict[ioMappingType].Add(ioMapItem, ioMapItem.AssignedVariable);
            //record the used wordSize.
            ioMapAddressManager.AddAddressAllocatorRecord(false, ioMapItem, variable, ioMapItem.IOType, ioMappingType);

            // RemoveUsedVariable and UnregistryEvent remove this handler. Without that, an unbound
            // variable would still raise address and data type callbacks.
            ioMapItem.AssignedVariable.PropertyChanged += AssignedVariable_PropertyChanged;
        }

        /// <summary>
        /// Only acts when the item is recorded under the given type. It then removes the dictionary
        /// entry and the allocator record and clears AssignedVariable, while the item's sheet and
        /// address stay as they were.
        /// </summary>
        public void RemoveUsedVariable(IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            if (ioMapItem != null)
            {
                if (beUsedVariableDict[ioMappingType]?.ContainsKey(ioMapItem) == true)
                {
                    ioMapItem.AssignedVariable.PropertyChanged -= AssignedVariable_PropertyChanged;
                    beUsedVariableDict[ioMappingType].Remove(ioMapItem);
                    if (ioMapItem.AssignedVariable != null)
                    {
                        // Allocator records are keyed by the variable, so this must run before
                        // AssignedVariable is cleared on the next line.
                        ioMapAddressManager.RemoveAddressAllocatorRecord(ioMapItem.AssignedVariable, ioMapItem.IOType, ioMappingType);
                    }
                    ioMapItem.AssignedVariable = null;
                }
            }

        }

        #endregion // Public-Methods

        #region Private-Methods

        private void InitialRegisterEvent()
        {
            // Watches the manager's sheet list so that sheets added later also get the
            // variable-list handler.
            globalVarManager.GlobalVarWorkSheetList.CollectionChanged += GlobalVarWorkSheetList_CollectionChanged;
            if (globalVariableSheetList?.Count() > 0)
            {
                foreach (var sheet in globalVariableSheetList)
                {
                    sheet.VariableWorkSheet.CollectionChanged += VariableList_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Reverses InitialRegisterEvent. It also detaches the property handler from every variable
        /// still recorded under any mapping type.
        /// </summary>
        private void UnregistryEvent()
        {
            globalVarManager.GlobalVarWorkSheetList.CollectionChanged -= GlobalVarWorkSheetList_CollectionChanged;
            if (globalVariableSheetList != null)
            {
                foreach (var sheet in globalVariableSheetList)
                {
                    sheet.VariableWorkSheet.CollectionChanged -= VariableList_CollectionChanged;
                }
            }

            foreach (var ethercatVarItem in beUsedVariableDict.Values)
            {
                foreach (var varItem in ethercatVarItem.Values)
                {
                    varItem.PropertyChanged -= AssignedVariable_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Accepts names of at most 256 characters that the validation helper reports no error for
        /// and that the keyword manager treats as valid object names. Each rejection posts one
        /// error list entry for the mapping type.
        /// </summary>
        private bool CanVarNameBeUsed(string varName,IOMappingType ioMapType)
        {
            bool result = false;
            int validNameLength = 256;
            string errMsg = string.Empty;
            if ((ValidationNameHelper.GetNameError(varName, validNameLength) != null || varName.Length > validNameLength ||  keyWordManager.IsValidObjectName(varName) == false))
            {
                result = false;
                if (ValidationNameHelper.GetNameError(varName, validNameLength)!= null)
                {
                    switch (ioMapType)
                    {
                        case IOMappingType.EtherCAT:
                            errMsg = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_ETHERCAT_IOMAPPING");
                            break;
                        case IOMappingType.HardwareConfiguration:
                            errMsg = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_HARDWARE_IOMAPPING");
                            break;
                        default:
                            errMsg = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_IOMAPPING");
                            break;
                    }
                    // The helper is called again here, and its message becomes the error list
                    // text.
                    ioMapMessage.AddErrorListItem(ErrorListItemType.Error, ValidationNameHelper.GetNameError(varName, validNameLength),string.Empty, ioMapType);
                }
                else
                {
                    // Used when only the length or keyword check fails, since the helper gave no
                    // message.
                    string wrongVarNameMessage = "Variable Name Error. Name Legth is too long or contains illegal letters.";
                    ioMapMessage.AddErrorListItem(ErrorListItemType.Error, wrongVarNameMessage, string.Empty, ioMapType);
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        #region CallBack
        /// <summary>
        /// Builds a new collection from the manager's sheets, keeping only Local and Global ones.
        /// If the manager or its list is null, this throws, because the collection constructor gets
        /// null.
        /// </summary>
        private ObservableCollection<GlobalVarWorkSheet> GetVariableSheetLsit()
        {
            ObservableCollection<GlobalVarWorkSheet> varSheetList = new ObservableCollection<GlobalVarWorkSheet>();
            ObservableCollection<GlobalVarWorkSheet> collection = new ObservableCollection<GlobalVarWorkSheet>(
                                                                        globalVarManager?.GlobalVarWorkSheetList?.
                                                                        Where(x => x.Type == GlobalVarSheetType.Local || x.Type == GlobalVarSheetType.Global));
            return collection;

        }
        /// <summary>
        /// Keeps GlobalVariableSheetList and the variable-list subscriptions in step with the
        /// manager's sheet list. Replace and Move are ignored.
        /// </summary>
        private void GlobalVarWorkSheetList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e?.NewItems?.Count > 0)
                    {
                        foreach (GlobalVarWorkSheet sheet in e.NewItems)
                        {
                            // The Contains check stops a sheet from being added twice and
                            // subscribed twice.
                            if (globalVariableSheetList?.Contains(sheet) == false)
                            {
                                globalVariableSheetList.Add(sheet);
                                sheet.VariableWorkSheet.CollectionChanged += VariableList_CollectionChanged;
                            }
                        }
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e?.OldItems?.Count > 0)
                    {
                        foreach (GlobalVarWorkSheet sheet in e.OldItems)
                        {
                            if (globalVariableSheetList?.Contains(sheet) == true)
                            {
                                globalVariableSheetList.Remove(sheet);
                                sheet.VariableWorkSheet.CollectionChanged -= VariableList_CollectionChanged;
                            }
                        }
                    }
                    break;
                // Reset only empties the mirrored list, and no handlers are detached here.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    globalVariableSheetList?.Clear();
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only removals matter: when a bound variable leaves a sheet, its item is unbound and, if
        /// needed, given a new address.
        /// </summary>
        private void VariableList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e?.OldItems?.Count > 0)
                    {
                        foreach (Variable variable in e.OldItems)
                        {
                            // Takes the first inner dictionary that Values yields and finds the
                            // entry whose value is the removed variable. When none matches, Key is
                            // null and nothing more is done for that variable.
                            var ioMapItem = (beUsedVariableDict?.Values?.FirstOrDefault()?.FirstOrDefault(x => x.Value == variable).Key);
                            IOMappingType ioMapType = IOMappingType.UNKNOWN;
                            if (ioMapItem is EtherCATIOMappingItem)
                            {
                                ioMapType = IOMappingType.EtherCAT;
                            }
                            if (ioMapItem != null)
                            {
                                RemoveUsedVariable(ioMapItem, ioMapType);
                                string errMsg = string.Empty;
                                // After unbinding, the item's AllocateAddressVariable address is
                                // checked again as an EtherCAT address. If the result is anything
                                // but 1, the address manager assigns a fresh address.
                                if (ioMapAddressManager.IsAddressAvailable(ioMapItem, ioMapItem.AllocateAddressVariable.Address,
                                                                            ioMapItem.BitLength, ioMapItem.BasicDataType, null,
                                                                            IOMappingType.EtherCAT, out errMsg) != 1)
                                {
                                    var addres = ioMapAddressManager.GetSingleIOMapItemAddress(ioMapItem, IOMappingType.EtherCAT);
                                    ioMapItem.SetAddress(addres);
                                }
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs for every bound variable. Address changes are passed on through
        /// UsedVariableAddressChanged, and a data type change that no longer matches the item
        /// unbinds it.
        /// </summary>
        private void AssignedVariable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same lookup as in VariableList_CollectionChanged, keyed by the variable that raised
            // the event.
            var ioMapItem = beUsedVariableDict.Values?.FirstOrDefault()?.FirstOrDefault(x => x.Value == sender).Key;
            IOMappingType ioMapType = IOMappingType.UNKNOWN;
            if (ioMapItem is EtherCATIOMappingItem)
            {
                ioMapType = IOMappingType.EtherCAT;
            }

            if (e.PropertyName == "Address")
            {
                // For checking the modified variable address/index is available or not
                UsedVariableAddressChanged?.Invoke(ioMapItem);
                return;
            }
            if (e.PropertyName == "DataType")
            {
                // A data type that still matches the item keeps the binding. Otherwise the steps
                // below follow the removal path and also clear IsMappingExistingVariable.
                if (ioMapItem.AssignedVariable.DataType.ToString() != ioMapItem.DataType)
                {
                    RemoveUsedVariable(ioMapItem, ioMapType);
                    string errMsg = string.Empty;
                    if (ioMapAddressManager.IsAddressAvailable(ioMapItem, ioMapItem.AllocateAddressVariable.Address,
                                                               ioMapItem.BitLength, ioMapItem.BasicDataType, null,
                                                               IOMappingType.EtherCAT, out errMsg) != 1)
                    {
                        var addres = ioMapAddressManager.GetSingleIOMapItemAddress(ioMapItem, IOMappingType.EtherCAT);
                        ioMapItem.SetAddress(addres);
                    }
                    if ((ioMapItem as EtherCATIOMappingItem) is EtherCATIOMappingItem item)
                    {
                        if (item?.IsMappingExistingVariable == true)
                        {
                            item.IsMappingExistingVariable = false;
                        }
                    }
                }
                return;
            }
        }

        #endregion


        #endregion // Private-Methods

        #region IDisposable
        #region Fields
        /// <summary>
        /// Set after the first cleanup, so later Dispose calls do nothing.
        /// </summary>
        private bool disposedValue;
        #endregion // Fields
        #region Methods
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Handlers are detached before the dictionary is cleared, because UnregistryEvent
                // walks the recorded variables to unsubscribe them.
                UnregistryEvent();
                beUsedVariableDict?.Clear();
                beUsedVariableDict = null;
                ioMapAddressManager = null;
                UsedVariableAddressChanged = null;
                globalVarManager = null;
                keyWordManager = null;
                globalVariableSheetList = null;
                ioMapMessage = null;
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion // Methods
        #endregion // IDisposable
    }
}
