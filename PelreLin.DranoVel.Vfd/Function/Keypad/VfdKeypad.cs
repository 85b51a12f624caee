using System;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Communication;

namespace PelreLin.DranoVel.Vfd.Function.Keypad
{
    /// <summary>
    /// The drive's keypad over communication: run, stop, jog, direction, reset and the frequency
    /// command, and the values the keypad shows. The register map is this tree's own (no
    /// description of it is in the tree): the command words follow the bit layout of
    /// <see cref="ExecutionCommand"/> and <see cref="OperataionCommand"/>.
    /// </summary>
    public class VfdKeypad : VfdNodeBase, IVfdKeypad
    {
        public const int COMMAND_ADDRESS = 0x2000;            // ExecutionCommand bits
        public const int FREQUENCY_COMMAND_ADDRESS = 0x2001;  // 0.01 Hz
        public const int OPERATION_COMMAND_ADDRESS = 0x2002;  // OperataionCommand bits
        public const int STATUS_ADDRESS = 0x2101;             // see ReadStatus
        public const int SETTING_FREQUENCY_ADDRESS = 0x2102;  // 0.01 Hz
        public const int OUTPUT_FREQUENCY_ADDRESS = 0x2103;   // 0.01 Hz
        public const int OUTPUT_CURRENT_ADDRESS = 0x2104;     // 0.01 A
        public const int OUTPUT_VOLTAGE_ADDRESS = 0x2106;     // 0.1 V
        public const int USER_DISPLAY_ADDRESS = 0x2107;       // value
        public const int USER_DISPLAY_UNIT_ADDRESS = 0x2108;  // bit 15 hex, low byte unit code
        public const int CANOPEN_RUN_LED_ADDRESS = 0x2110;
        public const int CANOPEN_ERROR_LED_ADDRESS = 0x2111;
        public const int UPPER_FREQUENCY_ADDRESS = 0x2112;    // 0.01 Hz
        public const int LOWER_FREQUENCY_ADDRESS = 0x2113;    // 0.01 Hz
        public const int MOTOR_DIRECTION_ADDRESS = 0x2114;    // MotorSttingDirection

        private static readonly string[] Units = { "", "Hz", "A", "V", "rpm", "%", "kW", "s" };

        public VfdKeypad(IVfdResource deviceResource) : base(deviceResource)
        {
            Name = "Keypad";
            Enable = true;
        }

        private IVfdCommunication Comm => DeviceResource?.Communication;

        public bool OperationControlledByCommunication { get; private set; }
        public bool FrequencyByCommunication { get; private set; }
        public float Frequency { get; set; }
        public float OutputFrequency { get; private set; }
        public float Voltage { get; private set; }
        public float Current { get; private set; }
        public CANopenStatus CANopenState { get; private set; }
        public PlcStatus PLCState { get; private set; }
        public CANopenRunLEDStatus RunLedState { get; private set; }
        public CANopenErrorLEDStatus ErrorLedState { get; private set; }
        public HOAMode AutoHandMode { get; private set; }

        /// <summary>
        /// Status word: bits 0-1 drive state, 3-4 direction, 8 frequency from communication,
        /// 9 operation from communication, 10-11 hand/off/auto, 12-13 CANopen, 14-15 PLC.
        /// </summary>
        private bool ReadStatus(out ushort status, out TalmetorModbusExceptionType exceptionType)
        {
            status = 0;
            exceptionType = TalmetorModbusExceptionType.NONE;
            if (Comm == null || !Comm.GetValue(STATUS_ADDRESS, out status, out exceptionType))
                return false;
            FrequencyByCommunication = (status & 0x0100) != 0;
            OperationControlledByCommunication = (status & 0x0200) != 0;
            AutoHandMode = (HOAMode)((status >> 10) & 0x3);
            CANopenState = (CANopenStatus)((status >> 12) & 0x3);
            PLCState = (PlcStatus)((status >> 14) & 0x3);
            return true;
        }

