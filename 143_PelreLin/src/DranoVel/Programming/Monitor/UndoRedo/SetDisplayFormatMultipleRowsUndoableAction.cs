/*
 * Applies one display format to a list of monitor rows and all their nested children, and undoes
 * it per item. Execute records each affected item's previous DisplayFormatIndex by GlobalId. Undo
 * restores those indexes and clears the record, so the next execute records afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.Programming.Monitor.UndoRedo
{

    public class SetDisplayFormatMultipleRowsUndoableAction : AbstractUndoableAction
    {
        #region Fields

        private MonitorTableViewModel vm;

        private List<MonitorItem> selectedList = new List<MonitorItem>();

        /// <summary>
        /// Only the first recorded index for a GlobalId is kept. An item reached twice, such as a
        /// selected row that is also the child of another selected row, keeps its true original.
        /// </summary>
        private Dictionary<Guid, int> undoDictionary = new Dictionary<Guid, int>();

        private DisplayFormat displayFormat;

        private bool isUndo;

        #endregion

        #region Constructors and Destructors

        public SetDisplayFormatMultipleRowsUndoableAction(MonitorTableViewModel vm, List<MonitorItem> selectedList, DisplayFormat displayFormat)
        {
            this.vm = vm;

            this.displayFormat = displayFormat;

            this.selectedList = selectedList;
        }

        #endregion

        #region Methods
        protected override void ExecuteCore()
        {
            this.isUndo = false;

            selectedList.ForEach(monitor => { SetDisplayFormatWithChild(monitor, this.displayFormat, this.isUndo); });
        }

        protected override void UnExecuteCore()
        {
            this.isUndo = true;

            selectedList.ForEach(monitor => { SetDisplayFormatWithChild(monitor, this.displayFormat, this.isUndo); });

            undoDictionary.Clear();
        }

        /// <summary>
        /// Children are handled before their parent. An item changes only when its
        /// DisplayFormatList contains the format; an item that lacks it keeps its format in both
        /// directions.
        /// </summary>
        public void SetDisplayFormatWithChild(MonitorItem monitorItem, DisplayFormat displayFormat, bool isUndo)
        {
            var disIndex = 0;
            if (monitorItem.ChildTable.Count > 0)
            {
                foreach (var c in monitorItem.ChildTable)
                {
                    SetDisplayFormatWithChild(c, displayFormat, isUndo);
                }
            }

            disIndex = monitorItem.DisplayFormatList.ToList().FindIndex(x => x.Value == displayFormat);
            if (disIndex != -1)
            {
                if (!isUndo)
                {
                    if (!undoDictionary.ContainsKey(monitorItem.GlobalId))
                    {
                        undoDictionary.Add(monitorItem.GlobalId, monitorItem.DisplayFormatIndex);
                    }
                }
                else
                {
                    try
                    {
                        // Suppose an item sits at index 0 and the format is at position 2: execute
                        // records 0 and sets 2, and undo reads 0 back. If an item has no recorded
                        // index, it stays at the target format's index.
                        disIndex = undoDictionary[monitorItem.GlobalId];
                    }
                    catch (Exception)
                    {
                    }
                }

                monitorItem.DisplayFormatIndex = disIndex;
                // DisplayFormatObject is kept in step with the index. ElementAtOrDefault yields
                // null for an out-of-range index instead of throwing.
                monitorItem.DisplayFormatObject = monitorItem.DisplayFormatList.ToList().ElementAtOrDefault(disIndex);
            }
        }
        #endregion
    }
}
