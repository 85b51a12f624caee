using System;
using System.ComponentModel;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Function.Communication.Spec;
using PelreLin.DranoVel.Product.Function.Communication;

namespace PelreLin.DranoVel.Plc.Function.Communication
{
    /// <summary>
    /// PLC 通訊介面
    /// </summary>
    public interface IPlcCommunication : IDeviceCommunication, INotifyPropertyChanged, IDisposable, IEthernetIPScan, IProcessManagerConfiguration
    {
        /// <summary>
        /// 取得通訊規格
        /// </summary>
        IPlcCommunicationSpec Spec { get; }

        /// <summary>
        /// 取得通訊處理管理器
        /// </summary>
        CommProcessManager ProcessManager { get; }

        /// <summary>The PLC type that the project's device needs.</summary>
        PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode ProjectPlcType { get; }
    }
}