        /// <summary>Refuses what the drive would not take from communication, else writes the command.</summary>
        private bool Command(ExecutionCommand command, out KeypadErrInfo error)
        {
            error = new KeypadErrInfo { ErrorCode = keypadErrors.None };
            if (!ReadStatus(out _, out TalmetorModbusExceptionType ex))
            {
                error.ErrorCode = keypadErrors.CommunicaitonError;
                error.CommException = ex;
                return false;
            }
            if (AutoHandMode == HOAMode.Off)
            {
                error.ErrorCode = keypadErrors.HOA_Off;
                return false;
            }
            if (!OperationControlledByCommunication)
            {
                error.ErrorCode = AutoHandMode == HOAMode.Auto ? keypadErrors.CmdCannotControlledByCommAuto : keypadErrors.CmdCannotControlledByCommHand;
                return false;
            }
            if (command == ExecutionCommand.Forward || command == ExecutionCommand.Reverse)
            {
                if (!Comm.GetValue(MOTOR_DIRECTION_ADDRESS, out ushort direction, out ex))
                {
                    error.ErrorCode = keypadErrors.CommunicaitonError;
                    error.CommException = ex;
                    return false;
                }
                if (command == ExecutionCommand.Reverse && direction == (ushort)MotorSttingDirection.ProhibitRev)
                {
                    error.ErrorCode = keypadErrors.ProhibitRev;
                    return false;
                }
                if (command == ExecutionCommand.Forward && direction == (ushort)MotorSttingDirection.ProhibitFwd)
                {
                    error.ErrorCode = keypadErrors.ProhibitFwd;
                    return false;
                }
            }
            if (!Comm.SetValue(COMMAND_ADDRESS, (ushort)command, out ex))
            {
                error.ErrorCode = ex == TalmetorModbusExceptionType.NONE ? keypadErrors.CommunicaitonError : keypadErrors.ExecutionCommandNotWork;
                error.CommException = ex;
                return false;
            }
            return true;
        }

        public bool Run(out KeypadErrInfo error) => Command(ExecutionCommand.Run, out error);
        public bool Stop(out KeypadErrInfo error) => Command(ExecutionCommand.Stop, out error);
        public bool Jog(out KeypadErrInfo error) => Command(ExecutionCommand.Jog, out error);
        public bool Forward(out KeypadErrInfo error) => Command(ExecutionCommand.Forward, out error);
        public bool Reverse(out KeypadErrInfo error) => Command(ExecutionCommand.Reverse, out error);

        public bool Reset(out TalmetorModbusExceptionType exceptionType)
        {
            exceptionType = TalmetorModbusExceptionType.NONE;
            return Comm != null && Comm.SetValue(OPERATION_COMMAND_ADDRESS, (ushort)OperataionCommand.Reset, out exceptionType);
        }

        private bool ReadScaled(int address, double scale, out double value, out TalmetorModbusExceptionType exceptionType)
        {
            value = 0;
            exceptionType = TalmetorModbusExceptionType.NONE;
            if (Comm == null || !Comm.GetValue(address, out ushort word, out exceptionType))
                return false;
            value = word * scale;
            return true;
        }

        public bool GetFrequency(out double frequency, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = ReadScaled(SETTING_FREQUENCY_ADDRESS, 0.01, out frequency, out exceptionType);
            if (ok) Frequency = (float)frequency;
            return ok;
        }

        public bool SetFrequency(double frequency, out KeypadErrInfo error)
        {
            error = new KeypadErrInfo { ErrorCode = keypadErrors.None };
            if (!ReadStatus(out _, out TalmetorModbusExceptionType ex))
            {
                error.ErrorCode = keypadErrors.CommunicaitonError;
                error.CommException = ex;
                return false;
            }
            if (!FrequencyByCommunication)
            {
                error.ErrorCode = AutoHandMode == HOAMode.Auto ? keypadErrors.FrequencyCannotControlledByCommAuto : keypadErrors.FrequencyCannotControlledByCommHand;
                return false;
            }
            if (!GetSettingFrequencyInformation(out SetFrequencyInfo bounds, out ex))
            {
                error.ErrorCode = keypadErrors.CommunicaitonError;
                error.CommException = ex;
                return false;
            }
            if (frequency < bounds.LowerBound || frequency > bounds.UppderBound)
            {
                error.ErrorCode = keypadErrors.InvalidCommand;
                return false;
            }
            if (!Comm.SetValue(FREQUENCY_COMMAND_ADDRESS, (ushort)Math.Round(frequency * 100), out ex))
            {
                error.ErrorCode = keypadErrors.CommunicaitonError;
                error.CommException = ex;
                return false;
            }
            Frequency = (float)frequency;
            return true;
        }

