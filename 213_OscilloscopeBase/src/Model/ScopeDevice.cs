namespace OscilloscopeBase.Model
{
    /// <summary>
    /// A monitored device and the channel that draws its values.
    /// </summary>
    public class ScopeDevice
    {
        public ScopeDevice(OscilloscopeBase.General.DeviceInfo deviceInfo, ScopeChannel channel)
        {
            DeviceInfo = deviceInfo;
            Channel = channel;
        }

        public OscilloscopeBase.General.DeviceInfo DeviceInfo { get; private set; }

        public ScopeChannel Channel { get; private set; }
    }
}
