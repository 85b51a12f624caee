/*
 * Describes the EtherCAT master module: its user-defined and device names, product code, firmware
 * version, id and device type, along with flags for existence, hardware configuration and
 * main-module role. SetMasterModule takes an untyped module object and RemoveMasterModule takes
 * nothing; both return a bool. Besides INotifyPropertyChanged, the interface exposes an
 * OnMasterModuleChanged event.
 */
using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Network.EtherCAT.Interface
{
    public interface IECATMasterModuleInfo : INotifyPropertyChanged
    {
        event EventHandler OnMasterModuleChanged;

        /// <summary>
        ///     Master的名稱
        /// </summary>
        string UserDefineName { get; }

        /// <summary>
        ///     裝置名稱
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        ///     裝置型號
        /// </summary>
        string ProdCode { get; }

        /// <summary>
        ///     Firmware 版本
        /// </summary>
        string FWVer { get; }

        Guid ModuleId { set; get; }

        /// <summary>
        ///     該Module對應的設備類型
        /// </summary>
        Type DeviceType { get; }

        bool IsMasterModuleExist { get; }

        bool HasHardwareConfiguration { get; }

        bool IsMainModule { get; }

        bool RemoveMasterModule();

        bool SetMasterModule(object moduleBase);
    }
}
