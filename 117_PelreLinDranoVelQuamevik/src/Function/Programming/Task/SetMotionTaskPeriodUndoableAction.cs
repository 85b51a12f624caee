/*
 * Changes the shared motion task period and re-syncs every task's interval selections. Execute
 * first records, for each task Guid, the interval index to restore: OldIntervalSelectIndex for
 * Motion tasks and IntervalSelectIndex for the others. When the item is a Motion task, it then
 * sets MotionTaskPeriod and rebuilds every task's item sources with IsExecuteUndoRedo set. Undo
 * sets the old period, rebuilds the sources the same way, and then selects in each task's rebuilt
 * interval list the entry at the recorded index. Undo reads the indexes that Execute recorded, so
 * Execute must run first.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{

    /// <summary>
    /// 設定MotionTask Undo/Redo，包含MotionTask以及依賴的EtherCAT任務週期記錄
    /// </summary>
    public class SetMotionTaskPeriodUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// Copied into MotionTaskPeriod by Execute.
        /// </summary>
        private Interval newSelectInterval;
        /// <summary>
        /// Copied into MotionTaskPeriod by undo.
        /// </summary>
        private Interval oldSelectInterval;
        private QuamevikIecTaskViewModel Item;

        /// <summary>
        /// Maps each task Guid to the interval index captured during Execute, and undo reselects by
        /// that index.
        /// </summary>
        private Dictionary<System.Guid, int> newIntervalList = new Dictionary<System.Guid, int>();
        private Dictionary<System.Guid, int> newWatchdogList = new Dictionary<System.Guid, int>();

        /// <summary>
        /// Constructor of <see cref="SetMotionTaskPeriodUndoableAction"/>.
        /// </summary>
        /// <param name="item">QUAMEVIK Task.</param>
        /// <param name="newSelectInterval">The new select interval.</param>
        /// <param name="oldSelectInterval">The old select interval.</param>
        public SetMotionTaskPeriodUndoableAction(QuamevikIecTaskViewModel item, Interval newSelectInterval, Interval oldSelectInterval)
        {
            this.Item = item;
            this.newSelectInterval = newSelectInterval;
            this.oldSelectInterval = oldSelectInterval;
        }

        /// <summary>
        /// Execute method.
        /// </summary>
        protected override void ExecuteCore()
        {
            if (Item != null)
            {
                // Motion Task改變會影響到以外的Ether Cat Task，所以要記錄Redo/Undo的時候Ether Cat Task的週期
                foreach (IecTaskViewModel item in Item.ItemData.IecTaskViewModelList)
                {
                    // Every entry in IecTaskViewModelList is cast to QuamevikIecTaskViewModel; any
                    // other type gives null and a NullReferenceException here.
                    int interval = (item as QuamevikIecTaskViewModel).IntervalSelectIndex;
                    // A Motion task records its previous selection rather than its current one.
                    if (item.Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                    {
                        interval = (item as QuamevikIecTaskViewModel).OldIntervalSelectIndex;
                    }

                    // An existing key is overwritten, so a redo after an undo replaces the earlier
                    // record with the current indexes.
                    if (!newIntervalList.ContainsKey((item as QuamevikIecTaskViewModel).Guid))
                    {
                        newIntervalList.Add((item as QuamevikIecTaskViewModel).Guid, interval);
                    }
                    else
                    {
                        newIntervalList[(item as QuamevikIecTaskViewModel).Guid] = interval;
                    }

                }

                // Only a Motion task changes the shared period; for any other type, Execute only
                // records the indexes.
                if (Item.Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                {
                    // A new Interval is built from Time and TimeUnit, so the field held for redo
                    // is not assigned itself.
                    Item.ItemData.MotionTaskPeriod = new Interval() { Time = newSelectInterval.Time, TimeUnit = newSelectInterval.TimeUnit };
                    // Every task's item source is rebuilt with the flag set, because the new
                    // period can change what each task may select.
                    foreach (IecTaskViewModel myModel in Item.ItemData.IecTaskViewModelList)
                    {
                        (myModel as QuamevikIecTaskViewModel).IsExecuteUndoRedo = true;
                        (myModel as QuamevikIecTaskViewModel).UpdateItemSource((myModel as QuamevikIecTaskViewModel).Type.ToString(), false);
                        (myModel as QuamevikIecTaskViewModel).IsExecuteUndoRedo = false;
                    }
                }

            }
        }

        /// <summary>
        /// UnExecute method.
        /// </summary>
        protected override void UnExecuteCore()
        {
            if (Item != null)
            {
                // Undo restores only for Motion items, matching Execute, which changes the period
                // only for them.
                if (Item.Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                {
                    Item.ItemData.MotionTaskPeriod = new Interval() { Time = oldSelectInterval.Time, TimeUnit = oldSelectInterval.TimeUnit };
                    foreach (IecTaskViewModel myModel in Item.ItemData.IecTaskViewModelList)
                    {
                        (myModel as QuamevikIecTaskViewModel).IsExecuteUndoRedo = true;
                        (myModel as QuamevikIecTaskViewModel).UpdateItemSource((myModel as QuamevikIecTaskViewModel).Type.ToString(), false);
                        (myModel as QuamevikIecTaskViewModel).IsExecuteUndoRedo = false;
                    }

                    // This pass runs after all sources are rebuilt, so the recorded indexes apply
                    // to the new lists; a task recorded with index 1 gets the second interval of
                    // its rebuilt source.
                    foreach (IecTaskViewModel item in Item.ItemData.IecTaskViewModelList)
                    {
                        (item as QuamevikIecTaskViewModel).IsExecuteUndoRedo = true;
                        // Tasks with no interval source keep their selection unchanged.
                        if ((item as QuamevikIecTaskViewModel).IntervalItemSource != null)
                        {
                            (item as QuamevikIecTaskViewModel).IntervalSelectItem = ((item as QuamevikIecTaskViewModel).IntervalItemSource as System.Collections.ObjectModel.ObservableCollection<Interval>)[newIntervalList[(item as QuamevikIecTaskViewModel).Guid]];
                        }
                        (item as QuamevikIecTaskViewModel).IsExecuteUndoRedo = false;
                    }
                }

            }
        }

    }
}
