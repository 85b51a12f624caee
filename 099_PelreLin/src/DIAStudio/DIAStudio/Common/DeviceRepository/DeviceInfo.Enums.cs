/*
 * Declares the enums the device repository uses to classify files and devices. Series and
 * Subseries in this namespace parse XML name strings into ProductSeries and ProductSubseries, and
 * fall back to Unknown when a name matches no member. Only ProductClass and EIPProdType fix their
 * numbers; the rest count from zero in declaration order, so reordering members changes any stored
 * integer.
 */
using System;
using System.ComponentModel;
using System.Text;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    #region Enum
    /// <summary>
    /// Result of checking a repository file. CORRECT is 0, the default, so an unset value reads as
    /// a correct file. Its Description strings are upper-case identifiers, unlike the readable
    /// labels on EIPProdType.
    /// </summary>
    public enum FileErrorType
    {
        [Description("DEVREPOS_FILEERROR_CORRECT")]
        CORRECT,                    // correct file.

        [Description("DEVREPOS_FILEERROR_ERR_FILE_DEVICE_INFO")]
        ERR_FILE_DEVICE_INFO,       // DeviceInfo node is missing.

        [Description("DEVREPOS_FILEERROR_ERR_CONTENT")]
        ERR_CONTENT,                // xml node is missing. 

        [Description("DEVREPOS_FILEERROR_ERR_NOT_SUPPRTED")]
        ERR_NOT_SUPPORTED          // not supported node. ex. In the DevRepose, imgType=5.
    }

    /// <summary>
    /// Stored as a byte with gapped values 1, 3 and 6; casting any other byte, such as 2, gives an
    /// unnamed value rather than an error.
    /// </summary>
    public enum ProductClass : Byte
    {
        PLC = 1,
        SOLRADEX = 3,
        VFD = 6
    }
    /// <summary>
    /// Six formats numbered 0 to 5 in order: DDF, then EDS for CANopen and EIP, then image variants
    /// of the same three.
    /// </summary>
    public enum FileFormat { DDF, EDS_CANopen, EDS_EIP, Image_DDF, Image_CANopen, Image_EIP }

    /// <summary>
    /// Series.ProdSeries is parsed into this enum after hyphens in the name become underscores, so
    /// a series named "VFD-C" maps to VFD_C. Unmatched names and every non-DDF series get Unknown.
    /// </summary>
    public enum ProductSeries
    {
        AS200,
        AS300,
        AS,
        SOLRADEX_A2,
        SOLRADEX_B2,
        VFD_C,
        VFD_M300,
        /// <summary>
        /// The fallback member is last, so its integer value moves if members are added above it.
        /// </summary>
        Unknown
    }

    /// <summary>
    /// Subseries.ProdSubseries is parsed from the trimmed name with case-sensitive matching and no
    /// hyphen replacement, so "VFD_C2000" matches but "VFD-C2000" or "vfd_c2000" gives Unknown.
    /// </summary>
    public enum ProductSubseries
    {
        SOLRADEX_A2_L,
        SOLRADEX_A2_M,
        SOLRADEX_A2_U,
        VFD_C2000,
        VFD_C2000_HS,
        VFD_MS300,
        VFD_MS300_HS,
        VFD_MH300,
        VFD_MH300_HS,
        Unknown
    }

    /// <summary>
    /// Product type codes with explicit, non-contiguous values. Numbers between them, such as 1 or
    /// 8, have no member, and Description supplies the readable label for each member.
    /// </summary>
    public enum EIPProdType
    {
        [Description("Generic Device")]
        GenericDevice = 0,

        [Description("AC Drive Device")]
        ACDriveDevice =  2,

        [Description("Motor Overload")]
        MotorOverload =  3,

        [Description("Limit Switch")]
        LimitSwitch =  4,

        [Description("Inductive Proximity Switch")]
        InductiveProximitySwitch =  5,

        [Description("Photoelectric Sensor")]
        PhotoelectricSensor =  6,

        [Description("General Purpose Discrete I/O")]
        GeneralPurposeDiscreteIO =  7,

        [Description("Resolver")]
        Resolver =  9,

        [Description("Communications Adapter")]
        CommunicationsAdapter =  12,

        [Description("Programmable Logic Controller")]
        ProgrammableLogicController =  14,

        [Description("Position Controller")]
        PositionController =  16,

        [Description("DC Drive")]
        DCDrive =  19,

        [Description("ControlNet Physical Layer Component")]
        ControlNetPhysicalLayerComponent =  20,

        [Description("Contactor")]
        Contactor =  21,

        [Description("Motor Starter")]
        MotorStarter =  22,

        [Description("Softstart Starter")]
        SoftstartStarter =  23,

        [Description("Human-Machine Interface")]
        Human_MachineInterface =  24,

        [Description("Mass Flow Controller")]
        MassFlowController =  26,

        [Description("Pneumatic Valve(s)")]
        PneumaticValve_s =  27,

        [Description("Vacuum Pressure Gauge")]
        VacuumPressureGauge =  28,

        [Description("Process Control Valve")]
        ProcessControlValve =  29,

        [Description("Residual Gas Analyzer")]
        ResidualGasAnalyzer =  30,

        [Description("DC Power Generator")]
        DCPowerGenerator =  31,

        [Description("RF Power Generator")]
        RFPowerGenerator =  32,

        [Description("Turbomolecular Vacuum Pump")]
        TurbomolecularVacuumPump =  33,

        [Description("Encoder")]
        Encoder =  34,

        [Description("Safety Discrete I/O Device")]
        SafetyDiscreteIODevice =  35,

        [Description("Fluid Flow Controller")]
        FluidFlowController =  36,

        [Description("CIP Motion Drive")]
        CIPMotionDrive =  37,

        [Description("CompoNet Repeater")]
        CompoNetRepeater =  38,

        [Description("Mass Flow Controller, Enhanced")]
        MassFlowController_Enhanced =  39,

        [Description("CIP Modbus Device")]
        CIPModbusDevice =  40,

        [Description("CIP Modbus Translator")]
        CIPModbusTranslator =  41,

        [Description("Safety Analog I/O Device")]
        SafetyAnalogIODevice =  42,

        [Description("Generic Device(keyable)")]
        GenericDevice_keyable =  43,

        [Description("Managed Ethernet Switch")]
        ManagedEthernetSwitch =  44,

        [Description("CIP Motion Safety Drive Device")]
        CIPMotionSafetyDriveDevice = 45,

        [Description("Safety Drive Device")]
        SafetyDriveDevice = 46,

        [Description("CIP Motion Encoder")]
        CIPMotionEncoder =  47,

        [Description("CIP Motion Converter")]
        CIPMotionConverter =  48,

        [Description("CIP Motion I/O")]
        CIPMotionIO =  49,

        /// <summary>
        /// This value lies far outside the 0 to 49 span of the other members, so code that iterates
        /// or range-checks these values must not assume they are contiguous.
        /// </summary>
        [Description("Embedded Component")]
        EmbeddedComponent =  200
    }

    #endregion

}
