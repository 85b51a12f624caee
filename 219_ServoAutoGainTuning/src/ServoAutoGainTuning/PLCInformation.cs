using System;
using SolsaVel.Define.Enum;

namespace ServoAutoGainTuning
{
    /// <summary>
    /// The controller's answer to the system information request: its CPU code, firmware version
    /// and state, and what follows from them for gain tuning through its EtherCAT motion bus.
    /// </summary>
    public class PLCInformation
    {
        public ushort CPUModuleSerialNumber { get; set; }

        public string FirmwareVersion { get; set; } = string.Empty;

        public ushort PLCState { get; set; }

        /// <summary>
        /// Only the motion CPUs reach the servo drives; this is the first firmware of each that tunes them.
        /// </summary>
        private static string GetTuningFirmware(ushort cpuCode)
        {
            switch ((ModuleMachineCode)cpuCode)
            {
                case ModuleMachineCode.AH10EMC:
                case ModuleMachineCode.AH08EMC:
                    return "02.00.00";
                case ModuleMachineCode.AH20EMC:
                    return "1.00.00";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The IEC CPU reports its firmware version in a request of its own (422A).
        /// </summary>
        public bool IsIECMachine()
        {
            return CPUModuleSerialNumber == (ushort)ModuleMachineCode.AH20EMC;
        }

        public bool IsPLCRunning()
        {
            return PLCState == 1;
        }

        public bool IsPLCSupportTunning()
        {
            return GetTuningFirmware(CPUModuleSerialNumber) != null;
        }

        public string GetPLCFirmwareSupportVersion(ushort cpuCode)
        {
            return GetTuningFirmware(cpuCode);
        }

        public bool IsPLCFirmwareSupportTunning()
        {
            Version version;
            return Version.TryParse(FirmwareVersion, out version)
                && version >= Version.Parse(GetPLCFirmwareSupportVersion(CPUModuleSerialNumber));
        }

        /// <summary>
        /// The drive's device type (object 0x1000) names the CiA 402 drive profile (402 in its low word).
        /// </summary>
        public bool IsConnectedServoDeviceTypeAvailable(uint deviceType)
        {
            return (deviceType & 0xFFFF) == 402;
        }
    }
}
