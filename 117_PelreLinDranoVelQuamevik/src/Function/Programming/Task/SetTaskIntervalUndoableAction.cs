using System;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Undo/Redo of a task's period time.
    /// </summary>
    public class SetTaskIntervalUndoableAction : AbstractUndoableAction
    {
        private IecTask iecTask;

        private double newTime;

        private double oldTime;

        public SetTaskIntervalUndoableAction(IecTask iecTask, double? newTime)
        {
            this.iecTask = iecTask;
            this.newTime = Convert.ToDouble(newTime);
            this.oldTime = iecTask.Interval.Time;
        }

        protected override void ExecuteCore()
        {
            iecTask.Interval.Time = newTime;
        }

        protected override void UnExecuteCore()
        {
            iecTask.Interval.Time = oldTime;
        }
    }
}
