/*
 * Backs a WPF dialog where the user picks project variables or typed register addresses and turns
 * them into MonitorItem objects for a monitor table. The constructor builds a navigation tree in
 * WorkSheets from the project's global worksheets and program folders, nesting function block,
 * struct/union and array nodes beneath them. Selecting a tree node rebuilds CheckBoxItemList with
 * that node's members. Checks are carried across node switches in TempCheckBoxList, and a search
 * box filters the visible list from an unfiltered snapshot. OnConfirm converts every checked
 * entry, plus, on tab 1, a run of addresses parsed from InputRegister, into MonitorItems and hands
 * them out through the AddMonitorTableItem event. The constructor never sets AddressManager or
 * VarAddressManager, so callers assign them before confirming or opening array nodes.
 */
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    /// <summary>
    /// View model for the add-to-monitor dialog. It keeps three lists of CheckBoxItem: the visible,
    /// possibly filtered list; an unfiltered snapshot of the current node; and the checks gathered
    /// across every node visited. Conversion to MonitorItem happens only on confirm or in
    /// GetAllMonitorItem.
    /// </summary>
    public class AddMonitorItemViewModel : ViewModelBase
    {
        /// <summary>
        /// One row in the check list. Guid holds the variable's GlobalId, except for array
        /// elements, which get a new Guid on every rebuild. Source is the dotted path of the tree
        /// node the row came from. DataType is copied from that node, so it names the FB or DUT
        /// type for rows listed under FB and DUT nodes. MonitorItem is filled in only for array
        /// elements.
        /// </summary>
        public class CheckBoxItem : ViewModelBase
        {
            public string TheText { get; set; }

            /// <summary>
            /// Backed by GetProperty/SetProperty so change notifications reach the bound check box
            /// when the select-all, reverse and clear commands flip it.
            /// </summary>
            public bool IsSelected
            {
                get => GetProperty(() => IsSelected);
                set => SetProperty(() => IsSelected, value);
            }
            public Guid Guid { get; set; }
            public string Source { get; set; }
            public MonitorItem MonitorItem { get; set; }
            public string DataType { get; set; }
        }

        /// <summary>
        /// Rows currently shown. DisplayCheckBoxList refills it, and the search filter removes rows
        /// from it, so while a search is active it holds only a subset of TempCheckBoxItemList.
        /// Both lists hold the same row objects, so a check made while filtered survives clearing
        /// the search.
        /// </summary>
        public ObservableCollection<CheckBoxItem> CheckBoxItemList { get; set; }

        /// <summary>
        /// Unfiltered copy of the current node's rows, taken in the SelectedNode setter right after
        /// the rebuild. OnSearchedTextChanged restores CheckBoxItemList from it before each filter
        /// pass.
        /// </summary>
        public ObservableCollection<CheckBoxItem> TempCheckBoxItemList { get; set; }

        /// <summary>
        /// Roots of the navigation tree, filled once by OnInit: the global-variables root at index
        /// 0 and the programs root at index 1.
        /// </summary>
        public List<VariableCollectionTreeNodeItem> WorkSheets { get; set; }

        /// <summary>
        /// Checked rows gathered from every node the user has visited, kept in step by
        /// AddCheckBoxToList and matched on Source plus TheText. DisplayCheckBoxList reads it to
        /// restore check marks, and AddVarToChoicesItemList reads it to build the result.
        /// </summary>
        public List<CheckBoxItem> TempCheckBoxList;

        private ICommand confirmCommand;
        private ICommand cancelCommand;
        private ICommand selectAllItemCommand;
        private ICommand reverseSelectionCommand;
        private ICommand cancelSelectItemCommand;
        /// <summary>
        /// Pack URI assigned as ImagePath on every MonitorItem this class creates.
        /// </summary>
        private readonly string unlockImage = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/unlock.png";

        /// <summary>
        /// Output buffer for the MonitorItems produced. OnConfirm clears it first, but
        /// GetAllMonitorItem does not, so repeated GetAllMonitorItem calls keep appending. The
        /// event and GetAllMonitorItem both hand out this same list instance.
        /// </summary>
        private List<MonitorItem> choicesItemList;
        private List<int> guid;

        private VariableCollectionTreeNodeItem selectedNode;
        /// <summary>
        /// Selecting a node runs a fixed sequence. First, checks on the rows of the node being left
        /// are saved. Then the list is rebuilt for the new node, a snapshot is taken, and the
        /// search filter is reapplied. If the rebuild is skipped, for example on the global root
        /// (empty DataType) or on folder and program-root nodes, the list keeps the previous node's
        /// rows.
        /// </summary>
        public VariableCollectionTreeNodeItem SelectedNode
        {
            get
            {
                return selectedNode;
            }
            set
            {
                // Re-assigning the same node does nothing, so no rebuild runs and no checks are
                // saved.
                if (this.selectedNode != value)
                {
                    this.selectedNode = value;
                    // Must come before DisplayCheckBoxList, because CheckBoxItemList still holds
                    // the outgoing node's rows here. Only rows visible under the current filter
                    // are saved.
                    AddCheckBoxToList();
                    DisplayCheckBoxList(selectedNode);
                    RaisePropertyChanged(() => SelectedNode);

                    // The snapshot is taken after the rebuild and before filtering, so it holds
                    // every row of the new node.
                    TempCheckBoxItemList.Clear();
                    foreach (CheckBoxItem item in CheckBoxItemList)
                    {
                        TempCheckBoxItemList.Add(item);
                    }

                    // Keeps an active search applied when the user moves to another node.
                    if (!string.IsNullOrWhiteSpace(SearchedText))
                    {
                        OnSearchedTextChanged();
                    }
                }

            }
        }

        public MonitorTableViewModel MonitorTableViewModel { get; set; }

        public ProgrammingProject ProgrammingProject { get; set; }

        public PouTreeNodeManager PouTreeNodeManager { get; set; }

        /// <summary>
        /// Address text typed on the register tab. AddRegisterToChoicesItemList reads it only when
        /// TabSelectedIndex is 1. An empty string adds nothing.
        /// </summary>
        public string InputRegister
        {
            get => GetProperty(() => InputRegister);
            set => SetProperty(() => InputRegister, value);
        }

        /// <summary>
        /// Number of consecutive addresses generated from InputRegister. It starts at 1, and zero
        /// or a negative value makes the generating loops run no times.
        /// </summary>
        public int AddressCount
        {
            get => GetProperty(() => AddressCount);
            set => SetProperty(() => AddressCount, value);
        }

        /// <summary>
        /// Index 1 is the register tab. OnConfirm parses InputRegister only then, and the
        /// unavailable-area message boxes are shown only then.
        /// </summary>
        public int TabSelectedIndex
        {
            get => GetProperty(() => TabSelectedIndex);
            set => SetProperty(() => TabSelectedIndex, value);
        }

        /// <summary>
        /// Parses and checks addresses for confirm and register input. It is not set by the
        /// constructor, so it has to be assigned before OnConfirm runs.
        /// </summary>
        public AddressManager AddressManager { get; set; }

        /// <summary>
        /// Resolves the address of an array element from its source path when an ARRAY node is
        /// displayed. It is not set by the constructor.
        /// </summary>
        public VarAddressManager VarAddressManager { get; set; }

        public UndoableActionManager UndoableActionManager { get; set; }

        public string deviceName { get; set; }

        /// <summary>
        /// Variables to pre-check when the view loads. SelectInitialVariables uses the worksheet of
        /// the first entry to choose the tree node, and handles only entries from that same
        /// worksheet or program.
        /// </summary>
        public List<VariableModel> SelectedVars { get; set; }

        public MonitorTableArgs MonitorTableArgs
        {
            get => GetProperty(() => MonitorTableArgs);
            set => SetProperty(() => MonitorTableArgs, value);
        }

        public Visibility MonitorTableComboBoxVisibility
        {
            get => GetProperty(() => MonitorTableComboBoxVisibility);
            set => SetProperty(() => MonitorTableComboBoxVisibility, value);
        }

        /// <summary>
        /// Localized captions for the two tree roots, read in the constructor before OnInit builds
        /// the tree.
        /// </summary>
        private string globalVariables;
        private string programs;

        public string SearchedText
        {
            get => GetProperty(() => SearchedText);
            // Every assignment refilters, even when the text is unchanged.
            set
            {
                SetProperty(() => SearchedText, value);
                OnSearchedTextChanged();
            }
        }

        /// <summary>
        /// Restores the full row set from the snapshot, then removes rows whose TheText does not
        /// contain the search text, ignoring case. For example, with rows Start, Stop and Speed,
        /// the search "st" keeps Start and Stop. Blank or whitespace text leaves every row visible.
        /// </summary>
        private void OnSearchedTextChanged()
        {
            CheckBoxItemList.Clear();
            foreach (CheckBoxItem item in TempCheckBoxItemList)
            {
                CheckBoxItemList.Add(item);
            }

            if (!string.IsNullOrWhiteSpace(SearchedText))
            {
                // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
                for (int i = CheckBoxItemList.Count - 1; i >= 0; i--)
                {
                    if (!CheckBoxItemList[i].TheText.Contains(SearchedText, StringComparison.OrdinalIgnoreCase))
                    {
                        CheckBoxItemList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters. The collections are created before SearchedText is set, because its
        /// setter clears and refills them. The captions are loaded before OnInit, which uses them
        /// as root names. ProgrammingProject and PouTreeNodeManager have to be non-null because
        /// OnInit reads them immediately.
        /// </summary>
        public AddMonitorItemViewModel(MonitorTableViewModel monitorTableViewModel, ProgrammingProject programmingProject, UndoableActionManager UndoableActionManager, PouTreeNodeManager pouTreeNodeManager, string deviceName)
        {
            this.MonitorTableViewModel = monitorTableViewModel;
            this.ProgrammingProject = programmingProject;
            this.UndoableActionManager = UndoableActionManager;
            this.PouTreeNodeManager = pouTreeNodeManager;
            this.deviceName = deviceName;
            this.CheckBoxItemList = new ObservableCollection<CheckBoxItem>();
            this.TempCheckBoxItemList = new ObservableCollection<CheckBoxItem>();
            this.choicesItemList = new List<MonitorItem>();
            this.WorkSheets = new List<VariableCollectionTreeNodeItem>();
            this.TempCheckBoxList = new List<CheckBoxItem>();
            this.InputRegister = string.Empty;
            AddressCount = 1;
            globalVariables = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_GlobalVariables");
            programs = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_Programs");
            // Goes through the setter, which runs the filter on the still-empty lists.
            this.SearchedText = "";
            OnInit();
        }

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so the view
        /// always binds to the same instance.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        public ICommand SelectAllItemCommand
        {
            get
            {
                return selectAllItemCommand ?? (selectAllItemCommand = DelegateCommandFactory.Create(OnSelectAllItem));
            }
        }

        public ICommand ReverseSelectionCommand
        {
            get
            {
                return reverseSelectionCommand ?? (reverseSelectionCommand = DelegateCommandFactory.Create(ReverseSelectionItem));
            }
        }

        public ICommand CancelSelectItemCommand
        {
            get
            {
                return cancelSelectItemCommand ?? (cancelSelectItemCommand = DelegateCommandFactory.Create(CancelSelectItem));
            }
        }

        /// <summary>
        /// Raised by OnConfirm with choicesItemList only when it holds at least one item.
        /// Subscribers get the live buffer, which the next confirm clears.
        /// </summary>
        public event Action<List<MonitorItem>> AddMonitorTableItem;
        /// <summary>
        /// Raised by OnCancel with empty EventArgs. The view model does nothing else on cancel.
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// Entry point for pre-selection. The tree and its nodes already exist by then, because
        /// OnInit ran in the constructor.
        /// </summary>
        public void OnViewLoaded()
        {
            SelectInitialVariables();
        }

        /// <summary>
        /// Chooses the tree node matching the first of SelectedVars, then checks each selected
        /// variable from the same worksheet or program. Plain names are checked directly. Dotted
        /// paths inside FB instances are walked down the tree segment by segment, and the node
        /// finally shown is announced through SelectTreeNodeEvent. Does nothing when SelectedVars
        /// is null or empty.
        /// </summary>
        private void SelectInitialVariables()
        {
            if (SelectedVars?.Any() ?? false)
            {
                string globalVariablesName = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_GlobalVariables");
                // FirstOrDefault cannot return null here because the Any check above guarantees an
                // element.
                VarWorkSheet varWorkSheet = SelectedVars.FirstOrDefault().CurrentVarWorkSheet;
                if (varWorkSheet is LocalVarWorkSheet localVar)
                {
                    if (localVar.FbInstance != null)
                    {
                        // For a local sheet belonging to an FB instance, the first dotted segment
                        // of the instance name is the owning program. For example, the instance
                        // "Main.fb1" yields "Main".
                        var programName = localVar.FbInstance.Name.Split('.').FirstOrDefault();
                        // The programs root is found by its "Pou" DataType, and the program node
                        // is then searched for beneath it with type "Program".
                        SelectedNode = WorkSheets?.FirstOrDefault(x => x.DataType == "Pou")
                                                  ?.GetFirstMatchItem(programName, "Program");
                    }
                    else
                    {
                        SelectedNode = WorkSheets?.FirstOrDefault(x => x.DataType == "Pou")
                                                  ?.GetFirstMatchItem(varWorkSheet.Name, "Program");
                    }
                }
                else
                {
                    // The global root is found by its localized caption, and the worksheet node is
                    // then searched for beneath it with type "Global".
                    SelectedNode = WorkSheets?.FirstOrDefault(x => x.Name == globalVariablesName)
                                              ?.GetFirstMatchItem(varWorkSheet.Name, "Global");
                }

                // Captures the program or worksheet node before the loop. Later assignments to
                // SelectedNode switch the displayed list, but each dotted path still starts its
                // walk from this node.
                VariableCollectionTreeNodeItem selectedNode = SelectedNode;

                string arrayBaseName = "";

                string varName = "";

                // Top-level name used to keep only selected variables that belong to the same
                // program or global sheet as the first one.
                string workSheetName = varWorkSheet?.FbInstance == null
                    ? varWorkSheet.Name
                    : varWorkSheet.FbInstance.Name.Split('.').FirstOrDefault();

                string source = "";

                foreach (var item in SelectedVars)
                {
                    string vName = item.CurrentVarWorkSheet?.FbInstance == null
                        ? item.CurrentVarWorkSheet.Name
                        : item.CurrentVarWorkSheet.FbInstance.Name.Split('.').FirstOrDefault();

                    // Variables from any other program or sheet are skipped entirely.
                    if (vName.Equals(workSheetName))
                    {
                        if (item.CurrentVarWorkSheet?.FbInstance == null)
                        {
                            source = item.Name;
                        }
                        else
                        {
                            // Drops the program segment from the full path. For example, instance
                            // "Main.fb1" and variable "x" give "Main.fb1.x", and the source
                            // becomes "fb1.x".
                            string fullPath = item.CurrentVarWorkSheet.FbInstance.Name + "." + item.Name;
                            int firstDotIndex = fullPath.IndexOf('.');
                            source = fullPath.Substring(firstDotIndex + 1);
                        }

                        string[] splitedVariable = source.Split('.');

                        // A single segment is a variable listed directly in the program or sheet
                        // node already shown.
                        if (splitedVariable.Count() == 1)
                        {
                            varName = item.Name;

                            // Array elements are listed under their own ARRAY node. "arr[3]"
                            // switches SelectedNode to the child named "arr", whose rebuilt list
                            // contains "arr[3]".
                            if (varName.Contains('['))
                            {
                                if (SelectedNode?.Children?.Any() == true)
                                {
                                    arrayBaseName = varName.Split('[').FirstOrDefault();

                                    SelectedNode = SelectedNode.Children.FirstOrDefault(x => x.Name.EqualsIgnoreCase(arrayBaseName));
                                }
                            }

                            // Matches the exact, case-sensitive name against the rows of whichever
                            // node is now shown.
                            CheckBoxItem checkBoxItem = CheckBoxItemList.FirstOrDefault(x => x.TheText.Equals(varName));

                            if (checkBoxItem != null)
                            {
                                checkBoxItem.IsSelected = true;
                            }
                        }
                        else if (splitedVariable.Count() > 1)
                        {
                            // Multi-segment paths descend from the captured root. For example,
                            // "fb1.st.a" moves from the program node to fb1 and then to st, and
                            // checks "a" in st's list.
                            var node = selectedNode;

                            for (int i = 0; i < splitedVariable.Count(); i++)
                            {
                                varName = splitedVariable[i];

                                if (i == splitedVariable.Count() - 1)
                                {
                                    // The last segment chooses which node to display and then
                                    // checks its row. Nothing happens if an earlier step failed to
                                    // find a child.
                                    if (node != null && CheckBoxItemList?.Any() == true)
                                    {
                                        if (varName.Contains('['))
                                        {
                                            arrayBaseName = varName.Split('[').FirstOrDefault();

                                            // The last segment is an array element, so the ARRAY
                                            // child named by its base is shown, for example "arr"
                                            // for "arr[2]".
                                            SelectedNode = node.Children.FirstOrDefault(x => x.Name.EqualsIgnoreCase(arrayBaseName));
                                        }
                                        else
                                        {
                                            SelectedNode = node;
                                        }

                                        CheckBoxItem checkBoxItem = CheckBoxItemList.FirstOrDefault(x => x.TheText.Equals(varName));

                                        if (checkBoxItem != null)
                                        {
                                            checkBoxItem.IsSelected = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Intermediate segments only move the walk pointer. Tree
                                    // matching ignores case, unlike the row lookup.
                                    if (node != null && node.Children?.Any() == true)
                                    {
                                        if (varName.Contains('['))
                                        {
                                            arrayBaseName = varName.Split('[').FirstOrDefault();

                                            // An intermediate array element such as "s[1]"
                                            // resolves in two steps: first the ARRAY node "s",
                                            // then its element node "s[1]".
                                            var arrayNode = node.Children.FirstOrDefault(x => x.Name.EqualsIgnoreCase(arrayBaseName));

                                            if (arrayNode?.Children?.Any() == true)
                                            {
                                                node = arrayNode.Children.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                                            }
                                        }
                                        else
                                        {
                                            node = node.Children.FirstOrDefault(x => x.Name.EqualsIgnoreCase(varName));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Lets the view highlight the node finally chosen. The argument may be null if no
                // match was found.
                SelectTreeNodeEvent?.Invoke(SelectedNode);
            }
        }

        /// <summary>
        /// Clears checks on the visible rows only. Rows hidden by the search, and TempCheckBoxList,
        /// keep their state until the next AddCheckBoxToList.
        /// </summary>
        protected void CancelSelectItem()
        {
            if (this.CheckBoxItemList != null)
            {
                foreach (CheckBoxItem item in this.CheckBoxItemList)
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Toggles each visible row. Rows filtered out by the search are not touched.
        /// </summary>
        protected void ReverseSelectionItem()
        {
            if (this.CheckBoxItemList != null)
            {
                foreach (CheckBoxItem item in this.CheckBoxItemList)
                {
                    if (item.IsSelected)
                    {
                        item.IsSelected = false;
                    }
                    else
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Checks every visible row. With a search active, hidden rows of the node stay as they
        /// were.
        /// </summary>
        protected void OnSelectAllItem()
        {
            if (this.CheckBoxItemList != null)
            {
                foreach (CheckBoxItem item in this.CheckBoxItemList)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Shows the loading decorator while converting. The buffer is emptied, checked variables
        /// are always gathered, and typed addresses are added only on the register tab. The event
        /// fires only when something was produced.
        /// </summary>
        protected void OnConfirm()
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(LoadState.Processing, null);
            choicesItemList.Clear();

            AddVarToChoicesItemList();
            if (TabSelectedIndex == 1)
            {
                AddRegisterToChoicesItemList();
            }
            if (choicesItemList.Count != 0)
            {
                AddMonitorTableItem?.Invoke(choicesItemList);
            }
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }

        protected void OnCancel()
        {
            Cancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Recursively mirrors a project folder as a "Folder" node. Subfolders recurse, programs
        /// become "Program" nodes filled by AddPouTreeNode, and any other node kind is ignored.
        /// Folder nodes fall into the default case of DisplayCheckBoxList, so selecting one does
        /// not change the list.
        /// </summary>
        private void AddFolderTreeNode(FolderTreeNode folderNode, VariableCollectionTreeNodeItem parentVarTreeNode)
        {
            var folderVarTreeNode = new VariableCollectionTreeNodeItem(folderNode.EditName, "Folder", "Folder");
            parentVarTreeNode.Children.Add(folderVarTreeNode);

            foreach (var node in folderNode.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    AddFolderTreeNode(node as FolderTreeNode, folderVarTreeNode);
                }
                else if (node is PouTreeNode)
                {
                    POU program = (node as PouTreeNode).GetPou;
                    var programTreeItem = new VariableCollectionTreeNodeItem(program.Name, "Program", "Program");
                    folderVarTreeNode.Children.Add(programTreeItem);
                    //添加folder里面直属PouTreeNode下面的variable
                    AddPouTreeNode(program, programTreeItem);
                }
            }
        }

        /// <summary>
        /// Builds the two tree roots. The global root gets one "Global" node per global worksheet,
        /// and its empty DataType makes DisplayCheckBoxList ignore it. The programs root, with
        /// DataType "Pou", copies the program folder structure. Each worksheet or program node is
        /// filled with its FB, DUT and array variables.
        /// </summary>
        protected void OnInit()
        {
            var globalTreeItem = new VariableCollectionTreeNodeItem(globalVariables, "Parent", string.Empty);

            foreach (GlobalVarWorkSheet globalVarWorkSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                var varTreeItem = new VariableCollectionTreeNodeItem(globalVarWorkSheet.Name, "Global", "Global");
                globalTreeItem.Children.Add(varTreeItem);

                //添加全局目录下的variable
                AddGlobalTreeNode(globalVarWorkSheet, varTreeItem);
            }

            WorkSheets.Add(globalTreeItem);

            var programTreeItem = new VariableCollectionTreeNodeItem(programs, "Parent", "Pou");
            foreach (var node in PouTreeNodeManager.ProgMotherNode?.Nodes)
            {
                if (node is FolderTreeNode)
                {
                    AddFolderTreeNode(node as FolderTreeNode, programTreeItem);
                }
                else if (node is PouTreeNode)
                {
                    POU program = (node as PouTreeNode).GetPou;
                    var pouTreeItem = new VariableCollectionTreeNodeItem(program.Name, "Program", "Program");
                    programTreeItem.Children.Add(pouTreeItem);
                    //添加pou下的variable
                    AddPouTreeNode(program, pouTreeItem);
                }
            }

            WorkSheets.Add(programTreeItem);
        }

        /// <summary>
        /// Attaches the expandable variables of a global sheet. Arrays are attached as built by
        /// GetArrayVariableNode, which already set their Source and any DUT element children. FB
        /// instances and struct/union variables get a Source derived from the sheet node and are
        /// expanded recursively. Any candidate that is none of these kinds is not attached.
        /// </summary>
        private void AddGlobalTreeNode(GlobalVarWorkSheet varWorkSheet, VariableCollectionTreeNodeItem treeNodeItem)
        {
            List<VariableCollectionTreeNodeItem> workSheetList = GetGlobalWorkSheet(varWorkSheet, treeNodeItem);
            VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
            foreach (VariableCollectionTreeNodeItem item in workSheetList)
            {
                // The return value is ignored; when parsing fails, type is null and the array test
                // is false.
                varParser.TryGetVariableTableType(item.DataType, out BaseType type);
                //如果globalvariable是array类型的var
                if (type is ArrayType)
                {
                    treeNodeItem.Children.Add(item);
                    continue;
                }

                //如果globalvariable是fb类型的var
                if (ProgrammingProject.TryGetFbPouByName(item.DataType, out POU fbPou))
                {
                    // Appends the sheet name to the node's existing Source, so a global FB
                    // instance's members are later listed with the path "Sheet.instance".
                    item.Source += treeNodeItem.Name;
                    treeNodeItem.Children.Add(item);
                    AddFbTreeNode(fbPou, item);
                }

                //如果globalvariable是dut类型的var
                if (ProgrammingProject.TryGetDut(item.DataType, out DataType dut))
                {
                    // Builds the child's path from its parent. With an empty parent Source, the
                    // parent name alone is appended; otherwise "parent Source.parent Name" is
                    // appended. For example, a parent with Source "Main" and Name "fb1" gives
                    // "Main.fb1".
                    if (treeNodeItem.Source == string.Empty)
                    {
                        item.Source += treeNodeItem.Name;
                    }
                    else
                    {
                        item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                    }
                    treeNodeItem.Children.Add(item);
                    AddDutTreeNode(dut, item);
                }
            }
        }
        /// <summary>
        /// Attaches the expandable variables of a program, following the same rules as the global
        /// sheets. Nested FB and DUT nodes take their Source from this program node.
        /// GetPouWorkSheet supplies the candidates, including derived-type action and transition
        /// variables for ST programs.
        /// </summary>
        private void AddPouTreeNode(POU program, VariableCollectionTreeNodeItem treeNodeItem)
        {
            List<VariableCollectionTreeNodeItem> pouTreeNode = GetPouWorkSheet(program, treeNodeItem);
            VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
            foreach (var item in pouTreeNode)
            {
                varParser.TryGetVariableTableType(item.DataType, out BaseType type);
                if (type is ArrayType)
                {
                    treeNodeItem.Children.Add(item);
                    continue;
                }

                //如果pou variable是fb类型的var
                if (ProgrammingProject.TryGetFbPouByName(item.DataType, out POU fbPou))
                {
                    if (treeNodeItem.Source == string.Empty)
                    {
                        item.Source += treeNodeItem.Name;
                    }
                    else
                    {
                        item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                    }
                    treeNodeItem.Children.Add(item);
                    AddFbTreeNode(fbPou, item);
                }

                //如果pou variable是dut类型的var
                if (ProgrammingProject.TryGetDut(item.DataType, out DataType dut))
                {
                    if (treeNodeItem.Source == string.Empty)
                    {
                        item.Source += treeNodeItem.Name;
                    }
                    else
                    {
                        item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                    }
                    treeNodeItem.Children.Add(item);
                    AddDutTreeNode(dut, item);
                }
            }
        }

        /// <summary>
        /// Expands an FB instance node with the FB type's own array, FB and struct/union variables.
        /// It recurses into nested FB types and DUTs. Unlike the global and program cases, array
        /// nodes here come from a constructor without a Source and without element children, so
        /// Source is set in this method.
        /// </summary>
        private void AddFbTreeNode(POU program, VariableCollectionTreeNodeItem treeNodeItem)
        {
            List<VariableCollectionTreeNodeItem> fbTreeNode = GetFbWorkSheet(program);
            VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
            if (fbTreeNode != null)
            {
                foreach (var item in fbTreeNode)
                {
                    varParser.TryGetVariableTableType(item.DataType, out BaseType type);
                    if (type is ArrayType)
                    {
                        if (treeNodeItem.Source == "")
                        {
                            item.Source += treeNodeItem.Name;
                        }
                        else
                        {
                            item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                        }
                        treeNodeItem.Children.Add(item);
                        continue;
                    }

                    //如果fb variable是fb类型的var
                    if (ProgrammingProject.TryGetFbPouByName(item.DataType, out POU fbPou))
                    {
                        if (treeNodeItem.Source == string.Empty)
                        {
                            item.Source += treeNodeItem.Name;
                        }
                        else
                        {
                            item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                        }
                        treeNodeItem.Children.Add(item);
                        AddFbTreeNode(fbPou, item);
                    }

                    //如果fb variable是dut类型的var
                    if (ProgrammingProject.TryGetDut(item.DataType, out DataType dut))
                    {
                        if (treeNodeItem.Source == string.Empty)
                        {
                            item.Source += treeNodeItem.Name;
                        }
                        else
                        {
                            item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                        }
                        treeNodeItem.Children.Add(item);
                        AddDutTreeNode(dut, item);
                    }
                }
            }
        }

        /// <summary>
        /// Expands a struct or union node with its members. Both branches differ only in whether
        /// nested DUTs or FBs are tested first. A DUT of any other base kind gets no children.
        /// </summary>
        private void AddDutTreeNode(DataType dut, VariableCollectionTreeNodeItem treeNodeItem)
        {
            if (dut.BaseType is StructType)
            {
                List<VariableCollectionTreeNodeItem> dutTreeNodeList = GetDutWorkSheet(dut, treeNodeItem);
                VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
                if (dutTreeNodeList != null)
                {
                    foreach (var item in dutTreeNodeList)
                    {
                        varParser.TryGetVariableTableType(item.DataType, out BaseType type);
                        if (type is ArrayType)
                        {
                            treeNodeItem.Children.Add(item);
                            continue;
                        }

                        //如果dut variable是fb类型的var
                        if (ProgrammingProject.TryGetFbPouByName(item.DataType, out POU fbPou))
                        {
                            if (treeNodeItem.Source == string.Empty)
                            {
                                item.Source += treeNodeItem.Name;
                            }
                            else
                            {
                                item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                            }
                            treeNodeItem.Children.Add(item);
                            AddFbTreeNode(fbPou, item);
                        }

                        //如果dut variable是dut类型的var
                        if (ProgrammingProject.TryGetDut(item.DataType, out DataType insideDut))
                        {
                            if (treeNodeItem.Source == string.Empty)
                            {
                                item.Source += treeNodeItem.Name;
                            }
                            else
                            {
                                item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                            }
                            treeNodeItem.Children.Add(item);
                            AddDutTreeNode(insideDut, item);
                        }
                    }
                }
            }
            else if (dut.BaseType is UnionType)
            {
                List<VariableCollectionTreeNodeItem> dutTreeNodeList = GetDutWorkSheet(dut, treeNodeItem);
                VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
                if (dutTreeNodeList != null)
                {
                    foreach (var item in dutTreeNodeList)
                    {
                        varParser.TryGetVariableTableType(item.DataType, out BaseType type);
                        if (type is ArrayType)
                        {
                            treeNodeItem.Children.Add(item);
                            continue;
                        }

                        //如果dut variable是dut类型的var
                        if (ProgrammingProject.TryGetDut(item.DataType, out DataType insideDut))
                        {
                            if (treeNodeItem.Source == string.Empty)
                            {
                                item.Source += treeNodeItem.Name;
                            }
                            else
                            {
                                item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                            }
                            treeNodeItem.Children.Add(item);
                            AddDutTreeNode(insideDut, item);
                        }

                        //如果dut variable是fb类型的var
                        if (ProgrammingProject.TryGetFbPouByName(item.DataType, out POU fbPou))
                        {
                            if (treeNodeItem.Source == string.Empty)
                            {
                                item.Source += treeNodeItem.Name;
                            }
                            else
                            {
                                item.Source = item.Source + treeNodeItem.Source + "." + treeNodeItem.Name;
                            }
                            treeNodeItem.Children.Add(item);
                            AddFbTreeNode(fbPou, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists an FB type's variables worth expanding: struct or union DUTs, FB instances whose
        /// type does not have ForeverLock set, and arrays. A derived type that exists as a DUT but
        /// is neither struct nor union is dropped without being tried as an FB.
        /// </summary>
        private List<VariableCollectionTreeNodeItem> GetFbWorkSheet(POU program)
        {
            var fbTreeNodeList = new List<VariableCollectionTreeNodeItem>();
            foreach (var item in program.GetVarWorkSheet().VariableWorkSheet)
            {
                if (item.DataType is DerivedType)
                {
                    if (ProgrammingProject.IsDutExist(item.DataType.ToString()))
                    {
                        if (ProgrammingProject.IsStructDefined(item.DataType.ToString()) || ProgrammingProject.IsUnionDefined(item.DataType.ToString()))
                        {
                            fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                        }
                    }
                    else
                    {
                        // FB types with ForeverLock set are left out, so their internals never
                        // appear in the tree.
                        if (ProgrammingProject.TryGetFbPouByName(item.DataType.ToString(), out POU fbPou) && fbPou.ForeverLock == false)
                        {
                            fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "FB", item.DataType.ToString()));
                        }
                    }
                }
                else if (item.DataType is ArrayType)
                {
                    fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "ARRAY", item.DataType.ToString()));
                }
            }

            return fbTreeNodeList;
        }

        /// <summary>
        /// Lists a struct's or union's members worth expanding: nested struct or union DUTs, and
        /// arrays built with Source and DUT element children from the parent node. Members of other
        /// kinds produce no node.
        /// </summary>
        private List<VariableCollectionTreeNodeItem> GetDutWorkSheet(DataType dut, VariableCollectionTreeNodeItem parentNode)
        {
            var dutTreeNodeList = new List<VariableCollectionTreeNodeItem>();

            if (dut.BaseType is StructType)
            {
                foreach (var item in (dut.BaseType as StructType).StructBody)
                {
                    if (item.DataType is DerivedType)
                    {
                        if (ProgrammingProject.TryGetDut(item.DataType.ToString(), out DataType insideDut))
                        {
                            if (ProgrammingProject.IsStructDefined(item.DataType.ToString()) || ProgrammingProject.IsUnionDefined(item.DataType.ToString()))
                            {
                                dutTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                            }
                        }
                    }
                    else
                    {
                        if (item.DataType is ArrayType)
                        {
                            dutTreeNodeList.Add(GetArrayVariableNode(parentNode, item));
                        }
                    }
                }
            }
            else if (dut.BaseType is UnionType)
            {
                foreach (var item in (dut.BaseType as UnionType).UnionBody)
                {
                    if (item.DataType is DerivedType)
                    {
                        if (ProgrammingProject.TryGetDut(item.DataType.ToString(), out DataType insideDut))
                        {
                            if (ProgrammingProject.IsStructDefined(item.DataType.ToString()) || ProgrammingProject.IsUnionDefined(item.DataType.ToString()))
                            {
                                dutTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                            }
                        }
                    }
                    else
                    {
                        if (item.DataType is ArrayType)
                        {
                            dutTreeNodeList.Add(GetArrayVariableNode(parentNode, item));
                        }
                    }
                }
            }

            return dutTreeNodeList;
        }

        /// <summary>
        /// Lists a global sheet's expandable variables. Derived types are tested both as FB
        /// (skipping ForeverLock types) and as struct/union DUT. Arrays are built under the sheet
        /// node.
        /// </summary>
        private List<VariableCollectionTreeNodeItem> GetGlobalWorkSheet(GlobalVarWorkSheet workSheet, VariableCollectionTreeNodeItem parentNode)
        {
            var globalTreeNodeList = new List<VariableCollectionTreeNodeItem>();

            foreach (var item in workSheet.VariableWorkSheet)
            {
                if (item.DataType is DerivedType)
                {
                    if (ProgrammingProject.TryGetFbPouByName(item.DataType.ToString(), out POU fbPou))
                    {
                        if (fbPou.ForeverLock == false)
                        {
                            globalTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "FB", item.DataType.ToString()));
                        }
                    }

                    if (ProgrammingProject.TryGetDut(item.DataType.ToString(), out DataType _))
                    {
                        if (ProgrammingProject.IsStructDefined(item.DataType.ToString()) || ProgrammingProject.IsUnionDefined(item.DataType.ToString()))
                        {
                            globalTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                        }
                    }
                }
                else if (item.DataType is ArrayType)
                {
                    globalTreeNodeList.Add(GetArrayVariableNode(parentNode, item));
                }
            }

            return globalTreeNodeList;
        }

        /// <summary>
        /// Like GetGlobalWorkSheet but for a program's variables. ST programs also contribute every
        /// derived-type action and transition variable, tagged "DUT" whatever their type.
        /// AddPouTreeNode later attaches such an entry only if its type resolves as an FB or a DUT.
        /// </summary>
        private List<VariableCollectionTreeNodeItem> GetPouWorkSheet(POU program, VariableCollectionTreeNodeItem parentNode)
        {
            var fbTreeNodeList = new List<VariableCollectionTreeNodeItem>();
            foreach (var item in program.GetVarWorkSheet().VariableWorkSheet)
            {
                if (item.DataType is DerivedType)
                {
                    if (ProgrammingProject.TryGetFbPouByName(item.DataType.ToString(), out POU fbPou))
                    {
                        if (fbPou.ForeverLock == false)
                        {
                            fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "FB", item.DataType.ToString()));
                        }
                    }

                    if (ProgrammingProject.TryGetDut(item.DataType.ToString(), out DataType _))
                    {
                        if (ProgrammingProject.IsStructDefined(item.DataType.ToString()) || ProgrammingProject.IsUnionDefined(item.DataType.ToString()))
                        {
                            fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                        }
                    }
                }
                else if (item.DataType is ArrayType)
                {
                    fbTreeNodeList.Add(GetArrayVariableNode(parentNode, item));
                }
            }

            if (program.CodeLanguage == ProgrammingLanguage.ST)
            {
                foreach (var item in program.ActionManager.ActionVarList)
                {
                    if (item.DataType is DerivedType)
                    {
                        fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                    }
                }
                foreach (var item in program.TransitionManager.TransVarList)
                {
                    if (item.DataType is DerivedType)
                    {
                        fbTreeNodeList.Add(new VariableCollectionTreeNodeItem(item.Name, "DUT", item.DataType.ToString()));
                    }
                }
            }

            return fbTreeNodeList;
        }

        /// <summary>
        /// Raised by SelectInitialVariables with the node it ended on, which may be null.
        /// </summary>
        public event Action<VariableCollectionTreeNodeItem> SelectTreeNodeEvent;

        /// <summary>
        /// display CheckBox List base on left, type, node selected
        /// </summary>
        public void DisplayCheckBoxList(VariableCollectionTreeNodeItem selectedNode, string sourceName = "")
        {
            // Any exception during the rebuild is swallowed, leaving the rows added before the
            // failure in the list.
            try
            {
                if (selectedNode.DataType == string.Empty)
                {
                    return;
                }

                string selectedNodeType = selectedNode.Type;
                switch (selectedNodeType)
                {
                    case "Global":
                        CheckBoxItemList.Clear();
                        foreach (GlobalVarWorkSheet varWorkSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                        {
                            if (varWorkSheet.Name == selectedNode.Name)
                            {
                                if (varWorkSheet.VariableWorkSheet != null)
                                {
                                    foreach (Variable variable in varWorkSheet.VariableWorkSheet)
                                    {
                                        // Skips FB instances whose type has ForeverLock set. Every
                                        // other variable, including plain scalars, is listed.
                                        if (!(variable.DataType is DerivedType && ProgrammingProject.PouManager.TryGetFbPouByName(variable.DataType.ToString(), out POU fbPou) && fbPou.ForeverLock))
                                        {
                                            // Path of this node. For example, Source "" with Name
                                            // "GVL" gives "GVL", and Source "Main" with Name "fb1"
                                            // gives "Main.fb1". sourcePath plus the node name
                                            // below produces the same string.
                                            string source = selectedNode.Source == string.Empty ? selectedNode.Name : selectedNode.Source + "." + selectedNode.Name;
                                            bool isSelected = TempCheckBoxList.Any(a => a.Guid == variable.GlobalId && a.Source == source);

                                            string sourcePath = string.Empty;
                                            if (selectedNode.Source == string.Empty)
                                            {
                                                sourcePath = string.Empty;
                                            }
                                            else
                                            {
                                                sourcePath = selectedNode.Source + ".";
                                            }

                                            // An empty sourceName lists everything; otherwise only
                                            // a node whose path equals sourceName contributes
                                            // rows.
                                            if (sourceName == "" || sourceName == sourcePath + selectedNode.Name)
                                            {
                                                CheckBoxItemList.Add(new CheckBoxItem { TheText = variable.Name, IsSelected = isSelected, Guid = variable.GlobalId, DataType = selectedNode.DataType, Source = sourcePath + selectedNode.Name });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "Program":
                        CheckBoxItemList.Clear();
                        // Finds the program by name. For ST programs, action and transition
                        // variables are appended after the declared variables, without the
                        // ForeverLock filter.
                        foreach (POU pou in ProgrammingProject.PouManager.GetProgramPouList())
                        {
                            if (pou.Name != selectedNode.Name)
                            {
                                continue;
                            }

                            if (pou.GetVarWorkSheet().VariableWorkSheet != null)
                            {
                                foreach (Variable variable in (pou.GetVarWorkSheet().VariableWorkSheet))
                                {
                                    if (!(variable.DataType is DerivedType && ProgrammingProject.TryGetFbPouByName(variable.DataType.ToString(), out POU fbPou) && fbPou.ForeverLock))
                                    {
                                        string source = selectedNode.Source == string.Empty ? selectedNode.Name : selectedNode.Source + "." + selectedNode.Name;
                                        bool isSelected = TempCheckBoxList.Any(a => a.Guid == variable.GlobalId && a.Source == source);

                                        string sourcePath = string.Empty;
                                        if (selectedNode.Source == string.Empty)
                                        {
                                            sourcePath = string.Empty;
                                        }
                                        else
                                        {
                                            sourcePath = selectedNode.Source + ".";
                                        }

                                        if (sourceName == "" || sourceName == sourcePath + selectedNode.Name)
                                        {
                                            CheckBoxItemList.Add(new CheckBoxItem { TheText = variable.Name, IsSelected = isSelected, Guid = variable.GlobalId, DataType = selectedNode.DataType, Source = sourcePath + selectedNode.Name });
                                        }
                                    }
                                }

                                if (pou.CodeLanguage == ProgrammingLanguage.ST)
                                {
                                    foreach (Variable pouActionVariable in pou.ActionManager.ActionVarList)
                                    {
                                        string source = selectedNode.Source == string.Empty ? selectedNode.Name : selectedNode.Source + "." + selectedNode.Name;
                                        bool isSelected = TempCheckBoxList.Any(a => a.Guid == pouActionVariable.GlobalId && a.Source == source);

                                        string sourcePath = string.Empty;
                                        if (selectedNode.Source == string.Empty)
                                        {
                                            sourcePath = string.Empty;
                                        }
                                        else
                                        {
                                            sourcePath = selectedNode.Source + ".";
                                        }

                                        if (sourceName == "" || sourceName == sourcePath + selectedNode.Name)
                                        {
                                            CheckBoxItemList.Add(new CheckBoxItem { TheText = pouActionVariable.Name, IsSelected = isSelected, Guid = pouActionVariable.GlobalId, DataType = selectedNode.DataType, Source = sourcePath + selectedNode.Name });
                                        }
                                    }

                                    foreach (Variable pouTransitionVariable in pou.TransitionManager.TransVarList)
                                    {
                                        string source = selectedNode.Source == string.Empty ? selectedNode.Name : selectedNode.Source + "." + selectedNode.Name;
                                        bool isSelected = TempCheckBoxList.Any(a => a.Guid == pouTransitionVariable.GlobalId && a.Source == source);

                                        string sourcePath = string.Empty;
                                        if (selectedNode.Source == string.Empty)
                                        {
                                            sourcePath = string.Empty;
                                        }
                                        else
                                        {
                                            sourcePath = selectedNode.Source + ".";
                                        }

                                        if (sourceName == "" || sourceName == sourcePath + selectedNode.Name)
                                        {
                                            CheckBoxItemList.Add(new CheckBoxItem { TheText = pouTransitionVariable.Name, IsSelected = isSelected, Guid = pouTransitionVariable.GlobalId, DataType = selectedNode.DataType, Source = sourcePath + selectedNode.Name });
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Uses the node's DataType, the FB type name, to list that type's variables
                    // under the instance's path.
                    case "FB":
                        CheckBoxItemList.Clear();
                        if (ProgrammingProject.TryGetFbPouByName(selectedNode.DataType, out POU program))
                        {
                            if (program.GetVarWorkSheet().VariableWorkSheet != null)
                            {
                                foreach (Variable insideElement in program.GetVarWorkSheet().VariableWorkSheet)
                                {
                                    if (!(insideElement.DataType is DerivedType && ProgrammingProject.TryGetFbPouByName(insideElement.DataType.ToString(), out POU fbPou) && fbPou.ForeverLock))
                                    {
                                        string source = selectedNode.Source == string.Empty ? selectedNode.Name : selectedNode.Source + "." + selectedNode.Name;
                                        bool isSelected = TempCheckBoxList.Any(a => a.Guid == insideElement.GlobalId && a.Source == source);

                                        string tempSource = selectedNode.Source == string.Empty ? selectedNode.Name : selectedNode.Source + "." + selectedNode.Name;
                                        if (sourceName == "" || sourceName == tempSource)
                                        {
                                            CheckBoxItemList.Add(new CheckBoxItem { TheText = insideElement.Name, IsSelected = isSelected, Guid = insideElement.GlobalId, DataType = selectedNode.DataType, Source = tempSource });
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Lists the members of a struct or union type through
                    // AddCheckBoxItemListForDut, which skips hidden members.
                    case "DUT":
                        CheckBoxItemList.Clear();
                        if (ProgrammingProject.TryGetDut(selectedNode.DataType, out DataType dut))
                        {
                            if (ProgrammingProject.IsStructDefined(selectedNode.DataType.ToString()))
                            {
                                foreach (Variable insideElement in ((dut.BaseType as StructType).StructBody))
                                {
                                    AddCheckBoxItemListForDut(selectedNode, sourceName, insideElement);
                                }
                            }
                            else if (ProgrammingProject.IsUnionDefined(selectedNode.DataType.ToString()))
                            {
                                foreach (Variable insideElement in ((dut.BaseType as UnionType).UnionBody))
                                {
                                    AddCheckBoxItemListForDut(selectedNode, sourceName, insideElement);
                                }
                            }
                        }
                        break;
                    // Lists every element of arrays with one to three dimensions, with bounds
                    // inclusive. For example, arr ARRAY[1..2,0..1] gives arr[1,0], arr[1,1],
                    // arr[2,0] and arr[2,1]. Arrays with more dimensions, or an unparsable type,
                    // give an empty list.
                    case "ARRAY":
                        CheckBoxItemList.Clear();
                        ProgrammingProject.ProgrammingFactory.VarTypeParser.TryGetVariableTableType(selectedNode.DataType, out BaseType baseType);
                        if ((baseType as ArrayType) == null)
                            break;
                        switch ((baseType as ArrayType).DimensionList.Count)
                        {
                            case 1:
                                for (int i = (baseType as ArrayType).DimensionList[0].Lower; i <= (baseType as ArrayType).DimensionList[0].Upper; i++)
                                {
                                    AddCheckBoxItemListForArray(selectedNode, sourceName, (baseType as ArrayType), $"{selectedNode.Name}[{i}]");
                                }
                                break;
                            case 2:
                                for (int i = (baseType as ArrayType).DimensionList[0].Lower; i <= (baseType as ArrayType).DimensionList[0].Upper; i++)
                                {
                                    for (int j = (baseType as ArrayType).DimensionList[1].Lower; j <= (baseType as ArrayType).DimensionList[1].Upper; j++)
                                    {
                                        AddCheckBoxItemListForArray(selectedNode, sourceName, (baseType as ArrayType), $"{selectedNode.Name}[{i},{j}]");
                                    }
                                }
                                break;
                            case 3:
                                for (int i = (baseType as ArrayType).DimensionList[0].Lower; i <= (baseType as ArrayType).DimensionList[0].Upper; i++)
                                {
                                    for (int j = (baseType as ArrayType).DimensionList[1].Lower; j <= (baseType as ArrayType).DimensionList[1].Upper; j++)
                                    {
                                        for (int k = (baseType as ArrayType).DimensionList[2].Lower; k <= (baseType as ArrayType).DimensionList[2].Upper; k++)
                                        {
                                            AddCheckBoxItemListForArray(selectedNode, sourceName, (baseType as ArrayType), $"{selectedNode.Name}[{i},{j},{k}]");
                                        }
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds one array element row carrying a ready MonitorItem. The address is looked up by
        /// node Source plus element name, for example "GVL" and "arr[2]" give "GVL.arr[2]". The
        /// element rows start unchecked with fresh Guids. Because AddCheckBoxToList matches on
        /// Source and TheText, leaving such a node without rechecking removes its earlier entries
        /// from TempCheckBoxList.
        /// </summary>
        private void AddCheckBoxItemListForArray(VariableCollectionTreeNodeItem selectedNode, string sourceName, ArrayType arrayType, string childElementName)
        {
            string sizeUnit;
            DisplayBit displayBit;
            VarAddressManager.TryGetVarAddressWithSourceAndVarName(selectedNode.Source + "." + childElementName, out string childAddress);
            // Size unit and display width come from the resolved address when it parses, otherwise
            // from the array's element type name.
            SetSizeUnitAndDisplayBit(childAddress.ToUpper(), arrayType.BaseType.ToString(), out sizeUnit, out displayBit);
            // Compared with the node's Source, not Source plus name as in the other cases, so the
            // filter in GetAllMonitorItem selects arrays by their parent path.
            if (string.IsNullOrEmpty(sourceName) || sourceName == selectedNode.Source)
            {
                CheckBoxItemList.Add(new CheckBoxItem
                {
                    TheText = childElementName,
                    IsSelected = false,
                    Guid = System.Guid.NewGuid(),
                    Source = selectedNode.Source,
                    DataType = selectedNode.DataType,
                    MonitorItem = new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                    {
                        Source = selectedNode.Source,
                        Address = childAddress.ToUpper(),
                        Name = childElementName,
                        DataType = arrayType.BaseType,
                        GlobalId = System.Guid.NewGuid(),
                        Comment = this.MonitorTableViewModel.TryGetVarSubCmtInLocalAndGlobal(selectedNode.Source, childElementName),
                        Value = "",
                        IsCheck = false,
                        ImagePath = unlockImage,
                        IsLock = false,
                        SizeUnit = sizeUnit,
                        DisplayBit = displayBit
                    }
                });
            }
        }

        /// <summary>
        /// Adds one struct or union member row under the full path of the node. For example, Source
        /// "Main" and Name "st" give "Main.st". Hidden members are skipped. The check mark is
        /// restored when TempCheckBoxList holds the member's GlobalId with the same path.
        /// </summary>
        private void AddCheckBoxItemListForDut(VariableCollectionTreeNodeItem selectedNode, string sourceName, Variable item)
        {
            string fullSourceName = string.IsNullOrEmpty(selectedNode.Source) ? selectedNode.Name : $"{selectedNode.Source}.{selectedNode.Name}";//全路径
            bool isSelected = TempCheckBoxList.Any(t => t.Guid == item.GlobalId && t.Source == (fullSourceName));
            if (!item.IsHidden)
            {
                if (string.IsNullOrEmpty(sourceName) || sourceName == (fullSourceName))
                {
                    CheckBoxItemList.Add(new CheckBoxItem { TheText = item.Name, IsSelected = isSelected, Guid = item.GlobalId, DataType = selectedNode.DataType, Source = fullSourceName });
                }
            }
        }

        #region AddVarToChoicesItemList
        /// <summary>
        /// Derives SizeUnit and DisplayBit. If the address parses, the unit comes from it: X means
        /// BOOL display and anything else WORD. With no usable address, the type name decides: BOOL
        /// gives "X"/BOOL, LWORD, LREAL or LINT give "L"/LWORD, and anything else gives an empty
        /// unit with WORD.
        /// </summary>
        private void SetSizeUnitAndDisplayBit(string address, string dataType, out string sizeUnit, out DisplayBit displayBit)
        {
            Addressing location = null;
            if (address != string.Empty)
            {
                AddressManager.ValidateAddressFormat(address, out location);
            }

            if (location == null)
            {
                if (dataType == "BOOL")
                {
                    sizeUnit = "X";
                    displayBit = DisplayBit.BOOL;
                }
                else if (dataType == "LWORD" || dataType == "LREAL" || dataType == "LINT")
                {
                    sizeUnit = "L";
                    displayBit = DisplayBit.LWORD;
                }
                else
                {
                    sizeUnit = string.Empty;
                    displayBit = DisplayBit.WORD;
                }
            }
            else
            {
                sizeUnit = location.SizeUnit.ToString();
                if (location.SizeUnit == SizeUnit.X)
                {
                    displayBit = DisplayBit.BOOL;
                }
                else
                {
                    displayBit = DisplayBit.WORD;
                }
            }
        }


        /// <summary>
        /// Gets the array item address. mine index begin by 0
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private string GetArrayItemAddress(string address, int index)
        {
            // Works from the parsed Location, Length and DecimalPlaceValue. Without a bit part,
            // the index is added to Length, so "D100" with index 3 gives Location followed by 103.
            // With a bit part of 2 and index 3, it gives Length ".5". A bit value above 15 is
            // split by 15: 14 plus 3 makes 17, which gives Length+1 ".2". An empty or unparsable
            // address yields an empty string.
            string addressStr = string.Empty;
            Addressing location = null;
            if (!string.IsNullOrEmpty(address))
            {
                AddressManager.ValidateAddressFormat(address, out location);
            }

            if (location != null)
            {
                if (location.DecimalPlaceValue == "")
                {
                    addressStr = location.Location + (Convert.ToInt32(location.Length) + index);
                }
                else
                {
                    addressStr = location.Location + (location.Length) + "." + (Convert.ToInt32(location.DecimalPlaceValue) + index);
                    if (Convert.ToInt32(location.DecimalPlaceValue) + index > 15)
                    {
                        int residual = (Convert.ToInt32(location.DecimalPlaceValue) + index) % 15;
                        int quotient = (Convert.ToInt32(location.DecimalPlaceValue) + index) / 15;
                        addressStr = location.Location + (Convert.ToInt32(location.Length) + quotient) + "." + residual;
                    }
                }
            }

            return addressStr;
        }

        /// <summary>
        /// Turns each checked row in TempCheckBoxList into a MonitorItem. Each row is looked up in
        /// turn among global variables, program variables (with ST action and transition
        /// variables), the variables of the FB type named by the row's DataType, and the members of
        /// the DUT named by it. Array element rows add their prebuilt MonitorItem. A non-empty Name
        /// keeps only variables with that name.
        /// </summary>
        private void AddVarToChoicesItemList(string Name = "")
        {
            AddCheckBoxToList();//将用户选择更新到TempCheckBoxList
            if (TempCheckBoxList != null)
            {
                foreach (CheckBoxItem temp in TempCheckBoxList)
                {
                    // Set once the row has been matched, so the later sources are not searched for
                    // the same row.
                    bool isChoices = false;
                    if (temp.IsSelected)
                    {
                        //全局
                        foreach (GlobalVarWorkSheet globalVarWorkSheet in ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                        {
                            if (isChoices)
                            {
                                break;
                            }

                            foreach (Variable item in globalVarWorkSheet.VariableWorkSheet)
                            {
                                BaseType dataType;
                                if (item.DataType is ArrayType)
                                {
                                    dataType = (item.DataType as ArrayType).BaseType;
                                }
                                else
                                {
                                    dataType = item.DataType;
                                }

                                if (temp.Guid == item.GlobalId)
                                {
                                    bool isLock = false;
                                    string itemSizeUnit = "";
                                    DisplayBit itemDisplayBit;

                                    Addressing address = null;
                                    // An empty address is not parsed, so the size unit falls back
                                    // to the type name.
                                    if (item.Address != string.Empty)
                                    {
                                        AddressManager.ValidateAddressFormat(item.Address, out address);
                                    }

                                    //计算SizeUnit和DisplayBit
                                    if (address == null)
                                    {
                                        if (dataType.ToString() == "BOOL")
                                        {
                                            itemSizeUnit = "X";
                                            itemDisplayBit = DisplayBit.BOOL;
                                        }
                                        else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                        {
                                            itemSizeUnit = "L";
                                            itemDisplayBit = DisplayBit.LWORD;
                                        }
                                        else
                                        {
                                            itemSizeUnit = string.Empty;
                                            itemDisplayBit = DisplayBit.WORD;
                                        }
                                    }
                                    else
                                    {
                                        itemSizeUnit = address.SizeUnit.ToString();
                                        // Only the global branch turns a parsed non-bit address
                                        // into "L"/LWORD for 64-bit element types.
                                        if (address.SizeUnit == SizeUnit.X)
                                        {
                                            itemDisplayBit = DisplayBit.BOOL;
                                        }
                                        else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                        {
                                            itemSizeUnit = "L";
                                            itemDisplayBit = DisplayBit.LWORD;
                                        }
                                        else
                                        {
                                            itemDisplayBit = DisplayBit.WORD;
                                        }
                                    }

                                    if (Name == "" || Name == item.Name)
                                    {
                                        var monitorItem = new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                        {
                                            Source = temp.Source,
                                            Address = item.Address.ToUpper(),
                                            Name = item.Name,
                                            DataType = item.DataType,
                                            GlobalId = item.GlobalId,
                                            Comment = item.Comment,
                                            Value = "",
                                            IsCheck = false,
                                            ImagePath = unlockImage,
                                            IsLock = isLock,
                                            SizeUnit = itemSizeUnit,
                                            DisplayBit = itemDisplayBit
                                        };

                                        // Only global variables are passed through this type-name
                                        // override, which replaces the address-derived unit for
                                        // the standard elementary types.
                                        SetDisplayBitAnsSizeUnitByDataType(monitorItem);

                                        choicesItemList.Add(monitorItem);
                                    }
                                    isChoices = true;
                                    break;
                                }
                            }
                        }

                        //POU

                        foreach (POU pou in ProgrammingProject.PouManager.GetProgramPouList())
                        {
                            if (isChoices)
                            {
                                break;
                            }

                            // Program variables are matched by GlobalId. Unlike globals, they also
                            // copy IsReadOnly and do not get the type-name override.
                            foreach (Variable item in pou.GetVarWorkSheet().VariableWorkSheet)
                            {
                                BaseType dataType;
                                if (item.DataType is ArrayType)
                                {
                                    dataType = (item.DataType as ArrayType).BaseType;
                                }
                                else
                                {
                                    dataType = item.DataType;
                                }

                                if (temp.Guid == item.GlobalId)
                                {
                                    bool isLock = false;
                                    string itemSizeUnit = "";
                                    DisplayBit itemDisplayBit;

                                    Addressing address = null;
                                    if (item.Address != string.Empty)
                                    {
                                        AddressManager.ValidateAddressFormat(item.Address, out address);
                                    }

                                    //计算SizeUnit和DisplayBit
                                    if (address == null)
                                    {
                                        if (dataType.ToString() == "BOOL")
                                        {
                                            itemSizeUnit = "X";
                                            itemDisplayBit = DisplayBit.BOOL;
                                        }
                                        else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                        {
                                            itemSizeUnit = "L";
                                            itemDisplayBit = DisplayBit.LWORD;
                                        }
                                        else
                                        {
                                            itemSizeUnit = string.Empty;
                                            itemDisplayBit = DisplayBit.WORD;
                                        }
                                    }
                                    else
                                    {
                                        itemSizeUnit = address.SizeUnit.ToString();
                                        if (address.SizeUnit == SizeUnit.X)
                                        {
                                            itemDisplayBit = DisplayBit.BOOL;
                                        }
                                        else
                                        {
                                            itemDisplayBit = DisplayBit.WORD;
                                        }
                                    }

                                    if (Name == "" || Name == item.Name)
                                    {
                                        choicesItemList.Add(new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                        {
                                            Source = temp.Source,
                                            Address = item.Address.ToUpper(),
                                            Name = item.Name,
                                            DataType = item.DataType,
                                            IsReadOnly = item.IsReadOnly,
                                            GlobalId = item.GlobalId,
                                            Comment = item.Comment,
                                            Value = "",
                                            IsCheck = false,
                                            ImagePath = unlockImage,
                                            IsLock = isLock,
                                            SizeUnit = itemSizeUnit,
                                            DisplayBit = itemDisplayBit
                                        });
                                    }
                                    isChoices = true;
                                    break;
                                }
                            }

                            // ST programs also expose action and transition variables, searched
                            // with the same GlobalId rule.
                            if (pou.CodeLanguage == ProgrammingLanguage.ST)
                            {
                                foreach (Variable item in pou.ActionManager.ActionVarList)
                                {
                                    BaseType dataType;
                                    if (item.DataType is ArrayType)
                                    {
                                        dataType = (item.DataType as ArrayType).BaseType;
                                    }
                                    else
                                    {
                                        dataType = item.DataType;
                                    }

                                    if (temp.Guid == item.GlobalId)
                                    {
                                        bool isLock = false;
                                        string itemSizeUnit = "";
                                        DisplayBit itemDisplayBit;

                                        Addressing address = null;
                                        if (item.Address != string.Empty)
                                        {
                                            AddressManager.ValidateAddressFormat(item.Address, out address);
                                        }

                                        //计算SizeUnit和DisplayBit
                                        if (address == null)
                                        {
                                            if (dataType.ToString() == "BOOL")
                                            {
                                                itemSizeUnit = "X";
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                            {
                                                itemSizeUnit = "L";
                                                itemDisplayBit = DisplayBit.LWORD;
                                            }
                                            else
                                            {
                                                itemSizeUnit = string.Empty;
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }
                                        else
                                        {
                                            itemSizeUnit = address.SizeUnit.ToString();
                                            if (address.SizeUnit == SizeUnit.X)
                                            {
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else
                                            {
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }

                                        if (Name == "" || Name == item.Name)
                                        {
                                            choicesItemList.Add(new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                            {
                                                Source = temp.Source,
                                                Address = item.Address.ToUpper(),
                                                Name = item.Name,
                                                DataType = item.DataType,
                                                IsReadOnly = item.IsReadOnly,
                                                GlobalId = item.GlobalId,
                                                Comment = item.Comment,
                                                Value = "",
                                                IsCheck = false,
                                                ImagePath = unlockImage,
                                                IsLock = isLock,
                                                SizeUnit = itemSizeUnit,
                                                DisplayBit = itemDisplayBit
                                            });
                                        }
                                        isChoices = true;
                                        break;
                                    }
                                }

                                foreach (Variable item in pou.TransitionManager.TransVarList)
                                {
                                    BaseType dataType;
                                    if (item.DataType is ArrayType)
                                    {
                                        dataType = (item.DataType as ArrayType).BaseType;
                                    }
                                    else
                                    {
                                        dataType = item.DataType;
                                    }

                                    if (temp.Guid == item.GlobalId)
                                    {
                                        bool isLock = false;
                                        string itemSizeUnit = "";
                                        DisplayBit itemDisplayBit;

                                        Addressing address = null;
                                        if (item.Address != string.Empty)
                                        {
                                            AddressManager.ValidateAddressFormat(item.Address, out address);
                                        }

                                        //计算SizeUnit和DisplayBit
                                        if (address == null)
                                        {
                                            if (dataType.ToString() == "BOOL")
                                            {
                                                itemSizeUnit = "X";
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                            {
                                                itemSizeUnit = "L";
                                                itemDisplayBit = DisplayBit.LWORD;
                                            }
                                            else
                                            {
                                                itemSizeUnit = string.Empty;
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }
                                        else
                                        {
                                            itemSizeUnit = address.SizeUnit.ToString();
                                            if (address.SizeUnit == SizeUnit.X)
                                            {
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else
                                            {
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }

                                        if (Name == "" || Name == item.Name)
                                        {
                                            choicesItemList.Add(new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                            {
                                                Source = temp.Source,
                                                Address = item.Address.ToUpper(),
                                                Name = item.Name,
                                                DataType = item.DataType,
                                                IsReadOnly = item.IsReadOnly,
                                                GlobalId = item.GlobalId,
                                                Comment = item.Comment,
                                                Value = "",
                                                IsCheck = false,
                                                ImagePath = unlockImage,
                                                IsLock = isLock,
                                                SizeUnit = itemSizeUnit,
                                                DisplayBit = itemDisplayBit
                                            });
                                        }
                                        isChoices = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Only rows listed under an FB node carry an FB type name in DataType, so
                        // this branch handles members of FB instances.
                        if (ProgrammingProject.TryGetFbPouByName(temp.DataType, out POU fbPou))
                        {
                            if (isChoices)
                            {
                                // Exits the whole method rather than moving to the next row, so
                                // rows after an already matched FB-typed row are not processed in
                                // this call.
                                return;
                            }

                            foreach (Variable item in fbPou.GetVarWorkSheet().VariableWorkSheet)
                            {
                                BaseType dataType;
                                if (item.DataType is ArrayType)
                                {
                                    dataType = (item.DataType as ArrayType).BaseType;
                                }
                                else
                                {
                                    dataType = item.DataType;
                                }

                                if (temp.Guid == item.GlobalId)
                                {
                                    bool isLock = false;
                                    string itemSizeUnit = "";
                                    DisplayBit itemDisplayBit;

                                    Addressing address = null;
                                    if (item.Address != string.Empty)
                                    {
                                        AddressManager.ValidateAddressFormat(item.Address, out address);
                                    }

                                    //计算SizeUnit和DisplayBit
                                    if (address == null)
                                    {
                                        if (dataType.ToString() == "BOOL")
                                        {
                                            itemSizeUnit = "X";
                                            itemDisplayBit = DisplayBit.BOOL;
                                        }
                                        else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                        {
                                            itemSizeUnit = "L";
                                            itemDisplayBit = DisplayBit.LWORD;
                                        }
                                        else
                                        {
                                            itemSizeUnit = string.Empty;
                                            itemDisplayBit = DisplayBit.WORD;
                                        }
                                    }
                                    else
                                    {
                                        itemSizeUnit = address.SizeUnit.ToString();
                                        if (address.SizeUnit == SizeUnit.X)
                                        {
                                            itemDisplayBit = DisplayBit.BOOL;
                                        }
                                        else
                                        {
                                            itemDisplayBit = DisplayBit.WORD;
                                        }
                                    }

                                    if (Name == "" || Name == item.Name)
                                    {
                                        // Unlike the global and program branches, the address is
                                        // copied without being upper-cased.
                                        choicesItemList.Add(new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                        {
                                            Source = temp.Source,
                                            Address = item.Address,
                                            Name = item.Name,
                                            DataType = item.DataType,
                                            IsReadOnly = item.IsReadOnly,
                                            GlobalId = item.GlobalId,
                                            Comment = item.Comment,
                                            Value = "",
                                            IsCheck = false,
                                            ImagePath = unlockImage,
                                            IsLock = isLock,
                                            SizeUnit = itemSizeUnit,
                                            DisplayBit = itemDisplayBit
                                        });

                                        // Stores the member's declared comment under
                                        // "source.name", the key that
                                        // TryGetVarSubCmtInLocalAndGlobal is called with elsewhere
                                        // in this class.
                                        this.MonitorTableViewModel.VarSubCmtManager.AddVarSubCmtCache(temp.Source + "." + item.Name, item.Comment);//缓存用的
                                    }
                                    isChoices = true;
                                    break;
                                }
                            }
                        }

                        // Rows listed under a DUT node carry the DUT type name. Their members are
                        // matched by TheText against member names, not by Guid.
                        if (ProgrammingProject.TryGetDut(temp.DataType, out DataType dut))
                        {
                            if (isChoices)
                            {
                                // As with the FB branch, an already matched row ends the whole
                                // method.
                                return;
                            }

                            if (dut.BaseType is StructType)
                            {
                                foreach (Variable item in ((dut.BaseType as StructType).StructBody))
                                {
                                    BaseType dataType;
                                    if (item.DataType is ArrayType)
                                    {
                                        dataType = (item.DataType as ArrayType).BaseType;
                                    }
                                    else
                                    {
                                        dataType = item.DataType;
                                    }

                                    if (temp.TheText == item.Name)
                                    {
                                        bool isLock = false;
                                        string itemSizeUnit = "";
                                        DisplayBit itemDisplayBit;

                                        Addressing address = null;
                                        if (item.Address != string.Empty)
                                        {
                                            AddressManager.ValidateAddressFormat(item.Address, out address);
                                        }

                                        //计算SizeUnit和DisplayBit
                                        if (address == null)
                                        {
                                            if (dataType.ToString() == "BOOL")
                                            {
                                                itemSizeUnit = "X";
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                            {
                                                itemSizeUnit = "L";
                                                itemDisplayBit = DisplayBit.LWORD;
                                            }
                                            else
                                            {
                                                itemSizeUnit = string.Empty;
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }
                                        else
                                        {
                                            itemSizeUnit = address.SizeUnit.ToString();
                                            if (address.SizeUnit == SizeUnit.X)
                                            {
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else
                                            {
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }

                                        if (Name == "" || Name == item.Name)
                                        {
                                            MonitorItem tempItem = new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                            {
                                                Source = temp.Source,
                                                Address = item.Address,
                                                Name = item.Name,
                                                DataType = item.DataType,
                                                IsReadOnly = item.IsReadOnly,
                                                GlobalId = item.GlobalId,
                                                Comment = item.Comment,
                                                Value = "",
                                                IsCheck = false,
                                                ImagePath = unlockImage,
                                                IsLock = isLock,
                                                SizeUnit = itemSizeUnit,
                                                DisplayBit = itemDisplayBit
                                            };
                                            //从缓存中获取
                                            tempItem.Comment = this.MonitorTableViewModel.TryGetVarSubCmtInLocalAndGlobal(tempItem.Source, tempItem.Name);
                                            // An empty cached comment falls back to the member's
                                            // declared comment.
                                            if (tempItem.Comment == "")
                                            {
                                                tempItem.Comment = item.Comment;
                                            }

                                            choicesItemList.Add(tempItem);
                                        }
                                        isChoices = true;
                                        break;
                                    }
                                }
                            }
                            else if (dut.BaseType is UnionType)
                            {
                                foreach (Variable item in ((dut.BaseType as UnionType).UnionBody))
                                {
                                    BaseType dataType;
                                    if (item.DataType is ArrayType)
                                    {
                                        dataType = (item.DataType as ArrayType).BaseType;
                                    }
                                    else
                                    {
                                        dataType = item.DataType;
                                    }

                                    if (temp.TheText == item.Name)
                                    {
                                        bool isLock = false;
                                        string itemSizeUnit = "";
                                        DisplayBit itemDisplayBit;

                                        Addressing address = null;
                                        if (item.Address != string.Empty)
                                        {
                                            AddressManager.ValidateAddressFormat(item.Address, out address);
                                        }

                                        //计算SizeUnit和DisplayBit
                                        if (address == null)
                                        {
                                            if (dataType.ToString() == "BOOL")
                                            {
                                                itemSizeUnit = "X";
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else if (dataType.ToString() == "LWORD" || dataType.ToString() == "LREAL" || dataType.ToString() == "LINT")
                                            {
                                                itemSizeUnit = "L";
                                                itemDisplayBit = DisplayBit.LWORD;
                                            }
                                            else
                                            {
                                                itemSizeUnit = string.Empty;
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }
                                        else
                                        {
                                            itemSizeUnit = address.SizeUnit.ToString();
                                            if (address.SizeUnit == SizeUnit.X)
                                            {
                                                itemDisplayBit = DisplayBit.BOOL;
                                            }
                                            else
                                            {
                                                itemDisplayBit = DisplayBit.WORD;
                                            }
                                        }

                                        if (Name == "" || Name == item.Name)
                                        {
                                            MonitorItem tempItem = new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                            {
                                                Source = temp.Source,
                                                Address = item.Address,
                                                Name = item.Name,
                                                DataType = item.DataType,
                                                IsReadOnly = item.IsReadOnly,
                                                GlobalId = item.GlobalId,
                                                Comment = item.Comment,
                                                Value = "",
                                                IsCheck = false,
                                                ImagePath = unlockImage,
                                                IsLock = isLock,
                                                SizeUnit = itemSizeUnit,
                                                DisplayBit = itemDisplayBit
                                            };
                                            //从缓存中获取
                                            tempItem.Comment = this.MonitorTableViewModel.TryGetVarSubCmtInLocalAndGlobal(tempItem.Source, tempItem.Name);
                                            if (tempItem.Comment == "")
                                            {
                                                tempItem.Comment = item.Comment;
                                            }

                                            choicesItemList.Add(tempItem);
                                        }
                                        isChoices = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Array element rows carry the MonitorItem built when their node was
                        // displayed. It is added even if an earlier branch also matched.
                        if (temp.MonitorItem != null)
                        {
                            choicesItemList.Add(temp.MonitorItem);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Skips forward over invalid addresses only when the product name contains "VFD";
        /// otherwise the index is returned unchanged. While location+index is invalid and the area
        /// has a range list, the index advances only while it lies strictly inside some range,
        /// otherwise the loop stops and returns the still-invalid index. For example, with a range
        /// (10,20), an invalid 12 steps on until valid or until it reaches 20. Without range data,
        /// stepping continues until an address is valid.
        /// </summary>
        private int GetNextVaildAddressIndex(string location, int index)
        {
            if (ProgrammingProject.FileHeader.ProductName.Contains("VFD"))
            {
                string address = location + index;
                AddressInfo addressInfo = null;
                AddressManager.TryGetAddressInfo(location, out addressInfo);
                bool isShield = false;
                while (AddressManager.IsValidAddress(address) == false)
                {
                    if (addressInfo != null && addressInfo.GetRangeCollection != null)
                    {
                        isShield = false;
                        foreach (Range myRange in addressInfo.GetRangeCollection)
                        {
                            if (index < myRange.UpperBound && index > myRange.LowerBound)
                            {
                                isShield = true;
                                break;
                            }
                        }

                        if (!isShield)
                        {
                            break;
                        }
                    }
                    index++;
                    address = location + index;
                }
                return index;
            }
            else
            {
                return index;
            }
        }

        /// <summary>
        /// Expands InputRegister into AddressCount MonitorItems. Word addresses advance the numeric
        /// part, and bit addresses advance the bit and carry into the next word after bit 15.
        /// Reaching an area that is not user-available, or DX, DY or ST, stops generation. On the
        /// word path an address out of range also just stops generation; on the bit path it returns
        /// from the method. An invalid InputRegister shows an error and adds nothing.
        /// </summary>
        private void AddRegisterToChoicesItemList()
        {
            if (InputRegister != string.Empty)
            {
                if (AddressManager.IsValidAddress(InputRegister))
                {
                    Addressing address;
                    if (AddressManager.ValidateAddressFormat(InputRegister, out address))
                    {
                        if (InputRegister.IndexOf(".", StringComparison.Ordinal) == -1)
                        {
                            int iIndex = Convert.ToInt32(address.Length);
                            // For octal-numbered devices, or when "X8" is not a valid address, X,
                            // Y, DX and DY numbers are read as octal. For example, "X17" gives
                            // index 15.
                            if (AddressManager.IsDeviceDisplayOct(address.Location + iIndex, ref address) || !AddressManager.IsValidAddress("X8"))
                            {
                                if (address.Location.ToUpper() == "X" || address.Location.ToUpper() == "Y" || address.Location.ToUpper() == "DX" || address.Location.ToUpper() == "DY")
                                {
                                    iIndex = Convert.ToInt32(iIndex.ToString(), 8);
                                }
                            }

                            for (int i = 0; i < AddressCount; i++)
                            {
                                iIndex = GetNextVaildAddressIndex(address.Location, iIndex);
                                string strAddres = "";
                                // Converts the index back to octal text when needed. For example,
                                // with count 2 from "X17", indexes 15 and 16 produce X17 and X20.
                                if (AddressManager.IsDeviceDisplayOct(address.Location + iIndex, ref address))
                                {
                                    strAddres = address.Location + Convert.ToString(iIndex, 8);
                                }
                                else
                                {
                                    strAddres = address.Location + iIndex;
                                    if (address.Location == "DX" || address.Location == "DY" || address.Location == "X" || address.Location == "Y")
                                    {
                                        if (!AddressManager.IsValidAddress("X8"))
                                        {
                                            strAddres = address.Location + Convert.ToString(iIndex, 8);
                                        }
                                    }
                                }

                                if (AddressManager.IsValidAddress(strAddres))
                                {
                                    AddressInfo addressInfo = new AddressInfo();
                                    // The AddressInfo created above is replaced by the out value.
                                    AddressManager.TryGetAddressInfo(address.Location, out addressInfo);
                                    // The error is shown only on the register tab, but generation
                                    // stops either way, keeping the items already added.
                                    if (!addressInfo.UserAvailable || addressInfo.Location == "DX" || addressInfo.Location == "DY" || addressInfo.Location == "ST")
                                    {
                                        if (TabSelectedIndex == 1)
                                        {
                                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID"),
                                                                   UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                                                                   MessageBoxImage.Error);
                                        }
                                        break;
                                    }

                                    bool isLock = false;
                                    string itemSizeUnit = string.Empty;
                                    int itemDisplayBit = 0;//默认的显示类型(Bit)
                                    string itemDataTypeMonitorStr = string.Empty;

                                    // Bit areas give locked BOOL items. W and D areas map to
                                    // "XW"/WORD and "XD"/DWORD, and any other unit to "W"/WORD.
                                    if (addressInfo.SizeUnit == SizeUnit.X)
                                    {
                                        isLock = true;
                                        itemSizeUnit = "X";
                                        itemDataTypeMonitorStr = "BOOL";
                                    }
                                    else if (addressInfo.SizeUnit == SizeUnit.W)
                                    {
                                        itemSizeUnit = "XW";
                                        itemDataTypeMonitorStr = "WORD";
                                    }
                                    else if (addressInfo.SizeUnit == SizeUnit.D)
                                    {
                                        itemSizeUnit = "XD";
                                        itemDataTypeMonitorStr = "DWORD";
                                    }
                                    else
                                    {
                                        itemSizeUnit = "W";
                                        itemDataTypeMonitorStr = "WORD";
                                    }

                                    VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;

                                    //AddressMonitorItem
                                    choicesItemList.Add(new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                    {
                                        Source = string.Empty,
                                        Address = strAddres,
                                        Name = string.Empty,
                                        GlobalId = System.Guid.Empty,
                                        Comment = string.Empty,
                                        Value = "",
                                        IsCheck = false,
                                        ImagePath = unlockImage,
                                        IsLock = isLock,
                                        SizeUnit = itemSizeUnit,
                                        DateTypeIndex = itemDisplayBit,
                                        DataTypeString = itemDataTypeMonitorStr
                                    });
                                }
                                else
                                {
                                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                                    break;
                                }

                                iIndex++;
                            }
                        }
                        else
                        {
                            // Bit addressing. Starting from "D10.14" with a count of 4, this
                            // produces D10.14, D10.15, D11.0 and D11.1; the word number increases
                            // each time (i + start bit) reaches a multiple of 16 after the first
                            // step.
                            int iLocinIndex = Convert.ToInt32(address.Length);
                            int iBitIndex = Convert.ToInt32(address.DecimalPlaceValue);
                            bool isLock = true;
                            for (int i = 0; i < AddressCount; i++)
                            {
                                if (i != 0 && (i + iBitIndex) % 16 == 0)
                                {
                                    iLocinIndex++;
                                }
                                string strAddres = address.Location + iLocinIndex + "." + ((i + iBitIndex) % 16);
                                if (AddressManager.IsValidAddress(strAddres))
                                {
                                    AddressInfo addressInfo = new AddressInfo();
                                    AddressManager.TryGetAddressInfo(address.Location, out addressInfo);
                                    // Unavailable areas, and DX, DY or ST, stop generation; the
                                    // message appears only on the register tab.
                                    if (!addressInfo.UserAvailable)
                                    {
                                        if (TabSelectedIndex == 1)
                                        {
                                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                                        }
                                        break;
                                    }
                                    if (addressInfo.Location == "DX" || addressInfo.Location == "DY" || addressInfo.Location == "ST")
                                    {
                                        if (TabSelectedIndex == 1)
                                        {
                                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                                        }
                                        break;
                                    }


                                    VarTypeParser varParser = ProgrammingProject.ProgrammingFactory.VarTypeParser;
                                    choicesItemList.Add(new MonitorItem(this.ProgrammingProject, UndoableActionManager)
                                    {
                                        Source = string.Empty,
                                        Address = strAddres,
                                        Name = string.Empty,
                                        GlobalId = System.Guid.Empty,
                                        Comment = string.Empty,
                                        Value = "",
                                        IsCheck = false,
                                        ImagePath = unlockImage,
                                        IsLock = isLock,
                                        SizeUnit = "X",
                                        DateTypeIndex = 0,
                                        DataTypeString = "BOOL"
                                    });
                                }
                                else
                                {
                                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// 将当前的用户选择更新到TempCheckBoxList
        /// </summary>
        private void AddCheckBoxToList()
        {
            foreach (CheckBoxItem item in this.CheckBoxItemList)
            {
                var temp = TempCheckBoxList.FirstOrDefault(a => a.Source == item.Source && a.TheText == item.TheText);
                if (item.IsSelected)
                {
                    //如果是选中，并且List里面没有，则加入List里面
                    if (temp == null)
                    {
                        TempCheckBoxList.Add(item);
                    }
                }
                else
                {
                    //如果是没选中，并且List里面有则从List里删除
                    if (temp != null)
                    {
                        TempCheckBoxList.Remove(temp);
                    }
                }
            }
        }

        /// <summary>
        /// Collects MonitorItems for the whole tree by visiting every node, checking all of its
        /// rows and converting them. This discards the dialog's current checks and rows, and it
        /// appends to the same buffer without clearing it. sourceName and Name narrow which paths
        /// and variable names are converted.
        /// </summary>
        public List<MonitorItem> GetAllMonitorItem(string sourceName = "", string Name = "")
        {
            foreach (var item in WorkSheets)
            {
                AddNodeToChoicesItemList(item, sourceName, Name);
            }
            return choicesItemList;
        }

        /// <summary>
        /// Pre-order walk. Each node gets a fresh, fully checked list converted before its children
        /// are visited; both branches do the same work, and leaves simply have no children to
        /// recurse into.
        /// </summary>
        private void AddNodeToChoicesItemList(VariableCollectionTreeNodeItem node, string sourceName = "", string Name = "")
        {
            if (node.Children.Count != 0)
            {
                TempCheckBoxList.Clear();
                CheckBoxItemList.Clear();
                DisplayCheckBoxList(node, sourceName);
                CheckBoxItemList.ForEach(x => x.IsSelected = true);
                AddVarToChoicesItemList(Name);
                foreach (var item in node.Children)
                {
                    AddNodeToChoicesItemList(item, sourceName, Name);
                }
            }
            else
            {
                TempCheckBoxList.Clear();
                CheckBoxItemList.Clear();
                DisplayCheckBoxList(node, sourceName);
                CheckBoxItemList.ForEach(x => x.IsSelected = true);
                AddVarToChoicesItemList(Name);
            }
        }

        #region SetDisplayType&&SetSizeunit
        /// <summary>
        /// Overrides the unit and display width from the type name: BOOL gives "X"/BOOL, WORD or
        /// INT give "W"/WORD, DWORD, DINT or REAL give "D"/DWORD, and LWORD, LINT or LREAL give
        /// "L"/LWORD. Any other name, or a null type, leaves the item unchanged.
        /// </summary>
        private void SetDisplayBitAnsSizeUnitByDataType(MonitorItem monitorItem)
        {
            if (monitorItem.DataType == null)
            {
                return;
            }

            switch (monitorItem.DataType.ToString())
            {
                case "BOOL":
                    {
                        monitorItem.DisplayBit = DisplayBit.BOOL;
                        monitorItem.SizeUnit = "X";
                        break;
                    }
                case "WORD":
                case "INT":
                    {
                        monitorItem.DisplayBit = DisplayBit.WORD;
                        monitorItem.SizeUnit = "W";
                        break;
                    }
                case "DWORD":
                case "DINT":
                case "REAL":
                    {
                        monitorItem.DisplayBit = DisplayBit.DWORD;
                        monitorItem.SizeUnit = "D";
                        break;
                    }
                case "LWORD":
                case "LINT":
                case "LREAL":
                    {
                        monitorItem.DisplayBit = DisplayBit.LWORD;
                        monitorItem.SizeUnit = "L";
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Reloads the root captions. The tree already built by OnInit keeps the names it was
        /// created with.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            globalVariables = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_GlobalVariables");
            programs = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_Programs");
        }

        /// <summary>
        /// Creates an ARRAY node whose Source is the parent's path. When the element type is a
        /// non-empty struct or union, it also adds one DUT child per index of the first dimension
        /// only. For example, "arr" of ARRAY[0..1] OF a struct under sheet "GVL" gets Source "GVL"
        /// and children arr[0] and arr[1].
        /// </summary>
        private VariableCollectionTreeNodeItem GetArrayVariableNode(VariableCollectionTreeNodeItem parentNode, Variable variable)
        {
            string nodeSource = GetTreeNodeItemSource(parentNode);
            var arrayVariableNode = new VariableCollectionTreeNodeItem(variable.Name, "ARRAY", variable.DataType.ToString(), nodeSource);
            BaseType arrayElementType = (variable.DataType as ArrayType).BaseType;
            if (TryGetDUTMemberVariables(arrayElementType.ToString(), out ObservableCollection<Variable> memberVariables))
            {
                AddArrayOfDUTElementNodes(nodeSource, arrayVariableNode, variable, memberVariables);
            }
            return arrayVariableNode;
        }

        /// <summary>
        /// Returns an ARRAY node for arrays and a DUT node for non-empty struct or union types. It
        /// returns null for everything else, including FB types, and GetElementNode skips those.
        /// </summary>
        private VariableCollectionTreeNodeItem GetDerivedTypeNode(VariableCollectionTreeNodeItem parentNode, Variable variable)
        {
            VariableCollectionTreeNodeItem derivedVariableNode = null;
            if (variable.DataType is ArrayType)
            {
                derivedVariableNode = GetArrayVariableNode(parentNode, variable);
            }
            else if (variable.DataType is DerivedType)
            {
                string source = GetTreeNodeItemSource(parentNode);
                if (TryGetDUTMemberVariables(variable.DataType.ToString(), out ObservableCollection<Variable> memberVariables))
                {
                    derivedVariableNode = GetElementNode(source, variable.Name, variable.DataType.ToString(), GetDerivedOrArrayTypeMemberVariables(memberVariables));
                }
            }
            return derivedVariableNode;
        }

        /// <summary>
        /// Adds one element node per index of the first dimension, each expanded with the struct's
        /// derived or array members. Higher dimensions are not enumerated here.
        /// </summary>
        private void AddArrayOfDUTElementNodes(string nodeSource, VariableCollectionTreeNodeItem arrayVariableNode, Variable arrayVariable, ObservableCollection<Variable> memberVariables)
        {
            VariableCollectionTreeNodeItem elementNode = null;
            var derivedOrArrayTypeMemberVariables = GetDerivedOrArrayTypeMemberVariables(memberVariables);
            var arrayType = arrayVariable.DataType as ArrayType;
            for (int i = arrayType.DimensionList[0].Lower; i <= arrayType.DimensionList[0].Upper; i++)
            {
                elementNode = GetElementNode(nodeSource, $"{arrayVariable.Name}[{i}]", arrayType.BaseType.ToString(), derivedOrArrayTypeMemberVariables);
                arrayVariableNode.Children.Add(elementNode);
            }
        }

        /// <summary>
        /// Builds a DUT node and recursively adds child nodes for its derived or array members.
        /// Each child takes its path from this node, so a member of "arr[0]" under "GVL" gets the
        /// Source "GVL.arr[0]".
        /// </summary>
        private VariableCollectionTreeNodeItem GetElementNode(string nodeSource, string variableName, string dataType, IEnumerable<Variable> memberVariables)
        {
            var elementNode = new VariableCollectionTreeNodeItem(variableName, "DUT", dataType.ToString(), nodeSource);
            foreach (var member in memberVariables)
            {
                VariableCollectionTreeNodeItem memberNode = GetDerivedTypeNode(elementNode, member);

                if (memberNode != null)
                {
                    elementNode.Children.Add(memberNode);
                }
            }
            return elementNode;
        }

        /// <summary>
        /// Succeeds only when the name is a struct or union DUT with at least one member. It
        /// returns the type's own member collection; the result is null on failure.
        /// </summary>
        private bool TryGetDUTMemberVariables(string variableType, out ObservableCollection<Variable> result)
        {
            result = null;
            if (ProgrammingProject.TryGetDut(variableType, out DataType dataType))
            {
                if (ProgrammingProject.IsStructDefined(variableType))
                {
                    if ((dataType.BaseType as StructType) is StructType structTypeVariable
                        && structTypeVariable.StructBody.Any())
                    {
                        result = structTypeVariable.StructBody;
                        return true;
                    }
                }
                else if (ProgrammingProject.IsUnionDefined(variableType))
                {
                    if ((dataType.BaseType as UnionType) is UnionType unionTypeVariable
                        && unionTypeVariable.UnionBody.Any())
                    {
                        result = unionTypeVariable.UnionBody;
                        return true;
                    }
                }
            }

            return false;
        }

        private static string GetTreeNodeItemSource(VariableCollectionTreeNodeItem parentNode)
        {
            // Joins the parent path and name. For example, Source "Main" with Name "fb1" gives
            // "Main.fb1", and an empty Source gives just the name.
            return !string.IsNullOrEmpty(parentNode.Source) ? parentNode.Source + "." + parentNode.Name : parentNode.Name;
        }

        private static IEnumerable<Variable> GetDerivedOrArrayTypeMemberVariables(IEnumerable<Variable> memberVariables)
        {
            // Evaluated lazily, so each enumeration re-reads the member collection.
            return memberVariables.Where(m => m.DataType is DerivedType || m.DataType is ArrayType);
        }
    }
}
