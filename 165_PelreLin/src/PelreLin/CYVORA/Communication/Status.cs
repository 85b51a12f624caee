/*
 * Outcome codes: Pass 0, Timeout 1, CRC_Error 2, Exception 3, NA 4.
 */
using System;

namespace PelreLin.CYVORA.Communication
{
    public enum Status
    {
        Pass = 0,
        Timeout = 1,
        CRC_Error = 2,
        Exception = 3,
        NA = 4,
    }
    
}
