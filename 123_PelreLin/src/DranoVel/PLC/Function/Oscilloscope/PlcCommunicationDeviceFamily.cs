using PelreLin.DranoVel.Plc.Function.Communication;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// The product family of a device ID the communication reports (EmbuDeviceIdType): DVP IDs
    /// stand at 0x30..0x36, AS500 IDs at 0x31xx and AH IDs at 0x60Cx.
    /// </summary>
    public static class PlcCommunicationDeviceFamily
    {
        public static bool IsDvpDevice(this IPlcCommunication plcCommunication, EmbuDeviceIdType deviceType)
        {
            return deviceType >= EmbuDeviceIdType.DVP15MC && deviceType <= EmbuDeviceIdType.DVP50MC_16S;
        }

        public static bool IsAs500Device(this IPlcCommunication plcCommunication, EmbuDeviceIdType deviceType)
        {
            return ((int)deviceType & 0xFF00) == 0x3100;
        }

        public static bool IsAhDevice(this IPlcCommunication plcCommunication, EmbuDeviceIdType deviceType)
        {
            return ((int)deviceType & 0xFFF0) == 0x60C0;
        }
    }
}
