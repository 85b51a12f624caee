using System;

namespace PelreLin.DranoVel.SignalIO
{
    /// <summary>
    /// Tells what changed in a sequence: the action, the first index and the number of points, or the new gain.
    /// </summary>
    public class SequenceChangedEventArgs : EventArgs
    {
        public SequenceChangedAction SequenceChangedAction { get; }

        public int ChangeStartIndex { get; }

        public int ChangeCount { get; }

        public double ChangeGain { get; }

        public SequenceChangedEventArgs(SequenceChangedAction sequenceChangedAction)
        {
            SequenceChangedAction = sequenceChangedAction;
        }

        public SequenceChangedEventArgs(SequenceChangedAction sequenceChangedAction, int changeStartIndex, int changeCount)
            : this(sequenceChangedAction)
        {
            ChangeStartIndex = changeStartIndex;
            ChangeCount = changeCount;
        }

        public SequenceChangedEventArgs(SequenceChangedAction sequenceChangedAction, double changeGain)
            : this(sequenceChangedAction)
        {
            ChangeGain = changeGain;
        }
    }
}
