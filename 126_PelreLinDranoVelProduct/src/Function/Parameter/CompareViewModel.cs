/*
 * Lets the user compare two parameter sources: a device's actual, input or default values, or a
 * parameter file imported through the device's parameter unit. The constructor finds the named
 * device's parameter unit and fills the device list with that device plus devices matching its
 * product code, class code and version. The add and import commands append CompareItemBase
 * entries, and each import also queues its unit in fileParameterUnit. OK runs Compare to read each
 * entry's parameter list and GetCompareResult to mark each index equal or not.
 * OnCreateCompareTable then builds one table per entry and OnCreateCompareView shows them in a
 * panel. Most methods log exceptions instead of throwing them.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    public class CompareViewModel : DeviceDocumentPanel
    {
        #region defines

        public const String PARAMETER_NODE_NAME = "Compare";

        /// <summary>
        /// Cached result panel, null until OnCreateCompareView builds it. RaiseCanceled and the
        /// Closed handler set it back to null, so the next OK builds a new view.
        /// </summary>
        private CompareView compareView;

        /// <summary>
        /// Holds one entry per file compare item. Compare reads this list by position, pairing the
        /// nth file compare item with the nth entry, and OnOK clears it once a comparison has run.
        /// </summary>
        private List<IParametersUnit> fileParameterUnit = new List<IParametersUnit>();

        /// <summary>
        /// One CompareTable view per compared entry from the last successful OK. It is handed to
        /// InitialCompareView, and CompareView_FocusedRow walks it to keep the tables' focused rows
        /// aligned.
        /// </summary>
        private ObservableCollection<CompareTable> compareTableResault = new ObservableCollection<CompareTable>();

        /// <summary>
        /// Parameter unit of the device named in the constructor. It reads the parameters of every
        /// entry, including other devices and imported files, and performs the file import itself.
        /// </summary>
        IParametersUnit parametersUnit;

        /// <summary>
        /// The add and import commands only append while this holds fewer than two entries, and OK
        /// is enabled only at exactly two.
        /// </summary>
        private ObservableCollection<CompareItemBase> compareItems = new ObservableCollection<CompareItemBase>();

        /// <summary>
        /// Device names offered for comparison. The named device always comes first, followed by
        /// compatible devices in DeviceManager index order.
        /// </summary>
        private ObservableCollection<String> compareDeviceSource = new ObservableCollection<String>();

        #endregion

        #region Event
        /// <summary>
        /// Raised by Cancel and also at the end of every OK, whether or not the comparison
        /// succeeded.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// Receives the freshly built table collection just before a new CompareView gets this view
        /// model as its DataContext.
        /// </summary>
        public event Action<ObservableCollection<CompareTable>> InitialCompareView;

        /// <summary>
        /// Raised with null event args each time an entry is added, from either a device or a file.
        /// </summary>
        public event RoutedEventHandler CompareItemSelectedTableChanged;

        #endregion

        #region Property

        public ObservableCollection<CompareItemBase> CompareItems
        {
            get
            {
                return this.compareItems;
            }
            set
            {
                // Assigning null is ignored, so the collection reference is never null while the
                // view model is alive.
                if (value != null)
                {
                    this.compareItems = value;

                    this.RaisePropertyChanged(() => this.CompareItems);
                }
            }
        }

        public ObservableCollection<String> CompareDeviceSource
        {
            get
            {
                return compareDeviceSource;
            }
            set
            {
                if (value != null)
                {
                    this.compareDeviceSource = value;

                    this.RaisePropertyChanged(() => this.CompareDeviceSource);
                }
            }
        }

        /// <summary>
        /// OnAddCompareItem uses this value's ToString() as the device name, and Compare later
        /// passes that name to DeviceManager.GetDevice.
        /// </summary>
        public Object CompareDevice
        {
            get
            {
                return this.GetProperty(() => this.CompareDevice);
            }
            set
            {
                this.SetProperty(() => this.CompareDevice, value);
            }
        }

        /// <summary>
        /// Expected to hold the selected ComboBoxItem. Its Content text becomes the entry name, and
        /// GetCompareResult matches that name against the localized value-kind strings.
        /// </summary>
        public Object CompareItem
        {
            get
            {
                return this.GetProperty(() => this.CompareItem);
            }
            set
            {
                this.SetProperty(() => this.CompareItem, value);
            }
        }

        #endregion

        #region command

        private ICommand addCompareItemCommand;
        public ICommand AddCompareItemCommand
        {
            get
            {
                // Built on first access and then reused, so bindings always see the same command
                // instance. The other commands below follow the same pattern.
                if (this.addCompareItemCommand == null)
                {
                    this.addCompareItemCommand = DelegateCommandFactory.Create(this.OnAddCompareItem, this.CanAddCompareItemCommadExecute);
                }

                return this.addCompareItemCommand;
            }
        }

        private ICommand okCommand;
        public ICommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = DelegateCommandFactory.Create(this.OnOK, this.CanOKCommandExecute);
                }

                return this.okCommand;
            }
        }

        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, this.CanCancelCommandExecute);
                }

                return this.cancelCommand;
            }
        }

        private ICommand importCommand;

        public ICommand ImportCommand
        {
            get
            {
                if (this.importCommand == null)
                {
                    this.importCommand = DelegateCommandFactory.Create(this.OnImport, this.CanImportCommadExecute);
                }

                return this.importCommand;
            }
        }

        #endregion

        #region Construct&Destruct

        /// <summary>
        /// When the name is empty, or the device or its FunctionNode is missing, only errors are
        /// reported. Key, Device and the device list are then left unset.
        /// </summary>
        public CompareViewModel(String deviceName)
        {
            try
            {
                if (deviceName != String.Empty && DeviceManager.GetDevice(deviceName) != null && DeviceManager.GetDevice(deviceName).FunctionNode != null)
                {
                    // Takes the first IParametersUnit among the device's function nodes. If there
                    // is none, this stays null, and OnImport later logs that.
                    this.parametersUnit = DeviceManager.GetDevice(deviceName).FunctionNode.Values.FirstOrDefault(func => func is IParametersUnit) as IParametersUnit;

                    Int32 tmpDeviceCount = DeviceManager.GetDeviceCount();

                    IDevice tmpDevice = null;

                    // The first pass puts the named device at the top of the list and keeps a
                    // reference to it for the compatibility test in the second pass.
                    for (int i = 0; i < tmpDeviceCount; i++)
                    {
                        IDevice otherDevice = DeviceManager.GetDevice(i);
                        if (otherDevice != null)
                        {
                            if (otherDevice.Name == deviceName)
                            {
                                tmpDevice = otherDevice;

                                String name = otherDevice.Name;

                                CompareDeviceSource.Add(name);
                            }
                        }
                    }

                    for (int i = 0; i < tmpDeviceCount; i++)
                    {
                        IDevice otherDevice = DeviceManager.GetDevice(i);
                        if (tmpDevice != null && otherDevice != null)
                        {
                            // A device is offered only when product code, product class code and
                            // CurrentVersion all equal the named device's. A device that differs
                            // in version alone is left out.
                            if (otherDevice.Name != deviceName && otherDevice.DeviceDescription.Product.ProdCode == tmpDevice.DeviceDescription.Product.ProdCode 
                                && otherDevice.DeviceDescription.Product.ProdClassCode == tmpDevice.DeviceDescription.Product.ProdClassCode
                                && otherDevice.DeviceDescription.CurrentVersion == tmpDevice.DeviceDescription.CurrentVersion)
                            {
                                String name = otherDevice.Name;

                                CompareDeviceSource.Add(name);
                            }
                        }
                    }

                    this.Key = "CMS_PAR_COMPARE";

                    // Key and Device are set only on this success path.
                    this.Device = tmpDevice;
                }
                else
                {
                    // Each failed condition is reported separately. An empty name goes to the
                    // user's error list, while a missing device or node is only written to the
                    // log.
                    if (deviceName == String.Empty)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_DEVICE_DEVICENAMEEMPTY"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }

                    if (DeviceManager.GetDevice(deviceName) == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "DeviceManager.GetDevice(deviceName) is null", null);
                    }

                    if (DeviceManager.GetDevice(deviceName).FunctionNode == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "DeviceManager.GetDevice(deviceName).FunctionNode is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here is logged and swallowed, so the view model keeps whatever
                // lists and fields were filled before the failure.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        ~CompareViewModel()
        {
            this.OnDispose();
        }


        /// <summary>
        /// Drops references to collections and the unit, and disposes each entry. It also clears
        /// every event's handlers so subscribers are not called after disposal.
        /// </summary>
        protected override void OnDispose()
        {
            compareView = null;

            this.fileParameterUnit = null;

            this.compareTableResault = null;

            // Entries are disposed before the collection reference is kept. Only the
            // CompareItemBase objects are released; the collection itself is not cleared.
            if (this.compareItems != null)
            {
                foreach (CompareItemBase compareItem in this.compareItems)
                {
                    if (compareItem != null)
                    {
                        compareItem.Dispose();
                    }
                }
            }

            this.compareDeviceSource = null;

            this.CompareDevice = null;

            this.CompareItem = null;

            this.parametersUnit = null;

            this.Canceled = null;

            this.InitialCompareView = null;

            this.CompareItemSelectedTableChanged = null;

            base.OnDispose();
        }

        #endregion

        #region Command Function

        /// <summary>
        /// Adds a device entry from the current combo box and device selections, up to two entries.
        /// Each unmet condition is logged or reported on its own.
        /// </summary>
        public void OnAddCompareItem()
        {
            try
            {
                // A non-null CompareItem that is not a ComboBoxItem makes the cast throw, and the
                // catch below logs the exception.
                if (CompareItem != null && (ComboBoxItem)CompareItem != null && this.CompareDevice != null && this.CompareItems.Count < 2)
                {
                    CompareItemBase tmpItem = new CompareItemBase();
                    // The visible Content text is stored, not the ComboBoxItem. GetCompareResult
                    // later compares this text with the localized ACTUALVALUE, INPUTVALUE and
                    // DEFAULTVALUE strings.
                    tmpItem.CompareItem = ((ComboBoxItem)CompareItem).Content.ToString();
                    tmpItem.Device = CompareDevice.ToString();

                    this.CompareItems.Add(tmpItem);

                    this.RaisePropertyChanged(() => this.CompareItems);

                    CompareItemSelectedTableChanged?.Invoke(this, null);
                }
                else
                {
                    if (CompareItem == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "CompareItem is null", null);
                    }

                    if ((ComboBoxItem)CompareItem == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "(ComboBoxItem)CompareItem is null", null);
                    }

                    if (CompareDevice == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "CompareDevice is null", null);
                    }

                    // Only the over-limit case reaches the user through the error list. The null
                    // cases are only written to the log.
                    if (this.CompareItems.Count >= 2)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_COMPAREITEMSOVER"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        /// <summary>
        /// Same two-entry limit as OnAddCompareItem, so the button is disabled once two entries
        /// exist.
        /// </summary>
        public Boolean CanAddCompareItemCommadExecute()
        {
            Boolean isValidate = false;

            if (this.CompareItems.Count < 2)
            {
                isValidate = true;
            }

            return isValidate;
        }


        /// <summary>
        /// Called only from OnImport after its unit has been queued, which keeps file entries and
        /// fileParameterUnit in step. An empty path adds nothing.
        /// </summary>
        private void OnAddFileCompareItem(String compareFilePath)
        {
            try
            {
                if (compareFilePath != String.Empty)
                {
                    CompareItemBase tmpItem = new CompareItemBase();
                    tmpItem.CompareItem = compareFilePath;
                    // This marker is how Compare, GetCompareResult and OnOK tell file entries from
                    // device entries; CompareItem holds the chosen path.
                    tmpItem.Device = CompareItemBase.COMPAREITEM_FILE;

                    this.CompareItems.Add(tmpItem);

                    this.RaisePropertyChanged(() => this.CompareItems);

                    CompareItemSelectedTableChanged?.Invoke(this, null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        /// <summary>
        /// Asks the parameter unit to import a file, which yields both a unit and the path chosen.
        /// A successful import adds a file entry and posts an info message.
        /// </summary>
        public void OnImport()
        {
            try
            {
                // Import is refused once two entries exist, the same limit the add command
                // applies.
                if (this.parametersUnit != null && this.CompareItems.Count < 2)
                {
                    String openFilePath = String.Empty;

                    // The returned unit is appended only when it exists and a path was chosen, so
                    // the list grows by one for each file compare item added.
                    IParametersUnit importedUnit = this.parametersUnit.ImportCompareParameters(out openFilePath);
                    if (importedUnit != null && openFilePath != String.Empty)
                    {
                        fileParameterUnit.Add(importedUnit);

                        OnAddFileCompareItem(openFilePath);

                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }
                    else
                    {
                        // An empty path ends the method with no message, whether or not a unit
                        // came back.
                        if (openFilePath == "")
                        {
                            return;
                        }

                        // A path was chosen but no unit came back, so the user is told the file is
                        // not suitable.
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }
                }
                else
                {
                    if (this.parametersUnit == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null", null);
                    }
                    else if (this.CompareItems.Count >= 2)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_COMPAREITEMSOVER"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        public Boolean CanImportCommadExecute()
        {
            Boolean isValidate = false;

            if (this.CompareItems.Count < 2)
            {
                isValidate = true;
            }

            return isValidate;
        }


        /// <summary>
        /// Runs the comparison on the current two entries and shows the result, or reports that
        /// they cannot be compared. Afterwards it raises Canceled and removes all file entries,
        /// while device entries stay for the next run.
        /// </summary>
        public void OnOK()
        {
            try
            {
                // The imported units are passed in so Compare can pair each file entry with its
                // unit in order.
                Tuple<List<Boolean>, Dictionary<CompareItemBase, List<IParameterItem>>> compareResault = Compare(this.CompareItems, fileParameterUnit);

                if (compareResault != null)
                {
                    OnCreateCompareTable(compareResault);

                    OnCreateCompareView();
                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_COMPAREDIFFERENTITEMS"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                }

                // Runs on success too. It also nulls compareView right after OnCreateCompareView
                // set it, so each later OK builds a fresh CompareView.
                RaiseCanceled();

                // Clears the imported units and their file compare items so the next comparison
                // starts matching file items from the first import again.
                fileParameterUnit.Clear();

                // ToList() copies the matches first, because removing from CompareItems while
                // enumerating it directly would throw.
                foreach (CompareItemBase fileItem in this.CompareItems.Where(m => m != null && m.Device == CompareItemBase.COMPAREITEM_FILE).ToList())
                {
                    this.CompareItems.Remove(fileItem);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        /// <summary>
        /// OK is enabled only when exactly two entries are present, matching the limit of the add
        /// and import commands.
        /// </summary>
        public Boolean CanOKCommandExecute()
        {
            if (CompareItems.Count == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 关闭对比界面
        /// </summary>
        public void OnCancel()
        {
            this.RaiseCanceled();
        }
        public Boolean CanCancelCommandExecute()
        {
            return true;
        }


        /// <summary>
        /// Clears the cached view before notifying, so a handler that reopens the comparison starts
        /// from a new view.
        /// </summary>
        private void RaiseCanceled()
        {
            this.compareView = null;

            // Copying the delegate first means the null check and the call use the same handler
            // list, even if a handler unsubscribes in between.
            var ev = this.Canceled;
            if (ev != null)
            {
                ev(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Handles FocusedRow from each table built in OnCreateCompareTable. It moves every table
        /// to the same row handle and clears their selections, so the tables scroll and highlight
        /// together.
        /// </summary>
        private void CompareView_FocusedRow(int obj)
        {
            try
            {
                if (compareTableResault != null && compareTableResault.Count > 0)
                {
                    foreach (CompareTable compareTable in compareTableResault)
                    {
                        if (compareTable != null && compareTable.parameterTable != null && compareTable.parameterTable.gridView != null && compareTable.parameterTable.parameterTableGrid != null)
                        {
                            // The same handle is applied to every table, which relies on the
                            // tables listing rows in matching order.
                            compareTable.parameterTable.gridView.FocusedRowHandle = obj;
                            compareTable.parameterTable.parameterTableGrid.SelectedItem = null;
                        }
                    }
                }
                else
                {
                    if (compareTableResault == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "compareTableResault is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        /// <summary>
        /// 将List<CompareItem>中各类型参数依次对比，把对比结果加入List<Boolean>
        /// </summary>
        /// <param name="compareItems"></param>
        /// <returns></returns>
        private Tuple<List<Boolean>, Dictionary<CompareItemBase, List<IParameterItem>>> Compare(ObservableCollection<CompareItemBase> compareItems, List<IParametersUnit> fileParameterUnit)
        {
            // Each entry in the result maps to its full parameter list. parametersCount holds the
            // shared list length, and a length mismatch sets the map to null so Compare returns
            // null.
            Dictionary<CompareItemBase, List<IParameterItem>> compareData = new Dictionary<CompareItemBase, List<IParameterItem>>();

            Tuple<List<Boolean>, Dictionary<CompareItemBase, List<IParameterItem>>> compareResault = null;

            int parametersCount = 0;

            // Counts file entries in order. The nth file entry reads fileParameterUnit[n], so
            // items [device A, file X] with one queued unit U pair X with U.
            int tmpFileNum = 0;

            try
            {
                if (compareItems != null && compareItems.Count >= 2)
                {
                    foreach (CompareItemBase item in compareItems)
                    {
                        List<IParameterItem> parameters = new List<IParameterItem>();

                        // Any non-null entry not marked as a file is treated as a device name and
                        // looked up through DeviceManager.
                        if (item != null && item.Device != CompareItemBase.COMPAREITEM_FILE)
                        {
                            IDevice device = DeviceManager.GetDevice(item.Device);

                            if (device != null)
                            {
                                IParametersUnit unit = device.FunctionNode.Values.FirstOrDefault(func => func is IParametersUnit) as IParametersUnit;

                                if (unit != null)
                                {
                                    // The view model's own unit reads the other device's unit.
                                    // File entries are read the same way below.
                                    parameters = this.parametersUnit.GetAllParameters(unit);

                                    compareData.Add(item, parameters);

                                    // A count of 0 counts as unset. For example, if the first
                                    // entry has 120 parameters, a second with 120 passes, while
                                    // one with 118 nulls compareData.
                                    if (parametersCount == 0 || parametersCount == parameters.Count)
                                    {
                                        parametersCount = parameters.Count;
                                    }
                                    else
                                    {
                                        if (parametersCount != parameters.Count)
                                        {
                                            compareData = null;
                                        }
                                    }
                                }
                                else
                                {
                                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null", null);
                                }
                            }
                            else
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "device is null", null);
                            }
                        }
                        else
                        {
                            if (item == null)
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null", null);
                            }
                            else
                            {
                                // A file entry with no queued unit at its position is skipped with
                                // no log entry.
                                if (fileParameterUnit.Count >= (tmpFileNum + 1))
                                {
                                    parameters = this.parametersUnit.GetAllParameters(fileParameterUnit[tmpFileNum]);

                                    compareData.Add(item, parameters);

                                    if (parametersCount == 0 || parametersCount == parameters.Count)
                                    {
                                        parametersCount = parameters.Count;
                                    }
                                    else
                                    {
                                        if (parametersCount != parameters.Count)
                                        {
                                            compareData = null;
                                        }
                                    }
                                }
                            }

                            // This advances for file entries and for null entries alike, because
                            // both reach this branch.
                            tmpFileNum++;
                        }
                    }

                    // A null map from a length mismatch gives a null result. OnOK then reports the
                    // items as different.
                    if (compareData != null)
                    {
                        compareResault = this.GetCompareResult(compareData, parametersCount);
                    }
                    else
                    {
                        compareResault = null;
                    }
                }
                else
                {
                    // With fewer than two entries the user gets a need-to-add message here. OnOK
                    // then also posts its compare-different error, because the result is null.
                    if (compareItems == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "compareItems is null", null);
                    }

                    if (compareItems.Count < 2)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_NEEDTOADDCOMPAREITEM"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }

                }
            }
            catch (Exception ex)
            {

                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return compareResault;
        }


        /// <summary>
        /// For each parameter index, picks one text per entry according to the entry's value kind
        /// and marks the index true when all texts are equal. It returns those flags together with
        /// the unchanged map.
        /// </summary>
        private Tuple<List<Boolean>, Dictionary<CompareItemBase, List<IParameterItem>>> GetCompareResult(Dictionary<CompareItemBase, List<IParameterItem>> compareData, int parametersCount)
        {
            Tuple<List<Boolean>, Dictionary<CompareItemBase, List<IParameterItem>>> compareResault = null;

            var tmpResult = new List<Boolean>();

            try
            {
                if (compareData != null && compareData.Count >= 2)
                {
                    // The flag list gets exactly parametersCount entries, one per parameter index,
                    // in the same order as every entry's parameter list.
                    for (int i = 0; i < parametersCount; i++)
                    {
                        List<String> compareList = new List<String>();

                        foreach (KeyValuePair<CompareItemBase, List<IParameterItem>> keyValue in compareData)
                        {
                            // The localized names are checked before the file marker, so the entry
                            // name decides which value is read. An entry matching no branch adds
                            // nothing for that index.
                            if (keyValue.Key.CompareItem == UIFrameworkManager.LanguageManager.GetString("CMS_PAR_ACTUALVALUE"))
                            {
                                compareList.Add(keyValue.Value.ElementAt(i).ValueText);
                            }
                            else if (keyValue.Key.CompareItem == UIFrameworkManager.LanguageManager.GetString("CMS_PAR_INPUTVALUE"))
                            {
                                compareList.Add(keyValue.Value.ElementAt(i).BufferValueText);
                            }
                            else if (keyValue.Key.CompareItem == UIFrameworkManager.LanguageManager.GetString("CMS_PAR_DEFAULTVALUE"))
                            {
                                compareList.Add(keyValue.Value.ElementAt(i).DefaultValueText);
                            }
                            else if (keyValue.Key.Device == CompareItemBase.COMPAREITEM_FILE)
                            {
                                compareList.Add(keyValue.Value.ElementAt(i).BufferValueText);
                            }
                        }
                        
                        // An index is equal when every text matches the first. For example,
                        // ["5","5"] gives 2 matches of 2, so true, and ["5","7"] gives 1 of 2, so
                        // false. An empty list never runs the predicate, so 0 == 0 gives true.
                        if (compareList.FindAll(m => m == compareList.ElementAt(0)).Count == compareList.Count)
                        {
                            tmpResult.Add(true);
                        }
                        else
                        {
                            tmpResult.Add(false);
                        }
                    }

                    // The map returned is the same instance Compare built, so entry order in the
                    // tables follows the map's enumeration order.
                    compareResault = Tuple.Create(tmpResult, compareData);
                }
                else
                {
                    if (compareData == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "compareData is null", null);
                    }

                    // Reached when missing devices or units left fewer than two entries in the
                    // map, even though two were selected.
                    if (compareData.Count < 2)
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_NEEDTOADDCOMPAREITEM"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                    }
                }
            }
            catch (Exception ex)
            {

                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

            return compareResault;
        }


        /// <summary>
        /// Rebuilds compareTableResault with one table per entry. Each table lists only the
        /// parameters flagged as different that are not hidden, so matching values never appear.
        /// </summary>
        private void OnCreateCompareTable(Tuple<List<Boolean>, Dictionary<CompareItemBase, List<IParameterItem>>> compareResault)
        {
            try
            {
                if (compareResault != null)
                {
                    List<Boolean> compareResaultKey = compareResault.Item1;
                    Dictionary<CompareItemBase, List<IParameterItem>> compareResaultValue = compareResault.Item2;

                    // When there are no flags or no entries, the existing tables are left as they
                    // are and nothing is cleared.
                    if (compareResaultKey != null && compareResaultKey.Count > 0 && compareResaultValue != null && compareResaultValue.Count > 0)
                    {
                        // Old tables are dropped only here, once a new result with data is about
                        // to replace them.
                        compareTableResault.Clear();

                        foreach (KeyValuePair<CompareItemBase, List<IParameterItem>> itemKeyValue in compareResaultValue)
                        {
                            ObservableCollection<IParameterItem> tmpParameterItems = new ObservableCollection<IParameterItem>();

                            // j indexes both the entry's parameters and the flag list, whose
                            // lengths agree because Compare required one shared parameter count.
                            for (int j = 0; j < itemKeyValue.Value.Count; j++)
                            {
                                if (!compareResaultKey[j] && !itemKeyValue.Value.ElementAt(j).IsHiddenParameter)
                                {
                                    tmpParameterItems.Add(itemKeyValue.Value.ElementAt(j));
                                }
                            }

                            CompareTable view = new CompareTable();

                            // The entry goes along with its filtered rows, so each table knows
                            // which device or file and which value kind it shows.
                            CompareTableViewModel viewModel = new CompareTableViewModel(tmpParameterItems, itemKeyValue.Key);
                            
                            if (view != null)
                            {
                                view.DataContext = viewModel;

                                // Every table reports focus changes back here, which drives the
                                // row syncing in CompareView_FocusedRow.
                                view.parameterTable.FocusedRow += CompareView_FocusedRow;

                                compareTableResault.Add(view);
                            }
                            else
                            {
                                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "view is null", null);
                            }
                        }
                    }
                    else
                    {
                        if (compareResaultKey == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "compareResaultKey is null", null);
                        }

                        if (compareResaultValue == null)
                        {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "compareResaultValue is null", null);
                        }
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "compareResault is null", null);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        /// <summary>
        /// Builds the result view when none is cached, then shows it as a document panel. If this
        /// view model is already open, the panel is activated instead of being added again.
        /// </summary>
        private void OnCreateCompareView()
        {
            try
            {
                if (compareView == null)
                {
                    CompareView newView = new CompareView(this);

                    // Subscribers get the table collection before the view's DataContext is set,
                    // so they can place the tables into the new view.
                    InitialCompareView?.Invoke(compareTableResault);

                    CompareViewModel viewModel = this;

                    newView.DataContext = viewModel;

                    compareView = newView;

                    // Closing the panel drops the cached view, so the next OK builds a new one.
                    viewModel.Closed += (object sender, EventArgs e) =>
                    {
                        compareView = null;
                    };
                }

                CompareViewModel compareViewModel = compareView.DataContext as CompareViewModel;

                // Layouts is checked for this view model, not for the view. Once it is registered,
                // later calls only activate it and do not add the newly built view.
                if (!UIFrameworkManager.LayoutManager.Layouts.Contains(compareViewModel))
                {
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(compareView, true);
                }
                else
                {
                    compareViewModel.IsActive = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        #endregion
    }
}
