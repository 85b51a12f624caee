/*
 * Works the monitor table behind a device document panel: it reorders rows, sends rising and
 * falling triggers for the selected address, switches between add and insert editing, and adds,
 * inserts, edits, deletes, cuts, copies and pastes rows. Row changes that alter the table are
 * recorded as undoable actions on UndoableActionManager, and an add, insert or paste is refused
 * when the result would exceed MONITORITEMMAX. MonitorTable, SelectedRows, SelectedRow and
 * IsEditing are shared by all of these. When IsEditing is true, delete, cut, copy and paste go to
 * the active text editor instead of the rows. Adding and editing open a modal popup whose view
 * model reports back through OnMonitorTable.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.UndoRedo;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    public partial class MonitorTableViewModel : DeviceDocumentPanelViewModel, ICommandRerouter, IFindReplace, IObserver
    {
        #region --Down-

        /// <summary>
        /// Moves the selection one row down by swapping each selected row with the row below it; no
        /// row moves if the block already touches the bottom of the table.
        /// </summary>
        private void DownExecute()
        {
            // Two or more selected rows take the index-based path; otherwise the single
            // SelectedRow is moved.
            if (SelectedRows.Count >= 2)
            {
                List<int> selectedRowsIndex = new List<int>();
                SelectedRows.ForEach(x =>
                {
                    var target = MonitorTable.IndexOf(x);
                    selectedRowsIndex.Add(target);
                });
                // Sorting ascending makes Last() the highest selected index; if that is the final
                // row the whole selection stays where it is, even when the other selected rows
                // could still move.
                selectedRowsIndex = selectedRowsIndex.OrderBy(x => x).ToList();
                if (selectedRowsIndex.Last() != MonitorTable.Count() - 1)
                {
                    // Rows must move from the bottom up. For [A,B,C,D,E] with C and D selected,
                    // descending order gives [A,B,C,E,D] and then [A,B,E,C,D]; ascending order
                    // would carry C past D and end as [A,B,D,E,C].
                    selectedRowsIndex = selectedRowsIndex.OrderByDescending(x => x).ToList();

                    selectedRowsIndex.ForEach(i =>
                    {
                        var removedItem = MonitorTable[i];
                        MonitorTable.RemoveAt(i);
                        MonitorTable.Insert(i + 1, removedItem);
                    });

                    // The selection is rebuilt from the new positions i+1, so the same items stay
                    // selected after the remove and insert calls.
                    SelectedRows.Clear();
                    selectedRowsIndex.ForEach(i =>
                    {
                        var item = MonitorTable[i + 1];
                        SelectedRows.Add(item);
                    });
                }
            }
            else
            {
                // Single-row path; with no selected row or the last row selected, nothing changes.
                var item = SelectedRow;
                var monitorIndex = MonitorTable.IndexOf(item);
                if (monitorIndex != MonitorTable.Count - 1 && SelectedRow != null)
                {
                    var addItem = MonitorTable[monitorIndex];
                    MonitorTable.RemoveAt(monitorIndex);
                    MonitorTable.Insert(monitorIndex + 1, addItem);

                    // Both the selected and the focused row follow the moved item to its new
                    // index.
                    SelectedRow = MonitorTable[monitorIndex + 1];
                    FocusedRow = MonitorTable[monitorIndex + 1];
                }
            }
        }

        #endregion --Down-

        #region --RisingTrigger--

        /// <summary>
        /// Asks the controller to register a rising trigger on the selected row's address, only
        /// when CanBeTrigger is set; if the device, adaptor or process manager is null the call is
        /// skipped without notice.
        /// </summary>
        private void RisingTriggerExecute()
        {
            if (this.CanBeTrigger)
            {
                DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterRisingTrigger(SelectedRow.Address);
            }
        }

        #endregion --RisingTrigger--

        #region --FallingTrigger--

        /// <summary>
        /// Same as the rising trigger but registers a falling trigger on the selected row's
        /// address.
        /// </summary>
        private void FallingTriggerExecute()
        {
            if (this.CanBeTrigger)
            {
                DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterFallingTrigger(SelectedRow.Address);
            }
        }

        #endregion --FallingTrigger--

        #region --SelectAll--

        /// <summary>
        /// Replaces the current selection with every row of the table, then runs
        /// CheckSelectRowCanForce for the new selection.
        /// </summary>
        private void SelectAllExecute()
        {
            SelectedRows.Clear();

            foreach (var item in MonitorTable)
            {
                SelectedRows.Add(item);
            }

            CheckSelectRowCanForce();
        }

        #endregion --SelectAll--

        #region --ChangeMode--

        /// <summary>
        /// Swaps the two mode flags, so as long as exactly one of them is true the mode toggles;
        /// the label text and ProgramEditMode are then brought in line with the new flags.
        /// </summary>
        private void ChangeModeExecute()
        {
            var temp = IsAddMode;
            IsAddMode = IsInsertMode;
            IsInsertMode = temp;
            ChangeModeStateText();
            ProgramEditMode = (IsAddMode == true ? CMS_EDIT_MODE.OP_ADD : CMS_EDIT_MODE.OP_INSERT);
        }

        /// <summary>
        /// Forces insert mode whatever the current state is, then refreshes the label and
        /// ProgramEditMode.
        /// </summary>
        public void InsertModeExecute()
        {
            IsAddMode = false;
            IsInsertMode = true;
            ChangeModeStateText();
            ProgramEditMode = (IsAddMode == true ? CMS_EDIT_MODE.OP_ADD : CMS_EDIT_MODE.OP_INSERT);
        }

        /// <summary>
        /// Forces add mode; the ternary tests IsInsertMode here but gives the same OP_ADD result as
        /// the other mode methods.
        /// </summary>
        public void AddModeExecute()
        {
            IsAddMode = true;
            IsInsertMode = false;
            ChangeModeStateText();
            ProgramEditMode = (IsInsertMode == true ? CMS_EDIT_MODE.OP_INSERT : CMS_EDIT_MODE.OP_ADD);
        }

        /// <summary>
        /// CurrentMode holds the localized label, which MTMode_SelChange later matches against the
        /// combo items.
        /// </summary>
        private void ChangeModeStateText()
        {
            if (IsAddMode)
            {
                CurrentMode = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_AddMode");
            }
            else
            {
                CurrentMode = UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_InsertMode");
            }
        }

        /// <summary>
        /// Reads the mode back from the combo text: only a match at index 0, the add-mode string,
        /// selects add mode, and any other result, including -1 when CurrentMode matches neither
        /// entry, selects insert mode.
        /// </summary>
        private void MTMode_SelChange()
        {
            // The combo source is rebuilt before the lookup so the comparison uses the strings of
            // the current language.
            MTModeComboSrc = InitialMTModeComboSrc();
            if (MTModeComboSrc.IndexOf(CurrentMode) == 0)
            {
                IsAddMode = true;
                IsInsertMode = false;
            }
            else
            {
                IsAddMode = false;
                IsInsertMode = true;
            }
            ProgramEditMode = (IsAddMode == true ? CMS_EDIT_MODE.OP_ADD : CMS_EDIT_MODE.OP_INSERT);
        }

        /// <summary>
        /// Item order matters: index 0 must be the add-mode text and index 1 the insert-mode text,
        /// as MTMode_SelChange relies on it.
        /// </summary>
        private ObservableCollection<string> InitialMTModeComboSrc()
        {
            return new ObservableCollection<string>()
                {
                    UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_AddMode"),
                    UIFrameworkManager.LanguageManager.GetString("CMS_MonitorTable_InsertMode"),
                };
        }

        #endregion --ChangeMode--

        #region --AddItem--

        /// <summary>
        /// Appends a batch of rows at the end of the table. The whole batch is accepted or rejected
        /// at once: with 5 rows present and 3 to add, 8 must not exceed MONITORITEMMAX, otherwise
        /// no row is added and an error box is shown.
        /// </summary>
        private void AddItem(List<MonitorItem> addTable)
        {
            if (MonitorTable.Count + addTable.Count <= MONITORITEMMAX)
            {
                // The add flag stays on for the whole loop, so each sub-comment stored for a row's
                // variable and each address assignment happen while the manager knows rows are
                // being added.
                VarSubCmtManager.SetIsAddMonitorItem(true);
                foreach (var monitorItem in addTable)
                {
                    Variable variable = GetVariableByMonitorItem(monitorItem);
                    if (variable != null)
                    {
                        VarSubCmtManager.SetVarSubCommentTemp(variable);
                    }
                    // Every row gets an address, whether or not a variable was found for it.
                    AssignAddress(monitorItem);
                }
                VarSubCmtManager.SetIsAddMonitorItem(false);

                // The null argument takes the place of the selected row that InsertItem and
                // EditItem pass, and the whole batch forms one undo step.
                UndoableActionManager.RecordAction(new AddMonitorItemUndoableAction(this, null, addTable, false, true));

                // Send down new monitor to UC
                if (this.DeviceInfoObject.IsOnline)
                {
                    // An offline device skips this, so the register list is only sent while
                    // connected.
                    this.SendVisableRegisterToAdaptor();
                }
            }
            else
            {
                MessageBoxService.Show(string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OVER"), MONITORITEMMAX), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
            }
        }

        #endregion --AddItem--

        #region --InsertItem--

        /// <summary>
        /// Inserts the batch at the selected row through one undo step. With no selected row the
        /// call falls back to AddItem. This path does not run the sub-comment, address and
        /// online-send steps that AddItem runs.
        /// </summary>
        private void InsertItem(List<MonitorItem> addTable)
        {
            if (SelectedRow != null)
            {
                var item = SelectedRow;
                var monitorIndex = MonitorTable.IndexOf(item);

                // Same limit rule as AddItem: the table size plus the batch size must not exceed
                // MONITORITEMMAX.
                if (MonitorTable.Count + addTable.Count <= MONITORITEMMAX)
                {
                    UndoableActionManager.RecordAction(new AddMonitorItemUndoableAction(this, item, addTable, false, false));
                }
                else
                {
                    MessageBoxService.Show(string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OVER"), MONITORITEMMAX), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                }
            }
            else
            {
                AddItem(addTable);
            }
        }

        #endregion --InsertItem--

        #region --EditItem--

        /// <summary>
        /// Replaces the selected row with the batch through an undo step whose fourth argument is
        /// true; with no selected row nothing happens.
        /// </summary>
        private void EditItem(List<MonitorItem> addTable)
        {
            if (SelectedRow != null)
            {
                var item = SelectedRow;
                var monitorIndex = MonitorTable.IndexOf(item);

                // Normal case: the table stays within MONITORITEMMAX after the batch is counted
                // in.
                if (MonitorTable.Count + addTable.Count <= MONITORITEMMAX)
                {
                    UndoableActionManager.RecordAction(new AddMonitorItemUndoableAction(this, item, addTable, true, false));

                }
                else if (MonitorTable.Count == MONITORITEMMAX)
                {
                    UndoableActionManager.RecordAction(new AddMonitorItemUndoableAction(this, item, addTable, true, false));
                }
                else
                {
                    MessageBoxService.Show(string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OVER"), MONITORITEMMAX), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                }
            }
        }

        #endregion --EditItem--

        #region --Del--

        /// <summary>
        /// Outside cell editing, deletes all selected rows as one undo step; inside cell editing,
        /// deletes text in the active editor when it is a TextEditBase.
        /// </summary>
        public void DelExecute()
        {
            if (!IsEditing)
            {
                if (SelectedRows != null)
                {
                    // The selection is copied into a new list so the recorded action keeps its
                    // rows if SelectedRows later changes.
                    var deleteItems = new List<MonitorItem>(SelectedRows);
                    UndoableActionManager.RecordAction(new DelMonitorItemUndoableAction(this, deleteItems, IsEditing));
                }
            }
            else
            {
                if (ActiveEditor is TextEditBase)
                {
                    (ActiveEditor as TextEditBase).Delete();
                }
            }
        }

        #endregion --Del--

        #region --DelInputValue--

        /// <summary>
        /// Clears the set value and enum text of each selected row, leaving BOOL-typed rows alone;
        /// rows with no data type are cleared too. Nothing happens while a cell is being edited.
        /// </summary>
        public void DelInputValueExecute()
        {
            if (!IsEditing)
            {
                if (SelectedRows != null)
                {
                    // Iterates over a copy, so changes to SelectedRows while values are cleared do
                    // not break the loop.
                    foreach (var item in new List<MonitorItem>(SelectedRows))
                    {
                        if (item.DataType != null)
                        {
                            // The type is matched by its string form, so only a type whose
                            // ToString() is exactly "BOOL" is skipped.
                            if (item.DataType.ToString() != "BOOL")
                            {
                                item.SettingValue(string.Empty, true);
                                item.EnumTypeString = "";
                            }
                        }
                        else
                        {
                            item.SettingValue(string.Empty, true);
                            item.EnumTypeString = "";
                        }
                    }
                }
            }
        }

        #endregion --DelInputValue--

        #region --Cut--

        /// <summary>
        /// Cut is Copy followed by Del, so the removal goes through the undo manager like a normal
        /// delete; while editing it cuts text in the active editor instead.
        /// </summary>
        public void CutExecute()
        {
            if (!IsEditing)
            {
                CopyExecute();
                DelExecute();
            }
            else
            {
                if (ActiveEditor is TextEditBase)
                {
                    (ActiveEditor as TextEditBase).Cut();
                }
            }
        }

        #endregion --Cut--

        #region --Copy--

        /// <summary>
        /// Puts the selected rows on the clipboard as TempMonitorItem snapshots under a custom
        /// format; while editing, copies text from the active editor instead.
        /// </summary>
        public void CopyExecute()
        {
            if (!IsEditing)
            {
                // The clipboard is emptied first, so with no selected rows it stays empty rather
                // than keeping older data.
                Clipboard.Clear();
                CheckSelectRowCanForce();

                if (SelectedRows != null)
                {
                    var copyItem = new ObservableCollection<MonitorItem>(SelectedRows);
                    IDataObject dataObject = new System.Windows.DataObject();

                    ObservableCollection<TempMonitorItem> tempMoniterItems = new ObservableCollection<TempMonitorItem>();
                    foreach (MonitorItem monitor in copyItem)
                    {
                        // Rows that are themselves being edited are left out of the copy.
                        if (monitor.IsEditing == false)
                        {
                            string dataType = string.Empty;
                            // Rows without a data type, such as blank rows, get an empty type
                            // string; DataType and IsLock become strings, which keeps the snapshot
                            // free of project types.
                            if (monitor.DataType != null)
                            {
                                dataType = monitor.DataType.ToString();
                            }

                            TempMonitorItem item = new TempMonitorItem()
                            {
                                Source = monitor.Source,
                                Name = monitor.Name,
                                Address = monitor.Address,
                                DataType = dataType,
                                Value = monitor.Value,
                                DisplayFormat = monitor.DisplayFormat,
                                DisplayBit = monitor.DisplayBit,
                                SetValue = monitor.SetValue,
                                Comment = monitor.Comment,
                                ImagePath = monitor.ImagePath,
                                IsLock = monitor.IsLock.ToString(),
                                IsCheck = monitor.IsCheck,
                                IsDutParent = monitor.IsDutParent,
                                SizeUnit = monitor.SizeUnit,
                                DateTypeIndex = monitor.DateTypeIndex,
                                IsReadOnly = monitor.IsReadOnly,
                                DataTypeString = monitor.DataTypeString.ToString(),
                            };
                            tempMoniterItems.Add(item);
                        }
                    }

                    // Both the snapshot list and the data object are built for every copy, even
                    // when no row passed the editing filter.
                    dataObject.SetData(TempMonitorItem.TempMonitorItemCopyFormat, tempMoniterItems);
                    // With the second argument true, WPF leaves the data on the clipboard after
                    // the application exits.
                    Clipboard.SetDataObject(dataObject, true);
                }
            }
            else
            {
                if (ActiveEditor is TextEditBase)
                {
                    (ActiveEditor as TextEditBase).Copy();
                }
            }
        }

        /// <summary>
        /// Reads the clipboard and calls itself again when the read throws; with retry = 1 there
        /// are at most two attempts, and null is returned if both fail.
        /// </summary>
        private IDataObject TryGetClipboardDataObject(int retry = 1)
        {
            IDataObject dataObject = null;
            try
            {
                dataObject = Clipboard.GetDataObject();
            }
            catch (Exception)
            {
                if (retry > 0)
                {
                    dataObject = TryGetClipboardDataObject(retry: retry - 1);
                }
            }

            return dataObject;
        }

        #endregion --Copy--

        #region --Paste--

        /// <summary>
        /// Pastes rows from the clipboard as one undo step. The clipboard is read twice: once to
        /// count the rows that would be accepted, for the limit check, and again to build the
        /// items. Both passes use the same accept rule, so the count matches the rows built.
        /// </summary>
        public void PasteExecute()
        {
            if (!IsEditing)
            {
                // The limit check uses only the rows that will be accepted, so rows with an
                // unknown type do not count toward MONITORITEMMAX.
                int addingCount = GetMonitoringItemsCountFromClipboard();
                if (CheckMonitoringItemLimit(addingCount))
                {
                    IDataObject data = TryGetClipboardDataObject(retry: 1);
                    if (data != null)
                    {
                        if (data.GetDataPresent(TempMonitorItem.TempMonitorItemCopyFormat))
                        {
                            ObservableCollection<TempMonitorItem> tempItems = data.GetData(TempMonitorItem.TempMonitorItemCopyFormat) as ObservableCollection<TempMonitorItem>;
                            if (tempItems != null)
                            {
                                List<MonitorItem> pastedMonitorItems = new List<MonitorItem>();
                                foreach (TempMonitorItem tempItem in tempItems)
                                {
                                    if (tempItem != null)
                                    {
                                        // A row with no name is a blank row; its set value is
                                        // turned into a boolean text: "0" becomes "False", "1"
                                        // becomes "True", and anything else becomes empty.
                                        if (string.IsNullOrEmpty(tempItem.Name))
                                        {
                                            //空白列
                                            string setValue = string.Empty;
                                            if (tempItem.SetValue == "0")
                                            {
                                                setValue = "False";
                                            }
                                            else if (tempItem.SetValue == "1")
                                            {
                                                setValue = "True";
                                            }
                                            MonitorItem monitorItem = GetMonitorItemFromTempMonitorItem(tempItem);
                                            // The comment of a blank row comes straight from the
                                            // clipboard, since there is no variable to look it up
                                            // from.
                                            monitorItem.Comment = tempItem.Comment;
                                            monitorItem.SetValue = setValue;
                                            pastedMonitorItems.Add(monitorItem);
                                        }
                                        else
                                        {
                                            //變數列
                                            BaseType baseType;
                                            // A variable row is kept only if its type string
                                            // parses to a variable-table type; if it does not, the
                                            // row is dropped without a message.
                                            if (this.ProgrammingProject.ProgrammingFactory.VarTypeParser.TryGetVariableTableType(tempItem.DataType, out baseType))
                                            {
                                                MonitorItem monitorItem = GetMonitorItemFromTempMonitorItem(tempItem);
                                                monitorItem.DataType = baseType;
                                                // The comment is refreshed from the project when the
                                                // same variable still exists there; otherwise the
                                                // copied comment is kept.
                                                monitorItem.Comment = GetVariableComment(tempItem);
                                                pastedMonitorItems.Add(monitorItem);
                                            }
                                        }
                                    }
                                }
                                // The action is recorded even if every row was dropped and the
                                // list is empty.
                                UndoableActionManager.RecordAction(new AddMonitorItemUndoableAction(this, null, pastedMonitorItems, false, true));
                            }
                        }
                    }
                }
            }
            else
            {
                if (ActiveEditor is TextEditBase)
                {
                    (ActiveEditor as TextEditBase).Paste();
                }
            }
        }

        /// <summary>
        /// Rebuilds a MonitorItem from a snapshot. Comment, SetValue, DataType and IsLock are not
        /// carried over here; PasteExecute sets Comment on both kinds of row, SetValue on blank
        /// rows and DataType on variable rows.
        /// </summary>
        private MonitorItem GetMonitorItemFromTempMonitorItem(TempMonitorItem tempItem)
        {
            MonitorItem monitor = new MonitorItem(this.ProgrammingProject, this.UndoableActionManager)
            {
                Source = tempItem.Source,
                Address = tempItem.Address,
                Name = tempItem.Name,
                ImagePath = tempItem.ImagePath,
                Value = tempItem.Value,
                DisplayFormat = tempItem.DisplayFormat,
                IsCheck = tempItem.IsCheck,
                SizeUnit = tempItem.SizeUnit,
                DateTypeIndex = tempItem.DateTypeIndex,
                DataTypeString = tempItem.DataTypeString,
                IsDutParent = tempItem.IsDutParent,
                IsReadOnly = tempItem.IsReadOnly,
                DisplayBit = tempItem.DisplayBit,
            };
            return monitor;
        }

        /// <summary>
        /// Counts the clipboard rows PasteExecute would accept: every row with no name plus every
        /// named row whose type string parses; returns 0 when the clipboard cannot be read or holds
        /// no monitor rows.
        /// </summary>
        private int GetMonitoringItemsCountFromClipboard()
        {
            int retCount = 0;
            IDataObject data = TryGetClipboardDataObject(retry: 1);
            if (data != null)
            {
                if (data.GetDataPresent(TempMonitorItem.TempMonitorItemCopyFormat))
                {
                    ObservableCollection<TempMonitorItem> tempItems = data.GetData(TempMonitorItem.TempMonitorItemCopyFormat) as ObservableCollection<TempMonitorItem>;
                    if (tempItems != null)
                    {
                        foreach (TempMonitorItem tempItem in tempItems)
                        {
                            if (string.IsNullOrEmpty(tempItem.Name))
                            {
                                //空白列
                                retCount++;
                            }
                            else
                            {
                                //變數列
                                BaseType baseType;
                                if (this.ProgrammingProject.ProgrammingFactory.VarTypeParser.TryGetVariableTableType(tempItem.DataType, out baseType))
                                {
                                    retCount++;
                                }
                            }
                        }
                    }
                }
            }
            return retCount;
        }

        /// <summary>
        /// Returns false and shows the over-limit error when adding addingCount rows would exceed
        /// MONITORITEMMAX. Reaching the limit exactly is allowed.
        /// </summary>
        private bool CheckMonitoringItemLimit(int addingCount)
        {
            if (MonitorTable.Count + addingCount > MONITORITEMMAX)
            {
                MessageBoxService.Show(string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OVER"), MONITORITEMMAX), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the project's current comment for a pasted variable row. It looks up the POU named
        /// in Source; if one is found, its local sheet and the globals are searched, otherwise only
        /// the globals. The project comment is used only when the found variable matches on sheet
        /// name, variable name and type string and has a non-null comment. Any exception is
        /// swallowed and the clipboard comment is returned.
        /// </summary>
        private string GetVariableComment(TempMonitorItem monitorItem)
        {
            string itemComment = monitorItem.Comment;
            try
            {
                Variable variable = null;
                POU pou = null;
                if (this.ProgrammingProject != null)
                {
                    this.ProgrammingProject.TryGetPouByName(monitorItem.Source, out pou);
                    if (pou != null)
                    {
                        this.ProgrammingProject.TryGetVarInLocalAndGlobal(pou.GetVarWorkSheet() as LocalVarWorkSheet, monitorItem.Name, out variable);
                    }
                    else
                    {
                        this.ProgrammingProject.TryGetVarInLocalAndGlobal(null, monitorItem.Name, out variable);
                    }
                    if (variable != null)
                    {
                        if (variable.VarWorkSheetName == monitorItem.Source && variable.Name == monitorItem.Name && variable.DataType.ToString() == monitorItem.DataType)
                        {
                            if (variable.Comment != null)
                            {
                                itemComment = variable.Comment;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return itemComment;
        }
        #endregion --Paste--

        /// <summary>
        /// AddMonitor 的指令
        /// </summary>
        public void AddMonitorExecute()
        {
            // Opens the add dialog with no preselected variables and no table arguments.
            AddMonitorExecuteCore();
        }

        /// <summary>
        /// 提供指定要add的變數
        /// </summary>
        public void AddMonitorExecuteCore(List<VariableModel>? selectedVars = null, MonitorTableArgs? args = null)
        {
            // Adding is refused while the project has a circular dependency among DUTs or among
            // function-block POUs; for the POU case the first error's description is shown.
            if (ProjectCircularChecker.CheckHasCircularDenpendencyInDut(ProgrammingProject, out IEnumerable<ErrorMessage> dedErrors))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_E_ObjectRecursion"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                return;
            }

            if (ProjectCircularChecker.CheckHasCircularDenpendencyInFbPou(ProgrammingProject, out IEnumerable<ErrorMessage> fbErrors))
            {
                MessageBoxService.Show(fbErrors.First().Description, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                return;
            }

            // The add dialog uses view mode 0, the key-driven add uses mode 1, and
            // EditMonitorExecute picks one of the two.
            AddMonitorItemView monitorItemView = new AddMonitorItemView(0);

            var popupWindow = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_SOURCE_SELECTION"),
                CustomContent = monitorItemView,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                ShowIcon = false,
            };

            AddMonitorItemViewModel addMonitorItemViewModel = new AddMonitorItemViewModel(this, ProgrammingProject, this.UndoableActionManager, PouTreeNodeManager, this.DeviceInfoObject.Name);

            monitorItemView.DataContext = addMonitorItemViewModel;
            addMonitorItemViewModel.AddressManager = AddressManager;
            addMonitorItemViewModel.VarAddressManager = VarAddressManager;

            // The closing handler is attached before OnMonitorTable, so on add the popup closes
            // first and then the rows reach OnMonitorTable.
            addMonitorItemViewModel.AddMonitorTableItem += p => { popupWindow.Close(); };
            addMonitorItemViewModel.AddMonitorTableItem += OnMonitorTable;
            addMonitorItemViewModel.Cancel += (s, e) => { popupWindow.Close(); };
            addMonitorItemViewModel.SelectedVars = selectedVars;
            addMonitorItemViewModel.MonitorTableArgs = args;
            // The monitor-table combo box is shown only when table arguments are passed in.
            addMonitorItemViewModel.MonitorTableComboBoxVisibility = args == null ? Visibility.Hidden : Visibility.Visible;

            // ShowDialog blocks until the popup is closed by an add or a cancel.
            popupWindow.ShowDialog();
        }

        /// <summary>
        /// Add Variable
        /// </summary>
        public void AddMonitorExecute(char key)
        {
            // Opens the add dialog with a typed character already in the register box; unlike
            // AddMonitorExecuteCore, only the DUT circular check runs here.
            if (ProjectCircularChecker.CheckHasCircularDenpendencyInDut(ProgrammingProject, out var errors))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_E_ObjectRecursion"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
                return;
            }

            AddMonitorItemView monitorItemView = new AddMonitorItemView(1);
            AddMonitorItemViewModel addMonitorItemViewModel = new AddMonitorItemViewModel(this, this.ProgrammingProject, this.UndoableActionManager, PouTreeNodeManager, DeviceInfoObject.Name);
            addMonitorItemViewModel.MonitorTableComboBoxVisibility = Visibility.Hidden;

            monitorItemView.DataContext = addMonitorItemViewModel;
            // The pressed key is appended to the register text, so the user keeps typing from that
            // first character.
            addMonitorItemViewModel.InputRegister += key.ToString();

            addMonitorItemViewModel.AddressManager = AddressManager;
            addMonitorItemViewModel.VarAddressManager = VarAddressManager;

            var popupWindow = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_SOURCE_SELECTION"),
                CustomContent = monitorItemView,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                ShowIcon = false,
            };

            // Focus is moved to the register box before the modal dialog opens.
            monitorItemView.regTextBox.Focus();

            addMonitorItemViewModel.AddMonitorTableItem += p => { popupWindow.Close(); };
            addMonitorItemViewModel.AddMonitorTableItem += OnMonitorTable;
            addMonitorItemViewModel.Cancel += (s, e) => { popupWindow.Close(); };
            popupWindow.ShowDialog();
        }

        /// <summary>
        /// 若要修改址得 重新輸入一次那個address
        /// </summary>
        public void EditMonitorExecute()
        {
            // Opens the add dialog prefilled with the selected row's address; address rows use
            // view mode 1 and variable rows mode 0.
            int iedit = 0;
            MonitorItem item = this.SelectedRow;
            if (item.IsVariable == false)
            {
                iedit = 1;
            }

            Addressing? address = null;
            string inputAddress = item.Address;

            // When the address parses and its location is marked not user-available, the box is
            // left empty so such an address is not shown for re-entry.
            AddressManager?.ValidateAddressFormat(item.Address, out address);

            if (address != null)
            {
                AddressInfo? addressInfo;
                this.AddressManager.TryGetAddressInfo(address.Location, out addressInfo);

                if (addressInfo != null)
                {
                    if (addressInfo.UserAvailable == false)
                    {
                        inputAddress = string.Empty;
                    }
                }
            }

            AddMonitorItemView monitorItemView = new AddMonitorItemView(iedit);

            var popupWindow = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_SOURCE_SELECTION"),
                CustomContent = monitorItemView,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                Owner = System.Windows.Application.Current.MainWindow,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                ShowIcon = false,
            };

            AddMonitorItemViewModel addMonitorItemViewModel = new AddMonitorItemViewModel(this, this.ProgrammingProject, this.UndoableActionManager, PouTreeNodeManager, DeviceInfoObject.Name);
            addMonitorItemViewModel.MonitorTableComboBoxVisibility = Visibility.Hidden;
            monitorItemView.DataContext = addMonitorItemViewModel;

            addMonitorItemViewModel.AddressManager = AddressManager;
            addMonitorItemViewModel.VarAddressManager = VarAddressManager;

            addMonitorItemViewModel.InputRegister += inputAddress;
            addMonitorItemViewModel.AddMonitorTableItem += p =>
            {
                // IsEditMode is set before OnMonitorTable runs, because this handler was attached
                // first, so OnMonitorTable sees the result as an edit.
                this.IsEditMode = true;
                popupWindow.Close();
            };
            addMonitorItemViewModel.AddMonitorTableItem += OnMonitorTable;
            addMonitorItemViewModel.Cancel += (s, e) => { popupWindow.Close(); };
            popupWindow.ShowDialog();
        }

        #region --ForceOn--

        /// <summary>
        /// Forcing on calls LockExecute(true) on the current selection.
        /// </summary>
        private void ForceOnExecute()
        {
            LockExecute(true);
        }

        #endregion --ForceOn--

        #region --ForceOff--

        /// <summary>
        /// Forcing off calls LockExecute(false).
        /// </summary>
        private void ForceOffExecute()
        {
            LockExecute(false);
        }

        #endregion --ForceOff--
    }
}
