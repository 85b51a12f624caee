/*
 * An undoable action that changes which watchdog an IEC task view model has selected. One
 * constructor stores old and new positions in the view model's watchdog source. The other stores
 * the old and new WatchDog objects directly. Execute and undo pick which pair to use by comparing
 * the task type's string form with the name of TaskMode.Pos. The caller must therefore use the
 * constructor that matches the task type, because the other pair keeps its default values.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// set task container watchdog
    /// </summary>
    public class SetTaskWatchdogUndoableAction : AbstractUndoableAction
    {
        private int newWatchdogIndex;

        private int oldWatchdogIndex;

        private WatchDog oldWatchdog;

        private WatchDog newWatchdog;

        private QuamevikIecTaskViewModel item;

        public SetTaskWatchdogUndoableAction(QuamevikIecTaskViewModel item, int newWatchdogIndex, int oldWatchdogIndex)
        {
            this.newWatchdogIndex = newWatchdogIndex;
            this.oldWatchdogIndex = oldWatchdogIndex;
            this.item = item;
        }

        public SetTaskWatchdogUndoableAction(QuamevikIecTaskViewModel item, WatchDog newWatchdog, WatchDog oldWatchdog)
        {
            this.oldWatchdog = oldWatchdog;
            this.newWatchdog = newWatchdog;
            this.item = item;
        }

        protected override void ExecuteCore()
        {
            // For Pos tasks the stored WatchDog object is assigned directly. For other task types
            // the stored index is resolved against the current item source.
            if (item.Type.ToString() == System.Enum.GetName(typeof(TaskMode), TaskMode.Pos))
            {
                item.WatchDogSelectItem = newWatchdog;
            }
            else
            {
                // The index is looked up when the action runs, so it must still be valid in
                // WatchDogItemSource at that time.
                item.WatchDogSelectItem = (item.WatchDogItemSource as ObservableCollection<WatchDog>)[newWatchdogIndex];
            }
        }

        protected override void UnExecuteCore()
        {
            if (item.Type.ToString() == System.Enum.GetName(typeof(TaskMode), TaskMode.Pos))
            {
                item.WatchDogSelectItem = oldWatchdog;
            }
            else
            {
                item.WatchDogSelectItem = (item.WatchDogItemSource as ObservableCollection<WatchDog>)[oldWatchdogIndex];
            }
        }
    }
}
