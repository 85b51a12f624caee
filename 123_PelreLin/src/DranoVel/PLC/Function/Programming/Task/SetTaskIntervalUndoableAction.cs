using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Plc.Function.Programming.Task
{
    /// <summary>
    /// Sets the interval time of a cyclic task; undo puts the old time back. A null time leaves the
    /// interval as it is, as the view model does without an undo manager.
    /// </summary>
    public class SetTaskIntervalUndoableAction : AbstractUndoableAction
    {
        private readonly IecTask iecTask;
        private readonly double? time;
        private readonly double? oldTime;

        public SetTaskIntervalUndoableAction(IecTask iecTask, double? time)
        {
            this.iecTask = iecTask;
            this.time = time;
            this.oldTime = iecTask.Interval?.Time;
        }

        protected override void ExecuteCore()
        {
            if (time != null && iecTask.Interval != null)
                iecTask.Interval.Time = time.Value;
        }

        protected override void UnExecuteCore()
        {
            if (oldTime != null && iecTask.Interval != null)
                iecTask.Interval.Time = oldTime.Value;
        }
    }
}
