/*
 * Serial-port form of the Modbus setup, which adds the port names that can be chosen, a spec that
 * holds defaults and supported values, editable setup data with validation, and conversion to and
 * from the project file's serial-port record.
 */
namespace PelreLin.DranoVel.Communication.Setup.Modbus
{
    using System;
    using System.ComponentModel;
    using System.CodeDom;

    using PelreLin.DranoVel.ProjectFile.Latest;

    public interface IModbusSerialPortSetup: IModbusSetup, IDisposable, INotifyPropertyChanged
    {
        string[] SupportedPortNames { get; }
        IModbusSerialPortSpec Spec { get; }
        IModbusSerialPortSetupData SetupData { get; set; }

        /// <summary>
        /// 通訊埠被移除.
        /// </summary>
        event Action<IModbusSerialPortSetup, string> AppliedSerialPortRemovedEvent;
        bool ValidateSetupData(IModbusSerialPortSetupData setupData);
        void ReloadDataBySpec(IModbusSerialPortSpec spec);
        bool IsComPortConnected(string portName);
        void ReloadSupportedPortNames();
        /// <summary>
        /// These two methods move settings between this setup and Project_ModbusSerialPort, one
        /// method for each direction.
        /// </summary>
        Project_ModbusSerialPort GetLatestProjectModbusSerialPort();
        void Load(Project_ModbusSerialPort projectModbusSerialPort);
    }
}
