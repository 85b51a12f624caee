/*
 * Declares numeric codes for scope item indexes, scope monitoring type, program type and operation
 * status. The three scope item index enums share the same member values under different prefixes,
 * so a value cast from one to another through int lands on the matching member. The last three
 * enums are backed by ushort, so each value fits in a 16-bit word.
 */
namespace PelreLin.DranoVel.Quamevik.Communication.Protocol
{
    /// <summary>
    /// Values are not contiguous and declaration order does not follow numeric order. Gaps such as
    /// 3 to 5 have no member, and casting such an integer gives an unnamed enum value rather than
    /// an error.
    /// </summary>
    public enum A2_SCOPE_ITEM_INDEX
    {
        FEEDBACK_POS = 0,
        COMMAND_POS = 1,
        ERROR_POS = 2,

        PULSE_COMMAND_FRREQENCY = 6,

        SPEED_COMMAND_VOLT = 8,

        SPEED_COMMAND_RPM = 50,
        MOTOR_SPEED_RPM = 51,
        MOTOR_SPEED_LOW_PASS = 52,

        TORQUE_COMMAND_VOLT = 10,

        TORQUE_COMMAND_PERCENTAGE = 53,
        MOTOR_CURRENT_PERCENTAGE = 54,
        MOTOR_CURRENT_AMP = 55,

        DI_STATUS = 39,
        DO_STATUS = 40,

        V_BUS_VOLT = 56,

        J_L_RATIO = 57,

        DIFF_Z_PULSE = 18,

        AVERAGE_LOAD_RATE = 12,

        /// <summary>
        /// Mapping n takes 18 + n and monitor n takes 22 + n, so MAPPING_4 is 22 and MONITOR_1 is
        /// 23.
        /// </summary>
        MAPPING_1 = 19,
        MAPPING_2 = 20,
        MAPPING_3 = 21,
        MAPPING_4 = 22,

        MONITOR_1 = 23,
        MONITOR_2 = 24,
        MONITOR_3 = 25,
        MONITOR_4 = 26,

        PR_CMD_PATH = 42,

        AL006_OVERLOAD = 23423, // Motor overload warning value
        AL005_REGENERATION = 28543 // Regen overload warning value
    }

    /// <summary>
    /// Matches A2_SCOPE_ITEM_INDEX member for member with an A3_ prefix; a member added to one
    /// scope enum has no counterpart in the others unless added there too.
    /// </summary>
    public enum A3_SCOPE_ITEM_INDEX
    {
        A3_FEEDBACK_POS = 0,
        A3_COMMAND_POS = 1,
        A3_ERROR_POS = 2,

        A3_PULSE_COMMAND_FRREQENCY = 6,

        A3_SPEED_COMMAND_VOLT = 8,

        A3_SPEED_COMMAND_RPM = 50,
        A3_MOTOR_SPEED_RPM = 51,
        A3_MOTOR_SPEED_LOW_PASS = 52,

        A3_TORQUE_COMMAND_VOLT = 10,

        A3_TORQUE_COMMAND_PERCENTAGE = 53,
        A3_MOTOR_CURRENT_PERCENTAGE = 54,
        A3_MOTOR_CURRENT_AMP = 55,

        A3_DI_STATUS = 39,
        A3_DO_STATUS = 40,

        A3_V_BUS_VOLT = 56,

        A3_J_L_RATIO = 57,

        A3_DIFF_Z_PULSE = 18,

        A3_AVERAGE_LOAD_RATE = 12,

        A3_MAPPING_1 = 19,
        A3_MAPPING_2 = 20,
        A3_MAPPING_3 = 21,
        A3_MAPPING_4 = 22,

        A3_MONITOR_1 = 23,
        A3_MONITOR_2 = 24,
        A3_MONITOR_3 = 25,
        A3_MONITOR_4 = 26,

        A3_PR_CMD_PATH = 42,

        A3_AL006_OVERLOAD = 23423, // Motor overload warning value
        A3_AL005_REGENERATION = 28543 // Regen overload warning value

    }

    public enum M_SCOPE_ITEM_INDEX
    {
        M_FEEDBACK_POS = 0,
        M_COMMAND_POS = 1,
        M_ERROR_POS = 2,

        M_PULSE_COMMAND_FRREQENCY = 6,

        M_SPEED_COMMAND_VOLT = 8,

        M_SPEED_COMMAND_RPM = 50,
        M_MOTOR_SPEED_RPM = 51,
        M_MOTOR_SPEED_LOW_PASS = 52,

        M_TORQUE_COMMAND_VOLT = 10,

        M_TORQUE_COMMAND_PERCENTAGE = 53,
        M_MOTOR_CURRENT_PERCENTAGE = 54,
        M_MOTOR_CURRENT_AMP = 55,

        M_DI_STATUS = 39,
        M_DO_STATUS = 40,

        M_V_BUS_VOLT = 56,

        M_J_L_RATIO = 57,

        M_DIFF_Z_PULSE = 18,

        M_AVERAGE_LOAD_RATE = 12,

        M_MAPPING_1 = 19,
        M_MAPPING_2 = 20,
        M_MAPPING_3 = 21,
        M_MAPPING_4 = 22,

        M_MONITOR_1 = 23,
        M_MONITOR_2 = 24,
        M_MONITOR_3 = 25,
        M_MONITOR_4 = 26,

        M_PR_CMD_PATH = 42,

        M_AL006_OVERLOAD = 23423, // Motor overload warning value
        M_AL005_REGENERATION = 28543 // Regen overload warning value

    }

    public enum ScopeMonitoringType : ushort
    {
        PLC_ADDRESS = 0,

        SERVO_NORMAL = 1

    }

    /// <summary>
    /// Internal, so only this assembly sees it; the four codes run consecutively from 0xFF02 to
    /// 0xFF05.
    /// </summary>
    internal enum QuamevikProgramType : ushort
    {
        FileBase = 0xFF02,
        PreChecking = 0xFF03,
        ErrorLog = 0xFF04,
        DeviceInformaiton = 0xFF05
    }
    /// <summary>
    /// DISABLE is zero, so a default-initialized OperationStatusType reads as DISABLE.
    /// </summary>
    public enum OperationStatusType : ushort
    {
        DISABLE = 0x0000,

        RUN = 0x0001,

        STOP = 0x0002
    }


}
