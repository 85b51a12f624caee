/*
 * Backs a monitor table editor for a device, whose rows (MonitorItem) show a variable's source,
 * name, live value, set value, type, format, address and comment. Rows arrive from dropped
 * variables or from a dialog result passed to OnMonitorTable, and are added, inserted or edited
 * depending on the current mode flags. Display-format changes and undo/redo all go through one
 * lazily created UndoableActionManager, which is also handed to every new row. The constructor
 * fills the pick lists, builds the display-format context menu and sets the edit mode from the
 * saved programming options. Online state changes drive register refreshes or a reset of the rows'
 * online state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.UndoRedo;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    public partial class MonitorTableViewModel : DeviceDocumentPanelViewModel,
                                         ICommandRerouter,
                                         IFindReplace,
                                         IObserver
    {
       
        #region Pattern
        /// <summary>
        /// Row index used as the insertion point when dropped variables are inserted rather than
        /// appended.
        /// </summary>
        public int TargetRowHandle
        {
            get { return GetProperty(() => TargetRowHandle); }
            set { SetProperty(() => TargetRowHandle, value); }
        }

        /// <summary>
        /// Setting this list is what triggers the drop: rows are created before the new value is
        /// stored, so assigning the same reference again adds nothing.
        /// </summary>
        public IEnumerable<Variable> DropVariables
        {
            get { return GetProperty(() => DropVariables); }
            set
            {
                if (value != DropVariables)
                {
                    // Before and After both insert at TargetRowHandle; Append adds to the end; any
                    // other DropPosition only stores the value.
                    switch (DropPosition)
                    {
                        case DropPosition.Append:
                            AddDropVariables(value);
                            break;
                        case DropPosition.Before:
                            InsertDropVariables(value);
                            break;
                        case DropPosition.After:
                            InsertDropVariables(value);
                            break;
                    }

                    SetProperty(() => DropVariables, value);
                }
            }
        }

        public string CurrentMode
        {
            get { return GetProperty(() => CurrentMode); }
            // MTMode_SelChange is passed to SetProperty as the change callback, so the
            // constructor's assignment of the add-mode text also runs it.
            set { SetProperty(() => CurrentMode, value, MTMode_SelChange); }
        }

        /// <summary>
        /// True only when the device is online, a row is selected and the AddressManager reports
        /// that the row's address can be a trigger; any other case gives false.
        /// </summary>
        public bool CanBeTrigger
        {
            get
            {
                if (!IsOnline)
                {
                    return false;
                }

                if (SelectedRow != null)
                {
                    if (!AddressManager.CanAddressBeTrigger(SelectedRow.Address))
                    { 
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        private readonly bool isIecDecimalPlace = true;
        public object ActiveEditor
        {
            get { return activeEditor; }
            set { SetProperty(ref activeEditor, value, () => ActiveEditor); }
        }

        /// <summary>
        /// Set from outside while a cell is being edited; the undo and redo commands stay disabled
        /// while it is true.
        /// </summary>
        public bool IsEditing { get; set; }

        public ObservableCollection<string> MTModeComboSrc
        {
            get { return GetProperty(() => MTModeComboSrc); }
            set
            {
                // The reference check skips SetProperty when the same collection is assigned
                // again.
                if (value != MTModeComboSrc)
                {
                    SetProperty(() => MTModeComboSrc, value);
                }
            }
        }

        /// <summary>
        /// Created on first read, so undo, redo and new rows always get a manager even if none was
        /// assigned. Assigning a different instance replaces it for every later read.
        /// </summary>
        public UndoableActionManager UndoableActionManager
        {
            get
            {
                if (undoActionManager == null)
                {
                    undoActionManager = new UndoableActionManager();
                }
                return undoActionManager;
            }

            set
            {
                if (undoActionManager != value)
                {
                    undoActionManager = value;
                }
            }
        }

        public Action<MonitorItem> UpdateFbItemComment { get; set; }

        #endregion

        #region Command

        /// <summary>
        /// The command is built once on first access and cached in undoCommand; its enabled state
        /// comes from CanUndoExecute.
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                return undoCommand ??
                      (undoCommand = DelegateCommandFactory.Create(UndoExecute, CanUndoExecute));
            }
        }

        private void UndoExecute()
        {
            UndoableActionManager.Undo();
        }

        /// <summary>
        /// Undo is allowed only when no cell edit is in progress and the manager has something to
        /// undo.
        /// </summary>
        private bool CanUndoExecute()
        {
            if (IsEditing)
                return false;

            if (!UndoableActionManager.CanUndo)
                return false;

            return true;
        }

        /// <summary>
        /// Built once and cached like UndoCommand, with CanRedoExecute deciding whether it is
        /// enabled.
        /// </summary>
        public ICommand RedoCommand
        {
            get
            {
                return redoCommand ??
                      (redoCommand = DelegateCommandFactory.Create(RedoExecute, CanRedoExecute));
            }
        }

        private void RedoExecute()
        {
            UndoableActionManager.Redo();
        }

        /// <summary>
        /// Same rule as undo: not while editing, and only when the manager holds a redo step.
        /// </summary>
        private bool CanRedoExecute()
        {
            if (IsEditing)
                return false;

            if (!UndoableActionManager.CanRedo)
                return false;

            return true;
        }
        #endregion

        #region Private Field
        private readonly int MONITORITEMMAX = 1000;
        /// <summary>
        /// Pack URIs of the icons shown on a row; new rows created from variables start with
        /// unlockImage.
        /// </summary>
        private readonly string lockImage = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_Forceon.ico";
        private readonly string unlockImage = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Commission/unlock.png";
        private List<Variable> varNeedToSyncList = new List<Variable>();
        private List<string> isFound = new List<string>();
        private List<RegisterDataInfo> registerList = new List<RegisterDataInfo>();
        public Guid Guid { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Maps each find result to the monitor row it came from.
        /// </summary>
        private Dictionary<IFindResultInfo, MonitorItem> resultDictionary = new Dictionary<IFindResultInfo, MonitorItem>();
        private StringBuilder sb1 = new StringBuilder();
        #endregion

        #region Public Function
        public MonitorTableViewModel(DeviceInfoObject deviceInfoObject)
        {
            // The context menu gets Cut, Copy, Paste and Delete in that order, taken from the
            // shared command manager.
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(DeleteCommand)));

            // Every column starts visible, and the table starts in add mode rather than insert or
            // edit mode.
            IsDisplaySource = true;
            IsDisplayName = true;
            IsDisplayValue = true;
            IsDisplaySetValue = true;
            IsDisplayDataType = true;
            IsDisplayFormat = true;
            IsDisplayAddress = true;
            IsDisplayComment = true;
            IsBasicDesigner = false;

            IsAddMode = true;
            IsInsertMode = false;
            // The mode text is localized, so CurrentMode holds display text, not a key.
            CurrentMode = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_AddMode");

            IsEditMode = false;

            CanForceStatus = false;
            IsSelectRowCanForce = false;
            // Each pick list holds every value of its enum, in declaration order.
            DisplayFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            DisplayBitList = new ObservableCollection<DisplayBit>(Enum.GetValues(typeof(DisplayBit)).Cast<DisplayBit>().ToList());
            BitTypeList = new ObservableCollection<BitType>(Enum.GetValues(typeof(BitType)).Cast<BitType>().ToList());
            WordTypeList = new ObservableCollection<WordType>(Enum.GetValues(typeof(WordType)).Cast<WordType>().ToList());
            BitWordTypeList = new ObservableCollection<BitWordType>(Enum.GetValues(typeof(BitWordType)).Cast<BitWordType>().ToList());
            BitDwordTypeList = new ObservableCollection<BitDwordType>(Enum.GetValues(typeof(BitDwordType)).Cast<BitDwordType>().ToList());
            TempMonitorTable = new ObservableCollection<MonitorItem>();
            SelectedRows = new ObservableCollection<MonitorItem>();

            MTModeComboSrc = InitialMTModeComboSrc();

            // Assigned before the menu is built; later changes to the device object reach
            // DeviceInfoObject_PropertyChanged.
            DeviceInfoObject = deviceInfoObject;
            DeviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
            // One menu entry per display format. Each entry runs the same multi-row command and
            // passes its own DisplayFormat as the CommandParameter.
            ObservableCollection<BarItem> menuCollection = new ObservableCollection<BarItem>();
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatDecimal"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.Decimal });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatUnsignDecimal"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.UnsignDecimal });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatBinary"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.Binary });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatHexadecimal"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.Hexadecimal });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatASCII"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.ASCII });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatFloatingPoint"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.GeneralFloating });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatScientificFloatingPoint"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.ScientificFloating });
            menuCollection.Add(new BarButtonItem() { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatAutomatic"), Command = SetDisplayFormatMultipleRowsCommand, CommandParameter = DisplayFormat.Auto });
            SetDisplayFormatMultipleRowsCollection = menuCollection;

            // Set ProgrammingEditMode
            ProgramEditMode = InitialProgrammingEditMode();

            // The edit mode from the saved options is applied to the table right away, and later
            // option changes arrive through ProgrammingSetting_PropertyChanged.
            SetEditModeOnMonitorTable(ProgramEditMode);

            ProgrammingSettingOption.Instance().PropertyChanged += ProgrammingSetting_PropertyChanged;
        }

        /// <summary>
        /// Maps the saved option to an edit mode. OFF falls back to the previous mode: a previous
        /// AUTO gives AUTO and anything else gives ADD_EDIT. AUTO gives AUTO, and any other setting
        /// gives ADD_EDIT. For example, MTEditMode OFF with MTPreviousEditMode AUTO yields AUTO.
        /// </summary>
        private static CMS_EDIT_MODE InitialProgrammingEditMode()
        {
            CMS_EDIT_MODE mode = CMS_EDIT_MODE.ADD_EDIT;
            ProgrammingSettingOption option = ProgrammingSettingOption.Instance();
            if (option.MTEditMode == ProgrammingMode_MT.OFF)
            {
                if (option.MTPreviousEditMode == ProgrammingMode_MT.AUTO)
                    mode = CMS_EDIT_MODE.AUTO;
                else
                    mode = CMS_EDIT_MODE.ADD_EDIT;
            }
            else if (option.MTEditMode == ProgrammingMode_MT.AUTO)
                mode = CMS_EDIT_MODE.AUTO;
            else
                mode = CMS_EDIT_MODE.ADD_EDIT;

            return mode;
        }

        ~MonitorTableViewModel()
        {
        }

        /// <summary>
        /// The parameter is parsed from its string form, so both a boxed DisplayFormat and its name
        /// work; Enum.Parse throws on a string that matches no member.
        /// </summary>
        public void SetDisplayFormatMultipleRows(object format)
        {
            DisplayFormat displayFormat = (DisplayFormat)Enum.Parse(typeof(DisplayFormat), format.ToString());
            // With two or more selected rows the user must confirm first; answering No records
            // nothing. With fewer, only the focused row changes, with no prompt.
            if (SelectedRows.Count >= 2)
            {
                string formatString = displayFormat.ToLanguageKeyAttribute();
                if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_IS_SELECTED_ROWS_APPLY_DISPLAY_FORMAT") + " : " + formatString,
                                           UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"),
                                           string.Empty,
                                           MessageBoxButton.YesNo,
                                           MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The selection is copied with ToList, so the recorded action keeps its rows
                    // even if the selection changes later.
                    UndoableActionManager.RecordAction(new SetDisplayFormatMultipleRowsUndoableAction(this, SelectedRows.ToList(), displayFormat));
                }
            }
            else
            {
                // The single-row action takes the format as its integer value rather than the
                // enum.
                UndoableActionManager.RecordAction(new SetDisplayFormatUndoableAction(SelectedRow, (int)displayFormat));
            }

        }

        /// <summary>
        /// Records a single-row format change for the focused row only; with no focused row nothing
        /// is recorded.
        /// </summary>
        private void UndoDisplayFormat(object displayFormatIndex)
        {
            MonitorItem monitorItem = SelectedRow;
            if (monitorItem != null)
            {
                UndoableActionManager.RecordAction(new SetDisplayFormatUndoableAction(monitorItem, (int)displayFormatIndex));
            }
        }

        public void UpdateOnlineStatus()
        {
            // IsOnline is raised first so bindings refresh before any register work starts.
            RaisePropertyChanged("IsOnline");
            if (DeviceInfoObject.IsOnline)
            {
                // When online, the variable registers are refreshed before the visible ones are
                // sent to the adaptor, and row existence is checked last.
                UpdateVariableRegister();
                SendVisableRegisterToAdaptor();
                CheckMonitorItemIsVariableExist();
            }
            else
            {
                // When offline, the online state is cleared from the rows instead.
                CleanMonitorItemOnlineState();
            }
        }
        #endregion

        #region PublicFunction 和 Private Function
        /// <summary>
        /// Adds one row per dropped variable, in order, at the end of the table.
        /// </summary>
        private void AddDropVariables(IEnumerable<Variable> dropVariables)
        {
            foreach (Variable variable in dropVariables)
            {
                MonitorTable.Add(VariableToMonitorItem(variable, AddressManager));
            }
        }

        private void InsertDropVariables(IEnumerable<Variable> dropVariables)
        {
            try
            {
                int selectedIndex;
                // Each pass inserts at the same TargetRowHandle index and recounts and re-walks
                // the sequence through Count and ElementAt. Any exception ends the loop, and rows
                // already inserted stay in the table.
                for (selectedIndex = 0; selectedIndex < dropVariables.Count(); selectedIndex++)
                {
                    MonitorTable.Insert(TargetRowHandle, VariableToMonitorItem(dropVariables.ElementAt(selectedIndex), AddressManager));
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Builds an unlocked, unchecked row with empty live and set values, Decimal format and
        /// automatic bit display, and copies name, source worksheet, address, comment, type,
        /// read-only flag and GlobalId from the variable.
        /// </summary>
        public PelreLin.DranoVel.Programming.Monitor.Model.MonitorItem VariableToMonitorItem(PelreLin.DranoVel.Tag.Variable variable, PelreLin.DranoVel.Programming.Address.AddressManager addressManager)
        {
            PelreLin.DranoVel.Programming.Monitor.Model.MonitorItem newItem = new PelreLin.DranoVel.Programming.Monitor.Model.MonitorItem(ProgrammingProject, UndoableActionManager);
            newItem.Name = variable.Name;
            newItem.Value = string.Empty;
            newItem.Source = variable.VarWorkSheetName;
            newItem.SetValue = string.Empty;
            // SizeUnit comes from parsing the address; a variable with an empty address gets an
            // empty SizeUnit and no parsing.
            if (variable.Address != string.Empty)
            {
                PelreLin.DranoVel.Programming.Address.Addressing addressing;
                addressManager.ValidateAddressFormat(variable.Address, out addressing);
                newItem.SizeUnit = addressing.SizeUnit.ToString();
            }
            else
            {
                newItem.SizeUnit = string.Empty;
            }
            newItem.IsLock = false;
            newItem.IsCheck = false;
            newItem.ImagePath = unlockImage;
            newItem.GlobalId = variable.GlobalId;
            newItem.DisplayFormat = DisplayFormat.Decimal;
            newItem.Address = variable.Address;
            newItem.Comment = variable.Comment;
            newItem.DataType = variable.DataType;
            newItem.IsReadOnly = variable.IsReadOnly;
            newItem.DateTypeIndex = 0;
            newItem.DisplayBit = DisplayBit.Automatic;
            return newItem;
        }

        /// <summary>
        /// Edit mode takes precedence and lasts for one call, since IsEditMode is reset after
        /// editing. Otherwise IsAddMode chooses append or insert, and only those two paths store
        /// the list in AddTable.
        /// </summary>
        public void OnMonitorTable(List<PelreLin.DranoVel.Programming.Monitor.Model.MonitorItem> addTable)
        {

            if (IsEditMode)
            {
                EditItem(addTable);
                IsEditMode = false;
            }
            else
            {
                if (IsAddMode)
                {
                    AddItem(addTable);
                }
                else
                {
                    InsertItem(addTable);
                }

                AddTable = addTable;
            }
        }
        /// <summary>
        /// Only the count is taken from the float setting.
        /// </summary>
        public void OnSetFloat(PelreLin.DranoVel.Programming.Monitor.Model.FloatSetting setting)
        {
            FloatCount = setting.Count;
        }

        /// <summary>
        /// With two or more selected rows the whole selection moves up one place, or nothing moves
        /// if any selected row is already at the top. With one row only that row moves, and a row
        /// at index 0 stays put.
        /// </summary>
        private void UpExecute()
        {
            if (SelectedRows.Count >= 2)
            {
                //先把SelectRows转成index集合，在操作
                List<int> selectedRowsIndex = new List<int>();
                SelectedRows.ForEach(x =>
                {
                    int tempIndex = MonitorTable.IndexOf(x);
                    selectedRowsIndex.Add(tempIndex);
                });
                //選取60和20的項目，往上移，结果应为20和60，而不是60和59；
                selectedRowsIndex = selectedRowsIndex.OrderBy(x => x).ToList();
                if (selectedRowsIndex.First() == 0)
                {
                    return;
                }

                selectedRowsIndex.ForEach(i =>
                {
                    MonitorItem model = MonitorTable[i];
                    MonitorTable.RemoveAt(i);
                    MonitorTable.Insert(i - 1, model);
                });

                // The selection is rebuilt from the shifted indices, so the same items stay
                // selected in their new places.
                SelectedRows.Clear();
                selectedRowsIndex.ForEach(i =>
                {
                    MonitorItem model = MonitorTable[i - 1];
                    SelectedRows.Add(model);
                });
                return;

            }


            // A selected row that is missing from the table gives index -1, which fails the index
            // check and moves nothing.
            MonitorItem item = SelectedRow;
            int index = MonitorTable.IndexOf(item);
            if (index >= 1)
            {
                MonitorItem model = MonitorTable[index];
                MonitorTable.RemoveAt(index);
                MonitorTable.Insert(index - 1, model);
                // Both the selection and the focus follow the moved row to its new index.
                SelectedRow = MonitorTable[index - 1];
                FocusedRow = MonitorTable[index - 1];
            }
        }
        #endregion
    }
}
