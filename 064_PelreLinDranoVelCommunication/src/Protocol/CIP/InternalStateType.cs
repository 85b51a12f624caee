/*
 * Names a device's internal states; the values step by 16, so each one sits in bits 4 to 6 of a
 * ushort.
 */
namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    using System;
    [Flags]
    public enum InternalStateType: ushort
    {
        SelfTesting = 0,
        FirmwareUpdate = 16,
        IoFault = 32,
        NoIoConnection = 48,
        NonVolatileConfigurationBad = 64,
        MajorFault = 80,
        RunMode = 96,
        IdleMode = 112
    }
}
