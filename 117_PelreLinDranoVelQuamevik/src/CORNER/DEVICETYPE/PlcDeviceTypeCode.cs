/*
 * Lists PLC device families as Int16 codes, numbered upward from 0 in declaration order, with -1
 * for an unknown device.
 */
using System;

namespace CORNER.DEVICETYPE
{
    public enum PlcDeviceTypeCode : Int16
    {
        DVP = 0,
        DVP_PM,
        DVP_10MC,
        DVP_15MC,
        AS,
        AH500,
        AH_PM,
        AH_MC,
        AH_EMC,
        AS_MODULE,
        AH_MODULE,
        PLC_Unknow = -1
    }
}
