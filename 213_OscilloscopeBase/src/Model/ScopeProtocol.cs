using System;
using System.Windows;

using static OscilloscopeBase.General.DeviceInfo;

namespace OscilloscopeBase.Model
{
    public class ScopeProtocolBase {        
    }

    /// <summary>
    /// A device address and type as downloaded to or uploaded from a logger or tracer.
    /// </summary>
    public class RegisterData
    {
        public DeviceDataType Type = DeviceDataType.Type_Bit;
        public uint Addr = 0;
    }

    /// <summary>
    /// Represents a register value in Oscilloscope module,
    /// used by data logger and data tracer.
    /// </summary>
    public class RegisterValue
    {
        public DeviceDataType Type = DeviceDataType.Type_Bit;
        public long Value = 0;
    }
}
