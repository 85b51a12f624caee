using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DranoVel.Plc.Product
{
    /// <summary>
    /// Provides an interface for the types of PLC dynamic resource.
    /// </summary>
    public interface IPlcResource
    {
        /// <summary>
        /// Gets the proxy device.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// Gets the parameter unit.
        /// </summary>
        IPlcParameterSetting ParameterUnit { get; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        string DeviceName { get; set; }

        /// <summary>
        /// Gets the device type code.
        /// </summary>
        /// <value>The device type code.</value>
        PlcDeviceTypeCode DeviceTypeCode { get; }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// Gets the main version.
        /// </summary>
        long MainVersion { get; }

        /// <summary>
        /// Gets the sub version.
        /// </summary>
        long SubVersion { get; }

        /// <summary>
        /// Gets the device directory.
        /// </summary>
        string DeviceDirectory { get; }

        /// <summary>
        /// Gets the project directory.
        /// </summary>
        string ProjectDirectory { get; }

        /// <summary>
        /// Gets the device description.
        /// </summary>
        PlcDdf DeviceDescription { get; }

        /// <summary>
        /// Gets the communication unit.
        /// </summary>
        IPlcCommunication Communication { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is on line.
        /// </summary>
        bool IsOnLine { get; }

        /// <summary>
        /// Gets the global variable manager.
        /// </summary>
        Programming.Project.Instance.GlobalVarManager GlobalVariableManager { get; }

        /// <summary>
        /// Gets the POU variable manager.
        /// </summary>
        Programming.Project.Type.PouManager PouVariableManager { get; }

        /// <summary>
        /// Gets the address manager.
        /// </summary>
        Programming.Address.AddressManager AddressManager { get; }

        /// <summary>
        /// Gets the monitor manager.
        /// </summary>
        Programming.Monitor.GUI.MonitorViewManager MoniViewManager { get; }

        #region Provides IP switch interface for

        /// <summary>
        /// [產生上傳設定參數利用] IP1-Mode 位址。
        /// </summary>
        int IP1_modeAddress { get; }

        /// <summary>
        /// [產生上傳設定參數利用] IP1-IP 位址。
        /// </summary>
        int IP1_ipAddress { get; }

        /// <summary>
        /// [產生上傳設定參數利用] IP1-Mask 位址。
        /// </summary>
        int IP1_maskAddress { get; }

        /// <summary>
        /// [產生上傳設定參數利用] Gateway-IP 位址
        /// </summary>
        int GatewayAddress { get; }

        /// <summary>
        /// [產生上傳設定參數利用] IP2-Mode 位址。
        /// </summary>
        int IP2_modeAddress { get; }

        /// <summary>
        /// [產生上傳設定參數利用] IP2-IP 位址。
        /// </summary>
        int IP2_ipAddress { get; }

        /// <summary>
        /// [產生上傳設定參數利用] IP2-Mask 位址。
        /// </summary>
        int IP2_maskAddress { get; }

        #endregion

        #region Provides Parameter Address

        /// <summary>
        /// "Power on Action" parameter 位址 
        /// </summary>
        int OperatingModeAddress { get; }

        /// <summary>
        /// "IO模組配置選擇" parameter 位址
        /// </summary>
        int IOModuleConfigSelectionAddress { get; }

        #endregion Provides IP switch interface

        /// <summary>
        /// Appends the device infor XML.
        /// </summary>
        /// <param name="source">The source.</param>
        void AppendDeviceInforXML(XElement source);

        /// <summary>
        /// Parsers the device infor XML.
        /// </summary>
        /// <param name="source">The source element.</param>
        void ParserDeviceInforXML(XElement source);

        /// <summary>
        /// Reads the parameter data.
        /// </summary>
        XElement ReadParameterData();

        /// <summary>
        /// Reads the communication data.
        /// </summary>
        XElement ReadCommunicationData();

        /// <summary>
        /// Reads the communication information.
        /// </summary>
        CommunicationInfo ReadCommunicationInfo();

        /// <summary>
        /// Gets the device register data.
        /// </summary>
        /// <returns></returns>
        List<RegisterUnit> GetDeviceRegisterData();
    }
}
