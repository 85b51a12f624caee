using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    /// <summary>
    /// The state of the monitor table's view: its rows, the selection, the add/insert/edit mode, the
    /// project services the dialogs use, the display choices and the commands, written from the callers.
    /// </summary>
    public partial class MonitorTableViewModel
    {
        private UndoableActionManager undoActionManager;
        private ICommand undoCommand;
        private ICommand redoCommand;
        private object activeEditor;
        private ICommand setDisplayFormatMultipleRowsCommand;

        /// <summary>The rows shown: the items of the monitor table being edited.</summary>
        public ObservableCollection<MonitorItem> MonitorTable
        {
            get { return GetProperty(() => MonitorTable); }
            set { SetProperty(() => MonitorTable, value); }
        }

        /// <summary>Rows held aside while rows are moved or pasted.</summary>
        public ObservableCollection<MonitorItem> TempMonitorTable { get; set; }

        public MonitorItem SelectedRow
        {
            get { return GetProperty(() => SelectedRow); }
            set { SetProperty(() => SelectedRow, value); }
        }

        public ObservableCollection<MonitorItem> SelectedRows { get; set; }

        /// <summary>The row that takes the focus (after an add, a move or an undo).</summary>
        public MonitorItem FocusedRow
        {
            get { return GetProperty(() => FocusedRow); }
            set { SetProperty(() => FocusedRow, value); }
        }

        /// <summary>The rows that the last add put into the table.</summary>
        public List<MonitorItem> AddTable { get; set; }

        public ProgrammingProject ProgrammingProject { get; set; }

        public AddressManager AddressManager { get; set; }

        public AddressCommentManager AddressCommentManager { get; set; }

        public VarAddressManager VarAddressManager { get; set; }

        /// <summary>The project tree's POU nodes, which the add dialog lists.</summary>
        public Project.UI.TreeNodeManager.PouTreeNodeManager PouTreeNodeManager { get; set; }

        public VarSubCmtManager VarSubCmtManager { get; set; }

        public ObservableCollection<GlobalVarWorkSheet> GlobalVarWorkSheetList { get; set; }

        public PouManager PouListCollection { get; set; }

        public ProjectCircularChecker ProjectCircularChecker { get; set; }

        public Utility.IEditableObject EditableObject { get; set; }

        public CommProcessManager CommunicationProcessMgr { get; set; }

        public bool IsOnline => DeviceInfoObject?.IsOnline == true;

        /// <summary>Set for the table of the basic designer, which has no add dialog of its own.</summary>
        public bool IsBasicDesigner { get; set; }

        public bool IsAddMode
        {
            get { return GetProperty(() => IsAddMode); }
            set { SetProperty(() => IsAddMode, value); }
        }

        public bool IsInsertMode
        {
            get { return GetProperty(() => IsInsertMode); }
            set { SetProperty(() => IsInsertMode, value); }
        }

        /// <summary>Set while the add dialog edits the selected row instead of adding rows.</summary>
        public bool IsEditMode { get; set; }

        public CMS_EDIT_MODE ProgramEditMode { get; set; }

        /// <summary>Whether a changed set value is written to the controller at once.</summary>
        public bool IsImmediateDownload
        {
            get { return GetProperty(() => IsImmediateDownload); }
            set { SetProperty(() => IsImmediateDownload, value); }
        }

        /// <summary>The decimal places shown for real values.</summary>
        public int FloatCount
        {
            get { return GetProperty(() => FloatCount); }
            set { SetProperty(() => FloatCount, value); }
        }

        public bool CanForceStatus { get; set; }

        public bool IsSelectRowCanForce { get; set; }

        public DropPosition DropPosition { get; set; }

        public bool IsDisplaySource { get; set; }
        public bool IsDisplayName { get; set; }
        public bool IsDisplayAddress { get; set; }
        public bool IsDisplayDataType { get; set; }
        public bool IsDisplayFormat { get; set; }
        public bool IsDisplayValue { get; set; }
        public bool IsDisplaySetValue { get; set; }
        public bool IsDisplayComment { get; set; }

        public ObservableCollection<DisplayFormat> DisplayFormatList { get; set; }
        public ObservableCollection<DisplayBit> DisplayBitList { get; set; }
        public ObservableCollection<BitType> BitTypeList { get; set; }
        public ObservableCollection<WordType> WordTypeList { get; set; }
        public ObservableCollection<BitWordType> BitWordTypeList { get; set; }
        public ObservableCollection<BitDwordType> BitDwordTypeList { get; set; }

        /// <summary>The display-format menu for several selected rows.</summary>
        public ObservableCollection<BarItem> SetDisplayFormatMultipleRowsCollection { get; set; }

        public ICommand SetDisplayFormatMultipleRowsCommand =>
            setDisplayFormatMultipleRowsCommand ?? (setDisplayFormatMultipleRowsCommand = new DelegateCommand<object>(SetDisplayFormatMultipleRows));

        public ObservableCollection<CommandViewModel> ContextMenuCommands { get; } = new ObservableCollection<CommandViewModel>();

        /// <summary>Raised when a row has been added, so the view can bring it into sight.</summary>
        public event ItemChangedEventHandler ItemAdded;

        /// <summary>Raised to move the focus to a cell of a row.</summary>
        public event ItemChangedEventHandler SetFocusCell;

        protected void OnItemAdded(ItemChangedEventArgs e) => ItemAdded?.Invoke(this, e);

        protected void OnSetFocusCell(ItemChangedEventArgs e) => SetFocusCell?.Invoke(this, e);
    }
}
