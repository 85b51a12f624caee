/*
 * Contract for a bindable system information source. It exposes port number, firmware, control
 * mode and operation time, plus a settable callback that carries system information data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Product.Function.SysInformation
{
    /// <summary>
    /// 系统信息接口
    /// </summary>
    public interface ISystemInformation : INotifyPropertyChanged
    {
        #region Property

        string PortNum { get; }
        string Firmware { get; }
        ControlMode ControlMode { get; }
        string OperationTime { get; }

        #endregion

        /// <summary>
        /// The callback takes a device type, a flag, a list of strings and a list of
        /// string-to-string dictionaries.
        /// </summary>
        Action<DeviceType, bool, List<string>, List<Dictionary<string,string>>> SystemInfoData { get; set; }
    }
}
