/*
 * Defines the integer-backed enumerations shared by the graphical language model: inline block
 * languages, instruction kinds, move directions, jump kinds, replace outcomes, node, part and
 * trigger kinds, editor navigation, step kinds and undoable edit operations. Some are laid out as
 * bit flags to be combined with bitwise operators. The others are plain sequences whose explicit
 * values matter wherever the number is stored or compared.
 */
namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 區塊指令類別
    /// </summary>
    public enum INLINE_BLOCK_TYPE : int
    {
        /// <summary>
        /// 初始化值
        /// </summary>
        EMPTY = 0,

        /// <summary>
        ///  Structured Text (IEC61131-3 Section 3.3.2)
        /// </summary>
        ST,

        /// <summary>
        /// Ladder Diagram(IEC61131-3 Secton 3.2.1.2)
        /// </summary>
        LD,

        /// <summary>
        /// Function Block Diagrams (IEC61131-3 Section 3.2.12)
        /// </summary>
        FBD,

        /// <summary>
        /// Continuous Function Chart(CFC)
        /// </summary>
        CFC,

        /// <summary>
        /// Motion State Machines
        /// </summary>
        MSM,
    }

    /// <summary>
    /// 起始類別為1, 填入用時先用Bit-Operation
    /// </summary>
    public enum INSTRUCTION_TYPE : int
    {
        /// <summary>
        /// INSTR_EMPTY is 0 and the next eight members each set one bit (1 through 128), so they
        /// can be ORed together and tested with AND; for example INSTR_API_BLOCK | INSTR_FUNCTION
        /// is 2 | 8 = 10, and 10 &amp; INSTR_FUNCTION is nonzero.
        /// </summary>
        INSTR_EMPTY = 0,
        INSTR_COMMAND_BLOCK = 1 << 0,
        INSTR_API_BLOCK = 1 << 1,
        INSTR_FUNCTION_BLOCK = 1 << 2,
        INSTR_FUNCTION = 1 << 3,
        INSTR_INLINE_BLOCK = 1 << 4,
        INSTR_ERROR = 1 << 5,
        UNKNOWN = 1 << 6,
        INS_NO_BOX = 1 << 7,
        /// <summary>
        /// From here the values rise in steps of 256, so their low eight bits are zero and never
        /// overlap the single-bit members above; among themselves they are not single bits, since
        /// BLOCK_FUN = 768 is BLOCK | ALL.
        /// </summary>
        ALL = 256,
        BLOCK = 512,
        BLOCK_FUN = 768,
        COMMAND = 1024,
        COMPARE_BLOCK = 1280,
        CONTACT = 1536,
        FB = 1792,
        FB_BLOCK = 2048,
        FB_L = 2304,
        FC = 2560,
        FUNCIOTN_BLOCK = 2816,
        FUNCTION_L = 3072,
        INLINE_DUT = 3328,
        INLINE_ST_BLOCK = 3584,
        INS_BOX = 3840,
        INS_C_BOX = 4096,
        INS_DEC_BOX = 4352,
        INS_INC_BOX = 4608,
        INVALID_BLOCK = 4864,
        LOGIC = 5120,
        MC = 5632,
        NONE = 5888,
        OPERATOR = 6144,
        TRIGGER = 6400,
        UNDEFINE = 6656,
        VARIABLE = 6912,
    }

    public enum MOVE_DIRECTION : int
    {
        IDIR_EMPTY = 0,
        /// <summary>
        /// Each direction is one bit, so a diagonal move such as IDIR_LEFT | IDIR_UP is 1 | 4 = 5.
        /// </summary>
        IDIR_LEFT = 1 << 0,
        IDIR_RIGHT = 1 << 1,
        IDIR_UP = 1 << 2,
        IDIR_DOWN = 1 << 3
    }

    public enum JUMP_TYPE : int
    {
        // Conditional
        JT_CONDITIONAL = 0,
        // Unconditional
        JT_UNCONDITIONAL,
    }

    /// <summary>
    /// No: 不需替換; Partial: 部分替換; Entire: 完全替換
    /// </summary>
    public enum REPLACE_CONTENT : int
    {
        REPLACE_NONE = 0,
        REPLACE_PARTIAL_CONTENT,
        REPLACE_ENTIRE_CONTENT,
        /// <summary>
        /// Failed is pinned to 3, the value right after the three replace modes, so Success becomes
        /// 4.
        /// </summary>
        Failed = 3,
        Success,
    }

    public enum NODE_TYPE : int
    {
        NODE_TYPE_NULL = 0,
        NODE_TYPE_JOINT,
        NODE_TYPE_PART,
    }

    public enum PART_TYPE : int
    {
        PT_SWITCH = 0,

        PT_COIL,

        PT_INST,
    }

    public enum TRIGGER_TYPE : int
    {
        TT_NOT = 0,

        TT_ASCEND,

        TT_DESCEND,
        TRIGGER_NONE,
        TRIGGER_TYPE_NONE,
        /// <summary>
        /// The explicit 5 equals what FB_NP would get anyway after TRIGGER_TYPE_NONE at 4, so FB_PN
        /// through kTriggerN run from 6 to 9.
        /// </summary>
        FB_NP = 5,
        FB_PN,
        NP,
        PN,
        kTriggerN,
    }

    public enum NextEditorDirection
    {
        Next,

        Previous,

        NextCol,

        None,
        Default,
    }

    public enum StepType
    {
        Normal,

        Initial
    }

    public enum OPERATION_TYPE : int
    {
        /// <summary>
        /// OT_EMPTY is -1, which keeps "no operation" outside the 0 to 25 range that the edit
        /// operations use.
        /// </summary>
        OT_EMPTY = -1,

        OT_NETWORK_INSERT = 0,

        OT_NETWORK_DELETE = 1,

        OT_NETWORKS_INSERT = 2,

        OT_NETWORKS_DELETE = 3,

        OT_NETWORKS_MOVE = 4,

        OT_NETWORK_TO_COMMENT = 5,

        OT_NETWORK_INSERT_LABEL = 6,

        OT_NETWORK_DELETE_LABEL = 7,

        OT_INSERT_CONTACT = 8,

        OT_DELETE_CONTACT = 9,

        OT_MOVE_CONTACT = 10,

        OT_INSERT_BLOCK = 11,

        OT_DELETE_BLOCK = 12,

        OT_MOVE_BLOCK = 13,

        OT_INSERT_COIL = 14,

        OT_DELETE_COIL = 15,

        OT_MOVE_COIL = 16,

        OT_DELETE_COIL_INSERT_BLOCK = 17,

        OT_DELETE_BLOCK_INSERT_COIL = 18,

        OT_REVERSE = 19,

        OT_EDIT_TEXT = 20,

        OT_CHANGE_PIN_STATE = 21,

        OT_DELETE_INSERT_INST = 22,

        OT_INST_ADD_INPUT = 23,

        OT_INST_DELETE_INPUT = 24,

        OT_INST_AUTO_DEC = 25
    }
}
