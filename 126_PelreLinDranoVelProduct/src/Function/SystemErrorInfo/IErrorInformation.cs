/*
 * Three contracts that SystemInformationBase implements. IErrorInformation covers the current
 * error's code, time, name and alarm text, plus an error-report callback. IErrorCheckList exposes
 * a read-only check list and fix method. IChangeLog holds one log entry and its time.
 */
using PelreLin.DranoVel.Product.Function.SysInformation;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 错误信息接口
    /// </summary>
    public interface IErrorInformation
    {
        string ErrorCode { get; set; }
        string ErrorTime { get; set; }
        string ErrorName { get; set; }
        string AlarmContext { get; set; }
        string AlarmReason { get; set; }
        string AlarmCheck { get; set; }
        string AlarmHandle { get; set; }
        Action<DeviceType, bool, List<ErrorItem>> ErrorInfo { get; set; }
    }

    /// <summary>
    /// 错误检查清单
    /// </summary>
    public interface IErrorCheckList
    {
     
        List<string> ErrorCheckList { get; }
        string FixMethod { get; }
    }

    /// <summary>
    /// 日志信息
    /// </summary>
    public interface IChangeLog
    {
        string Entry { get; set; }
        string LogTime { get; set; }
    }
}
