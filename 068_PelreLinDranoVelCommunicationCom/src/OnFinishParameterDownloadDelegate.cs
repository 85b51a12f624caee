/*
 * Completion callback for a parameter download; exceptionCode defaults to null.
 */
using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public delegate void OnFinishParameterDownloadDelegate(ResultStatus status, FailureType failureType, Enum exceptionCode = null);
}