        public bool GetSettingFrequencyInformation(out SetFrequencyInfo settingInfo, out TalmetorModbusExceptionType exceptionType)
        {
            settingInfo = null;
            if (!ReadScaled(UPPER_FREQUENCY_ADDRESS, 0.01, out double upper, out exceptionType)
                || !ReadScaled(LOWER_FREQUENCY_ADDRESS, 0.01, out double lower, out exceptionType))
                return false;
            settingInfo = new SetFrequencyInfo { UppderBound = upper, LowerBound = lower };
            return true;
        }

        public bool GetOutputFrequency(out double outputFrequency, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = ReadScaled(OUTPUT_FREQUENCY_ADDRESS, 0.01, out outputFrequency, out exceptionType);
            if (ok) OutputFrequency = (float)outputFrequency;
            return ok;
        }

        public bool GetVoltage(out double voltage, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = ReadScaled(OUTPUT_VOLTAGE_ADDRESS, 0.1, out voltage, out exceptionType);
            if (ok) Voltage = (float)voltage;
            return ok;
        }

        public bool GetCurrent(out double current, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = ReadScaled(OUTPUT_CURRENT_ADDRESS, 0.01, out current, out exceptionType);
            if (ok) Current = (float)current;
            return ok;
        }

        public bool GetUserDisplay(out double value, out string unit, out TalmetorModbusExceptionType exceptionType, out bool isHex)
        {
            unit = string.Empty;
            isHex = false;
            if (!ReadScaled(USER_DISPLAY_ADDRESS, 1, out value, out exceptionType)
                || !Comm.GetValue(USER_DISPLAY_UNIT_ADDRESS, out ushort unitWord, out exceptionType))
                return false;
            isHex = (unitWord & 0x8000) != 0;
            int code = unitWord & 0xFF;
            unit = code < Units.Length ? Units[code] : string.Empty;
            return true;
        }

        public bool GetCANopenState(out CANopenStatus state, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = ReadStatus(out _, out exceptionType);
            state = CANopenState;
            return ok;
        }

        public bool GetPLCState(out PlcStatus state, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = ReadStatus(out _, out exceptionType);
            state = PLCState;
            return ok;
        }

        public bool GetRunLedState(out CANopenRunLEDStatus state, out TalmetorModbusExceptionType exceptionType)
        {
            state = CANopenRunLEDStatus.Off;
            exceptionType = TalmetorModbusExceptionType.NONE;
            if (Comm == null || !Comm.GetValue(CANOPEN_RUN_LED_ADDRESS, out ushort word, out exceptionType))
                return false;
            RunLedState = state = (CANopenRunLEDStatus)word;
            return true;
        }

        public bool GetErrorLedState(out CANopenErrorLEDStatus state, out TalmetorModbusExceptionType exceptionType)
        {
            state = CANopenErrorLEDStatus.Off;
            exceptionType = TalmetorModbusExceptionType.NONE;
            if (Comm == null || !Comm.GetValue(CANOPEN_ERROR_LED_ADDRESS, out ushort word, out exceptionType))
                return false;
            ErrorLedState = state = (CANopenErrorLEDStatus)word;
            return true;
        }

        public bool GetMonitoringStatus(out MonitoringStatus status, out TalmetorModbusExceptionType exceptionType)
        {
            status = null;
            if (!ReadStatus(out ushort word, out exceptionType))
                return false;
            status = new MonitoringStatus { DriveState = (DriveStatus)(word & 0x3) };
            return true;
        }
    }
}
