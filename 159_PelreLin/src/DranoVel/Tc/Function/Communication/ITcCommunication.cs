/*
 * Defines TC communication on top of generic device communication: reconnecting with new Modbus
 * serial settings and reporting a verification result, sending run/stop commands, and raising LED,
 * error and value change events.
 */
namespace PelreLin.DranoVel.Tc.Function.Communication
{
    using PelreLin.DranoVel.Communication.Setup.Modbus;
    using PelreLin.DranoVel.Product.Function.Communication;
    using PelreLin.DranoVel.Tc.Product;
    using System;
    using System.ComponentModel;

    public interface ITcCommunication : IDeviceCommunication, INotifyPropertyChanged, IDisposable
    {
        bool ReconnectWithNewConfiguration(IModbusSerialPortSetupData newSetupData, out VerifyDeviceResultType result);

        bool SetRunStopCommand(ProgramStatus programStatus);

        event Action<LEDStatus> LEDStatusChange;
        event Action<ErrorStatus> ErrorStatusChange;
        event Action<short?> ValueChange;
    }
}
