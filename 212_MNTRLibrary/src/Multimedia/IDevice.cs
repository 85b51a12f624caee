/*
 * Disposable device with a buffer-finished event, close and reset, a handle, and an
 * ISynchronizeInvoke for marshalling events.
 */
using System;
using System.ComponentModel;

namespace Multimedia
{
    public interface IDevice : IDisposable
    {
        event EventHandler<BufferFinishedEventArgs> BufferFinished;

        void Close();

        void Reset();

        int Handle { get; }

        ISynchronizeInvoke SynchronizingObject { get; set; }
    }
}
