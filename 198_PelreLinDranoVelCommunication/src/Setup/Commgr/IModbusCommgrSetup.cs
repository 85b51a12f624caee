namespace PelreLin.DranoVel.Communication.Setup.Commgr
{
    using System;
    using PelreLin.DranoVel.Communication.Commgr;
    using PelreLin.DranoVel.Communication.RoutingTree;
    using PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// The settings of a Modbus line that goes through a driver of the communication manager.
    /// </summary>
    public interface IModbusCommgrSetupData : System.ComponentModel.INotifyPropertyChanged
    {
        string DriverName { get; set; }
        int StationNumber { get; set; }
        string CompleteIP { get; set; }
        string IP { get; }
        ushort Port { get; }
        int ReceiveTimeout { get; set; }
        bool EnableBypass { get; set; }
        string RoutingPath { get; set; }
        RoutingNode RoutingInfo { get; set; }
    }

    /// <summary>
    /// The setup of a Modbus line through the communication manager.
    /// </summary>
    public interface IModbusCommgrSetup : IModbusSetup
    {
        ICommgrHelper CommgrHelper { get; }
        IModbusCommgrSetupData SetupData { get; set; }
        event Action<IModbusCommgrSetup, string> AppliedDriverSerialPortRemovedEvent;
        event Action<IModbusCommgrSetup, string> AppliedDriverDeletedEvent;
        event Action<IModbusCommgrSetup, string> AppliedSimulatorClosedEvent;
        bool ValidateSetupData(IModbusCommgrSetupData setupData, out string invalidMsg);
        Project_ModbusCommgr GetLatestProjectModbusCommgr();
        void Load(Project_ModbusCommgr projectModbusCommgr);
    }
}
