/*
 * Backs an editable grid of PLC variables. It mirrors the Variable list of one VarWorkSheet as
 * VariableModel rows in Variables. Every structural edit is recorded as an undoable action, and
 * the resulting changes to the worksheet's collection flow back into Variables through
 * VariablesCollectionChanged. Setting CurrentVarWorkSheet drops the old rows, builds new ones and
 * starts listening to the new sheet. ProjectNotifyCenter, VariableOptionManager, VarScopeList,
 * IsFB, IsFunction and IsSFC must be set before that, because the setter and each row's
 * constructor read them. Beyond editing, the class implements find/replace, batch address
 * replacement, automatic address allocation, the initial-value, data-type and member-comment
 * dialogs, and routing of framework commands to handlers. The clipboard format "Variable" and the
 * static cut flag and copied-row list are shared by every instance.
 */
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.Programming.Checker.Usage;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.VariableTable.Undo;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Checker.KeyWord;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// View model for one variable table document. Rows in Variables are built from
    /// CurrentVarWorkSheet and kept in step with it. Commands check CanNotEdit, IsEditing and the
    /// sheet's read-only flag before acting, and record their edits through UndoableActionManager
    /// so that each command can be undone as one step.
    /// </summary>
    public class VariableTableViewModel : DeviceDocumentPanelViewModel,
                                          ICommandRerouter,
                                          IFindReplace,
                                          IVarEditor,
                                          IBatchReplaceRegister,
                                          IPreCheck
    {
        #region Fields

        /// <summary>
        /// Backing fields for the lazily created commands; each public command property builds its
        /// DelegateCommand on first read and returns the same instance afterwards.
        /// </summary>
        private ICommand undoCommand;
        private ICommand redoCommand;
        private ICommand addCommand;
        private ICommand deleteCommand;
        private ICommand cutCommand;
        private ICommand copyCommand;
        private ICommand pasteCommand;
        private ICommand selectAllCommand;
        private ICommand upCommand;
        private ICommand downCommand;
        private ICommand importSearchTagCommand;
        private ICommand expandMemberNameCommand;
        private ICommand expandMemberCommentCommand;
        private ICommand removeSelectedSubCmtCommand;
        private ICommand removeAllAddressCommand;
        private ICommand removeSelectedAddressCommand;
        private ICommand removeSelectedInitValueCommand;
        private ICommand moveToGlobalVarTableCommand;
        private ICommand deleteUnusedVarsCommand;
        private ICommand addVariableToMonitorTableCommand;
        private ICommand addVariableToDataTracerCommand;
        private ICommand addVariableToDataLoggerCommand;
        private ICommand autoAllocateAddressCommand;
        private ICommand dataTypeViewCommand;
        private ICommand ispAddressReferenceViewCommand;
        private ICommand initialValueViewCommand;
        private ICommand _printPreviewCommand;
        private ICommand _printCommand;
        private ICommand clearSortingCommand;
        /// <summary>
        /// Option flags (auto address, member expansion, DUT support, array support) read by the
        /// can-execute checks and handed to every VariableModel the table builds.
        /// </summary>
        private IVariableOptionManager variableOptionManager;
        /// <summary>
        /// Grid's current item; cleared whenever the table becomes read-only and set to each newly
        /// inserted row by VariablesCollectionChanged.
        /// </summary>
        private object currentItem;
        private ObservableCollection<BaseType> arrayBaseTypeList;
        private ObservableCollection<VarScope> varScopeList;
        private ObservableCollection<VarQualifier> varQualifierList;
        /// <summary>
        /// Parses each child element of clipboard XML back into a Variable during paste, so it must
        /// be set before PasteExecute runs.
        /// </summary>
        private VariableReader variableReader;
        /// <summary>
        /// Sheet whose variables are shown; null makes CanNotEdit true and disables the table.
        /// </summary>
        private VarWorkSheet currentVarWorkSheet;
        /// <summary>
        /// Anchor row: new and pasted variables are inserted right after it, and FindNext starts
        /// its search from it.
        /// </summary>
        private VariableModel selectRow;
        private POU pou;
        private bool basicDesignerIconToolbarInvisible;
        private bool allowSorting;
        private bool isSFC;
        private bool isFB;
        private bool isFunction;
        /// <summary>
        /// Created on first use by the UndoableActionManager property; read through that property
        /// so it is never null.
        /// </summary>
        private UndoableActionManager undoActionManager;
        private object activeEditor;
        /// <summary>
        /// Built on the first BatchReplaceAll call and reused for later ones.
        /// </summary>
        private BatchReplaceRegisterStrategy batchReplaceRegisterStrategy;
        /// <summary>
        /// Per location key, a map from every index in the allocation unit's current bounds to
        /// false; InitValidResourceDict refills it in place before each auto allocation and each
        /// redo.
        /// </summary>
        private Dictionary<string, Dictionary<int, bool>> validResourceDict;
        /// <summary>
        /// Same shape as validResourceDict but filled from the retained ranges of each location's
        /// AddressInfo.
        /// </summary>
        private Dictionary<string, Dictionary<int, bool>> validRetainDict;
        /// <summary>
        /// Allocation units whose bounds feed validResourceDict; must be non-null when
        /// CanAutoAllocateAddress is on.
        /// </summary>
        private List<AllocationUnit> allocationUnitList;
        private AddressUsageManager addressUsageManager;
        private FbInstance fbInstance;
        /// <summary>
        /// Called with a row index after an address, sub-comment or initial value changes so the
        /// view can redraw that row; RefreshAllGridRows calls it for every index.
        /// </summary>
        public Action<int> RefreshAddress;
        /// <summary>
        /// Target of PreCompileHandler, which forwards to it without a null check.
        /// </summary>
        public IPreCheck PreCheckObject;
        /// <summary>
        /// Rows the view reports as selected. Commands read it; PasteVarWorkSheet is the only place
        /// here that clears it.
        /// </summary>
        private ObservableCollection<VariableModel> selectRows = new ObservableCollection<VariableModel>();
        /// <summary>
        /// Rows shown in the grid. Hidden worksheet variables never get a row here, so indices in
        /// Variables can differ from worksheet indices.
        /// </summary>
        private ObservableCollection<VariableModel> variables = new ObservableCollection<VariableModel>();
        private ObservableCollection<POU> fbPouList = new ObservableCollection<POU>();
        private ObservableCollection<DataType> dataTypeList = new ObservableCollection<DataType>();
        private RevVarInsEnum revVarInsEnum = RevVarInsEnum.None;
        /// <summary>
        /// Static, so every variable table instance appends to the same list through
        /// RecordCopyItem.
        /// </summary>
        private static List<VariableModel> copiedRowHandles = new List<VariableModel>();
        /// <summary>
        /// Static flag exposed through IsCutCommand and shared by all instances.
        /// </summary>
        private static bool isCutCommand = false;

        #endregion

        #region Constructor

        public VariableTableViewModel()
        {
            // The handler gives each added row the undo manager and event hooks;
            // CleanVariableViewModels detaches it and the CurrentVarWorkSheet setter attaches it
            // again, so it stays attached once per active sheet.
            variables.CollectionChanged += Variables_CollectionChanged;
            // Rebuilds the toolbar tooltips when the UI language changes; OnDispose detaches it.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
            // The context menu view model keeps a reference back to this table.
            ContextMenuViewModel = new VariableContextMenuViewModel(this);
            // Starts with an empty search so that the empty-state flag and the text agree from the
            // first binding.
            SearchedText = "";
            IsSearchTextEmpty = true;
        }

        ~VariableTableViewModel()
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with the row just before a dialog writes a new address into it, so the view can
        /// position its caret on the address cell.
        /// </summary>
        public event ItemChangedEventHandler SetAddressCursor;
        /// <summary>
        /// Raised by CheckRowItemMatch with the matched column name ("Name", "DataType", "Address",
        /// "InitialValue" or "Comment") so the view can focus that cell.
        /// </summary>
        public event ItemChangedEventHandler SetFocusCell;
        /// <summary>
        /// Forwarded from DataTypeViewModel through DataTypeChangedEvent after a data type dialog
        /// edit.
        /// </summary>
        public event ItemChangedEventHandler DataTypeChanged;
        /// <summary>
        /// Raised after TrySetCurrentRowByVarName selects a row, so the view can start editing the
        /// name cell.
        /// </summary>
        public event Action NameEditorFocused;
        public event PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction.PrintPreviewHandler PrintPreviewEvent;
        public event PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction.PrintHandler PrintEvent;
        public event Action<bool> IsExpandedChangedEvent;
        /// <summary>
        /// Raised whenever FocusView is read and whenever a row raises FocusViewEvent.
        /// </summary>
        public event EventHandler FocusTableViewEvent;
        /// <summary>
        /// SelectAllExecute only raises this event; the view performs the actual selection.
        /// </summary>
        public event Action SelectAllEvent;
        /// <summary>
        /// Raised before and after CreateAllVariables fills Variables, letting the grid suspend
        /// updates during a bulk build.
        /// </summary>
        public event EventHandler BeginUpdateEvent;
        public event EventHandler EndUpdateEvent;

        #endregion

        #region Properties

        /// <summary>
        /// A missing sheet counts as read-only.
        /// </summary>
        public bool VarWorkSheetIsReadOnly
        {
            get
            {
                return CurrentVarWorkSheet?.IsReadOnly ?? true;
            }
        }

        public VarTypeParser VarTypeParser { get; set; }

        public ProjectNotifyCenter ProjectNotifyCenter { get; set; }

        public ICsvImportManager CsvImportManager { get; set; }

        public IImportSearchTagManager ImportSearchTagManager { get; set; }

        public object ActiveEditor
        {
            get
            {
                return activeEditor;
            }
            set
            {
                SetProperty(ref activeEditor, value, () => ActiveEditor);
            }
        }

        public IEnumerable<ICommandModel> ToolBarCommands
        {
            get
            {
                return CreateToolBarCommands();
            }
        }

        /// <summary>
        /// Handed to each VariableModel constructor. This is a separate member from the
        /// RefreshAddress field, which is also passed in.
        /// </summary>
        public RefreshAddress RefreshAddressFunction { get; set; }

        /// <summary>
        /// Static flag shared by every table instance.
        /// </summary>
        public static bool IsCutCommand
        {
            get
            {
                return isCutCommand;
            }
            set
            {
                isCutCommand = value;
            }
        }

        /// <summary>
        /// This class only ever sets it to true, on a row's DataType property change or a data type
        /// dialog edit; it is reset elsewhere.
        /// </summary>
        public bool IsComboBoxChanged { get; set; }

        /// <summary>
        /// While true, most can-execute checks return false. Copy and paste instead go to the
        /// active text editor.
        /// </summary>
        public bool IsEditing { get; set; }

        /// <summary>
        /// Setting the device also registers a weak handler for device property changes, which
        /// re-raises CanNotEdit and IsEnabled.
        /// </summary>
        public DeviceInfoObject VariableDeviceInfoObject
        {
            get
            {
                return base.DeviceInfoObject;
            }
            set
            {
                base.DeviceInfoObject = value;
                if (base.DeviceInfoObject != null)
                {
                    base.DeviceInfoObject.WeekRegisterEvent(new EventHandler<PropertyChangedEventArgs>(DeviceDataChanged));
                    // Upload handler bookkeeping: if any handler is registered, this instance's
                    // handler is removed first, and it is added only when the count is then zero.
                    // If handlers from elsewhere remain, this instance does not subscribe.
                    if (base.DeviceInfoObject?.FinishDeviceUploadEventCount > 0)
                    {
                        base.DeviceInfoObject.OnFinishDeviceUploadEvent -= OnFinishDeviceUploadHandler;
                    }
                    if (base.DeviceInfoObject?.FinishDeviceUploadEventCount == 0)
                    {
                        base.DeviceInfoObject.OnFinishDeviceUploadEvent += OnFinishDeviceUploadHandler;
                    }
                }
                // Both properties depend on the device's CanNotEdit flag, so bindings must be told
                // to re-read them.
                RaisePropertyChanged(nameof(CanNotEdit));
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// True when there is no sheet, when the sheet is read-only, or when the device reports it
        /// cannot be edited.
        /// </summary>
        public bool CanNotEdit
        {
            get
            {
                if (currentVarWorkSheet?.IsReadOnly ?? true)
                {
                    return true;
                }
                return VariableDeviceInfoObject != null && VariableDeviceInfoObject.CanNotEdit;
            }
        }

        /// <summary>
        /// The getter always returns true and is read for its side effects. When the table cannot
        /// be edited it clears CurrentItem and SelectRow, and it always resets NavigationStyle to
        /// Cell. For that reason DeviceDataChanged and the device setter raise it.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (CanNotEdit)
                {
                    CurrentItem = null;
                    SelectRow = null;
                }
                NavigationStyle = GridViewNavigationStyle.Cell;
                return true;
            }
        }

        public bool IsFB
        {
            get
            {
                return isFB;
            }
            set
            {
                SetProperty(ref isFB, value, () => IsFB);
            }
        }

        public bool IsFunction
        {
            get
            {
                return isFunction;
            }
            set
            {
                SetProperty(ref isFunction, value, () => IsFunction);
            }
        }

        /// <summary>
        /// Passed to every VariableModel when rows are built; setting it raises no notification, so
        /// it must be set before CurrentVarWorkSheet.
        /// </summary>
        public bool IsSFC
        {
            get
            {
                return isSFC;
            }
            set
            {
                isSFC = value;
            }
        }

        public VariableReader VariableReader
        {
            get
            {
                return variableReader;
            }
            set
            {
                variableReader = value;
            }
        }

        public ProgrammingProject Project { get; set; }

        public VarSearchFunction VarSearchFunction { get; set; }

        /// <summary>
        /// Data types offered by the data type dialog opened from OnDataTypeView.
        /// </summary>
        public ObservableCollection<DataType> GetDataTypeList
        {
            get
            {
                return dataTypeList;
            }
            set
            {
                dataTypeList = value;
            }
        }

        /// <summary>
        /// FB POUs offered as data types by the data type dialog.
        /// </summary>
        public ObservableCollection<POU> GetFbPouList
        {
            get
            {
                return fbPouList;
            }
            set
            {
                fbPouList = value;
            }
        }

        /// <summary>
        /// Owning POU of a local sheet, or null for a global sheet. Paste chooses the
        /// name-deduplication source and DeleteUnusedVarsExecute chooses its scan scope by this
        /// value.
        /// </summary>
        public POU GetPOU
        {
            get
            {
                return pou;
            }
            set
            {
                pou = value;
            }
        }

        /// <summary>
        /// Instance an FB table is bound to. Monitor, tracer and logger commands require it for FB
        /// tables and use its name as the path prefix when looking up variables.
        /// </summary>
        public FbInstance FbInstance
        {
            get
            {
                return fbInstance;
            }
            set
            {
                if (fbInstance != value)
                {
                    fbInstance = value;
                }
            }
        }

        /// <summary>
        /// Setting a different manager pushes it into every existing row, so row-level edits and
        /// table-level commands share one undo history.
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
                    foreach (VariableModel item in variables)
                    {
                        item.UndoableActionManager = undoActionManager;
                    }
                }
            }
        }

        public ProgrammingLibraryManager ProgrammingLibraryManager { get; set; }

        public AddressManager AddressManager { get; set; }

        public VarAddressManager VarAddressManager { get; set; }

        public GlobalVarManager GlobalVarManager { get; set; }

        public PouManager PouManager { get; set; }

        public DutManager DutManager { get; set; }

        public KeyWordManager KeyWordManager { get; set; }

        public VarTypeChecker VarTypeChecker { get; set; }

        /// <summary>
        /// Row count at which AddCommand is disabled and PasteVarWorkSheet stops pasting.
        /// </summary>
        public int CheckVariablesUpperLimit { get; set; }

        /// <summary>
        /// Supplied by the owner. Every name generator here loops on it, so it must be set before
        /// adding, pasting or renaming.
        /// </summary>
        public Func<string, bool> CheckNameDuplicated { get; set; }

        public bool IsLibraryProject { get; set; }

        public IVariableOptionManager VariableOptionManager
        {
            get
            {
                return variableOptionManager;
            }
            set
            {
                if (variableOptionManager != value)
                {
                    variableOptionManager = value;
                }
            }
        }

        /// <summary>
        /// Read-only alias of CurrentVarWorkSheet, used by find/replace and the unused-variable
        /// scan.
        /// </summary>
        public VarWorkSheet VarWorkSheet
        {
            get
            {
                return currentVarWorkSheet;
            }
        }

        /// <summary>
        /// Switching sheets rewires all subscriptions and rebuilds the rows; assigning the same
        /// sheet again does nothing.
        /// </summary>
        public VarWorkSheet CurrentVarWorkSheet
        {
            get
            {
                return currentVarWorkSheet;
            }
            set
            {
                if (currentVarWorkSheet != value)
                {
                    // Removing before adding keeps exactly one subscription per handler, whatever
                    // the previous sheet was; ProjectNotifyCenter must already be set.
                    ProjectNotifyCenter.DutModified -= ProjectNotifyCenter_DutModified;
                    ProjectNotifyCenter.FbModified -= ProjectNotifyCenter_FbModified;
                    ProjectNotifyCenter.TypeObjectModified -= ProjectNotifyCenter_TypeObjectModified;
                    ProjectNotifyCenter.DutModified += ProjectNotifyCenter_DutModified;
                    ProjectNotifyCenter.FbModified += ProjectNotifyCenter_FbModified;
                    ProjectNotifyCenter.TypeObjectModified += ProjectNotifyCenter_TypeObjectModified;

                    // Detach from the old sheet before its rows are discarded, so its later
                    // changes no longer reach this table.
                    if (currentVarWorkSheet != null && currentVarWorkSheet.VariableWorkSheet != null)
                    {
                        currentVarWorkSheet.VariableWorkSheet.CollectionChanged -= VariableWorkSheetCollectionChanged;
                    }

                    // Disposes the old rows and detaches Variables_CollectionChanged before the
                    // new sheet is stored.
                    CleanVariableViewModels();
                    currentVarWorkSheet = value;

                    // These properties derive from the sheet, so bindings are refreshed right
                    // after the swap.
                    RaisePropertyChanged(() => VariableTableIsEnabled);
                    RaisePropertyChanged(() => AliasForIsVisible);
                    RaisePropertyChanged(() => BaseTagIsVisible);

                    if (currentVarWorkSheet != null && currentVarWorkSheet.VariableWorkSheet != null)
                    {
                        // Reattached before CreateAllVariables so each new row gets the undo
                        // manager and event hooks as it is added.
                        variables.CollectionChanged += Variables_CollectionChanged;
                        CreateAllVariables();
                        // Subscribing after the initial build means the build itself cannot cause
                        // duplicate inserts through VariablesCollectionChanged.
                        currentVarWorkSheet.VariableWorkSheet.CollectionChanged += VariableWorkSheetCollectionChanged;
                    }

                    // A read-only or missing sheet leaves nothing selected, matching what
                    // IsEnabled does.
                    if (currentVarWorkSheet?.IsReadOnly ?? true)
                    {
                        CurrentItem = null;
                        SelectRow = null;
                        NavigationStyle = GridViewNavigationStyle.Cell;
                    }
                }
            }
        }

        /// <summary>
        /// Enabled exactly when a sheet is assigned, independent of read-only state.
        /// </summary>
        public bool VariableTableIsEnabled
        {
            get
            {
                return currentVarWorkSheet != null;
            }
        }

        public ObservableCollection<VariableModel> Variables
        {
            get
            {
                return variables;
            }
        }

        public ObservableCollection<BaseType> ArrayBaseTypeList
        {
            get
            {
                return arrayBaseTypeList;
            }
            set
            {
                if (arrayBaseTypeList != value)
                {
                    arrayBaseTypeList = value;
                    RaisePropertyChanged(() => ArrayBaseTypeList);
                }
            }
        }

        public ObservableCollection<VarScope> VarScopeList
        {
            get
            {
                return varScopeList;
            }
            set
            {
                if (varScopeList != value)
                {
                    varScopeList = value;
                    RaisePropertyChanged(() => VarScopeList);
                }
            }
        }

        public ObservableCollection<VarQualifier> VarQualifierList
        {
            get
            {
                return varQualifierList;
            }
            set
            {
                if (varQualifierList != value)
                {
                    varQualifierList = value;
                    RaisePropertyChanged(() => VarQualifierList);
                }
            }
        }

        /// <summary>
        /// Forced to true for read-only or missing sheets, whatever was set.
        /// </summary>
        public bool BasicDesignerIconToolbarInvisible
        {
            get
            {
                if (currentVarWorkSheet?.IsReadOnly ?? true)
                {
                    return true;
                }
                return basicDesignerIconToolbarInvisible;
            }
            set
            {
                SetProperty(ref basicDesignerIconToolbarInvisible, value, () => BasicDesignerIconToolbarInvisible);
            }
        }

        public VariableModel SelectRow
        {
            get
            {
                return selectRow;
            }
            set
            {
                SetProperty(ref selectRow, value, () => SelectRow);
            }
        }

        public ObservableCollection<VariableModel> SelectRows
        {
            get
            {
                return selectRows;
            }
        }

        public object CurrentItem
        {
            get
            {
                return currentItem;
            }
            set
            {
                SetProperty(ref currentItem, value, () => CurrentItem);
            }
        }

        public bool AllowSorting
        {
            get
            {
                return allowSorting;
            }
            set
            {
                SetProperty(ref allowSorting, value, () => AllowSorting);
            }
        }

        public ContextMenuViewModel ContextMenuViewModel
        {
            get
            {
                return GetProperty(() => ContextMenuViewModel);
            }
            set
            {
                SetProperty(() => ContextMenuViewModel, value);
            }
        }

        public GridViewNavigationStyle NavigationStyle
        {
            get
            {
                return GetProperty(() => NavigationStyle);
            }
            set
            {
                SetProperty(() => NavigationStyle, value);
            }
        }

        /// <summary>
        /// Every change runs OnSearchedTextChanged to keep IsSearchTextEmpty current.
        /// </summary>
        public string SearchedText
        {
            get
            {
                return GetProperty(() => SearchedText);
            }
            set
            {
                SetProperty(() => SearchedText, value, OnSearchedTextChanged);
            }
        }

        public bool IsSearchTextEmpty
        {
            get
            {
                return GetProperty(() => IsSearchTextEmpty);
            }
            set
            {
                SetProperty(() => IsSearchTextEmpty, value);
            }
        }

        /// <summary>
        /// Whitespace-only search text counts as empty.
        /// </summary>
        private void OnSearchedTextChanged()
        {
            IsSearchTextEmpty = string.IsNullOrWhiteSpace(SearchedText);
        }

        /// <summary>
        /// Each receives a new list of the chosen rows built at the moment the command runs.
        /// </summary>
        public Action<List<VariableModel>> AddVariableToMonitorTableDelegate { get; set; }

        public Action<List<VariableModel>> AddVariableToDataTracerDelegate { get; set; }

        public Action<List<VariableModel>> AddVariableToDataLoggerDelegate { get; set; }

        public VarSubCmtManager VarSubCmtManager { get; set; }

        public int CommentMaxLength
        {
            get
            {
                return GetProperty(() => CommentMaxLength);
            }
            set
            {
                SetProperty(() => CommentMaxLength, value);
            }
        }

        public VarNameChecker VarNameChecker { get; set; }

        public IScrollInfo ScrollElement { get; set; }

        /// <summary>
        /// Explicit interface setter; unlike VariableDeviceInfoObject it registers no device
        /// handlers and raises no notifications.
        /// </summary>
        DeviceInfoObject IVarEditor.DeviceInfoObject
        {
            get
            {
                return base.DeviceInfoObject;
            }
            set
            {
                base.DeviceInfoObject = value;
            }
        }

        #endregion

        #region Lifetime

        /// <summary>
        /// Returns true whatever the forwarded pre-check does.
        /// </summary>
        public bool PreCompileHandler()
        {
            PreCheckObject.PreCompileHandler();
            return true;
        }

        /// <summary>
        /// Matches rows case-insensitively by upper-casing both the row's type text and the
        /// modified name; each matching row recomputes its address through ChangedAddress. For
        /// example, a row typed "myDut" matches a modified name "MYDUT".
        /// </summary>
        private void ProjectNotifyCenter_TypeObjectModified(object sender, TypeObjectModifiedEventArgs e)
        {
            var modifiedItems = Variables.Where(varModel => varModel.Type.ToString().ToUpper().Equals(e.NewObjectName.ToUpper()));
            if (modifiedItems.Count() > 0)
            {
                foreach (VariableModel item in modifiedItems)
                {
                    item.ChangedAddress(item.Variable.DataType);
                }
            }
        }

        /// <summary>
        /// Same refresh as for type objects, keyed by the modified DUT's name.
        /// </summary>
        private void ProjectNotifyCenter_DutModified(object sender, DutModifiedEventArgs e)
        {
            var modifiedItems = Variables.Where(varModel => varModel.Type.ToString().ToUpper().Equals(e.DataType.Name.ToUpper()));
            if (modifiedItems.Count() > 0)
            {
                foreach (VariableModel item in modifiedItems)
                {
                    item.ChangedAddress(item.Variable.DataType);
                }
            }
        }

        /// <summary>
        /// Same refresh, keyed by the modified function block POU's name.
        /// </summary>
        private void ProjectNotifyCenter_FbModified(object sender, FbModifiedEventArgs e)
        {
            var modifiedItems = Variables.Where(varModel => varModel.Type.ToString().ToUpper().Equals(e.Pou.Name.ToUpper()));
            if (modifiedItems.Count() > 0)
            {
                foreach (VariableModel item in modifiedItems)
                {
                    item.ChangedAddress(item.Variable.DataType);
                }
            }
        }

        /// <summary>
        /// Unwires and disposes each row by hand, because Clear raises Reset, which
        /// Variables_CollectionChanged does not handle.
        /// </summary>
        private void CleanVariableViewModels()
        {
            if (variables != null)
            {
                variables.CollectionChanged -= Variables_CollectionChanged;
                foreach (VariableModel item in variables)
                {
                    item.UndoableActionManager = null;
                    item.PropertyChanged -= VariableModel_PropertyChanged;
                    item.FocusViewEvent -= OnFocusView;
                    item.Dispose();
                    item?.DisposeChildItems();
                }
                variables.Clear();
            }
        }

        /// <summary>
        /// Worksheet and notify-center handlers are only attached while a sheet is set, so they are
        /// detached only in that case. Rows, undo history, events and the language and upload
        /// subscriptions are then released.
        /// </summary>
        protected override void OnDispose()
        {
            if (currentVarWorkSheet != null)
            {
                currentVarWorkSheet.VariableWorkSheet.CollectionChanged -= VariableWorkSheetCollectionChanged;
                ProjectNotifyCenter.DutModified -= ProjectNotifyCenter_DutModified;
                ProjectNotifyCenter.FbModified -= ProjectNotifyCenter_FbModified;
                ProjectNotifyCenter.TypeObjectModified -= ProjectNotifyCenter_TypeObjectModified;
            }
            CleanVariableViewModels();
            UndoableActionManager.Clear();
            SetAddressCursor = null;
            SetFocusCell = null;
            DataTypeChanged = null;
            this.RefreshAddress = null;
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            if (base.DeviceInfoObject != null)
            {
                base.DeviceInfoObject.OnFinishDeviceUploadEvent -= OnFinishDeviceUploadHandler;
            }
        }

        public void SetCurrentRowByLine(int line)
        {
            int index = line - 1;
            if (index >= 0 && index < variables.Count)
            {
                SelectRow = variables[index];
            }
        }

        /// <summary>
        /// Selects the first row whose name matches case-insensitively and asks the view to focus
        /// its name editor. Hidden variables have no row, so they are never found.
        /// </summary>
        public bool TrySetCurrentRowByVarName(string varName)
        {
            var variableModel = variables.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
            if (variableModel != null)
            {
                int index = variables.IndexOf(variableModel);
                if (index >= 0 && index < variables.Count)
                {
                    SelectRow = variables[index];
                    NameEditorFocused?.Invoke();
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Command Publics

        /// <summary>
        /// Lazily created; the command's enabled state comes from CanAddExecute.
        /// </summary>
        public ICommand AddCommand => addCommand ??
                                      (addCommand = DelegateCommandFactory.Create(AddExecute,
                                                                                  CanAddExecute));

        /// <summary>
        /// Produces names such as "Var_3" from a counter.
        /// </summary>
        public string GetDefaultVarNameNumber(string countNumber)
        {
            return "Var_" + countNumber;
        }

        public string GetDuplicatedVarNameNumber(string name, string countNumber)
        {
            return name + "_" + countNumber;
        }

        /// <summary>
        /// Returns a name no existing variable uses. With no name it returns the first free
        /// "Var_n": if Var_1 is taken and Var_2 is free, "Var_2". With a name it appends the first
        /// free "_n" suffix: "Motor" gives "Motor_1", or "Motor_2" when Motor_1 exists.
        /// </summary>
        public string GetDefaultVarName(string name)
        {
            int count = 1;
            while (CheckNameDuplicated(GetDefaultVarNameNumber(count.ToString())))
            {
                count++;
            }

            if (string.IsNullOrEmpty(name))
            {
                return GetDefaultVarNameNumber(count.ToString());
            }

            count = 1;
            // Byte limit for the suffixed name, measured with Encoding.Default, so multi-byte
            // characters count for more than one byte.
            int maxByteCount = 42;
            while (CheckNameDuplicated(GetDuplicatedVarNameNumber(name, count.ToString())))
            {
                count++;
            }

            // When the suffixed name is too long, characters are dropped from the end of the base
            // until it fits, and the method calls itself so the suffix is checked for duplicates
            // again. A 41-character ASCII name plus "_1" is 43 bytes and is cut to 40 characters.
            if (Encoding.Default.GetByteCount(GetDuplicatedVarNameNumber(name, count.ToString())) > maxByteCount)
            {
                while (Encoding.Default.GetByteCount(GetDuplicatedVarNameNumber(name, count.ToString())) > maxByteCount)
                {
                    name = name.Remove(name.Length - 1);
                }
                name = GetDefaultVarName(name);
            }
            else
            {
                name = GetDuplicatedVarNameNumber(name, count.ToString());
            }
            return name;
        }

        /// <summary>
        /// Builds one new variable and records it as an AddVarUndoableAction. The row reaches
        /// Variables only when the worksheet reports the insertion to VariablesCollectionChanged.
        /// </summary>
        private void AddExecute()
        {
            if (CanNotEdit) { return; }

            Variable variable;
            int insertIndex = 0;

            // EIP and OPC UA global sheets start new variables as INT, other sheets as BOOL; the
            // scope is the first entry of varScopeList, which must not be empty.
            if (CurrentVarWorkSheet is EipGlobalVarWorkSheet || CurrentVarWorkSheet is OpcuaGlobalVarWorkSheet)
            {
                VarAddressManager?.CleanVarAddrCache();
                variable = new Variable(GetDefaultVarName(""), new ElementaryType(ElementaryDataType.INT), varScopeList.First());
            }
            else
            {
                VarAddressManager?.CleanVarAddrCache();
                variable = new Variable(GetDefaultVarName(""), new ElementaryType(ElementaryDataType.BOOL), varScopeList.First());
            }

            // A double-click add always appends at the end with plain defaults. With a selected
            // row, the variable goes right after it and copies its class, numbered name, data type
            // and, if the option allows, the next address. With no selection it is appended.
            if (IsAddVarDblClkFlg)
            {
                insertIndex = Variables.Count();
            }
            else if (SelectRow != null)
            {
                insertIndex = Variables.IndexOf(SelectRow) + 1;
                SetVariableClass(variable);
                SetVariableName(variable);
                SetVariableDataType(variable);
                if (variableOptionManager.CanAutoAddVarNextAddress)
                {
                    SetVariableAddress(variable);
                }
            }
            else
            {
                insertIndex = Variables.Count();
            }

            UndoableActionManager.RecordAction(new AddVarUndoableAction(this, variable, insertIndex) { VarSubCmtManager = VarSubCmtManager });
        }

        /// <summary>
        /// Disabled while editing, when not editable, on a read-only sheet, or once the row count
        /// reaches CheckVariablesUpperLimit.
        /// </summary>
        private bool CanAddExecute()
        {
            bool result = false;
            if (IsEditing || CanNotEdit)
            {
                return false;
            }
            if (Variables != null && Variables.Count < CheckVariablesUpperLimit)
            {
                if (false == (currentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        private void SetVariableClass(Variable variable)
        {
            variable.VariableClass = SelectRow.Variable.VariableClass;
        }

        private void SetVariableName(Variable variable)
        {
            SetVariableName(variable, SelectRow.Name);
        }

        /// <summary>
        /// Derives the next free name from an existing one. A name ending in digits gets that
        /// number incremented: "Sensor12" becomes "Sensor13", or "Sensor14" if Sensor13 exists. Any
        /// other name gets a "_n" suffix from GetDefaultVarName.
        /// </summary>
        private void SetVariableName(Variable variable, string variableName)
        {
            if (Regex.Match(variableName, "[0-9]+$").Success)
            {
                // Scans back from the end. char.GetNumericValue returns -1 for non-numeric
                // characters, so the first match is the last non-digit, which ends the prefix.
                for (int index = variableName.Length - 1; index >= 0; index--)
                {
                    double numericValue = char.GetNumericValue(variableName[index]);
                    if (numericValue < 0d && numericValue >= -2d)
                    {
                        string prefix = variableName.Substring(0, index + 1);
                        long number;
                        // A digit run too long for a long fails to parse, and the default "Var_n"
                        // name is used instead.
                        if (long.TryParse(variableName.Substring(index + 1), out number))
                        {
                            long nextNumber = number + 1L;
                            string newName = prefix + nextNumber.ToString();
                            while (CheckNameDuplicated(newName))
                            {
                                nextNumber++;
                                newName = prefix + nextNumber.ToString();
                            }
                            variable.Name = newName;
                            break;
                        }
                        variable.Name = GetDefaultVarName("");
                        break;
                    }
                }

                // When ValidationNameHelper.IsNameLengthUnderLimit returns true for the chosen
                // name and 42, the name is passed once more through GetDefaultVarName, which
                // appends the first free "_n" suffix and trims to the byte limit. A name made only
                // of digits finds no prefix in the scan and keeps the default name given by the
                // Variable constructor.
                if (ValidationNameHelper.IsNameLengthUnderLimit(variable.Name, 42))
                {
                    variable.Name = GetDefaultVarName(variable.Name);
                }
            }
            else
            {
                variable.Name = GetDefaultVarName(variableName);
            }
        }

        /// <summary>
        /// Each new variable gets its own deep copy of the selected row's type, so editing one does
        /// not change the other. For reference types, IsRefTo is set to true on the copy.
        /// </summary>
        private void SetVariableDataType(Variable variable)
        {
            if (SelectRow.Variable.DataType.IsRefTo)
            {
                var dataType = SelectRow.Variable.DataType.DeepCopy();
                dataType.IsRefTo = true;
                variable.DataType = dataType;
                return;
            }
            variable.DataType = SelectRow.Variable.DataType.DeepCopy();
        }

        /// <summary>
        /// Proposes the address after the selected row's address. It is kept only if the selected
        /// address parses, a next address exists and that address fits the data type on this sheet;
        /// otherwise the new address is empty. An empty selected address leaves the new variable's
        /// address unchanged.
        /// </summary>
        private void SetVariableAddress(Variable variable)
        {
            if (!string.IsNullOrEmpty(SelectRow.Address))
            {
                Addressing addressing;
                if (AddressManager.ValidateAddressFormatInTag(SelectRow.Address, out addressing))
                {
                    string nextAddress;
                    if (AddressManager.TryGetVarAddressNextValidate(addressing, out nextAddress))
                    {
                        if (VarTypeChecker.IsValidDataTypeAddressInVarTable(SelectRow.Variable.DataType, nextAddress, CurrentVarWorkSheet))
                        {
                            variable.Address = nextAddress;
                        }
                        else
                        {
                            variable.Address = string.Empty;
                        }
                    }
                    else
                    {
                        variable.Address = string.Empty;
                    }
                }
                else
                {
                    variable.Address = string.Empty;
                }
            }
        }

        public ICommand DeleteCommand => deleteCommand ??
                                         (deleteCommand = DelegateCommandFactory.Create(DeleteExecute,
                                                                                        CanDeleteExecute));

        /// <summary>
        /// Deletes all selected variables in one undoable step. The selection is copied first, so
        /// later changes to SelectRows cannot affect the list being built.
        /// </summary>
        private void DeleteExecute()
        {
            if (false == CanNotEdit && SelectRows.Count() > 0)
            {
                VarAddressManager?.CleanVarAddrCache();
                var selectedItems = new List<object>(SelectRows);
                var deleteList = new List<Variable>();
                foreach (VariableModel item in selectedItems)
                {
                    deleteList.Add(item.Variable);
                }
                UndoableActionManager.RecordAction(new DelVarUndoableAction(this, deleteList) { VarSubCmtManager = VarSubCmtManager });
            }
        }

        /// <summary>
        /// Needs at least one row, an editable table and no active cell edit.
        /// </summary>
        private bool CanDeleteExecute()
        {
            bool result = false;
            if (IsEditing || CanNotEdit)
            {
                return false;
            }
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (currentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand SelectAllCommand => selectAllCommand ??
                                            (selectAllCommand = DelegateCommandFactory.Create(SelectAllExecute,
                                                                                              CanSelectAllExecute));

        /// <summary>
        /// Unlike most commands, select-all is allowed during a cell edit; its can-execute check
        /// ignores IsEditing.
        /// </summary>
        private void SelectAllExecute()
        {
            if (false == CanNotEdit)
            {
                SelectAllEvent?.Invoke();
            }
        }

        private bool CanSelectAllExecute()
        {
            bool result = false;
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand ClearSortingCommand => clearSortingCommand ??
                                               (clearSortingCommand = DelegateCommandFactory.Create<object>(ClearSortingExecute, CanClearSortingExecute));

        /// <summary>
        /// The parameter is whatever the view passes; only a GridControl has its sorting cleared,
        /// and anything else is ignored.
        /// </summary>
        private void ClearSortingExecute(object grid)
        {
            if (grid is GridControl)
            {
                (grid as GridControl).SortInfo.ClearSorting();
            }
        }

        private bool CanClearSortingExecute(object parameter)
        {
            return true;
        }

        public ICommand CutCommand => cutCommand ??
                                      (cutCommand = DelegateCommandFactory.Create(CutExecute,
                                                                                  CanCutExecute));

        /// <summary>
        /// The copy must run first, while SelectRows still holds the rows that the delete then
        /// removes. Cut keeps addresses in the clipboard XML, while plain copy strips them.
        /// </summary>
        private void CutExecute()
        {
            CutCopyExecute();
            DeleteExecute();
        }

        private bool CanCutExecute()
        {
            bool result = false;
            if (IsEditing || CanNotEdit)
            {
                return false;
            }
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (currentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand CopyCommand => copyCommand ??
                                       (copyCommand = DelegateCommandFactory.Create(CopyExecute,
                                                                                    CanCopyExecute));

        /// <summary>
        /// Writes every selected variable under one "Variable" root element and stores the XML text
        /// in the clipboard under the custom format "Variable", addresses included.
        /// </summary>
        private void CutCopyExecute()
        {
            if (false == CanNotEdit && SelectRows.Count > 0)
            {
                var root = new XElement("Variable");
                foreach (VariableModel item in SelectRows)
                {
                    item.Variable.AppendXml(root);
                }
                Clipboard.SetData("Variable", root.ToString());
            }
        }

        /// <summary>
        /// During a cell edit, copy goes to the active text editor. Otherwise the selected
        /// variables are serialized like a cut, but each variable element loses its Address
        /// attribute, so pasted copies start without addresses.
        /// </summary>
        private void CopyExecute()
        {
            if (CanNotEdit) { return; }

            if (IsEditing)
            {
                if (ActiveEditor is DevExpress.Xpf.Editors.TextEditBase)
                {
                    (ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
                }
            }
            else if (SelectRows.Count > 0)
            {
                var root = new XElement("Variable");
                foreach (VariableModel item in SelectRows)
                {
                    item.Variable.AppendXml(root);
                }
                foreach (XElement element in root.Descendants(PLCopenXMLTag.Variable))
                {
                    XAttribute addressAttribute = element.Attribute(PLCopenXMLTag.Address);
                    if (addressAttribute != null)
                    {
                        addressAttribute.Remove();
                    }
                }
                Clipboard.SetData("Variable", root.ToString());
            }
        }

        /// <summary>
        /// Unlike cut, copy stays enabled during a cell edit, so text in the active editor can be
        /// copied.
        /// </summary>
        private bool CanCopyExecute()
        {
            bool result = false;
            if (CanNotEdit)
            {
                return false;
            }
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (currentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Exposes the static list shared by all instances.
        /// </summary>
        public List<VariableModel> CopiedRowHandles { get { return copiedRowHandles;} }

        public void RecordCopyItem(IEnumerable<VariableModel> items)
        {
            CopiedRowHandles.AddRange(items);
        }

        public ICommand PasteCommand => pasteCommand ??
                                        (pasteCommand = DelegateCommandFactory.Create(PasteExecute,
                                                                                      CanPasteExecute));

        /// <summary>
        /// Variable data on the clipboard takes priority and is pasted as rows even during a cell
        /// edit. Text is pasted into the active editor only when no "Variable" data is present.
        /// </summary>
        private void PasteExecute()
        {
            if (CanNotEdit) { return; }

            if (Clipboard.ContainsData("Variable"))
            {
                var vars = new List<Variable>();
                foreach (XElement element in XDocument.Parse(Clipboard.GetData("Variable").ToString()).Root.Elements())
                {
                    Variable variable = variableReader.ReadVariable(element);
                    vars.Add(variable);
                }
                PasteVarWorkSheet(vars);
                return;
            }

            if (IsEditing && ActiveEditor is DevExpress.Xpf.Editors.TextEditBase)
            {
                (ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
        }

        /// <summary>
        /// During a cell edit this always returns true. Otherwise it requires "Variable" clipboard
        /// data, an editable table and a sheet that is not read-only.
        /// </summary>
        private bool CanPasteExecute()
        {
            bool result = false;
            if (IsEditing)
            {
                return true;
            }
            if (!Clipboard.ContainsData("Variable"))
            {
                return false;
            }
            if (CanNotEdit)
            {
                return false;
            }
            if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
            {
                return true;
            }
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Produces suffixes such as "CopyOf_2".
        /// </summary>
        public string GetDefaultCopyName(string countNumber)
        {
            return "CopyOf_" + countNumber;
        }

        /// <summary>
        /// Returns only the suffix, not the full name. For "Pump" with "PumpCopyOf_1" taken it
        /// returns "CopyOf_2", and the caller prepends the name itself.
        /// </summary>
        public string GetDefaultCopyName(Variable item)
        {
            int count = 1;
            while (CheckNameDuplicated(item.Name + GetDefaultCopyName(count.ToString())))
            {
                count++;
            }
            return GetDefaultCopyName(count.ToString());
        }

        /// <summary>
        /// Inserts clipboard variables inside one undo transaction, so a single undo removes the
        /// whole paste. Each item is adjusted or rejected for the sheet kind, renamed if its name
        /// is invalid or taken, stripped of an address that is already in use, and placed after the
        /// current row.
        /// </summary>
        public void PasteVarWorkSheet(IEnumerable<Variable> vars)
        {
            if (vars.Count() > 0)
            {
                // Clearing the selection first means the rows that end up selected come only from
                // this paste.
                SelectRows.Clear();

                UndoableActionManager.CreateTransaction(false);

                foreach (Variable item in vars)
                {
                    int insertIndex = 0;

                    // Checked before each item. Once the limit is reached, a message is shown and
                    // the loop stops; items already recorded stay in the transaction and are
                    // committed.
                    if (Variables.Count >= CheckVariablesUpperLimit)
                    {
                        MessageBoxService.Show(string.Format(UIFrameworkManager.LanguageManager.GetString("BOP_ADDVAR_EXCEED_LIMIT_MSG"),
                                                             CheckVariablesUpperLimit),
                                                             UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                                                             MessageBoxImage.Error);
                        break;
                    }

                    // In FB and function tables, pasted variables lose their address and the InOut
                    // qualifier. Derived-type variables are rejected when DUTs are not supported,
                    // and in an INTERFACE POU a variable named like the POU is rejected. Rejected
                    // items are skipped with a message while the rest continue. This branch reads
                    // the pou field, which must be set.
                    if (IsFB || IsFunction)
                    {
                        item.Address = string.Empty;
                        if (item.VariableQualifiers.Contains(VarQualifier.InOut))
                        {
                            item.VariableQualifiers.Remove(VarQualifier.InOut);
                        }

                        if (item.DataType is DerivedType && false == variableOptionManager.HasDut)
                        {
                            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(item.Name + " "
                                                               + UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NOT_ABLE_TO_PASTE_DATA_TYPE")
                                                               + " " + item.DataType.ToString() + " !",
                                                                 UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"),
                                                                 "",
                                                                 MessageBoxButton.OKCancel,
                                                                 MessageBoxImage.Error);
                            continue;
                        }

                        if (pou.PouType == PouType.INTERFACE && pou.Name.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(item.Name + " "
                                                               + UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION") + " !",
                                                                UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"),
                                                                string.Empty,
                                                                MessageBoxButton.OK,
                                                                MessageBoxImage.Error);
                            continue;
                        }
                    }
                    else if (CurrentVarWorkSheet is EipGlobalVarWorkSheet || CurrentVarWorkSheet is OpcuaGlobalVarWorkSheet)
                    {
                        if (item.VariableQualifiers.Contains(VarQualifier.InOut))
                        {
                            item.VariableQualifiers.Remove(VarQualifier.InOut);
                        }
                    }
                    else
                    {
                        // Other sheets reject VAR_IN_OUT, VAR_TEMP and VAR_INPUT variables with a
                        // message. They drop the InOut qualifier when DUTs are not supported.
                        if (item.VariableClass == VarScope.VAR_IN_OUT || item.VariableClass == VarScope.VAR_TEMP || item.VariableClass == VarScope.VAR_INPUT)
                        {
                            PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(item.Name + " "
                                                               + UIFrameworkManager.LanguageManager.GetString("PRG_VAR_CAN_NOT_BE_PASTED")
                                                               + " " + item.VariableClass.ToString() + " !",
                                                                 UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"),
                                                                 "",
                                                                 MessageBoxButton.OK,
                                                                 MessageBoxImage.Error);
                            continue;
                        }
                        else if (item.VariableQualifiers.Count() > 0 && !variableOptionManager.HasDut && item.VariableQualifiers.Contains(VarQualifier.InOut))
                        {
                            item.VariableQualifiers.Remove(VarQualifier.InOut);
                        }
                    }

                    // An invalid name gets "_1" appended once; the result is not validated again.
                    if (!KeyWordManager.IsValidObjectName(item.Name))
                    {
                        item.Name = item.Name + "_1";
                    }

                    // Local sheets deduplicate against the owning POU's worksheet, and global
                    // sheets against all global variables.
                    if (GetPOU != null)
                    {
                        Variable sameVariable;
                        if (GetPOU.PouInterface.GetVarWorkSheet().TryGetVariableByName(item.Name, out sameVariable))
                        {
                            item.Name = GetPOU.GetVaildCopyLocalVarNameWithoutDuplicate(item.Name);
                        }
                    }
                    else
                    {
                        Variable sameGlobalVariable;
                        if (GlobalVarManager.TryGetVariableByName(item.Name, out sameGlobalVariable))
                        {
                            item.Name = GlobalVarManager.GetVaildGlobalVarNameWithoutDuplicate(item.Name);
                        }
                    }

                    // An address already used by any worksheet is cleared, so the paste never
                    // creates a second variable on the same address.
                    if (Project.CheckIsAddressUsedByAnyWorksheet(item.Address, item))
                    {
                        item.Address = string.Empty;
                    }

                    // When recording the action inserts into the worksheet,
                    // VariablesCollectionChanged makes the new row SelectRow. The next pasted item
                    // then lands after it, so clipboard order is kept.
                    if (SelectRow != null)
                    {
                        insertIndex = Variables.IndexOf(SelectRow) + 1;
                    }
                    else
                    {
                        insertIndex = Variables.Count();
                    }
                    UndoableActionManager.RecordAction(new AddVarUndoableAction(this, item, insertIndex) { VarSubCmtManager = VarSubCmtManager });
                }

                UndoableActionManager.CommitTransaction();
            }
        }

        public ICommand UpCommand => upCommand ??
                                     (upCommand = DelegateCommandFactory.Create(UpExecute,
                                                                                CanUpExecute));

        /// <summary>
        /// Set by the view when any column is sorted. While true, up and down moves are refused,
        /// because grid order would not match worksheet order.
        /// </summary>
        public bool AnyColumnSorted { get; set; }
        public event Action ClearAllColumnSorted;

        /// <summary>
        /// Offers to clear sorting. On OK it raises ClearAllColumnSorted; the refused move is not
        /// retried.
        /// </summary>
        private void OnShowClearAllColumnSorted()
        {
            var message = UIFrameworkManager.LanguageManager.GetString("PRG_ColumnSortingOff");
            var title = UIFrameworkManager.LanguageManager.GetString("EPT_INFO");

            if (MessageBoxService.Show(message, title, string.Empty, MessageBoxButton.OKCancel,
                                   MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                ClearAllColumnSorted?.Invoke();
            }
        }

        /// <summary>
        /// Moves the selected variables up one place as one undoable action. Indices are worksheet
        /// positions, which include hidden variables. For selected indices 2 and 3 the targets are
        /// 1 and 2. For 0 and 1 the targets equal the old positions, so a block at the top stays
        /// put and nothing is recorded.
        /// </summary>
        private void UpExecute()
        {
            if (CanNotEdit) { return; }

            var currentVariableList = new List<Variable>();
            foreach (VariableModel variableModel in SelectRows)
            {
                currentVariableList.Add(variableModel.Variable);
            }
            int currentIndex;

            var oldIndexOrderList = new List<int>();
            var sets = new List<int>();

            foreach (Variable var in currentVariableList)
            {
                currentIndex = currentVarWorkSheet.VariableWorkSheet.IndexOf(var);
                oldIndexOrderList.Add(currentIndex);
                if (currentIndex == 0)
                {
                    sets.Add(0);
                }
                else
                {
                    // A variable directly below one that cannot move keeps its place, so a
                    // contiguous block touching the top stays together. The check compares with
                    // the previous entry, so it relies on the order SelectRows delivers.
                    if (sets.Count > 0 && sets[sets.Count - 1] == currentIndex - 1)
                    {
                        sets.Add(currentIndex);
                    }
                    else
                    {
                        sets.Add(currentIndex - 1);
                    }
                }
            }

            // The targets are computed first, but nothing is recorded while a column is sorted.
            if (AnyColumnSorted)
            {
                OnShowClearAllColumnSorted();
                return;
            }

            // When no index changes, nothing is recorded, so the undo history gets no empty step.
            if (!sets.SequenceEqual(oldIndexOrderList))
            {
                Func<bool> focusView;
                // Passed as a delegate so the action can refocus the grid; reading FocusView
                // raises FocusTableViewEvent.
                focusView = () => FocusView;

                UndoableActionManager.RecordAction(new SetIndexUndoableAction(focusView, currentVarWorkSheet.VariableWorkSheet, currentVariableList, oldIndexOrderList, sets, this));
            }
        }

        private bool CanUpExecute()
        {
            bool result = false;
            if (IsEditing || CanNotEdit)
            {
                return false;
            }
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand DownCommand => downCommand ??
                                      (downCommand = DelegateCommandFactory.Create(DownExecute,
                                                                                   CanDownExecute));

        /// <summary>
        /// Mirror of UpExecute. The selection is reversed so the lowest row is handled first. With
        /// 5 variables and rows 1 and 2 selected, the targets are 3 and 2; with rows 3 and 4
        /// selected, nothing moves.
        /// </summary>
        private void DownExecute()
        {
            if (CanNotEdit) { return; }

            var currentVariableList = new List<Variable>();
            foreach (VariableModel variableModel in SelectRows)
            {
                currentVariableList.Add(variableModel.Variable);
            }

            currentVariableList.Reverse();
            int currentIndex;

            var oldIndexOrderList = new List<int>();
            var sets = new List<int>();

            foreach (Variable var in currentVariableList)
            {
                currentIndex = currentVarWorkSheet.VariableWorkSheet.IndexOf(var);
                oldIndexOrderList.Add(currentIndex);
                if (currentIndex == currentVarWorkSheet.VariableWorkSheet.Count - 1)
                {
                    sets.Add(currentVarWorkSheet.VariableWorkSheet.Count - 1);
                }
                else
                {
                    if (sets.Count > 0 && sets[sets.Count - 1] == currentIndex + 1)
                    {
                        sets.Add(currentIndex);
                    }
                    else
                    {
                        sets.Add(currentIndex + 1);
                    }
                }
            }

            if (AnyColumnSorted)
            {
                OnShowClearAllColumnSorted();
                return;
            }

            if (!sets.SequenceEqual(oldIndexOrderList))
            {
                Func<bool> focusView;
                focusView = () => FocusView;

                UndoableActionManager.RecordAction(new SetIndexUndoableAction(focusView, currentVarWorkSheet.VariableWorkSheet, currentVariableList, oldIndexOrderList, sets, this));
            }
        }

        private bool CanDownExecute()
        {
            bool result = false;
            if (IsEditing || CanNotEdit)
            {
                return false;
            }
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand ImportSearchTagCommand => importSearchTagCommand ??
                                                  (importSearchTagCommand = DelegateCommandFactory.Create(ImportSearchTagExecute,
                                                                                                          CanImportSearchTagExecute));

        /// <summary>
        /// Only EIP global sheets ask ImportSearchTagManager for variables; on other sheets the
        /// list stays empty and an empty transaction is committed. Imported variables are appended
        /// in order: with 4 rows they get indices 4, 5, 6 and so on. Taken names are renumbered
        /// through SetVariableName.
        /// </summary>
        private void ImportSearchTagExecute()
        {
            if (CanNotEdit) { return; }

            var iVarList = new ObservableCollection<Variable>();
            if (CurrentVarWorkSheet is EipGlobalVarWorkSheet)
            {
                ImportSearchTagManager.GetVarList(VarScopeList, iVarList);
            }

            int insertIndex = Variables.Count() - 1;

            UndoableActionManager.CreateTransaction(false);
            foreach (Variable item in iVarList)
            {
                insertIndex++;

                if (CheckNameDuplicated(item.Name))
                {
                    SetVariableName(item, item.Name);
                }

                UndoableActionManager.RecordAction(new AddVarUndoableAction(this, item, insertIndex) { VarSubCmtManager = VarSubCmtManager });
            }
            UndoableActionManager.CommitTransaction();
        }

        /// <summary>
        /// Requires an import manager, a device on the corner firmware platform and an EIP global
        /// sheet.
        /// </summary>
        private bool CanImportSearchTagExecute()
        {
            bool result = false;
            if (ImportSearchTagManager != null && IsCorner && CurrentVarWorkSheet is EipGlobalVarWorkSheet)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reads DeviceInfoObject without a null check, so a device must be set before this is
        /// evaluated.
        /// </summary>
        public bool IsCorner
        {
            get
            {
                return DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.E_CORNER;
            }
        }

        /// <summary>
        /// Each read recomputes the value from CanImportSearchTagExecute and stores it, so raising
        /// the property refreshes it. The CurrentVarWorkSheet setter does this on every sheet
        /// change.
        /// </summary>
        public bool AliasForIsVisible
        {
            get
            {
                AliasForIsVisible = CanImportSearchTagExecute();
                return GetProperty(() => AliasForIsVisible);
            }
            set { SetProperty(() => AliasForIsVisible, value); }
        }

        public bool BaseTagIsVisible
        {
            get
            {
                BaseTagIsVisible = CanImportSearchTagExecute();
                return GetProperty(() => BaseTagIsVisible);
            }
            set { SetProperty(() => BaseTagIsVisible, value); }
        }

        public ICommand ExpandMemberNameCommand => expandMemberNameCommand ??
                                              (expandMemberNameCommand =DelegateCommandFactory.Create<object>(ExpandMemberNameExecute, CanExpandMemberNameExecute));

        /// <summary>
        /// Opens a modal dialog listing the row's members, with the address column shown and
        /// comments editable only when the table is editable. On confirm, the row's selected
        /// comment and a sub-comment string built from its members are written through
        /// SetExpandMember. The parameter must be a VariableModel.
        /// </summary>
        private void ExpandMemberNameExecute(object parameter)
        {
            var variableModel = parameter as VariableModel;
            var expandMemberView = new ExpandMemberView();
            var expandMemberWindow = new PopupWindowView();
            expandMemberWindow.Title = UIFrameworkManager.LanguageManager.GetString("PRG_SHOW_EXPAND_MEMBER");
            expandMemberWindow.CustomContent = expandMemberView;
            expandMemberWindow.ResizeMode = ResizeMode.NoResize;
            expandMemberWindow.SizeToContent = SizeToContent.WidthAndHeight;
            expandMemberWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            expandMemberWindow.Owner = Window.GetWindow(System.Windows.Application.Current.MainWindow);
            var viewModel = new ExpandMemberViewModel(variableModel, VarSubCmtManager);
            viewModel.CanExpMemColShowAddress = true;
            viewModel.CanExpMemColEditComment = !CanNotEdit;
            expandMemberView.DataContext = viewModel;
            // 確定
            viewModel.Confirmed += () =>
            {
                var strMemmberComment = variableModel.SelectedComment;
                var strSubComment = string.Empty;
                // The sub-comment string is only built when some member at any depth has a
                // comment; otherwise an empty string is passed.
                if (HasCommentText(variableModel))
                {
                    strSubComment = GenSubCommentStr(variableModel);
                }
                variableModel.SetExpandMember(strMemmberComment, strSubComment);
                expandMemberWindow.Close();
            };
            // キャンセル
            viewModel.Cancel += (s, e) =>
            {
                expandMemberWindow.Close();
            };
            expandMemberWindow.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            // Confirm and cancel both close the window, so this cleanup always runs. It disposes
            // and drops the member rows built for the dialog and clears the view's data context.
            expandMemberWindow.Closed += (s, e) =>
            {
                variableModel?.DisposeChildItems();
                variableModel.ChildItems?.Clear();
                variableModel.ChildItems = null;
                viewModel = null;
                expandMemberView.DataContext = null;
                expandMemberView = null;
            };
            expandMemberWindow.ShowIcon = false;
            expandMemberWindow.ShowDialog();
        }

        private bool CanExpandMemberNameExecute(object d)
        {
            bool result = false;
            if (variableOptionManager?.CanExpandVarMember ?? false)
            {
                if (IsEditing)
                {
                    return false;
                }
                if (Variables?.Count > 0)
                {
                    if (false == (currentVarWorkSheet?.IsReadOnly ?? true))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        public ICommand ExpandMemberCommentCommand => expandMemberCommentCommand ??
                                                  (expandMemberCommentCommand = DelegateCommandFactory.Create<object>(ExpandMemberCommentExecute, CanExpandMemberCommentExecute));

        /// <summary>
        /// Same dialog as ExpandMemberNameExecute, but comments are always editable and the address
        /// column is not switched on.
        /// </summary>
        private void ExpandMemberCommentExecute(object parameter)
        {
            var variableModel = parameter as VariableModel;
            var expandMemberView = new ExpandMemberView();
            var expandMemberWindow = new PopupWindowView();
            expandMemberWindow.Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_COMMENT_SETTING");
            expandMemberWindow.CustomContent = expandMemberView;
            expandMemberWindow.ResizeMode = ResizeMode.NoResize;
            expandMemberWindow.SizeToContent = SizeToContent.WidthAndHeight;
            expandMemberWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            expandMemberWindow.Owner = Window.GetWindow(System.Windows.Application.Current.MainWindow);
            var viewModel = new ExpandMemberViewModel(variableModel, VarSubCmtManager);
            viewModel.CanExpMemColEditComment = true;
            expandMemberView.DataContext = viewModel;
            // 確定
            viewModel.Confirmed += () =>
            {
                var strMemmberComment = variableModel.SelectedComment;
                var strSubComment = string.Empty;
                if (HasCommentText(variableModel))
                {
                    strSubComment = GenSubCommentStr(variableModel);
                }
                variableModel.SetExpandMember(strMemmberComment, strSubComment);
                expandMemberWindow.Close();
            };
            // キャンセル
            viewModel.Cancel += (s, e) =>
            {
                expandMemberWindow.Close();
            };
            expandMemberWindow.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            expandMemberWindow.Closed += (s, e) =>
            {
                variableModel?.DisposeChildItems();
                variableModel.ChildItems?.Clear();
                variableModel.ChildItems = null;
                viewModel = null;
                expandMemberView.DataContext = null;
                expandMemberView = null;
            };
            expandMemberWindow.ShowIcon = false;
            expandMemberWindow.ShowDialog();
        }

        /// <summary>
        /// Encodes member comments into one string, recursing into members that have members of
        /// their own, whose result goes in square brackets. Each comment is passed through
        /// EnOpenCloseChar first.
        /// </summary>
        private string GenSubCommentStr(VariableModel model)
        {
            var baseType = model.Variable.DataType;
            var result = string.Empty;
            string pre = null;
            string ret_pre = string.Empty;

            int idx = 1;

            foreach (VariableModel vm in model.ChildItems)
            {
                var childName = baseType is ArrayType ? "" : vm.Name;
                var childNameComment = vm.SelectedComment.EnOpenCloseChar();
                var isEnd = vm == model.ChildItems.Last();
                var childChildCommentStr = vm.ChildItems.Count() > 0 ? "[" + GenSubCommentStr(vm) + "]" : string.Empty;
                var commentText = "(" + childNameComment + childChildCommentStr + ")"; // 必ず()を付ける
                // Array elements carry no name, and runs of identical consecutive entries are
                // collapsed with a count. Elements "(a)", "(a)", "(b)" give "2(a),(b)"; three
                // elements without comments give "3()". pre holds the pending entry and idx its
                // repeat count; the pending run is flushed when a different entry arrives, and the
                // last entry is written at the end.
                if (baseType is ArrayType)
                {
                    // A nested part with no content ("[]") is dropped, so an element reads "(x)"
                    // instead of "(x[])".
                    if (childChildCommentStr == "[]")
                    {
                        commentText = "(" + childNameComment + ")"; // childChildCommentStrが空の場合、[]を省いて()のみ付ける。
                    }
                    if (idx == 1)
                    {
                        ret_pre = (pre ?? commentText);
                    }
                    else
                    {
                        if (pre != null)
                        {
                            ret_pre = pre;
                        }
                    }
                    if (pre != null)
                    {
                        if (pre == commentText)
                        {
                            idx++;
                        }
                        else
                        {
                            result += (idx == 1 ? "" : idx.ToString()) + pre + ",";
                            ret_pre = commentText;
                            idx = 1;
                        }
                    }

                    if (isEnd)
                    {
                        result += (idx == 1 ? "" : idx.ToString()) + commentText;
                    }
                    pre = ret_pre;
                }
                else if (baseType is DerivedType)
                {
                    bool isContinue = true;
                    if (commentText == "()" || commentText == "([])")
                    {
                        isContinue = false;
                    }
                    else if (childNameComment != "" && childChildCommentStr == "[]")
                    {
                        commentText = "(" + childNameComment + ")"; // childChildCommentStrが空の場合、[]を省いて()のみ付ける。
                    }
                    if (isContinue)
                    {
                        result += childName + commentText;
                        result += !isEnd ? "," : "";
                    }
                    // When the last member is skipped, the trailing comma from the member before
                    // it is removed here.
                    if (isEnd && result.EndsWith(","))
                    {
                        result = result.Remove(result.Length - 1);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the name dialog, the comment dialog also requires an editable table, since its
        /// only purpose is editing.
        /// </summary>
        private bool CanExpandMemberCommentExecute(object d)
        {
            bool result = false;
            if (variableOptionManager?.CanExpandVarMember ?? false)
            {
                if (IsEditing || CanNotEdit)
                {
                    return false;
                }
                if (Variables?.Count > 0)
                {
                    if (false == (currentVarWorkSheet?.IsReadOnly ?? true))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Depth-first search that stops at the first member, at any depth, whose selected comment
        /// is not empty.
        /// </summary>
        private bool HasCommentText(VariableModel vm)
        {
            foreach (VariableModel childItem in vm.ChildItems)
            {
                if (childItem.SelectedComment != "")
                {
                    return true;
                }
                if (childItem.ChildItems.Count() > 0)
                {
                    if (HasCommentText(childItem))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public ICommand RemoveSelectedSubCmtCommand => removeSelectedSubCmtCommand ??
                                                      (removeSelectedSubCmtCommand = DelegateCommandFactory.Create(RemoveSelectedSubCmtExecute,
                                                                                                                   CanRemoveSelectedSubCmtExecute));

        /// <summary>
        /// Clears the sub-comment of each selected row that has one, in a single undo transaction,
        /// then redraws every row.
        /// </summary>
        private void RemoveSelectedSubCmtExecute()
        {
            if (Variables != null && Variables.Count > 0)
            {
                UndoableActionManager.CreateTransaction();

                List<VariableModel> variableModelList = new List<VariableModel>(SelectRows.Where(x => x.Variable.SubComment != string.Empty));
                foreach (var item in variableModelList)
                {
                    int insertIndex = currentVarWorkSheet.VariableWorkSheet.IndexOf(item.Variable);
                    
                    UndoableActionManager.RecordAction(new SetSubCmtUndoableAction (this.RefreshAddress,
                                                                                    () => FocusView,
                                                                                    item.Variable,
                                                                                    string.Empty,
                                                                                    insertIndex) { VarSubCmtManager = VarSubCmtManager });
                }

                UndoableActionManager.CommitTransaction();

                RefreshAllGridRows();
            }
        }

        private bool CanRemoveSelectedSubCmtExecute()
        {
            bool result = false;
            if ((variableOptionManager?.CanExpandVarMember ?? false) && Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true) && false == CanNotEdit)
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand UndoCommand => undoCommand ??
                                       (undoCommand = DelegateCommandFactory.Create(UndoExecute,
                                                                                    CanUndoExecute));

        private void UndoExecute()
        {
            UndoableActionManager.Undo();
        }

        private bool CanUndoExecute()
        {
            if (IsEditing || CanNotEdit)
            {
                return false;
            }

            if (!UndoableActionManager.CanUndo)
            {
                return false;
            }

            return true;
        }

        public ICommand RedoCommand => redoCommand ??
                                       (redoCommand = DelegateCommandFactory.Create(RedoExecute,
                                                                                    CanRedoExecute));

        /// <summary>
        /// The free-slot maps are refreshed in place before redo. A redone address allocation holds
        /// references to those same inner dictionaries, so it sees the current state.
        /// </summary>
        private void RedoExecute()
        {
            InitValidResourceDict();
            UndoableActionManager.Redo();
        }

        private bool CanRedoExecute()
        {
            if(IsEditing || CanNotEdit)
            {
                return false;
            }
            if (!UndoableActionManager.CanRedo)
            {
                return false;
            }

            return true;
        }

        public ICommand RemoveAllAddressCommand => removeAllAddressCommand ??
                                                   (removeAllAddressCommand = DelegateCommandFactory.Create(RemoveAllAddressExecute,
                                                                                                            CanRemoveAllAddressExecute));
        /// <summary>
        /// Clears the address of every worksheet variable, hidden ones included, as one undo
        /// transaction. An action is recorded even for variables whose address is already empty.
        /// </summary>
        private void RemoveAllAddressExecute()
        {
            if (Variables != null && Variables.Count > 0)
            {
                UndoableActionManager.CreateTransaction();

                foreach (var item in CurrentVarWorkSheet.VariableWorkSheet)
                {
                    int insertIndex = currentVarWorkSheet.VariableWorkSheet.IndexOf(item);

                    UndoableActionManager.RecordAction(new SetAddressUndoableAction(this.RefreshAddress,
                                                                                    () => FocusView,
                                                                                    item,
                                                                                    string.Empty,
                                                                                    insertIndex));
                }

                UndoableActionManager.CommitTransaction();

                RefreshAllGridRows();
            }
        }

        /// <summary>
        /// Calls RefreshAddress once per worksheet variable, index 0 upward. The count comes from
        /// the worksheet, so hidden variables also produce an index.
        /// </summary>
        private void RefreshAllGridRows()
        {
            int index = 0;
            foreach (var item in CurrentVarWorkSheet.VariableWorkSheet)
            {
                RefreshAddress?.Invoke(index);
                index++;
            }
        }

        private bool CanRemoveAllAddressExecute()
        {
            bool result = false;
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true) && false == CanNotEdit)
                {
                    result = true;
                }
            }
            return result;
        }

        // "Remove address" (Alt+D) removes the addresses of the selected rows.
        public ICommand RemoveAddressCommand => RemoveSelectedAddressCommand;

        public ICommand RemoveSelectedAddressCommand => removeSelectedAddressCommand ??
                                                   (removeSelectedAddressCommand = DelegateCommandFactory.Create(RemoveSelectedAddressExecute,
                                                                                                            CanRemoveSelectedAddressExecute)); 
        /// <summary>
        /// Only selected rows that have an address get an action, all in one transaction.
        /// </summary>
        private void RemoveSelectedAddressExecute()
        {
            if (Variables != null && Variables.Count > 0)
            {
                UndoableActionManager.CreateTransaction();

                var temp = new List<VariableModel>(SelectRows.Where(x => x.Address != string.Empty));
                foreach (var item in temp)
                {
                    int insertIndex = currentVarWorkSheet.VariableWorkSheet.IndexOf(item.Variable);

                    UndoableActionManager.RecordAction(new SetAddressUndoableAction(this.RefreshAddress,
                                                                                    () => FocusView,
                                                                                    item.Variable,
                                                                                    string.Empty,
                                                                                    insertIndex));
                }

                UndoableActionManager.CommitTransaction();

                RefreshAllGridRows();
            }
        }

        private bool CanRemoveSelectedAddressExecute()
        {
            bool result = false;
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true) && false == CanNotEdit)
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand RemoveSelectedInitValueCommand => removeSelectedInitValueCommand ??
                                                        (removeSelectedInitValueCommand = DelegateCommandFactory.Create(RemoveSelectedInitValueExecute,
                                                                                                                        CanRemoveSelectedInitValueExecute));

        /// <summary>
        /// Selected rows with a non-blank initial value have it set to null, in one transaction.
        /// </summary>
        private void RemoveSelectedInitValueExecute()
        {
            if (Variables != null && Variables.Count > 0)
            {
                UndoableActionManager.CreateTransaction();

                var temp = new List<VariableModel>(SelectRows.Where(x => !string.IsNullOrWhiteSpace(x?.InitialValue?.ToString())));
                foreach (var item in temp)
                {
                    int insertIndex = currentVarWorkSheet.VariableWorkSheet.IndexOf(item.Variable);

                    UndoableActionManager.RecordAction(new SetInitialValueUndoableAction(() => FocusView,
                                                                                         item.Variable,
                                                                                         null));
                }

                UndoableActionManager.CommitTransaction();

                RefreshAllGridRows();
            }
        }

        private bool CanRemoveSelectedInitValueExecute()
        {
            bool result = false;
            if (Variables != null && Variables.Count > 0)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true) && false == CanNotEdit)
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand MoveToGlobalVarTableCommand => moveToGlobalVarTableCommand ??
                                                       (moveToGlobalVarTableCommand = DelegateCommandFactory.Create(MoveToGlobalVarTableExecute,
                                                                                                                    CanMoveToGlobalVarTableExecute));

        public ICommand DeleteUnusedVarsCommand => deleteUnusedVarsCommand ??
                                                  (deleteUnusedVarsCommand = DelegateCommandFactory.Create(DeleteUnusedVarsExecute,
                                                                                                           CanDeleteUnusedVarsExecute));

        public ICommand AddVariableToMonitorTableCommand => addVariableToMonitorTableCommand ??
                                                            (addVariableToMonitorTableCommand = DelegateCommandFactory.Create(AddVariableToMonitorTableExecute,
                                                                                                                                CanAddVariableToMonitorTableExecute));
        public ICommand AddVariableToDataTracerCommand => addVariableToDataTracerCommand ??
                                                          (addVariableToDataTracerCommand = DelegateCommandFactory.Create(AddVariableToDataTracerExecute,
                                                                                                                          CanAddVariableToDataTracerExecute));
        public ICommand AddVariableToDataLoggerCommand => addVariableToDataLoggerCommand ??
                                                          (addVariableToDataLoggerCommand = DelegateCommandFactory.Create(AddVariableToDataLoggerExecute,
                                                                                                                          CanAddVariableToDataLoggerExecute));

        /// <summary>
        /// Every worksheet variable, hidden ones included, whose name is not in the used list is
        /// deleted. Matching is case-insensitive and ignores surrounding spaces in the used names.
        /// All deletions form one undoable action, and nothing is recorded when every variable is
        /// used.
        /// </summary>
        private void DeleteUnusedVarsInTable(List<string> usedVarList)
        {
            var delList = new List<Variable>();
            var trimList = new List<string>();

            foreach (string varName in usedVarList)
            {
                trimList.Add(varName.Trim());
            }

            foreach (var item in VarWorkSheet.VariableWorkSheet.ToList())
            {
                Func<string, bool> isContain = (s => s.EqualsIgnoreCase(item.Name));
                if (trimList.Count(isContain) == 0)
                {
                    delList.Add(item);
                }
            }

            if (delList.Count() != 0)
            {
                UndoableActionManager.RecordAction(new DelVarUndoableAction(this, delList) { VarSubCmtManager = VarSubCmtManager });
            }
        }

        /// <summary>
        /// Collects the names the scanner finds in the POU's code; for SFC POUs it also scans every
        /// action and transition body.
        /// </summary>
        private IEnumerable< string > GetUsedVarsInPou( POU pou, UsageScanner scanner)
        {
            var usedVarList = new List<string>();
            usedVarList.AddRange(scanner.ScanInCode(pou));

            if (pou.CodeLanguage == ProgrammingLanguage.SFC)
            {
                foreach (SfcAction sfcAction in pou.ActionManager.ActionList)
                {
                    usedVarList.AddRange(scanner.ScanInCode(sfcAction));
                }
                foreach (Transition transition in pou.TransitionManager.TransitionList)
                {
                    usedVarList.AddRange(scanner.ScanInCode(transition));
                }
            }
            return usedVarList;
        }
        /// <summary>
        /// A local sheet scans only its owning POU. A global sheet scans every program and function
        /// block POU. If scanning throws, the exception is swallowed before DeleteUnusedVarsInTable
        /// runs, so nothing is deleted.
        /// </summary>
        private void DeleteUnusedVarsExecute()
        {
            try
            {
                var scanner = new UsageScanner();
                var usedVarList = new List<string>();
                if (pou != null)
                {
                    usedVarList.AddRange(GetUsedVarsInPou(pou, scanner));
                }
                else
                {
                    foreach (var target in PouManager.GetProgramPouList())
                    {
                        usedVarList.AddRange(GetUsedVarsInPou(target, scanner));
                    }

                    foreach (var target in PouManager.GetFbPouList())
                    {
                        usedVarList.AddRange(GetUsedVarsInPou(target, scanner));
                    }
                }

                CheckUsedVarList(usedVarList, scanner);
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Reduces each used token to its root variable name: "st.a[2]" counts as "st" and "arr[i]"
        /// as "arr". Every element after the first that scanner.ScanSingleToken returns for the
        /// token is also counted as used. Empty tokens are ignored.
        /// </summary>
        private void CheckUsedVarList(List<string> usedVarList, UsageScanner scanner)
        {
            var usedVarSet = new List<string>();
            foreach (var item in usedVarList)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string usedVar;
                    if (item.Contains("."))
                    {
                        usedVar = item.Split('.', '[').First();
                        usedVarSet.Add(usedVar);
                    }
                    else if (item.Contains("[") && !item.Contains("."))
                    {
                        usedVar = item.Split('[').First();
                        usedVarSet.Add(usedVar);
                    }
                    else
                    {
                        usedVarSet.Add(item);
                    }

                    IEnumerable<string> varElemList = scanner.ScanSingleToken(item);
                    if (varElemList.Count() > 0)
                    {
                        for (int i = 1; i < varElemList.Count(); i++)
                        {
                             usedVarSet.Add(varElemList.ElementAt(i));
                        }
                    }
                }
            }      
            DeleteUnusedVarsInTable(usedVarSet);
        }

        private bool CanDeleteUnusedVarsExecute()
        {
            bool result = false;
            if (Variables != null && Variables.Count > 0 && false == CanNotEdit)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sends a fresh list of the selected rows to the monitor table through the delegate, if
        /// one is set.
        /// </summary>
        private void AddVariableToMonitorTableExecute()
        {
            AddVariableToMonitorTableDelegate?.Invoke(selectRows.ToList());
        }

        /// <summary>
        /// Requires a device, a non-library project, a bound FbInstance for FB tables, a selection,
        /// and a device whose quick-watch support flags include the monitor table.
        /// </summary>
        private bool CanAddVariableToMonitorTableExecute()
        {
            if (DeviceInfoObject == null || IsLibraryProject || (isFB && FbInstance == null))
            {
                return false;
            }
            if (((DeviceOption.GetQuickWatchSupportType(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries)
                    & DeviceOption.QuickWatchSupportType.MonitorTable) > DeviceOption.QuickWatchSupportType.None)
                && selectRows != null
                && selectRows.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void AddVariableToDataTracerExecute()
        {
            AddVariableToDataTracerDelegate?.Invoke(selectRows.ToList());
        }

        /// <summary>
        /// Same rules as for the monitor table, checked against the data tracer support flag.
        /// </summary>
        private bool CanAddVariableToDataTracerExecute()
        {
            if (DeviceInfoObject == null || IsLibraryProject || (isFB && FbInstance == null))
            {
                return false;
            }
            if (((DeviceOption.GetQuickWatchSupportType(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries)
                    & DeviceOption.QuickWatchSupportType.DataTracer) > DeviceOption.QuickWatchSupportType.None)
                && selectRows != null
                && selectRows.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void AddVariableToDataLoggerExecute()
        {
            AddVariableToDataLoggerDelegate?.Invoke(selectRows.ToList());
        }

        /// <summary>
        /// Same rules as for the monitor table, checked against the data logger support flag.
        /// </summary>
        private bool CanAddVariableToDataLoggerExecute()
        {
            if (DeviceInfoObject == null || IsLibraryProject || (isFB && FbInstance == null))
            {
                return false;
            }
            if (((DeviceOption.GetQuickWatchSupportType(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries)
                    & DeviceOption.QuickWatchSupportType.DataLogger) > DeviceOption.QuickWatchSupportType.None)
                && selectRows != null
                && selectRows.Count > 0)
            {
                return true;
            }
            return false;
        }


        public ICommand AutoAllocateAddressCommand => autoAllocateAddressCommand ??
                                                      (autoAllocateAddressCommand = DelegateCommandFactory.Create(AutoAllocateAddressExecute,
                                                                                                                  CanAutoAllocateAddressExecute));
        /// <summary>
        /// Gives every selected row that has no address an automatic address. Retain ranges and
        /// usage information are refreshed first, then the free-slot maps are rebuilt. One
        /// AllocateAddressUndoableAction per row is recorded in a single transaction, and every
        /// action receives the same dictionaries and warning list. The loading indicator covers the
        /// whole run.
        /// </summary>
        private void AutoAllocateAddressExecute()
        {
            if (CanNotEdit) { return; }
            if (SelectRows.Count() > 0)
            {
                AddressManager.AssignRetainRange();
                AddressUsageManager.ScanAllUsageInfo();
                List<VariableModel> variableAutoAllocate = new List<VariableModel>(
                    SelectRows.Where(x => x.Address == string.Empty)
                );
                List<string> warningMsg = new List<string>();
                InitValidResourceDict();
                UIFrameworkManager.LoadingDecoratorManager.Start();
                UndoableActionManager.CreateTransaction();
                foreach (var vm in variableAutoAllocate)
                {
                    var variable = vm.Variable;
                    var index = CurrentVarWorkSheet.VariableWorkSheet.IndexOf(variable);

                    UndoableActionManager.RecordAction(new AllocateAddressUndoableAction(this,
                                                                                         validResourceDict,
                                                                                         validRetainDict,
                                                                                         this.RefreshAddress,
                                                                                         () => FocusView,
                                                                                         warningMsg,
                                                                                         this.Project,
                                                                                         AddressManager,
                                                                                         AddressUsageManager,
                                                                                         DutManager,
                                                                                         vm.IsAddressButtonVisible,
                                                                                         variable,
                                                                                         index));
                }
                UndoableActionManager.CommitTransaction();
                RefreshAllGridRows();
                UIFrameworkManager.LoadingDecoratorManager.Stop();
                // Warnings are de-duplicated and concatenated without separators into one message
                // shown after loading stops.
                if (warningMsg.Count() > 0)
                {
                    string messageText = string.Empty;
                    var singleMsg = warningMsg.Distinct().ToList();
                    singleMsg.ForEach(x => messageText += x);
                    MessageBoxService.Show(messageText,
                                           UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                                           MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Only non-library projects with the auto-allocation option, a GlobalVarWorkSheet that is
        /// not a CGlobalVarWorkSheet, an editable table, a selected row and no active cell edit
        /// qualify.
        /// </summary>
        private bool CanAutoAllocateAddressExecute()
        {
            bool result = false;
            if (IsLibraryProject)
            {
                return false;
            }
            if (variableOptionManager?.CanAutoAllocateAddress ?? false)
            {
                if (IsEditing)
                {
                    return false;
                }
                if (Variables?.Count > 0
                    && CurrentVarWorkSheet is GlobalVarWorkSheet
                    && false == CanNotEdit
                    && SelectRow != null)
                {
                    if (CurrentVarWorkSheet is CGlobalVarWorkSheet)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing unless auto allocation is enabled, in which case allocationUnitList must be
        /// set. The outer dictionaries are created once and their inner maps are cleared and
        /// refilled in place, so objects already handed to actions see the new contents.
        /// </summary>
        private void InitValidResourceDict()
        {
            if (variableOptionManager?.CanAutoAllocateAddress ?? false)
            {
                if (validResourceDict == null)
                {
                    validResourceDict = new Dictionary<string, Dictionary<int, bool>>()
                                {
                                    { "D", new Dictionary<int, bool>() },
                                    { "M", new Dictionary<int, bool>() },
                                    { "T", new Dictionary<int, bool>() },
                                    { "C", new Dictionary<int, bool>() }
                                };
                }

                // Units whose Location is not one of the keys are ignored. A unit with bounds 100
                // to 103 yields entries 100, 101, 102 and 103, each false.
                foreach (var item in allocationUnitList)
                {
                    var lower = item.CurrentLowerBound;
                    var upper = item.CurrentUpperBound;

                    if (validResourceDict.ContainsKey(item.Location))
                    {
                        validResourceDict[item.Location].Clear();
                        for (int i = lower; i <= upper; i++)
                        {
                            validResourceDict[item.Location].Add(i, false);
                        }
                    }
                }

                if (validRetainDict == null)
                {
                    validRetainDict = new Dictionary<string, Dictionary<int, bool>>()
                                {
                                    { "D", new Dictionary<int, bool>() },
                                    { "M", new Dictionary<int, bool>() },
                                    { "C", new Dictionary<int, bool>() }
                                };
                }

                AddressInfo addressInfo;
                // Each key with AddressInfo is refilled with every index of its retained ranges. A
                // key whose lookup fails keeps its previous entries.
                foreach (var p in validRetainDict)
                {
                    if (AddressManager.TryGetAddressInfo(p.Key, out addressInfo))
                    {
                        validRetainDict[p.Key].Clear();
                        foreach (var r in addressInfo.RangeCollection.Where(x => x.IsRetained))
                        {
                            var lower = r.LowerBound;
                            var upper = r.UpperBound;

                            if (validRetainDict.ContainsKey(p.Key))
                            {
                                for (int i = lower; i <= upper; i++)
                                {
                                    validRetainDict[p.Key].Add(i, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same sheet, option and library rules as CanAutoAllocateAddressExecute, without the
        /// editing and selection conditions, so the button can stay visible while disabled.
        /// </summary>
        public bool IsAutoAllocateAddressVisible
        {
            get
            {
                var result = false;

                if (IsLibraryProject)
                {
                    return false;
                }

                if ((variableOptionManager?.CanAutoAllocateAddress ?? false)
                    && CurrentVarWorkSheet is GlobalVarWorkSheet)
                {
                    if (CurrentVarWorkSheet is CGlobalVarWorkSheet)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        public List<AllocationUnit> AllocationUnitList
        {
            get
            {
                return allocationUnitList;
            }
            set
            {
                SetProperty(ref allocationUnitList, value, () => AllocationUnitList);
            }
        }

        public AddressUsageManager AddressUsageManager
        {
            get
            {
                return addressUsageManager;
            }
            set
            {
                SetProperty(ref addressUsageManager, value, () => AddressUsageManager);
            }
        }

        /// <summary>
        /// The whole move is recorded as one undoable action built from this table.
        /// </summary>
        private void MoveToGlobalVarTableExecute()
        {
            if (Variables != null && Variables.Count > 0)
            {
                UndoableActionManager.RecordAction(new MoveToGlobalVarTableAction(this));
            }
        }

        /// <summary>
        /// Only local sheets with a selected row and an editable table can move variables to the
        /// global table.
        /// </summary>
        private bool CanMoveToGlobalVarTableExecute()
        {
            bool result = false;
            if (Variables != null 
                && Variables.Count > 0
                && CurrentVarWorkSheet is LocalVarWorkSheet 
                && false == CanNotEdit
                && SelectRow != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reading the property raises FocusTableViewEvent and always yields true. Undo actions
        /// receive "() =&gt; FocusView" so they can refocus the grid.
        /// </summary>
        public bool FocusView
        {
            get
            {
                FocusTableViewEvent?.Invoke(null, null);

                return true;
            }
        }

        /// <summary>
        /// When set, AddExecute appends a plain default variable at the end instead of copying the
        /// selected row.
        /// </summary>
        public bool IsAddVarDblClkFlg { get; set; } = false;

        public ICommand DataTypeViewCommand => dataTypeViewCommand ??
                                               (dataTypeViewCommand = DelegateCommandFactory.Create<object>(OnDataTypeView));
        /// <summary>
        /// Opens the modal data type dialog for a row; the parameter must be a VariableModel. The
        /// dialog applies changes itself through this table's undo manager, and reports them
        /// through DataTypeChangedEvent.
        /// </summary>
        public void OnDataTypeView(object parameter)
        {
            var varMl = parameter as VariableModel;
            Variable variable = varMl.Variable;
            if (variable != null && false == CanNotEdit)
            {
                var dataTypeView = new DataTypeView();
                var dataTypeWindow = new PopupWindowView();
                dataTypeWindow.Title = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_TYPE");
                dataTypeWindow.CustomContent = dataTypeView;
                dataTypeWindow.ResizeMode = ResizeMode.NoResize;
                dataTypeWindow.SizeToContent = SizeToContent.WidthAndHeight;
                dataTypeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dataTypeWindow.Owner = Window.GetWindow(System.Windows.Application.Current.MainWindow);

                // SFC tables refresh the row's base type list before the dialog reads it.
                if (isSFC)
                {
                    varMl.UpdateBaseTypeList();
                }

                var viewModel = new DataTypeViewModel(variable,
                                                        varMl.TypeList,
                                                        varMl.ArrayBaseTypeList,
                                                        GetFbPouList,
                                                        GetDataTypeList,
                                                        GetPOU,
                                                        UndoableActionManager,
                                                        variableOptionManager,
                                                        DataTypeChangedEvent,
                                                        CurrentVarWorkSheet,
                                                        VarTypeParser,
                                                        ProgrammingLibraryManager);
                dataTypeView.DataContext = viewModel;
                viewModel.Confirmed += (s, e) =>
                {
                    dataTypeWindow.Close();
                };
                viewModel.Cancel += (s, e) =>
                {
                    dataTypeWindow.Close();
                };
                dataTypeWindow.KeyDown += (s, args) =>
                {
                    viewModel.OnKeyDown(args);
                };
                dataTypeWindow.ShowIcon = false;
                dataTypeWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Marks the combo box as changed and forwards the dialog's change notice to the view.
        /// </summary>
        private void DataTypeChangedEvent(object sender, ItemChangedEventArgs e)
        {
            IsComboBoxChanged = true;
            DataTypeChanged?.Invoke(sender, e);
        }

        public ICommand IspAddressReferenceViewCommand => ispAddressReferenceViewCommand ??
                                                         (ispAddressReferenceViewCommand = DelegateCommandFactory.Create<object>(OnIspAddressReferenceView));

        /// <summary>
        /// Two dialogs exist. When array-in-FB support is on and this is neither an FB nor a
        /// function table, the device reference dialog opens on any non-read-only sheet and also
        /// gets the row's retain state. Otherwise the address dialog opens only for non-FB types
        /// with an editable table and an enabled address cell.
        /// </summary>
        public void OnIspAddressReferenceView(object parameter)
        {
            var variableModel = parameter as VariableModel;
            Variable var = variableModel.Variable;

            if (variableOptionManager.ArraySupportFb && false == IsFB && false == IsFunction)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
                {
                    var view = new QuamevikAddressReferenceView();
                    var window = new PopupWindowView();
                    window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_DEVICE");
                    window.CustomContent = view;
                    window.ResizeMode = ResizeMode.NoResize;
                    window.SizeToContent = SizeToContent.WidthAndHeight;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    window.Owner = Window.GetWindow(System.Windows.Application.Current.MainWindow);

                    var viewModel = new QuamevikAddressReferenceViewModel(AddressManager, var.DataType, CurrentVarWorkSheet, var.Address,variableModel.RetainIsChecked);
                    view.DataContext = viewModel;
                    // Raises SetAddressCursor before the address changes, so the view can target
                    // the cell that is about to update.
                    viewModel.Confirmed += (deviceResult) =>
                    {
                        SetAddressCursor?.Invoke(this, new ItemChangedEventArgs(this, variableModel));

                        variableModel.Address = deviceResult;

                        window.Close();
                    };
                    viewModel.Cancel += (s, e) =>
                    {
                        window.Close();
                    };
                    window.KeyDown += (s, args) =>
                    {
                        viewModel.OnKeyDown(args);
                    };
                    window.ShowIcon = false;
                    window.ShowDialog();
                }
            }
            else
            {
                if (var != null && false == Project.IsFbDerivedType(var.DataType))
                {
                    if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true) && false == CanNotEdit && variableModel.AddressIsEnabled)
                    {
                        var view = new AddAddressCommentView();
                        var window = new PopupWindowView();
                        window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_DEVICE");
                        window.CustomContent = view;
                        window.ResizeMode = ResizeMode.NoResize;
                        window.SizeToContent = SizeToContent.WidthAndHeight;
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.Owner = Window.GetWindow(System.Windows.Application.Current.MainWindow);

                        var viewModel = new IspAddressReferenceViewModel(Project, AddressManager, var.DataType, CurrentVarWorkSheet, var.Address);
                        view.DataContext = viewModel;
                        viewModel.Confirmed += (deviceResult) =>
                        {
                            // An address already used anywhere shows an error and leaves the
                            // dialog open for another choice.
                            if (variableModel.CheckIsAddressUsedByAnyWorksheet(deviceResult, var))
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DEVICE_ADDRESS_ALREADY_USED"),
                                                       UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                                                       MessageBoxImage.Error);
                            }
                            else
                            {
                                SetAddressCursor?.Invoke(this, new ItemChangedEventArgs(this, variableModel));

                                variableModel.Address = deviceResult;
                                window.Close();
                            }
                        };
                        viewModel.Cancel += (s, e) =>
                        {
                            window.Close();
                        };
                        window.KeyDown += (s, args) =>
                        {
                            viewModel.OnKeyDown(args);
                        };
                        window.ShowIcon = false;
                        window.ShowDialog();
                    }
                }
            }
            
        }

        public ICommand InitialValueViewCommand => initialValueViewCommand ??
                                                   (initialValueViewCommand = DelegateCommandFactory.Create<object>(OnInitialValueView));
        /// <summary>
        /// Arrays with more than 10000 elements never open a dialog. With array-in-FB support, a
        /// non-read-only sheet gets the normal dialog and a read-only Ecam global sheet gets the
        /// Ecam dialog; other read-only sheets get nothing. Without that support, EIP global sheets
        /// are excluded and the table must be editable.
        /// </summary>
        public void OnInitialValueView(object parameter)
        {
            var vmVar = parameter as VariableModel;

            var variable = vmVar.Variable;
            int arrayCount = 0;
            if (variable.DataType is ArrayType)
            {
                arrayCount = (variable.DataType as ArrayType).GetArrayCount();
            }

            if (variableOptionManager.ArraySupportFb && arrayCount <= 10000)
            {
                if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true))
                {
                    PopupInitialValueView(vmVar);
                    return;
                }

                GlobalVarWorkSheet globalVarWorkSheet = currentVarWorkSheet as GlobalVarWorkSheet;

                if (globalVarWorkSheet != null && globalVarWorkSheet.Type == GlobalVarSheetType.Ecam)
                {
                    PopupEcamInitialValueView(vmVar);
                    return;
                }
                return;
            }
            if (variable != null)
            {
                if (false == (CurrentVarWorkSheet is EipGlobalVarWorkSheet))
                {
                    if (false == (CurrentVarWorkSheet?.IsReadOnly ?? true) && false == CanNotEdit && arrayCount <= 10000)
                    {
                        PopupInitialValueView(vmVar);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Ecam initial value dialog. It closes on the view model's Close event, and no
        /// undo action is recorded here.
        /// </summary>
        private void PopupEcamInitialValueView(VariableModel variableModel)
        {
            var view = new EcamInitialValueView();
            var window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_INITIAL");
            window.CustomContent = view;
            window.ResizeMode = ResizeMode.NoResize;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Owner = Window.GetWindow(Application.Current.MainWindow);

            var viewModel = new EcamInitialValueViewModel(variableModel);
            view.DataContext = viewModel;
            viewModel.Close += (s, e) =>
            {
                window.Close();
            };
            window.KeyDown += (s, e) =>
            {
                viewModel.OnKeyDown(e);
            };
            window.ShowIcon = false;
            window.ShowDialog();
        }

        /// <summary>
        /// On confirm, the dialog rows are turned into one BaseInitialValue for the variable, which
        /// is recorded as a single SetInitialValueUndoableAction. Cancel closes without recording.
        /// </summary>
        private void PopupInitialValueView(VariableModel variableModel)
        {
            var view = new InitialValueView();
            var window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_REFERENCE_INITIAL_VALUE_SETTING");
            window.CustomContent = view;
            window.ResizeMode = ResizeMode.NoResize;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Owner = Window.GetWindow(Application.Current.MainWindow);

            var viewModel = new InitialValueViewModel(variableModel);
            view.DataContext = viewModel;
            viewModel.Confirmed += () =>
            {
                BaseInitialValue initialValue;
                // For arrays, each element row is converted by SetArrayTypeInitialValue. Scalar
                // elements are appended to arrayValue inside that call. Struct results are
                // appended as the StructValue built for them. Enum text comes back as a string and
                // is wrapped in a SimpleValue.
                if (variableModel.Variable.DataType is ArrayType)
                {
                    var arrayValue = new ArrayValue();
                    foreach (VariableModel vm in variableModel.ChildItems)
                    {
                        var structValue = new StructValue();
                        var res = SetArrayTypeInitialValue(vm, arrayValue, viewModel, structValue);
                        if (res != null)
                        {
                            if (res is StructValue)
                            {
                                arrayValue.AddArrayValue(structValue);
                            }
                            else
                            {
                                arrayValue.AddArrayValue(new SimpleValue() { Value = res.ToString() });
                            }
                        }
                    }
                    initialValue = arrayValue;                   
                }
                else if (variableModel.Variable.DataType is DerivedType)
                {
                    // Derived types found in the DUT list are resolved: enums take the selected
                    // enum value, or empty text if none is selected. Struct and union types are
                    // built member by member, and an empty result becomes an empty SimpleValue.
                    var dut = DutManager.DataTypeList.Where(d => d.Name.Equals(variableModel.Variable.DataType.ToString()));
                    if (dut.Any())
                    {
                        var dataType = variableModel.ReturnDataType(variableModel.Variable.DataType as DerivedType);
                        if (dataType != null)
                        {
                            if (dataType.BaseType is EnumType)
                            {
                                if (variableModel.SelectedEnumInitialValue != string.Empty)
                                {
                                    initialValue = new SimpleValue() { Value = variableModel.SelectedEnumInitialValue};
                                }
                                else
                                {
                                    initialValue = new SimpleValue() { Value = string.Empty };
                                }
                            }
                            else
                            {
                                var structValue = new StructValue();
                                var res = SetDerivedTypeInitialValue(variableModel, structValue, viewModel);
                                if (res != null)
                                {
                                    if (res is StructValue)
                                    {
                                        initialValue = res as StructValue;
                                    }
                                    else
                                    {
                                        initialValue = new SimpleValue() { Value = res.ToString() };
                                    }
                                }
                                else
                                {
                                    initialValue = new SimpleValue() { Value = string.Empty };
                                }
                            }
                        }
                        else
                        {
                            initialValue = new SimpleValue() { Value = string.Empty };
                        }
                    }
                    else
                    {
                        // Derived types missing from the DUT list, such as function block types,
                        // are handled by SetDerivedTypeInitialValue, which also looks in the FB
                        // POU list.
                        var structValue = new StructValue();
                        var res = SetDerivedTypeInitialValue(variableModel, structValue, viewModel);
                        if (res != null)
                        {
                            if (res is StructValue)
                            {
                                initialValue = res as StructValue;
                                
                            }
                            else
                            {
                                initialValue = new SimpleValue() { Value = res.ToString() };
                            }
                        }
                        else
                        {
                            initialValue = new SimpleValue() { Value = string.Empty };
                        }
                    }
                }
                else
                {
                    var element = variableModel.DefaultInitialValue;

                    // String values are wrapped in double quotes unless they already start and end
                    // with one: abc becomes "abc". The row's DefaultInitialValue is updated too.
                    if (variableModel.Variable.DataType is StringType)
                    {
                        if (!element.StartsWith("\"") || !element.EndsWith("\""))
                        {
                            variableModel.DefaultInitialValue = "\"" + element + "\"";
                        }
                    }

                    initialValue = new SimpleValue() { Value = variableModel.DefaultInitialValue };
                }

                UndoableActionManager.RecordAction(new SetInitialValueUndoableAction(() => FocusView,
                                                                                     variableModel.Variable,
                                                                                     initialValue));

                window.Close();
            };
            viewModel.Cancel += (s, e) =>
            {
                window.Close();
            };
            // Runs after both confirm and cancel; it disposes the element and member rows built
            // for the dialog and drops the dialog references.
            window.Closed += (s, e) =>
            {
                variableModel?.DisposeChildItems();
                variableModel.ChildItems?.Clear();
                variableModel.ChildItems = null;
                viewModel = null;
                view.DataContext = null;
                view = null;
            };
            window.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            window.ShowIcon = false;
            window.ShowDialog();
        }
        
        /// <summary>
        /// Converts one array element row. A scalar element gets its default when empty, has it
        /// stored in its own Variable, is appended to arrayValue directly, and null is returned. An
        /// enum element without members returns its selected text. A structured element fills
        /// structValue, which is returned only when at least one member was added.
        /// </summary>
        private object SetArrayTypeInitialValue(VariableModel varModel, ArrayValue arrayValue, InitialValueViewModel initialValueViewModel, StructValue structValue)
        {
            if (varModel.Variable.DataType is DerivedType)
            {
                if (varModel.ChildItems.Count() > 0)
                {
                    foreach (VariableModel vm in varModel.ChildItems)
                    {
                        // A member with members of its own becomes a nested StructValue filled by
                        // recursion; a leaf member becomes a SimpleValue.
                        if (vm.ChildItems.Count() > 0)
                        {
                            var variable = new StructMemberValue(vm.Name);
                            variable.MemberValue = new StructValue();
                            structValue.AddStructMemberValue(variable);
                            SetArrayTypeInitialValue(vm, arrayValue, initialValueViewModel, variable.MemberValue as StructValue);
                        }
                        else
                        {
                            // Enum members take the selected value. Other empty members fall back
                            // to the dialog's default for their own data type.
                            if (vm.EnumInitialValueList.Count() > 0 && !string.IsNullOrEmpty(vm.SelectedEnumInitialValue))
                            {
                                vm.DefaultInitialValue = vm.SelectedEnumInitialValue;
                            }
                            else if (string.IsNullOrEmpty(vm.DefaultInitialValue))
                            {
                                vm.DefaultInitialValue = initialValueViewModel.SetDefaultInitialValue(vm.Variable.DataType);
                            }
                            structValue.AddStructMemberValue(new StructMemberValue(vm.Name) { MemberValue = new SimpleValue() { Value = vm.DefaultInitialValue } });
                        }
                    }
                }
                else
                {
                    if (varModel.SelectedEnumInitialValue != string.Empty)
                    {
                        return varModel.SelectedEnumInitialValue;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(varModel.DefaultInitialValue))
                {
                    varModel.DefaultInitialValue = initialValueViewModel.SetDefaultInitialValue(varModel.Variable.DataType);
                }
                varModel.Variable.InitialValue = new SimpleValue() { Value = varModel.DefaultInitialValue };
                arrayValue.AddArrayValue(varModel.Variable.InitialValue);
            }
            if (structValue.StructValueList.Count > 0)
            {
                return structValue;
            }
            return null;
        }

        /// <summary>
        /// Looks up the variable's type name first among DUTs and then among FB POUs. Structs,
        /// unions and FBs are built member by member. An enum adds one member, named after the
        /// variable, only when a value is selected, and the StructValue is returned even if it
        /// stays empty. Types found in neither list give null.
        /// </summary>
        private object SetDerivedTypeInitialValue(VariableModel variableModel, StructValue structValue, InitialValueViewModel initialValueViewModel)
        {
            var dataTypes = DutManager.DataTypeList.Where(dut => dut.Name.Equals(variableModel.Variable.DataType.ToString()));
            var pous = PouManager.GetFbPouList().Where(fb => fb.Name.Equals(variableModel.Variable.DataType.ToString()));
            if (dataTypes.Any())
            {
                var dataType = variableModel.ReturnDataType(variableModel.Variable.DataType as DerivedType);
                if (dataType != null)
                {
                    if (dataType.BaseType is StructType || dataType.BaseType is UnionType)
                    {
                        return SetStructOrUnionOrFbInitialValue(dataType, variableModel, false, structValue, initialValueViewModel);
                    }
                    else if (dataType.BaseType is EnumType)
                    {
                        if (variableModel.SelectedEnumInitialValue != string.Empty)
                        {
                            structValue.AddStructMemberValue(new StructMemberValue(variableModel.Variable.Name) { MemberValue = new SimpleValue() { Value = variableModel.SelectedEnumInitialValue } });
                        }
                        return structValue;
                    }
                }
            }
            else if (pous.Any())
            {
                return SetStructOrUnionOrFbInitialValue(null, variableModel, true, structValue, initialValueViewModel);
            }
            return null;
        }

        /// <summary>
        /// Picks the member list: the FB's variable worksheet, the struct body or the union body.
        /// If none is found, no member is added. Member rows are then walked by index in the row's
        /// ChildItems.
        /// </summary>
        private StructValue SetStructOrUnionOrFbInitialValue(DataType dataType, VariableModel variableModel, bool isFbPou, StructValue structValue, InitialValueViewModel initialValueViewModel)
        {
            ObservableCollection<Variable> workSheet;
            if (isFbPou)
            {
                POU pou;
                if (PouManager.TryGetFbPouByName(variableModel.Variable.DataType.ToString(), out pou))
                {
                    workSheet = pou.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                }
                else
                {
                    workSheet = null;
                }
            }
            else if (dataType != null)
            {
                if (dataType.BaseType is StructType)
                {
                    workSheet = (dataType.BaseType as StructType).StructBody;
                }
                else
                {
                    workSheet = (dataType.BaseType as UnionType).UnionBody;
                }
            }
            else
            {
                workSheet = null;
            }
            if (workSheet != null)
            {
                for (int i = 0; i < variableModel.ChildItems.Count(); i++)
                {
                    // Enum DUT members add their value straight into this StructValue. Other DUT
                    // members, and derived types not in the DUT list, get a nested StructValue
                    // filled by recursion.
                    if (variableModel.ChildItems.ElementAt(i).Variable.DataType is DerivedType)
                    {
                        if (DutManager.DataTypeList.Where(dut => dut.Name.Equals(variableModel.ChildItems.ElementAt(i).Variable.DataType.ToString())).Any())
                        {
                            var dataType2 = variableModel.ReturnDataType(variableModel.ChildItems.ElementAt(i).Variable.DataType as DerivedType);
                            if (dataType2 != null)
                            {
                                if (dataType2.BaseType is EnumType)
                                {
                                    SetDerivedTypeInitialValue(variableModel.ChildItems.ElementAt(i), structValue, initialValueViewModel);
                                }
                                else if(! (dataType2.BaseType is StructType) && ! (dataType2.BaseType is UnionType))
                                {
                                    var subStructMemberValue = new StructMemberValue(variableModel.ChildItems.ElementAt(i).Name) { MemberValue = new StructValue() };
                                    structValue.AddStructMemberValue(subStructMemberValue);
                                    SetDerivedTypeInitialValue(variableModel.ChildItems.ElementAt(i), subStructMemberValue.MemberValue as StructValue, initialValueViewModel);
                                }
                            }
                        }
                        else
                        {
                            var childStructMemberValue = new StructMemberValue(variableModel.ChildItems.ElementAt(i).Name) { MemberValue = new StructValue() };
                            structValue.AddStructMemberValue(childStructMemberValue);
                            SetDerivedTypeInitialValue(variableModel.ChildItems.ElementAt(i), childStructMemberValue.MemberValue as StructValue, initialValueViewModel);
                        }
                    }                    
                    else if (variableModel.ChildItems.ElementAt(i).Variable.DataType is ArrayType)
                    {
                        var structMemberValue = new StructMemberValue(variableModel.ChildItems.ElementAt(i).Variable.Name);

                        // Array members are found in the dialog's top-level list by the owning
                        // row's name, then by member name, both case-insensitive.
                        var structArrayVM = initialValueViewModel.InitialValueList.FirstOrDefault(x => x.Name.Equals(variableModel.Name, StringComparison.InvariantCultureIgnoreCase))
                                                                                  ?.ChildItems
                                                                                  ?.FirstOrDefault(x => x.Name.Equals(structMemberValue.Member, StringComparison.InvariantCultureIgnoreCase));

                        // An array member is written only if at least one element has a non-empty
                        // value. Its SimpleValue elements become an ArrayValue, which is stored on
                        // the dialog row and deep-copied into the member.
                        if (structArrayVM != null && structArrayVM.ChildItems?.Any(x => !string.IsNullOrEmpty(x?.DefaultInitialValue?.ToString())) == true)
                        {
                            ArrayValue arrayValue = new ArrayValue();
                            foreach (VariableModel vm in structArrayVM.ChildItems)
                            {
                                if (vm.InitialValue is SimpleValue)
                                {
                                    if (vm.Variable.DataType is StringType)
                                    {
                                        // Here quotes are added only when the text neither starts
                                        // nor ends with a double quote: abc becomes "abc".
                                        if (!vm.DefaultInitialValue.StartsWith("\"") && !vm.DefaultInitialValue.EndsWith("\""))
                                        {
                                            vm.DefaultInitialValue = "\"" + vm.DefaultInitialValue + "\"";
                                        }
                                    }

                                    vm.InitialValue = new SimpleValue() { Value = vm.DefaultInitialValue };
                                    arrayValue.AddArrayValue(vm.InitialValue);
                                }
                            }

                            structArrayVM.InitialValue = arrayValue;

                            if (structArrayVM.InitialValue is ArrayValue arrayInit)
                            {
                                structValue.AddStructMemberValue(new StructMemberValue(structArrayVM.Name) { MemberValue = arrayInit.DeepCopy() }); 
                            }
                        }
                    }
                    else
                    {
                        var element = variableModel.ChildItems.ElementAt(i).DefaultInitialValue;
                        // Scalar members left empty are omitted from the StructValue, so only
                        // entered values are stored.
                        if (string.IsNullOrEmpty(element)) // 未モディファイ
                        {
                            variableModel.ChildItems.ElementAt(i).DefaultInitialValue = string.Empty;
                        }
                        else
                        {
                            if (variableModel.ChildItems.ElementAt(i).Variable.DataType is StringType)
                            {
                                if (!element.StartsWith("\"") && !element.EndsWith("\""))
                                {
                                    variableModel.ChildItems.ElementAt(i).DefaultInitialValue = "\"" + element + "\"";
                                }
                            }

                            structValue.AddStructMemberValue(new StructMemberValue(variableModel.ChildItems.ElementAt(i).Name) { MemberValue = new SimpleValue() { Value = variableModel.ChildItems.ElementAt(i).DefaultInitialValue } });
                        }
                    }
                }
            }
            if (structValue.StructValueList.Count() > 0)
            {
                return structValue;
            }
            return null;
        }

        /// <summary>
        /// Builds one row per worksheet variable, but adds only non-hidden ones to Variables. It
        /// does nothing unless the sheet, its variable list, the option manager and the scope list
        /// are all set. The build is bracketed by BeginUpdateEvent and EndUpdateEvent.
        /// </summary>
        private void CreateAllVariables()
        {
            if (currentVarWorkSheet != null
                && currentVarWorkSheet.VariableWorkSheet != null
                && variableOptionManager != null
                && varScopeList != null)
            {
                BeginUpdateEvent?.Invoke(this, null);
                foreach (Variable item in currentVarWorkSheet.VariableWorkSheet)
                {
                    var variableModel = new VariableModel(item, variableOptionManager, varScopeList, IsSFC, ArrayBaseTypeList, IsFB, IsFunction, currentVarWorkSheet, VarTypeChecker, AddressManager, CheckNameDuplicated, RefreshAddressFunction, DeviceInfoObject, Project, VarTypeParser, VarNameChecker, this.RefreshAddress, Variables, VarAddressManager, VarSubCmtManager, KeyWordManager);
                    
                    if (ImportSearchTagManager != null)
                    {
                        variableModel.ImportSearchTagManager = ImportSearchTagManager;
                    }
                    if (false == item.IsHidden)
                    {
                        Variables.Add(variableModel);
                    }
                }
                EndUpdateEvent?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Every worksheet change is mirrored into the rows, and the variable address cache is then
        /// cleared so later lookups reflect the change.
        /// </summary>
        private void VariableWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            VariablesCollectionChanged(sender, e);
            VarAddressManager?.CleanVarAddrCache();
        }

        /// <summary>
        /// Keeps Variables in step with the worksheet for Add, Remove and Move; other change kinds
        /// are not mirrored here.
        /// </summary>
        private void VariablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable item in e.NewItems)
                {
                    // A variable that already has a row is skipped, so repeated notifications
                    // cannot duplicate rows.
                    VariableModel existVariable = Variables.FirstOrDefault(varModel => varModel.Variable.Equals(item));

                    int index = currentVarWorkSheet.VariableWorkSheet.IndexOf(item);

                    if (existVariable == null)
                    {
                        var variableModel = new VariableModel(item, variableOptionManager, varScopeList, IsSFC, ArrayBaseTypeList, IsFB, IsFunction, currentVarWorkSheet, VarTypeChecker, AddressManager, CheckNameDuplicated, RefreshAddressFunction, DeviceInfoObject, Project, VarTypeParser, VarNameChecker, this.RefreshAddress, Variables, VarAddressManager, VarSubCmtManager, KeyWordManager);
                        if (ImportSearchTagManager != null)
                        {
                            variableModel.ImportSearchTagManager = ImportSearchTagManager;
                        }
                        if (false == item.IsHidden)
                        {
                            // The new row is inserted at the variable's worksheet index and
                            // becomes both SelectRow and CurrentItem, which lets consecutive
                            // inserts follow one another.
                            Variables.Insert(index, variableModel);
                            SelectRow = variableModel;
                            CurrentItem = variableModel;
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable item in e.OldItems)
                {
                    // Rows are found by the Variable they wrap, using Equals.
                    VariableModel removeValue = Variables.FirstOrDefault(varModel => varModel.Variable.Equals(item));

                    if (removeValue != null)
                    {
                        Variables.Remove(removeValue);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // The worksheet's start indices are applied directly to Variables.
                Variables.Move(e.OldStartingIndex, e.NewStartingIndex);
            }
        }

        /// <summary>
        /// Wires each added row to the shared undo manager, the DataType watcher and focus
        /// forwarding, and unwires and disposes removed rows. Reset from Clear is not handled,
        /// which is why CleanVariableViewModels unwires rows itself.
        /// </summary>
        private void Variables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (VariableModel item in e.NewItems)
                {
                    item.UndoableActionManager = UndoableActionManager;
                    item.PropertyChanged += VariableModel_PropertyChanged;
                    item.FocusViewEvent += OnFocusView;
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (VariableModel item in e.OldItems)
                {
                    item.Dispose();
                    item?.DisposeChildItems();
                    item.UndoableActionManager = null;
                    item.PropertyChanged -= VariableModel_PropertyChanged;
                    item.FocusViewEvent -= OnFocusView;
                }
            }
        }

        public void OnFocusView(object sender, EventArgs e)
        {
            FocusTableViewEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Only a DataType property change on a row marks the combo box as changed.
        /// </summary>
        private void VariableModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DataType")
            {
                IsComboBoxChanged = true;
            }
        }

        /// <summary>
        /// Re-raises the two editability properties when the device's CanNotEdit changes.
        /// </summary>
        private void DeviceDataChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(CanNotEdit))
            {
                RaisePropertyChanged(nameof(CanNotEdit));
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            UpdateToolBarTips();
        }

        /// <summary>
        /// Rebuilds each toolbar tooltip as the translated label plus the command's key gesture
        /// text.
        /// </summary>
        private void UpdateToolBarTips()
        {
            ToolbarTipAddVariable = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_ADD") + " " + VariableTableKeyGesture.AddVariableString;
            ToolbarTipDeleteVariable = UIFrameworkManager.LanguageManager.GetString("BOP_DELETE") + " " + VariableTableKeyGesture.DeleteVariableString;
            ToolbarTipMoveUpVariable = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MOVE_UP") + " " + VariableTableKeyGesture.MoveUpVariableString;
            ToolbarTipMoveDownVariable = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MOVE_DOWN") + " " + VariableTableKeyGesture.MoveDownVariableString;
            ToolbarTipAutoAllocateAddress = UIFrameworkManager.LanguageManager.GetString("PRG_AUTO_ALLOCATE_ADDRESS") + " " + VariableTableKeyGesture.AutoAllocateAddressString;
        }

        /// <summary>
        /// Each read of ToolBarCommands fetches the five toolbar commands from the command manager
        /// and returns a new list.
        /// </summary>
        private IEnumerable<ICommandModel> CreateToolBarCommands()
        {
            #region Command

            var addVariableCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(AddVariableCommand));
            var deleteVariableCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteVariableCommand));
            var moveUpVariableCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(MoveUpVariableCommand));
            var moveDownVariableCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(MoveDownVariableCommand));
            var autoAllocateAddressCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(AutoAllocateAddressCommand));

            #endregion

            return new List<ICommandModel>()
            {
                addVariableCommand,
                deleteVariableCommand,
                moveUpVariableCommand,
                moveDownVariableCommand,
                autoAllocateAddressCommand
            };
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the tooltips hold text in the
        /// current language before any language change event.
        /// </summary>
        private object toolbarTipAddVariable = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_VAR_ADD") + " " + VariableTableKeyGesture.AddVariableString;
        public object ToolbarTipAddVariable
        {
            get
            {
                return toolbarTipAddVariable;
            }
            set
            {
                toolbarTipAddVariable = value;
                RaisePropertyChanged(nameof(ToolbarTipAddVariable));
            }
        }

        private object toolbarTipDeleteVariable = UIFrameworkManager.LanguageManager.GetString("BOP_DELETE") + " " + VariableTableKeyGesture.DeleteVariableString;
        public object ToolbarTipDeleteVariable
        {
            get
            {
                return toolbarTipDeleteVariable;
            }
            set
            {
                toolbarTipDeleteVariable = value;
                RaisePropertyChanged(nameof(ToolbarTipDeleteVariable));
            }
        }

        private object toolbarTipMoveUpVariable = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MOVE_UP") + " " + VariableTableKeyGesture.MoveUpVariableString;
        public object ToolbarTipMoveUpVariable
        {
            get
            {
                return toolbarTipMoveUpVariable;
            }
            set
            {
                toolbarTipMoveUpVariable = value;
                RaisePropertyChanged(nameof(ToolbarTipMoveUpVariable));
            }
        }

        private object toolbarTipMoveDownVariable = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MOVE_DOWN") + " " + VariableTableKeyGesture.MoveDownVariableString;
        public object ToolbarTipMoveDownVariable
        {
            get
            {
                return toolbarTipMoveDownVariable;
            }
            set
            {
                toolbarTipMoveDownVariable = value;
                RaisePropertyChanged(nameof(ToolbarTipMoveDownVariable));
            }
        }

        private object toolbarTipAutoAllocateAddress = UIFrameworkManager.LanguageManager.GetString("PRG_AUTO_ALLOCATE_ADDRESS") + " " + VariableTableKeyGesture.AutoAllocateAddressString;
        public object ToolbarTipAutoAllocateAddress
        {
            get
            {
                return toolbarTipAutoAllocateAddress;
            }
            set
            {
                toolbarTipAutoAllocateAddress = value;
                RaisePropertyChanged(nameof(ToolbarTipAutoAllocateAddress));
            }
        }

        #endregion

        #region IPrintableDocument

        public ICommand PrintPreviewCommand => _printPreviewCommand ??
                                               (_printPreviewCommand = DelegateCommandFactory.Create(OnPrintPreview));

        public ICommand PrintCommand => _printCommand ??
                                        (_printCommand = DelegateCommandFactory.Create(OnPrint));
        public void OnPrintPreview()
        {
            PrintPreviewEvent?.Invoke();
        }

        public void OnPrint()
        {
            PrintEvent?.Invoke();
        }

        #endregion

        #region CommandRerouter Implementation

        /// <summary>
        /// Maps a framework command to a handler bound to this table. Both DeleteCommand and
        /// DeleteVariableCommand get DeleteCommandHandler. Unknown commands return null.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (command is CutCommand)
            {
                commandHandler = new CutCommandHandler(this);
            }
            else if (command is CopyCommand)
            {
                commandHandler = new CopyCommandHandler(this);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new PasteCommandHandler(this);
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DeleteCommandHandler(this);
            }
            else if (command is DeleteVariableCommand)
            {
                commandHandler = new DeleteCommandHandler(this);
            }
            else if (command is UndoCommand)
            {
                commandHandler = new UndoCommandHandler(this);
            }
            else if (command is RedoCommand)
            {
                commandHandler = new RedoCommandHandler(this);
            }
            else if (command is AddVariableCommand)
            {
                commandHandler = new AddVariableCommandHandler(this);
            }
            else if (command is MoveUpVariableCommand)
            {
                commandHandler = new MoveUpVariableCommandHandler(this);
            }
            else if (command is MoveDownVariableCommand)
            {
                commandHandler = new MoveDownVariableCommandHandler(this);
            }
            else if (command is ImportSearchTagCommand)
            {
                commandHandler = new ImportSearchTagCommandHandler(this);
            }
            else if (command is RemoveAllAddressCommand)
            {
                commandHandler = new RemoveAllAddressCommandHandler(this);
            }
            else if (command is RemoveSelectedAddressCommand)
            {
                commandHandler = new RemoveSelectedAddressCommandHandler(this);
            }
            else if (command is RemoveSelectedInitValueCommand)
            {
                commandHandler = new RemoveSelectedInitValueCommandHandler(this);
            }
            else if (command is RemoveSelectedSubCmtCommand)
            {
                commandHandler = new RemoveSelectedSubCmtCommandHandler(this);
            }
            else if (command is MoveToGlobalVarTableCommand)
            {
                commandHandler = new MoveToGlobalVarTableCommandHandler(this);
            }
            else if (command is DeleteUnusedVarsCommand)
            {
                commandHandler = new DeleteUnusedVarsCommandHandler(this);
            }
            else if (command is SelectAllCommand)
            {
                commandHandler = new SelectAllCommandHandler(this);
            }

            else if (command is AutoAllocateAddressCommand)
            {
                commandHandler = new AutoAllocateAddressCommandHandler(this);
            }
            else if (command is AddVariableToMonitorTableCommand)
            {
                commandHandler = new AddVariableToMonitorTableCommandHandler(this);
            }
            else if (command is AddVariableToDataTracerCommand)
            {
                commandHandler = new AddVariableToDataTracerCommandHandler(this);
            }
            else if (command is AddVariableToDataLoggerCommand)
            {
                commandHandler = new AddVariableToDataLoggerCommandHandler(this);
            }

            return commandHandler;
        }

        #endregion

        #region IFindReplace Implementation

        /// <summary>
        /// Finds all.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>Find result list</returns>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // Only global sheets are searched; other sheets always return an empty list.
            var result = new List<IFindResultInfo>();
            if (currentVarWorkSheet is GlobalVarWorkSheet)
            {
                result.AddRange(currentVarWorkSheet.FindAll(info));
            }
            return result;
        }

        /// <summary>
        /// Columns already matched on the current row. It lets repeated FindNext calls step through
        /// Name, DataType, Address, InitialValue and Comment on one row before moving on, and it is
        /// cleared when a row has no further match.
        /// </summary>
        private List<string> isFound = new List<string>();

        public bool IsExpanded
        {
            get
            {
                return GetProperty(() => IsExpanded);
            }
            set
            {
                SetProperty(() => IsExpanded, value, IsExpandedChanged);
            }
        }

        private void IsExpandedChanged()
        {
            IsExpandedChangedEvent?.Invoke(this.IsExpanded);
        }

        /// <summary>
        /// Expands the panel if collapsed, selects the row at the index and activates the document.
        /// </summary>
        private void GoToRow(int index)
        {
            if (!IsExpanded)
                IsExpanded = true;

            SelectRow = Variables[index];
            this.Activate();
        }

        /// <summary>
        /// Searches from the selected row itself, because it may still have unmatched columns,
        /// forward to the end or backward to the first row. The search does not wrap; with no match
        /// it clears SelectRow and returns false. For a row named "MotorA" with comment "Motor
        /// speed", searching "Motor" hits the name, then the comment, then moves to the next row.
        /// </summary>
        public bool FindNext(IFindReplaceInfo info)
        {
            var regex = StringMatch.GetRegEx(info);
            int loopIdx = 0;
            int currentIdx = 0;

            if (info.SearchDirection == SearchDirection.Next)
            {
                currentIdx = SelectRow != null ? Variables.IndexOf(SelectRow) : 0;
            }
            else
            {
                currentIdx = SelectRow != null ? Variables.IndexOf(SelectRow) : Variables.Count - 1;
            }

            if (regex != null)
            {
                if (info.SearchDirection == SearchDirection.Next)
                {
                    for (loopIdx = currentIdx; loopIdx < Variables.Count; loopIdx++)
                    {
                        if (CheckRowItemMatch(regex, loopIdx))
                        {
                            return true;
                        }
                        isFound.Clear();
                    }
                }
                else
                {
                    for (loopIdx = currentIdx; loopIdx >= 0; loopIdx--)
                    {
                        if (CheckRowItemMatch(regex, loopIdx))
                        {
                            return true;
                        }
                        isFound.Clear();
                    }
                }
                SelectRow = null;
                return false;
            }
            else
            {
                SelectRow = null;
                return false;
            }
        }

        /// <summary>
        /// FindNext runs first, which selects the row and records the matched column in isFound.
        /// Then only the first column that both matches and is in isFound is replaced, tried in the
        /// order Name, DataType, Address, InitialValue, Comment.
        /// </summary>
        public bool Replace(IFindReplaceInfo info)
        {
            var searchItem = StringMatch.GetRegEx(info);
            int currentIndex = 0;
            string matchedResult;

            if (searchItem != null
                && false == currentVarWorkSheet.IsReadOnly
                && FindNext(info))/*also set selectRow*/
            {
                currentIndex = Variables.IndexOf(SelectRow);
                string afterVarName;
                if (searchItem.Match(Variables[currentIndex].Variable.Name).Success && isFound.Contains("Name"))
                {
                    var regEx = StringMatch.GetRegEx(info, true);
                    afterVarName = regEx.Replace(Variables[currentIndex].Variable.Name, info.ReplaceEditorValue);
                    // A replaced name is applied only if it passes the 42-character name check, is
                    // a valid object name and is not an address. A taken name gets a "_n" suffix,
                    // and a name that differs only in case leaves the row unchanged.
                    if (ValidationNameHelper.GetNameError(afterVarName, 42) == null 
                        && KeyWordManager.IsValidObjectName(afterVarName) 
                        && false == AddressManager.IsValidUserKeyinVarAddressInTag(afterVarName, false))
                    {
                        if (false == afterVarName.EqualsIgnoreCase(Variables[currentIndex].Name))
                        {
                            if (CheckNameDuplicated(afterVarName))
                            {
                                Variables[currentIndex].Name = GetDefaultVarName(afterVarName);
                            }
                            else
                            {
                                Variables[currentIndex].Name = afterVarName;
                            }
                        }
                        return true;
                    }
                    else if (isFound.Count <= 1)
                    {
                        return true;
                    }
                }

                if (TryMatchRegex(searchItem, Variables[currentIndex].Variable.DataType.ToString(), out matchedResult) && isFound.Contains("DataType"))
                {
                    if (false == string.IsNullOrEmpty(info.ReplaceEditorValue))
                    {
                        var replaceText = StringMatch.GetRegEx(info, true).Replace(Variables[currentIndex].Variable.DataType.ToString(), info.ReplaceEditorValue);
                        BaseType baseType;
                        // The data type changes only if the replaced text parses as a variable
                        // table type; the method still reports success when it does not.
                        if (VarTypeParser.TryGetVariableTableType(replaceText, out baseType))
                        {
                            Variables[currentIndex].Type = replaceText;
                        }
                        return true;
                    }
                    else if (isFound.Count <= 1)
                    {
                        return true;
                    }
                }

                if (TryMatchRegex(searchItem, Variables[currentIndex].Variable.Address, out matchedResult) && isFound.Contains("Address"))
                {
                    if (false == string.IsNullOrEmpty(info.ReplaceEditorValue))
                    {
                        var regEx = StringMatch.GetRegEx(info, true);
                        Variables[currentIndex].Address = regEx.Replace(Variables[currentIndex].Variable.Address, info.ReplaceEditorValue);
                        return true;
                    }
                    else if (isFound.Count <= 1)
                    {
                        return true;
                    }
                }
                // The replaced text is parsed back into an initial value object before it is
                // assigned.
                if (TryMatchRegex(searchItem, Variables[currentIndex].Variable.InitialValue.ToString(), out matchedResult) && isFound.Contains("InitialValue"))
                {
                    if (false == string.IsNullOrEmpty(info.ReplaceEditorValue))
                    {
                        var replaceText = StringMatch.GetRegEx(info, true).Replace(Variables[currentIndex].Variable.InitialValue.ToString(), info.ReplaceEditorValue);
                        Variables[currentIndex].InitialValue = InitialValueParser.SetInitialValue(replaceText);
                        return true;
                    }
                    else if (isFound.Count <= 1)
                    {
                        return true;
                    }
                }

                // Comments are replaced even when the replacement text is empty, so a match can be
                // deleted.
                if (TryMatchRegex(searchItem, Variables[currentIndex].Variable.Comment, out matchedResult) && isFound.Contains("Comment"))
                {
                    var regEx = StringMatch.GetRegEx(info, true);
                    Variables[currentIndex].Comment = regEx.Replace(Variables[currentIndex].Variable.Comment, info.ReplaceEditorValue);
                    return true;
                }

            }
            SelectRow = null;
            return false;
        }

        /// <summary>
        /// Replaces across all rows in one undo transaction and returns one result line per changed
        /// row. Normal mode needs both find and replace text and replaces names, comments and
        /// addresses. Batch mode, used when BatchRegisterPairs is non-empty, replaces only
        /// addresses.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            var result = new List<IFindResultInfo>();
            bool useBatchReplace = info?.BatchRegisterPairs?.Any() == true;
            if (false == useBatchReplace)
            {
                if (string.IsNullOrWhiteSpace(info.FindEditorValue) || string.IsNullOrWhiteSpace(info.ReplaceEditorValue))
                {
                    return result;
                }
            }
            var searchItem = useBatchReplace ?
                             StringMatch.GetBatchRegEx(info) :
                             StringMatch.GetRegEx(info);
            int loopIdx = 0;
             
            if (searchItem != null && false == currentVarWorkSheet.IsReadOnly)
            {
                if (false == useBatchReplace && string.IsNullOrEmpty(info.ReplaceEditorValue))
                {
                    return result;
                }
                UndoableActionManager.CreateTransaction();

                bool isMatched = false;
                bool isInnerMatch = false;
                bool isNameMatched = false;
                bool isAddrMatched = false;

                string afterVarName;
                string variableName;
                string afterVarComment = string.Empty;
                loopIdx = 0;
                for (; loopIdx < Variables.Count; loopIdx++)
                {
                    isMatched = false;
                    var variableType = Variables[loopIdx].Type;
                    var address = Variables[loopIdx].Variable.Address;
                    var initalValue = Variables[loopIdx].Variable.InitialValue.ToString();
                    string comment;

                    if (useBatchReplace)
                    {
                        variableName = Variables[loopIdx].Name;
                        comment = Variables[loopIdx].Comment;
                    }
                    else
                    {
                        // Names and comments are only replaced in normal mode. In batch mode the
                        // row's current name and comment are only used to build the result line.
                        isInnerMatch = CheckNameReplaceMatch(searchItem,
                                                             loopIdx,
                                                             info,
                                                             out isNameMatched,
                                                             out variableName,
                                                             out afterVarName);
                        isMatched |= isInnerMatch;
                        isInnerMatch = CheckCommentReplaceMatch(searchItem,
                                                                loopIdx,
                                                                info,
                                                                out comment);
                        isMatched |= isInnerMatch;
                    }

                    isInnerMatch = CheckAddressReplaceMatch(searchItem,
                                                            loopIdx,
                                                            info,
                                                            out isAddrMatched,
                                                            out address);
                    // A row counts as matched when any column was replaced or its address
                    // replacement hit an address already in use.
                    isMatched |= isInnerMatch;

                    if (isMatched)
                    {
                        string path = VarWorkSheet.Name;
                        string var = variableName;
                        string device = info.CurrentDevice + " " + path;
                        string message = string.Empty;
                        int location = loopIdx;
                        Guid guid = Guid.Empty;
                        string line = UIFrameworkManager.LanguageManager.GetString("PRG_VarLine");
                        var programLocation = new ProgramLocation(path, var, location, guid) { Position = PelreLin.DranoVel.Programming.Utility.Debug.Position.VariableTable };

                        // A refused address replacement is still listed, with a note that the
                        // address is already used.
                        if (isAddrMatched)
                        {
                            message = " ( " + UIFrameworkManager.LanguageManager.GetString("PRG_ADDRESS_ALREADY_USED_CANNOT_REPLACE") + " )";
                        }
                        string varRow = GetVariableRowString(variableName, variableType, address, initalValue, comment);

                        // Each result reads device, sheet name, the translated line label, the
                        // 1-based row number in parentheses and the row text. Its ProgramLocation
                        // points to the row's index in the variable table.
                        result.Add(new ProgrammingFindResultInfo(device +
                                                                   " " + line +
                                                                   " (" + (loopIdx + 1).ToString() + ") " + varRow + message)
                        { ProgramLocation = programLocation, ProgrammingViewManagerType = VarWorkSheet.GetViewManagerType() });
                    }
                }
                UndoableActionManager.CommitTransaction();

            }
            return result;
        }

        /// <summary>
        /// Shared buffer cleared on every call; callers get a new string each time.
        /// </summary>
        StringBuilder sb1 = new StringBuilder();
        /// <summary>
        /// Renders a row as a declaration: ("Cnt", "INT", "X1", "0", "count") gives "Cnt AT X1 :
        /// INT := 0 ; (* count *) ". Addresses starting with W or U, in either case, are left out,
        /// as are blank type, value and comment parts.
        /// </summary>
        public string GetVariableRowString(string variableName, string variableType, string address, string initialValue, string comment)
        {
            sb1.Clear();
            sb1.Append(variableName);
            if (false == string.IsNullOrWhiteSpace(address) &&
                false == address[0].EqualsIgnoreCase('W') &&
                false == address[0].EqualsIgnoreCase('U'))
            {
                sb1.Append(" AT ");
                sb1.Append(address);
            }

            if (false == string.IsNullOrWhiteSpace(variableType))
            {
                sb1.Append(" : ");
                sb1.Append(variableType);
            }

            if (false == string.IsNullOrWhiteSpace(initialValue))
            {
                sb1.Append(" := ");
                sb1.Append(initialValue);
            }

            sb1.Append(" ;");

            if (false == string.IsNullOrWhiteSpace(comment))
            {
                sb1.Append(" (* ");
                sb1.Append(comment);
                sb1.Append(" *) ");
            }


            return sb1.ToString();
        }

        /// <summary>
        /// Reports whether the pattern matches and returns the first matched text, or null when
        /// there is no match.
        /// </summary>
        private bool TryMatchRegex(Regex condition, string input, out string resultString)
        {
            var match = condition.Match(input);
            if (match.Success)
            {
                resultString = match.Value;
                return true;
            }
            resultString = null;
            return false;
        }

        /// <summary>
        /// Tries the row's columns in a fixed order, skipping columns already in isFound and empty
        /// addresses. On the first hit it selects the row, raises SetFocusCell with the column
        /// name, records the column and returns true. With nothing left, it clears isFound and
        /// returns false.
        /// </summary>
        public bool CheckRowItemMatch(Regex searchItem, int i)
        {
            if (searchItem.Match(Variables[i].Variable.Name).Success && !isFound.Contains("Name"))
            {
                SelectRow = Variables[i];
                SetFocusCell?.Invoke(this, new ItemChangedEventArgs(this, "Name"));
                isFound.Add("Name");
                return searchItem.Match(Variables[i].Variable.Name).Success;
            }
            else if (searchItem.Match(Variables[i].Variable.DataType.ToString()).Success && !isFound.Contains("DataType"))
            {
                SelectRow = Variables[i];
                SetFocusCell?.Invoke(this, new ItemChangedEventArgs(this, "DataType"));
                isFound.Add("DataType");
                return searchItem.Match(Variables[i].Variable.DataType.ToString()).Success;
            }
            else if (!string.IsNullOrEmpty(Variables[i].Variable.Address) && searchItem.Match(Variables[i].Variable.Address).Success && !isFound.Contains("Address"))
            {
                SelectRow = Variables[i];
                SetFocusCell?.Invoke(this, new ItemChangedEventArgs(this, "Address"));
                isFound.Add("Address");
                return searchItem.Match(Variables[i].Variable.Address).Success;
            }
            else if (searchItem.Match(Variables[i].Variable.InitialValue.ToString()).Success && !isFound.Contains("InitialValue"))
            {
                SelectRow = Variables[i];
                SetFocusCell?.Invoke(this, new ItemChangedEventArgs(this, "InitialValue"));
                isFound.Add("InitialValue");
                return searchItem.Match(Variables[i].Variable.InitialValue.ToString()).Success;
            }
            else if (searchItem.Match(Variables[i].Variable.Comment).Success && !isFound.Contains("Comment"))
            {
                SelectRow = Variables[i];
                SetFocusCell?.Invoke(this, new ItemChangedEventArgs(this, "Comment"));
                isFound.Add("Comment");
                return searchItem.Match(Variables[i].Variable.Comment).Success;
            }
            else
            {
                isFound.Clear();
                return false;
            }
        }

        /// <summary>
        /// Applies a regex rename when the new name is valid and differs from the old one ignoring
        /// case, deduplicating it with a "_n" suffix. variableName returns the new name only in the
        /// non-duplicate case. Renaming "Pump" to an existing "Valve" sets the row to "Valve_1",
        /// leaves variableName as "Pump" and sets isVarNameDup.
        /// </summary>
        public bool CheckNameReplaceMatch(
            Regex searchItem,
            int i,
            IFindReplaceInfo info,
            out bool isVarNameDup,
            out string variableName,
            out string afterVarName)
        {
            var result = false;
            isVarNameDup = false;
            afterVarName = variableName = Variables[i].Name;

            if (searchItem.Match(Variables[i].Variable.Name).Success)
            {
                var regEx = StringMatch.GetRegEx(info, true);
                afterVarName = regEx.Replace(Variables[i].Variable.Name, info.ReplaceEditorValue);

                if (ValidationNameHelper.GetNameError(afterVarName, 42) == null
                    && KeyWordManager.IsValidObjectName(afterVarName)
                    && false == AddressManager.IsValidUserKeyinVarAddressInTag(afterVarName, false)
                    && false == afterVarName.EqualsIgnoreCase(variableName))
                {
                    if (CheckNameDuplicated(afterVarName))
                    {
                        afterVarName = GetDefaultVarName(afterVarName);
                        Variables[i].Name = afterVarName;
                        isVarNameDup = true;
                    }
                    else
                    {
                        Variables[i].Name = variableName = afterVarName;
                    }
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies a replaced type only when it parses as a variable table type and differs from
        /// the current type ignoring case; variableType then returns the new type text.
        /// </summary>
        public bool CheckDataTypeReplaceMatch(
            Regex searchItem,
            int i,
            IFindReplaceInfo info,
            out string variableType)
        {
            var result = false;
            variableType = Variables[i].Variable.DataType.ToString();
            string match;

            if (TryMatchRegex(searchItem, variableType, out match))
            {
                var replaceText = StringMatch.GetRegEx(info, true).Replace(Variables[i].Variable.DataType.ToString(), info.ReplaceEditorValue);
                BaseType baseType;

                if (VarTypeParser.TryGetVariableTableType(replaceText, out baseType) && !replaceText.EqualsIgnoreCase(variableType))
                {
                    Variables[i].Type = replaceText;
                    variableType = match = replaceText;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Batch mode takes its replacement from BatchReplaceUtility, normal mode from the regex. A
        /// valid, different address that is used elsewhere is reported through isAddrDup and left
        /// unchanged. Otherwise it is written and the row is redrawn. Both cases return true;
        /// without an AddressManager nothing is replaced.
        /// </summary>
        public bool CheckAddressReplaceMatch(
            Regex searchItem,
            int i,
            IFindReplaceInfo info,
            out bool isAddrDup,
            out string address)
        {
            var result = false;
            isAddrDup = false;
            address = Variables[i].Variable.Address;
            string match;

            if (TryMatchRegex(searchItem, address, out match))
            {
                string replaceText = "";

                if (info?.BatchRegisterPairs?.Any() == true)
                {
                    replaceText = PelreLin.DranoVel.Programming.Utility.Function.BatchReplaceUtility.GetBatchReplaceNewExpression(address, info);
                }
                else
                {
                    replaceText = StringMatch.GetRegEx(info, true).Replace(address, info.ReplaceEditorValue);
                }

                if (AddressManager?.IsValidAddress(replaceText) == true && !replaceText.EqualsIgnoreCase(address))
                {
                    if (Project.CheckIsAddressUsedByAnyWorksheet(replaceText, Variables[i].Variable))
                    {
                        isAddrDup = true;
                        result = true;
                    }
                    else
                    {
                        Variables[i].Address = address = match = replaceText;
                        RefreshAddress?.Invoke(i);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the parsed replacement when its text differs, and returns the text of a second
        /// parse of the same replacement through initialValue.
        /// </summary>
        public bool CheckInitialValueReplaceMatch(Regex searchItem,
                                                  int i,
                                                  IFindReplaceInfo info,
                                                  out string initialValue)
        {
            var result = false;
            initialValue = Variables[i].Variable.InitialValue.ToString();
            string match;

            if (TryMatchRegex(searchItem, initialValue, out match))
            {
                var replaceText = StringMatch.GetRegEx(info, true).Replace(initialValue, info.ReplaceEditorValue);
                if (false == replaceText.Equals(initialValue))
                {
                    Variables[i].InitialValue = InitialValueParser.SetInitialValue(replaceText);
                    initialValue = InitialValueParser.SetInitialValue(replaceText).ToString();
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the replaced comment only when it differs from the old one, and returns it
        /// through comment.
        /// </summary>
        public bool CheckCommentReplaceMatch(Regex searchItem,
                                             int i,
                                             IFindReplaceInfo info,
                                             out string comment)
        {
            var result = false;
            comment = Variables[i].Variable.Comment;
            string match;

            if (TryMatchRegex(searchItem, comment, out match))
            {
                var replaceText = StringMatch.GetRegEx(info, true).Replace(Variables[i].Variable.Comment, info.ReplaceEditorValue);

                if (false == replaceText.Equals(comment))
                {
                    Variables[i].Comment = comment = match = replaceText;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Drops the whole undo and redo history.
        /// </summary>
        public void ClearUndoRedo()
        {
            UndoableActionManager.Clear();
        }

        public void ChangeVariableIndex(VariableModel variable, int index)
        {
            if (variable == null || index < 0 || index >= variables.Count)
            {
                return;
            }
            var i = variables.IndexOf(variable);
        }
        #endregion

        #region IBatchReplaceRegister Implementation

        /// <summary>
        /// Converts the batch entries into register pairs, appends them to the pairs already on
        /// info, and runs ReplaceAll, which switches to batch mode when pairs are present. An empty
        /// or null batch returns an empty list, and if info has no pair list the replace runs in
        /// normal mode.
        /// </summary>
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            var retResult = new List<IFindResultInfo>();
            if (batchList == null || batchList.ToList().Count == 0)
            {
                // Do nothing
                return retResult;
            }

            if (batchReplaceRegisterStrategy == null)
            {
                batchReplaceRegisterStrategy = new BatchReplaceRegisterStrategy(AddressManager);
            }

            var tupleList = batchReplaceRegisterStrategy.GetRegisterPairs(batchList);
            info?.BatchRegisterPairs?.AddRange(tupleList);

            var result = ReplaceAll(info);
            if (result != null && result.Any())
            {
                retResult.AddRange(result);
            }

            return retResult;
        }

        #endregion

        /// <summary>
        /// Printing opens the print preview and always reports success.
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            OnPrintPreview();
            return true;
        }

        public override bool CanPrintDocument(object sender)
        {
            return true;
        }

        /// <summary>
        /// After a device upload the undo history is cleared, so earlier edits can no longer be
        /// undone.
        /// </summary>
        public void OnFinishDeviceUploadHandler(object sender, EventArgs e)
        {
            UndoableActionManager.Clear();
        }

        /// <summary>
        /// Checks whether a variable path can be watched. The root name is cut at '.', '[', ']' or
        /// '@', so "st.a[2]" looks up "st" in the local sheet, then in the global sheets. Global
        /// variables are searched by the full path. Local ones are prefixed with the sheet name, or
        /// with the FB instance name in an FB table, for example "Main.st.a[2]".
        /// </summary>
        public bool CanAddVarToMonitorTable(string varName)
        {
            var result = false;
            var firstVarName = varName?.Split(new[] { '.', '[', ']', '@' }).FirstOrDefault();
            var varModelList = GetVariableModelInLocalAndGlobalWorksheet(firstVarName);

            if (varModelList?.Any() == true)
            {
                var isEipGlobal = varModelList.FirstOrDefault().CurrentVarWorkSheet is GlobalVarWorkSheet;
                var currentWorkSheetName = varModelList.FirstOrDefault().CurrentVarWorkSheet.Name;

                if (isFB && FbInstance != null)
                {
                    currentWorkSheetName = FbInstance.Name;
                }

                var findVarName = isEipGlobal ? varName : currentWorkSheetName + "." + varName;

                Variable var;
                if (VarSearchFunction?.TryGetVarByName(findVarName, out var) == true)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the monitor table rule unchanged.
        /// </summary>
        public bool CanAddVarToDataTracer(string varName)
        {
            return CanAddVarToMonitorTable(varName);
        }

        public bool CanAddVarToDataLogger(string varName)
        {
            return CanAddVarToMonitorTable(varName);
        }

        /// <summary>
        /// Sends a one-row list to the monitor table when the name resolves; unresolved names send
        /// nothing.
        /// </summary>
        public void TryAddVarToMonitorTable(string varName)
        {
            var varModelList = GetVariableModelInLocalAndGlobalWorksheet(varName);
            if (varModelList?.Any() == true)
            {
                AddVariableToMonitorTableDelegate?.Invoke(varModelList);
            }
        }

        public void TryAddVarToDataTracer(string varName)
        {
            var varModelList = GetVariableModelInLocalAndGlobalWorksheet(varName);
            if (varModelList?.Any() == true)
            {
                AddVariableToDataTracerDelegate?.Invoke(varModelList);
            }
        }

        public void TryAddVarToDataLogger(string varName)
        {
            var varModelList = GetVariableModelInLocalAndGlobalWorksheet(varName);
            if (varModelList?.Any() == true)
            {
                AddVariableToDataLoggerDelegate?.Invoke(varModelList);
            }
        }

        /// <summary>
        /// Finds the variable by its root name, first locally and then in the first global sheet
        /// that has it, and returns at most one new VariableModel built against that sheet. For a
        /// member path, the full path is looked up with a prefix as in CanAddVarToMonitorTable; the
        /// match is deep-copied and renamed to the path, so the original variable is not changed.
        /// The returned model is not one of the rows in Variables.
        /// </summary>
        public List<VariableModel> GetVariableModelInLocalAndGlobalWorksheet(string varName)
        {
            Variable var = null;
            var result = new List<VariableModel>();
            VarWorkSheet varWorkSheet = null;
            var firstVarName = varName?.Split(new[] { '.', '[', ']', '@' }).FirstOrDefault();

            if (TryGetVarInLocalWorksheet(firstVarName, out var))
            {
                varWorkSheet = VarWorkSheet as VarWorkSheet;
            }
            else if (TryGetVarInGlobalWorksheet(firstVarName, out var))
            {
                if (GlobalVarManager?.GlobalVarWorkSheetList?.Any() == true)
                {
                    foreach (var workSheet in GlobalVarManager.GlobalVarWorkSheetList)
                    {
                        if (workSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.Equals(firstVarName, StringComparison.InvariantCultureIgnoreCase)) != null)
                        {
                            varWorkSheet = workSheet;
                            break;
                        }
                    }
                }
            }

            if (varWorkSheet != null && var != null)
            {
                if (false == firstVarName.Equals(varName, StringComparison.InvariantCultureIgnoreCase))
                {
                    var isEipGlobal = varWorkSheet is GlobalVarWorkSheet;
                    var currentWorkSheetName = FbInstance == null ? varWorkSheet.Name : FbInstance.Name;
                    var findVarName = isEipGlobal ? varName : currentWorkSheetName + "." + varName;

                    if (VarSearchFunction?.TryGetVarByName(findVarName, out var) == true)
                    {
                        var = var.DeepCopy();
                        var.Name = varName;
                    }
                }

                result.Add(new VariableModel(var, VariableOptionManager, VarScopeList, IsSFC, ArrayBaseTypeList, IsFB, IsFunction, varWorkSheet, VarTypeChecker, AddressManager, CheckNameDuplicated, RefreshAddressFunction, DeviceInfoObject, Project, VarTypeParser, VarNameChecker, this.RefreshAddress, Variables, VarAddressManager, VarSubCmtManager, KeyWordManager));
            }

            return result;
        }

        /// <summary>
        /// Searches the current sheet's variables, hidden ones included, by case-insensitive name.
        /// </summary>
        protected bool TryGetVarInLocalWorksheet(string varName, out Variable variable)
        {
            variable = VarWorkSheet?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
            if (variable != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first match in the order of GlobalVarWorkSheetList, or false when no global
        /// manager is set.
        /// </summary>
        protected bool TryGetVarInGlobalWorksheet(string varName, out Variable variable)
        {
            variable = null;
            if (GlobalVarManager != null)
            {
                foreach (var item in GlobalVarManager.GlobalVarWorkSheetList)
                {
                    variable = item?.VariableWorkSheet?.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                    if (variable != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
