/*
 * Undoable deletion for a monitor table, in one of two modes fixed at construction. The action
 * either removes rows from the table or, while a cell is being edited, deletes or undoes inside
 * the DevExpress text editor that was active. For row deletion, execute records the row that
 * followed each deleted item. Undo then reinserts each item before its recorded row, in reverse
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Monitor.UndoRedo
{
    using PelreLin.DranoVel.Programming.Monitor.GUI;

    using DevExpress.Xpf.Editors;

    public partial class DelMonitorItemUndoableAction : AbstractUndoableAction
    {
        #region Fields

        private MonitorTableViewModel vm;

        private List<MonitorItem> deleteList;

        /// <summary>
        /// The editor is captured from the view model when the action is created, so undo and redo
        /// act on that same editor.
        /// </summary>
        public object ActiveEditor;

        private bool IsEditing;

        /// <summary>
        /// This list is kept parallel to deleteList, with one entry per item. Each entry is the row
        /// that followed the deleted row, or null when the row was last, the table became empty, or
        /// the item has a parent node and was not removed.
        /// </summary>
        private List<MonitorItem> NextDeviceList;

        #endregion

        #region Constructors and Destructors

        public DelMonitorItemUndoableAction(MonitorTableViewModel vm, List<MonitorItem> deleteList, bool IsEditing)
        {
            this.vm = vm;

            this.deleteList = deleteList;

            this.IsEditing = IsEditing;

            this.ActiveEditor = vm.ActiveEditor;

            this.NextDeviceList = new List<MonitorItem>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a sorted copy and leaves the passed array unchanged.
        /// </summary>
        private int[] ReturnSorted(int[] secondArr)
        {
            int[] sortedArr = new int[secondArr.Length];

            for (int i = 0; i < secondArr.Length; i++)
            {
                sortedArr[i] = secondArr[i];
            }

            Array.Sort(sortedArr);

            return sortedArr;
        }

        #endregion
    }

    public partial class DelMonitorItemUndoableAction : AbstractUndoableAction
    {
        #region Methods

        protected override void ExecuteCore()
        {
            if (this.IsEditing == false)
            {
                if (deleteList != null)
                {
                    var deviceRowIndex = -1;

                    foreach (var device in this.deleteList)
                    {
                        if (!device.HasParentNode)
                        {
                            // With rows A, B, C, deleting B records index 1. After the removal C
                            // sits at 1 and is stored as B's follower, while deleting C would
                            // store null.
                            deviceRowIndex = this.vm.MonitorTable.IndexOf(device);

                            this.vm.MonitorTable.Remove(device);

                            if (this.vm.MonitorTable.Count > 0)
                            {
                                if (this.vm.MonitorTable.Count > deviceRowIndex)
                                {
                                    this.NextDeviceList.Add(this.vm.MonitorTable.ElementAt(deviceRowIndex));
                                }
                                else
                                {
                                    this.NextDeviceList.Add(null);
                                }
                            }
                            else
                            {
                                this.NextDeviceList.Add(null);
                            }
                        }
                        else
                        {
                            this.NextDeviceList.Add(null);
                        }
                    }
                }
            }
            else
            {
                if (this.ActiveEditor is TextEditBase)
                {
                    (this.ActiveEditor as TextEditBase).Delete();
                }
            }
        }

        protected override void UnExecuteCore()
        {
            if (this.IsEditing == false)
            {
                if (deleteList != null)
                {
                    // Walking backwards restores later deletions first, so each recorded follower
                    // is back in the table before an earlier item is placed in front of it.
                    // Deleting B then C from A, B, C, D records C and D; undo puts C before D,
                    // then B before C.
                    for (var i = deleteList.Count - 1; i >= 0; i--)
                    {
                        if (!deleteList[i].HasParentNode)
                        {
                            if (NextDeviceList[i] != null)
                            {
                                int vtIndex = this.vm.MonitorTable.IndexOf(this.NextDeviceList.ElementAt(i));

                                this.vm.MonitorTable.Insert(vtIndex, this.deleteList[i]);
                            }
                            else
                            {
                                // A null follower means the item belongs at the end.
                                this.vm.MonitorTable.Add(this.deleteList[i]);
                            }
                        }
                    }
                }
            }
            else
            {
                if (this.ActiveEditor is TextEditBase)
                {
                    (this.ActiveEditor as TextEditBase).Undo();
                }
            }
        }

        #endregion
    }
}
