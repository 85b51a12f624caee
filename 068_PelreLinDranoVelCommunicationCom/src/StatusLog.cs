/*
 * Controller status log events whose Description attributes hold text keys; None has no key, and
 * NOT_DEFINE is -1 so it sits below None.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum StatusLog
    {
        [Description("COM_LOG_NOT_DEFINE")]
        NOT_DEFINE = -1,
        None = 0,
        [Description("COM_PLC_POWERON")]
        PowerOn = 1,
        [Description("COM_PLC_POWEROFF")]
        PowerOff = 2,
        [Description("COM_PLC_RUN")]
        PLC_Run = 3,
        [Description("COM_PLC_STOP")]
        PLC_Stop = 4,
        [Description("COM_PLC_RESET")]
        RST = 5,
    }
}
