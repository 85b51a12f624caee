namespace PelreLin.DranoVel.Communication.Application
{
	using PelreLin.DranoVel.Communication.Setup.Modbus;

	#pragma warning disable SA1402 // File may only contain a single type

    /// <summary>
    /// 記錄通訊掃描的結果。
    /// </summary>
    public class DeviceInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInformation"/> class.
        /// </summary>
        public DeviceInformation()
        {
            // -1 marks a class not yet known; the identification path leaves it at 0 because the
            // other constructor never sets it.
            this.ProductClassCode = -1;
            this.ProductCode = string.Empty;
            this.FirmwareVersion = string.Empty;
            this.CommunicationSetupData = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInformation"/> class.
        /// </summary>
        /// <param name="productCode">the code of specify product</param>
        /// <param name="version">the version of firmware</param>
        /// <param name="setupData">the setting data</param>
        public DeviceInformation(string productCode, string version, IModbusSerialPortSetupData setupData)
		{
            // The setup object is stored by reference, so a later change to the station also
            // changes the caller's setup.
            this.ProductCode = productCode;
            this.FirmwareVersion = version;
            this.CommunicationSetupData = setupData;
        }

        /// <summary>
        /// Gets or sets product code of device information
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Gets or sets product class code of device information
        /// </summary>
        public int ProductClassCode { get; set; }

        /// <summary>
        /// Gets or sets product version of device information
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the setting data of device information
        /// </summary>
        public IModbusSerialPortSetupData CommunicationSetupData { get; set; }
    }
}
