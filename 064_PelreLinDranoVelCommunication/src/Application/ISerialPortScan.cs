namespace PelreLin.DranoVel.Communication.Application
{
	using PelreLin.DranoVel.Communication.Setup.Modbus;
	using System;

	/// <summary>
	/// serial port scan error code
	/// </summary>
	public enum SerialPortScanErrors : ushort
    {
        /// <summary>
        /// success
        /// </summary>
        None = 0,

        /// <summary>
        /// unPlug
        /// </summary>
        UnPlug = 1,

        /// <summary>
        /// cancel
        /// </summary>
        Cancel = 2,

        /// <summary>
        /// not found
        /// </summary>
        NotFound = 3,

        /// <summary>
        /// setting is invalid
        /// </summary>
        InvalidSetting = 4,

        /// <summary>
        /// unknown
        /// </summary>
        UnKnown = 5,

		/// <summary>
		/// 拒絕存取(com port 被其他 AP 搶走)
		/// </summary>
		AccessDeny = 6,
    }

	/// <summary>
	/// To detect the Port, Baudrate, DataBit, StopBit and Parity of Modbus Communication
	/// </summary>
	public interface ISerialPortScan
    {
        /// <summary>
        /// Gets setup object
        /// </summary>
        IModbusSerialPortSetup Setup { get; }

        /// <summary>
        /// Start scan
        /// </summary>
        /// <param name="setupData">the setup data</param>
        void StartScan(IModbusSerialPortSetupData setupData);

        /// <summary>
        /// Stop scan
        /// </summary>
        void StopScan();

        /// <summary>
        /// events of serial port scanning result
        /// </summary>
        event Action<bool, SerialPortScanErrors, DeviceInformation> OnScanFinished;
    }
}
