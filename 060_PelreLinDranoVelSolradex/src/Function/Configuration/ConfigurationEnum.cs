/*
 * Enumerations that name the choices for drive configuration settings: pulse output source and
 * type, direction, polarity, limit modes, input filtering and logic, full-closed mode, control
 * mode, stop and start behaviour, monitor output, and serial and CANopen communication settings.
 * Members without an explicit value number up from 0 in declaration order, so each choice is
 * stored as that ordinal. Most types are backed by short, so each value fits a 16-bit word, while
 * MotorRatationDir, PolarityDir and MonitoringOutputItem use int and ExternalPulseInputLogicType
 * is int explicitly. LanguageKey attributes tie members to a key string for their display text.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    /// <summary>
    /// 塞入資料
    /// </summary>
    public enum PulseOutputSource : short
    {
        /// <summary>
        /// MotorEncoder is 0, ExternalEncoder 1 and PulseCommand 2.
        /// </summary>
        MotorEncoder,
        ExternalEncoder,
        PulseCommand,
    }

    /// <summary>
    /// 輸出脈波類型
    /// </summary>
    public enum PulseOutputType : short
    {
        /// <summary>
        /// Bypass is 0, AB_Phase 1 and A_Phase 2; inserting a member between them would shift the
        /// later values.
        /// </summary>
        Bypass,
        AB_Phase,
        A_Phase,
    }

    /// <summary>
    /// 運轉方向
    /// </summary>
    public enum MotorRatationDir
    {
        /// <summary>
        /// Backed by int, unlike the short enums around it; Forward is 0 and Backward 1.
        /// </summary>
        Forward,
        Backward,
    }

    /// <summary>
    /// 脈波極性方向
    /// </summary>
    public enum PolarityDir
    {
        /// <summary>
        /// Also int-backed, with Forward 0 and Backward 1.
        /// </summary>
        Forward,
        Backward,
    }

    /// <summary>
    /// Disable is 0 and Enable 1, so the value works as an on/off flag.
    /// </summary>
    public enum PolarityEnabled : short
    {
        /// <summary>
        /// 關閉
        /// </summary>
        Disable,

        /// <summary>
        /// 開啟
        /// </summary>
        Enable,
    }

    /// <summary>
    /// Disable is 0 and Enalbe 1, the same shape as TorqueLimitMode.
    /// </summary>
    public enum SpeedLimitMode : short
    {
        /// <summary>
        /// 關閉
        /// </summary>
        Disable,

        /// <summary>
        /// 開啟
        /// </summary>
        Enalbe,
    }

    public enum TorqueLimitMode : short
    {
        /// <summary>
        /// 關閉
        /// </summary>
        Disable,

        /// <summary>
        /// 開啟
        /// </summary>
        Enalbe,
    }

    /// <summary>
    /// LowSpeedFilter is 0 and HighSpeedFilter 1.
    /// </summary>
    public enum ExternalPulseInputFilterType : short
    {
        /// <summary>
        /// 低速濾波
        /// </summary>
        LowSpeedFilter,

        /// <summary>
        /// 高速濾波
        /// </summary>
        HighSpeedFilter,
    }

    /// <summary>
    /// The low byte picks the pulse format (0 AB phase, 1 clockwise, 2 symbol) and bit 0x100 picks
    /// negative logic, for example Negative_ClockWise is 0x100 | 0x01 = 0x101.
    /// </summary>
    public enum ExternalPulseInputLogicType : int
    {
        Positive_ABPhase = 0x00,

        /// <summary>
        /// Same format as Positive_ABPhase with the 0x100 negative bit set.
        /// </summary>
        Negative_ABPhase = 0x100,

        Positive_ClockWise = 0x01,

        Negative_ClockWise = 0x101,

        Positive_Symbol = 0x02,

        /// <summary>
        /// Symbol format 0x02 plus the 0x100 negative bit.
        /// </summary>
        Negative_Symbol = 0x102,

    }

    /// <summary>
    /// Disable is 0, Enable 1 and Synchronous 2.
    /// </summary>
    public enum SolradexConfigurationFullClosedMode : short
    {
        /// <summary>
        /// 關閉
        /// </summary>
        [LanguageKey("CONFIG_FULL_CLOSED_MODE_DISABLE")]
        Disable,

        /// <summary>
        /// 開啟
        /// </summary>
        [LanguageKey("CONFIG_FULL_CLOSED_MODE_ENABLE")]
        Enable,

        /// <summary>
        /// 同步
        /// </summary>
        [LanguageKey("CONFIG_FULL_CLOSED_MODE_SYNCHRONOUS")]
        Synchronous,
    }

    /// <summary>
    /// Members count up from 0 and each LanguageKey suffix is that value in hex: PT is 0 with
    /// CONFIG_MODE_00 and PT_PR_T is 15 with CONFIG_MODE_0F, so adding or reordering members breaks
    /// this pairing.
    /// </summary>
    public enum SolradexConfigurationControlMode : short
    {
        [LanguageKey("CONFIG_MODE_00")]
        PT,

        [LanguageKey("CONFIG_MODE_01")]
        PR,

        [LanguageKey("CONFIG_MODE_02")]
        S,

        [LanguageKey("CONFIG_MODE_03")]
        T,

        [LanguageKey("CONFIG_MODE_04")]
        Sz,

        [LanguageKey("CONFIG_MODE_05")]
        Tz,

        [LanguageKey("CONFIG_MODE_06")]
        PT_S,

        [LanguageKey("CONFIG_MODE_07")]
        PT_T,

        [LanguageKey("CONFIG_MODE_08")]
        PR_S,

        [LanguageKey("CONFIG_MODE_09")]
        PR_T,

        [LanguageKey("CONFIG_MODE_0A")]
        S_T,

        /// <summary>
        /// CANopen_H is 11, matching the 0B suffix.
        /// </summary>
        [LanguageKey("CONFIG_MODE_0B")]
        CANopen_H,

        [LanguageKey("CONFIG_MODE_0C")]
        CANopen_F,

        [LanguageKey("CONFIG_MODE_0D")]
        PT_PR,

        [LanguageKey("CONFIG_MODE_0E")]
        PT_PR_S,

        [LanguageKey("CONFIG_MODE_0F")]
        PT_PR_T,
    }

    /// <summary>
    /// 輸出脈波類型
    /// </summary>
    public enum OutputPolarityMode : short
    {
        /// <summary>
        /// Forward is 0 and Reverse 1.
        /// </summary>
        Forward,
        Reverse,
    }

    /// <summary>
    /// 停機方法
    /// </summary>
    public enum DecelerationTimeMode : short
    {
        /// <summary>
        /// ContinueToOperation is 0 and DecelerateToStop 1.
        /// </summary>
        ContinueToOperation,
        DecelerateToStop,
    }

    /// <summary>
    /// 馬達自由運轉速度到零速所需要的時間
    /// </summary>
    public enum InitialPositionMode : short
    {
        /// <summary>
        /// Zero is 0 and CurrentVoltage 1.
        /// </summary>
        Zero,
        CurrentVoltage,
    }

    /// <summary>
    /// 監控輸出選擇
    /// </summary>
    public enum MonitoringOutputItem
    {
        /// <summary>
        /// 馬達速度 ,1V/3000rpm
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_MOTORSPEED")]
        MotorSpeed = 0x00,

        /// <summary>
        /// 馬達力矩輸出, 1V/100%
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_MOTORTORQUE")]
        MotorTorque,

        /// <summary>
        /// 馬達(脈波命令)頻率,2V/3000rpm
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_FREQUENCY")]
        Frequency,

        /// <summary>
        /// 速度命令,1V/3000rpm
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_SPEEDCOMMAND")]
        SpeedCommand,

        /// <summary>
        /// 力矩輸出, 1V/100%
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_TORQUECOMMAND")]
        TorqueCommand,

        /// <summary>
        /// Vbus電壓,1V/100v
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_VBUSVOLTAGE")]
        VbusVoltage,

        /// <summary>
        /// Register P1101，監控輸出設定1
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_REGP1101")]
        RegisterP1101 = 0x06,

        /// <summary>
        /// Register P1102，監控輸出設定2
        /// </summary>
        [LanguageKey("CONFIG_MON_ITEM_REGP1102")]
        RegisterP1102
    }

    /// <summary>
    /// The stored value is an index, not the rate: R4800 is 0 and R115200 is 5, while the
    /// LanguageKey holds the rate as text.
    /// </summary>
    public enum RS_BaudRate : short
    {
        [LanguageKey("4800")]
        R4800,

        [LanguageKey("9600")]
        R9600,

        [LanguageKey("19200")]
        R19200,

        [LanguageKey("38400")]
        R38400,

        [LanguageKey("57600")]
        R57600,

        [LanguageKey("115200")]
        R115200,
    }
    /// <summary>
    /// Modboys通訊設定
    /// </summary>
    public enum ModbusProtocol : short
    {
        /// <summary>
        /// Values 0 to 5 are the ASCII framings, each written out explicitly; the key text gives
        /// data bits, parity and stop bits, such as 7, E, 1 for ASCII_7E1 = 1.
        /// </summary>
        [LanguageKey("7, N, 2 (Modbus ASCII)")]
        ASCII_7N2 = 0,

        [LanguageKey("7, E, 1 (Modbus ASCII)")]
        ASCII_7E1 = 1,

        [LanguageKey("7, O, 1 (Modbus ASCII)")]
        ASCII_7O1 = 2,

        [LanguageKey("8, N, 2 (Modbus ASCII)")]
        ASCII_8N2 = 3,

        [LanguageKey("8, E, 1 (Modbus ASCII)")]
        ASCII_8E1 = 4,

        [LanguageKey("8, O, 1 (Modbus ASCII)")]
        ASCII_8O1 = 5,

        /// <summary>
        /// RTU framings follow at 6 to 8.
        /// </summary>
        [LanguageKey("8, N, 2 (Modbus RTU)")]
        RTU_8N2 = 6,

        [LanguageKey("8, E, 1 (Modbus RTU)")]
        RTU_8E1 = 7,

        [LanguageKey("8, O, 1 (Modbus RTU)")]
        RTU_8O1 = 8,
    }

    /// <summary>
    /// CANOpen設定
    /// </summary>
    public enum CANOpen_BaudRate : short
    {
        /// <summary>
        /// Explicit indexes 0 to 4 run from 125 Kbit/s to 1 Mbit/s; the index, not the rate, is the
        /// stored value.
        /// </summary>
        [LanguageKey("125 Kbit/s")]
        R125 = 0,

        [LanguageKey("250 Kbit/s")]
        R250 = 1,

        [LanguageKey("500 Kbit/s")]
        R500 = 2,

        [LanguageKey("800 Kbit/s")]
        R800 = 3,

        [LanguageKey("1 Mbit/s")]
        R1000 = 4
    }
}
