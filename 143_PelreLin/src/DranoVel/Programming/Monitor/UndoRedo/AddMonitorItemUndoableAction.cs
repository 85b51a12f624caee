/*
 * Undoable action that puts a batch of monitor items into a monitor table's row list in one of
 * three ways: appending them, inserting them before a selected row, or replacing the selected row
 * with them. Each way checks the 1000-row cap before changing anything. The replace path records
 * the selected row's position, so undo can remove the new items and put the replaced row back
 * where it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Monitor.UndoRedo
{
    using PelreLin.DranoVel.Programming.Monitor.GUI;

    public class AddMonitorItemUndoableAction : AbstractUndoableAction
    {
        #region Fields

        private Func<bool> focusView;

        private readonly int MONITORITEMMAX = 1000;

        private MonitorTableViewModel vm;

        /// <summary>
        /// This is the position the selected row had before an edit replaced it. A value of -1
        /// means no row was replaced, so undo only removes the added items.
        /// </summary>
        private int selectRowIndex = -1;

        private List<MonitorItem> addTable;

        private object oldValue;

        private MonitorItem selectedRow;

        private bool isEdit;

        private bool isAddMode;

        #endregion

        #region Constructors and Destructors

        public AddMonitorItemUndoableAction(MonitorTableViewModel vm, MonitorItem selectedRow, 
            List<MonitorItem> addTable, bool isEdit, bool isAddMode)
        {
            this.vm = vm;

            this.addTable = addTable;

            this.selectedRow = selectedRow;

            this.isEdit = isEdit;

            this.isAddMode = isAddMode;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Edit takes priority over add mode. With neither flag set, the items are inserted before
        /// the selected row.
        /// </summary>
        protected override void ExecuteCore()
        {
            if (isEdit)
            {
                EditItem(true);
            }
            else if (isAddMode)
            {
                AddItem(true);
            }
            else
            {
                InsertItem(true);
            }
        }

        protected override void UnExecuteCore()
        {
            if (isEdit)
            {
                EditItem(false);
            }
            if (isAddMode)
            {
                AddItem(false);
            }
            else
            {
                InsertItem(false);
            }
        }

        private void AddItem(bool isRedo)
        {
            if (isRedo)
            {
                // The batch is added all or nothing. With 995 rows, a batch of 5 gives 1000 and is
                // added, while a batch of 6 adds none.
                if (this.vm.MonitorTable.Count + this.addTable.Count <= MONITORITEMMAX)
                {
                    foreach (MonitorItem item in this.addTable)
                    {
                        this.vm.MonitorTable.Add(item);
                    }
                }
            }
            else
            {
                foreach (MonitorItem item in this.addTable)
                {
                    this.vm.MonitorTable.Remove(item);
                }
            }
        }

        private void InsertItem(bool isRedo)
        {
            if (isRedo)
            {
                if (this.selectedRow != null)
                {
                    // Inserting at the selected row's own index pushes that row down, and
                    // increasing the index keeps the batch in order. With the selected row at 3
                    // and two items, the items land at 3 and 4 and the selected row moves to 5.
                    // Subtracting the batch size then focuses and selects the first new item.
                    this.selectRowIndex = this.vm.MonitorTable.IndexOf(this.selectedRow);

                    int index = this.selectRowIndex;

                    if (this.vm.MonitorTable.Count + this.addTable.Count <= MONITORITEMMAX)
                    {
                        foreach (MonitorItem item in this.addTable)
                        {
                            this.vm.MonitorTable.Insert(index, item);
                            index++;
                        }
                        this.vm.FocusedRow = this.vm.MonitorTable[this.vm.MonitorTable.IndexOf(this.selectedRow) - this.addTable.Count];
                        this.vm.SelectedRow = this.vm.MonitorTable[this.vm.MonitorTable.IndexOf(this.selectedRow) - this.addTable.Count];
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Without a selected row, the batch is appended instead.
                    this.AddItem(isRedo);
                }
            }
            else
            {
                if (this.selectedRow != null)
                {
                    foreach (MonitorItem item in this.addTable)
                    {
                        this.vm.MonitorTable.Remove(item);
                    }
                }
                else
                {
                    this.AddItem(isRedo);
                }
            }
        }

        private void EditItem(bool isRedo)
        {
            if (isRedo)
            {
                this.selectRowIndex = this.vm.MonitorTable.IndexOf(this.selectedRow);

                int index = this.selectRowIndex;

                if (index == -1)
                {
                    this.AddItem(isRedo);
                    return;
                }

                // The selected row is about to be removed, so it is not counted: a full table of
                // 1000 rows can still take a one-item replacement.
                if (this.vm.MonitorTable.Count - 1 + this.addTable.Count <= MONITORITEMMAX)
                {
                    foreach (MonitorItem item in this.addTable)
                    {
                        this.vm.MonitorTable.Insert(index, item);
                        index++;
                    }
                    this.vm.FocusedRow = this.vm.MonitorTable[this.vm.MonitorTable.IndexOf(this.selectedRow) - this.addTable.Count];
                    this.vm.MonitorTable.Remove(this.selectedRow);
                }
                else
                {
                    // When the table is already full and the batch has more than one item, only
                    // the first item replaces the selected row. In any other overflow nothing
                    // changes, and -1 records that no row was replaced.
                    if (this.vm.MonitorTable.Count == MONITORITEMMAX)
                    {
                        this.vm.MonitorTable.Insert(index, this.addTable.First());
                        this.vm.FocusedRow = this.vm.MonitorTable[this.vm.MonitorTable.IndexOf(this.selectedRow) - 1];
                        this.vm.MonitorTable.Remove(this.selectedRow);
                    }
                    else
                    {
                        this.selectRowIndex = -1;
                        return;
                    }
                }
            }
            else
            {
                // Undo puts the replaced row back at its old index first, then removes the added
                // items. With the selected row at 4 and two items, the items sat at 4 and 5;
                // reinserting at 4 shifts them to 5 and 6 before they are removed.
                if (this.selectRowIndex != -1)
                {
                    this.vm.MonitorTable.Insert(this.selectRowIndex, this.selectedRow);

                    foreach (MonitorItem item in this.addTable)
                    {
                        this.vm.MonitorTable.Remove(item);
                    }
                }
                else
                {
                    foreach (MonitorItem item in this.addTable)
                    {
                        this.vm.MonitorTable.Remove(item);
                    }
                }
            }
        }
        #endregion
    }
}
