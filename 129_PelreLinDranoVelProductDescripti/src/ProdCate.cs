using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the product category name.
    /// </summary>
    public enum ProdCate
    {
        /// <summary>
        /// Controller.
        /// </summary>
        [Description("Controller")]
        Controller = 0,
        /// <summary>
        /// Servo Drive.
        /// </summary>
        [Description("Servo Drive")]
        ServoDrive = 1,
        /// <summary>
        /// Inverter Drive.
        /// </summary>
        [Description("Inverter Drive")]
        InverterDrive = 2,
        /// <summary>
        /// Power Quality.
        /// </summary>
        [Description("Power Quality")]
        PowerQuality = 3,
        /// <summary>
        /// Temperature Controller
        /// </summary>
        [Description("Temperature Controller")]
        TemperatureController = 4,
        /// <summary>
        /// HMI
        /// </summary>
        [Description("HMI")]
        HMI = 5,
        /// <summary>
        /// Sensor Instrument Device
        /// </summary>
        [Description("Sensor Instrument Device")]
        SensorInstrumentDevice = 6,
        /// <summary>
        /// Unknown. This value not be used in DescFile. Only used in Json data.
        /// </summary>
        [Description("Unknown")]
        Unknown = 7,
        [Description("General")]
        General = 8,
        // used by the network topology designer (093)
        CPL, ASDA_O,
        // used by 119 (network configuration)
        PLC
    }
}
