using System;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>The old and the new axis of a row whose axis is changed.</summary>
    public class AxisNumChangeEventArgs : EventArgs
    {
        public AxisNumChangeEventArgs(Axis oldValue, Axis newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Axis OldValue { get; }

        public Axis NewValue { get; }
    }

    /// <summary>Locks an axis for the rows that use it, and frees it when no other step (by step number) still does.</summary>
    public interface ICheck
    {
        void AxisLock(Axis newAxis);

        void AxisUnLock(Axis oldAxis, int id);
    }
}
