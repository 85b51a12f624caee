using System;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// 提供可以發出序列改變的事件。
    /// </summary>
    public interface INotifySequenceChanged
    {
        /// <summary>
        /// 當序列改變後所發出的事件。
        /// </summary>
        event EventHandler<SequenceChangedEventArgs> SequenceChanged;
    }
}
