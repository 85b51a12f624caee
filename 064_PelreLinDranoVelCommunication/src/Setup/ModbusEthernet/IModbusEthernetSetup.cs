/*
 * Ethernet form of the Modbus setup: it holds a spec and editable setup data that can be
 * validated, reloads from a spec, and converts to and from the project file's Ethernet record.
 */
namespace PelreLin.DranoVel.Communication.Setup.ModbusEthernet
{
    using System;
    using System.ComponentModel;

    using PelreLin.DranoVel.ProjectFile.Latest;

    public interface IModbusEthernetSetup: IModbusSetup, IDisposable, INotifyPropertyChanged
    {
        IModbusEthernetSpec Spec { get; }
        IModbusEthernetSetupData SetupData { get; set; }
        bool ValidateSetupData(IModbusEthernetSetupData setupData);

        void ReloadDataBySpec(IModbusEthernetSpec spec);
        Project_ModbusEthernet GetLatestProjectModbusEthernet();
        void Load(Project_ModbusEthernet projectModbusEthernet);
    }
}
