using System;

namespace Multimedia
{
    /// <summary>
    /// Raised by a device when it has finished with a buffer; it carries no data of its own.
    /// </summary>
    public class BufferFinishedEventArgs : EventArgs
    {
    }
}
