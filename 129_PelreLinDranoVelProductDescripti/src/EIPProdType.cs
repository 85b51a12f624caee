using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the product type of EtherNet/IP.
    /// </summary>
    public enum EIPProdType
    {
        /// <summary>
        /// Generic Device - This is the oldest method for describing I/O and is the least specific. Upon connection the generic scanner creates a default I/O structure similar to what it would get with an EDS Device Type 0x00 (below). Unfortunately, vendors are still using generic structures, which means users must configure the I/O manually.
        /// </summary>
        [Description("Generic Device")]
        GenericDevice = 0,
        /// <summary>
        /// AC Drive Device - An AC/DC Drive Device using the generic AC/DC Drive profile (not one of ODVA's specialized Motion profiles).
        /// </summary>
        [Description("AC Drive Device")]
        ACDriveDevice = 2,
        /// <summary>
        /// Motor Overload - A full and open EDS device. These devices support fully custom Connection Sizes and full and open EDS files are written and distributed.
        /// </summary>
        [Description("Motor Overload")]
        MotorOverload = 3,
        /// <summary>
        /// Limit Switch - Products contained in this file are expected to be fully custom I/O and full and open to edit by the user.
        /// </summary>
        [Description("Limit Switch")]
        LimitSwitch = 4,
        /// <summary>
        /// Inductive Proximity Switch - Products contained in this file are expected to be fully custom I/O and full and open to edit by the user.
        /// </summary>
        [Description("Inductive Proximity Switch")]
        InductiveProximitySwitch = 5,
        /// <summary>
        /// Photoelectric Sensor - Products contained in this file are expected to be fully custom I/O and full and open to edit by the user.
        /// </summary>
        [Description("Photoelectric Sensor")]
        PhotoelectricSensor = 6,
        /// <summary>
        /// General Purpose Discrete I/O - A full and open EDS device.
        /// </summary>
        [Description("General Purpose Discrete I/O")]
        GeneralPurposeDiscreteIO = 7,
        /// <summary>
        /// Resolver - A full and open EDS device.
        /// </summary>
        [Description("Resolver")]
        Resolver = 9,
        /// <summary>
        /// Communications Adapter - A full and open EDS device.
        /// </summary>
        [Description("Communications Adapter")]
        CommunicationsAdapter = 12,
        /// <summary>
        /// Programmable Logic Controller - A full and open EDS device.
        /// </summary>
        [Description("Programmable Logic Controller")]
        ProgrammableLogicController = 14,
        /// <summary>
        /// Position Controller - Products contained in this EDS file are using the generic I/O structure for use by a Hand Held Terminal (HHT) and are fully custom I/O structures.
        /// </summary>
        [Description("Position Controller")]
        PositionController = 16,
        /// <summary>
        /// DC Drive - A DC Drive Device.
        /// </summary>
        [Description("DC Drive")]
        DCDrive = 19,
        /// <summary>
        /// ControlNet Physical Layer Component - A ControlNet connectivity device.
        /// </summary>
        [Description("ControlNet Physical Layer Component")]
        ControlNetPhysicalLayerComponent = 20,
        /// <summary>
        /// Contactor - A full and open EDS device.
        /// </summary>
        [Description("Contactor")]
        Contactor = 21,
        /// <summary>
        /// Motor Starter - A full and open EDS device.
        /// </summary>
        [Description("Motor Starter")]
        MotorStarter = 22,
        /// <summary>
        /// Softstart Starter - A full and open EDS device.
        /// </summary>
        [Description("Softstart Starter")]
        SoftstartStarter = 23,
        /// <summary>
        /// Human-Machine Interface - Products contained in this file are expected to be fully custom I/O and full and open to edit by the user.
        /// </summary>
        [Description("Human-Machine Interface")]
        Human_MachineInterface = 24,
        /// <summary>
        /// Mass Flow Controller - A Mass Flow Controller Device.
        /// </summary>
        [Description("Mass Flow Controller")]
        MassFlowController = 26,
        /// <summary>
        /// Pneumatic Valve(s) - A Pneumatic Valve(s) Device.
        /// </summary>
        [Description("Pneumatic Valve(s)")]
        PneumaticValve_s = 27,
        /// <summary>
        /// Vacuum Pressure Gauge - A Vacuum Pressure Gauge Device.
        /// </summary>
        [Description("Vacuum Pressure Gauge")]
        VacuumPressureGauge = 28,
        /// <summary>
        /// Process Control Valve - A Process Control Valve Device.
        /// </summary>
        [Description("Process Control Valve")]
        ProcessControlValve = 29,
        /// <summary>
        /// Residual Gas Analyzer - A Residual Gas Analyzer Device.
        /// </summary>
        [Description("Residual Gas Analyzer")]
        ResidualGasAnalyzer = 30,
        /// <summary>
        /// DC Power Generator - A DC Power Generator Device.
        /// </summary>
        [Description("DC Power Generator")]
        DCPowerGenerator = 31,
        /// <summary>
        /// RF Power Generator - A RF Power Generator Device.
        /// </summary>
        [Description("RF Power Generator")]
        RFPowerGenerator = 32,
        /// <summary>
        /// Turbomolecular Vacuum Pump - A Turbomolecular Vacuum Pump Device.
        /// </summary>
        [Description("Turbomolecular Vacuum Pump")]
        TurbomolecularVacuumPump = 33,
        /// <summary>
        /// Encoder - A Encoder Device.
        /// </summary>
        [Description("Encoder")]
        Encoder = 34,
        /// <summary>
        /// Safety Discrete I/O Device - A Safety Discrete I/O Device.
        /// </summary>
        [Description("Safety Discrete I/O Device")]
        SafetyDiscreteIODevice = 35,
        /// <summary>
        /// Fluid Flow Controller - A Fluid Flow Controller Device.
        /// </summary>
        [Description("Fluid Flow Controller")]
        FluidFlowController = 36,
        /// <summary>
        /// CIP Motion Drive - A CIP Motion Drive Device.
        /// </summary>
        [Description("CIP Motion Drive")]
        CIPMotionDrive = 37,
        /// <summary>
        /// CompoNet Repeater - A CompoNet Repeater Device.
        /// </summary>
        [Description("CompoNet Repeater")]
        CompoNetRepeater = 38,
        /// <summary>
        /// Mass Flow Controller, Enhanced - A Mass Flow Controller, Enhanced Device.
        /// </summary>
        [Description("Mass Flow Controller, Enhanced")]
        MassFlowController_Enhanced = 39,
        /// <summary>
        /// CIP Modbus Device - A CIP Modbus Device.
        /// </summary>
        [Description("CIP Modbus Device")]
        CIPModbusDevice = 40,
        /// <summary>
        /// CIP Modbus Translator - A CIP Modbus Translator Device.
        /// </summary>
        [Description("CIP Modbus Translator")]
        CIPModbusTranslator = 41,
        /// <summary>
        /// Safety Analog I/O Device - A Safety Analog I/O Device.
        /// </summary>
        [Description("Safety Analog I/O Device")]
        SafetyAnalogIODevice = 42,
        /// <summary>
        /// Generic Device (keyable) - A Generic Device (keyable) Device.
        /// </summary>
        [Description("Generic Device(keyable)")]
        GenericDevice_keyable = 43,
        /// <summary>
        /// Managed Ethernet Switch - A Managed Ethernet Switch Device.
        /// </summary>
        [Description("Managed Ethernet Switch")]
        ManagedEthernetSwitch = 44,
        /// <summary>
        /// CIP Motion Safety Drive Device - A CIP Motion Safety Drive Device.
        /// </summary>
        [Description("CIP Motion Safety Drive Device")]
        CIPMotionSafetyDriveDevice = 45,
        /// <summary>
        /// Safety Drive Device - A Safety Drive Device.
        /// </summary>
        [Description("Safety Drive Device")]
        SafetyDriveDevice = 46,
        /// <summary>
        /// CIP Motion Encoder - A CIP Motion Encoder Device.
        /// </summary>
        [Description("CIP Motion Encoder")]
        CIPMotionEncoder = 47,
        /// <summary>
        /// CIP Motion Converter - A CIP Motion Converter Device.
        /// </summary>
        [Description("CIP Motion Converter")]
        CIPMotionConverter = 48,
        /// <summary>
        /// CIP Motion I/O - A CIP Motion I/O Device.
        /// </summary>
        [Description("CIP Motion I/O")]
        CIPMotionIO = 49,
        /// <summary>
        /// Embedded Component - An Embedded Component Device.
        /// </summary>
        [Description("Embedded Component")]
        EmbeddedComponent = 200,
        /// <summary>
        /// Unknown prodType
        /// </summary>
        [Description("Unknown")]
        Unknown = -1,
    }
}
