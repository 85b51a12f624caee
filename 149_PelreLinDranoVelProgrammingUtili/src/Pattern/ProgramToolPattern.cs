namespace PelreLin.DranoVel.Programming.Utility.Pattern
{
    /// <summary>
    /// The long base allows up to 64 option bits. Values are single bits meant to be OR-combined.
    /// </summary>
    public enum STToolsPattern : long
    {
        GROUP_OP_CONTROL_STRUCTURES = 0x0000000000000001,
        GROUP_OP_BOOKMARK = 0x0000000000000002,
        GROUP_OP_ONLINE_DEBUG = 0x0000000000000004,
        GROUP_OP_ONLINE_EDIT = 0x0000000000000008,
        OP_OVERSTRIKE = 0x0000000000000010,
        OP_DECIMAL_PLACE = 0x0000000000000020,
        OP_ZOOM = 0x0000000000000040
    }

    /// <summary>
    /// This needs the long base: from OP_CUSTOM_LDP_LDF_IN_PROGRAM (0x100000000, bit 32) upward,
    /// the values do not fit in int.
    /// </summary>
    public enum LDToolPattern : long
    {
        OP_CONTACT = 0x0000000000000001,
        /// <summary>
        /// The extra leading zero in these literals does not change their values; each is still a
        /// single bit.
        /// </summary>
        OP_COIL = 0x00000000000000002,
        OP_JUMP = 0x00000000000000004,
        OP_NETWORK = 0x00000000000000008,
        OP_TRIGGER = 0x00000000000000010,
        OP_CONTACT_LOGIC = 0x00000000000000020,
        OP_REGISTER = 0x00000000000000040,
        OP_BLOCK = 0x00000000000000080,
        OP_ONLINE_MONITOR = 0x00000000000000100,
        OP_ONLINE_DEBUG = 0x00000000000000200,
        OP_ONLINE_EDIT = 0x00000000000000400,
        OP_FLOATING_DECIMAL = 0x00000000000000800,
        OP_ZOOM = 0x00000000000001000,
        OP_PRINT = 0x00000000000002000,
        OP_ONLINE_FORCE_SET = 0x00000000000004000,
        OP_INSTRUCTION_WIZARD = 0x00000000000008000,
        OP_PULSE_API_IN_FB = 0x00000000000010000,
        OP_POU_EN_ENO_TOGGLE = 0x00000000000020000,
        OP_POU_NON_EN_ENO_AS_DEFAULT = 0x00000000000040000,
        OP_DISPLAY_MODE_TOGGLE = 0x00000000000080000,
        OP_SUPPORT_LOGIC_CMD = 0x00000000000100000,
        OP_INLINE_BLOCK_ST = 0x00000000000200000,
        OP_INLINE_BLOCK_FBD = 0x00000000000400000,
        OP_INLINE_BLOCK_CFC = 0x00000000000800000,
        OP_MARKDOWN_HELP = 0x00000000001000000,
        OP_MONITOR_ADDRESS_MODE = 0x00000000002000000,
        OP_MONITOR_VARIABLE_MODE = 0x00000000004000000,
        OP_LIB_APPEND_NAMESPACE = 0x00000000008000000,
        OP_LIB_API_IS_EXIST = 0x00000000010000000,
        OP_LIB_ADD_POU = 0x00000000020000000,
        OP_VARIABLE_AUTO_ASSIGN_ADDRESS = 0x00000000040000000,
        OP_CUSTOM_NED_PED_IN_FB = 0x00000000080000000,
        /// <summary>
        /// This value and the ones after it lie above 32 bits, so casting the mask to int drops
        /// them.
        /// </summary>
        OP_CUSTOM_LDP_LDF_IN_PROGRAM = 0x00000000100000000,
        OP_CUSTOM_ONLY_TRIGGER_NOT = 0x00000000200000000,
        OP_CUSTOM_LDIP_LDIF = 0x00000000400000000,
        LD_MENU_UNDO,
        LD_TOOL_BLOCK_FB_TRIGGER,
        LD_TOOL_JUMP,
        LD_TOOL_R_C_D_R_S,
    }
}
