using PelreLin.DranoVel.Product.Function.Communication;

namespace PelreLin.DranoVel.Vfd.Function.Keypad
{
    /// <summary>Why a keypad command failed; CommException tells the Modbus cause when ErrorCode is CommunicaitonError.</summary>
    public class KeypadErrInfo
    {
        public keypadErrors ErrorCode { get; set; }
        public TalmetorModbusExceptionType CommException { get; set; }
    }

    /// <summary>The frequency range that the keypad may set (inclusive; equal bounds mean no check).</summary>
    public class SetFrequencyInfo
    {
        public double UppderBound { get; set; }
        public double LowerBound { get; set; }
        public int IntegerDisgits { get; set; }
        public int DigitalPlaces { get; set; }
    }

    /// <summary>The drive's running state read by the keypad.</summary>
    public class MonitoringStatus
    {
        public DriveStatus DriveState { get; set; }
    }
}
