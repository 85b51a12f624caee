using System;

namespace PelreLin.DranoVel.EventArg
{
    /// <summary>
    /// Event data of an oscilloscope (OscilloscopeBase keeps one).
    /// </summary>
    public class ScopeEventArgs : EventArgs
    {
    }
}
