/*
 * Enumerates the areas a hit test in a graphic program editor can report, and is the key type of
 * the insertion and rejection rule dictionaries in IGraphicProgEditingRules. No member has an
 * explicit value, so each is one more than the one before it, starting with HT_NULL at 0. The
 * #region blocks only group lines and change no numbers. The first part groups members by element
 * (network, switch, instruction, block, FB, FC, inline block, coil, jump, trigger, branch), and
 * the rest is a long list of further names.
 */
namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// Every value comes from position, so inserting, removing or reordering a member renumbers
    /// everything after it and changes any number stored, compared or sent as an int. Only members
    /// added after kAfter leave existing values as they are.
    /// </summary>
    public enum HIT_TYPE
    {
        /// <summary>
        /// HT_NULL is 0, so default(HIT_TYPE) and an unassigned field hold it. HIT_NULL, HT_NONE,
        /// HIT_NONE, NONE, HT_NOHIT, NA, HITTYPE_NA, REGION_NONE, FLAGS_NULL, HT_UNKNOWN and UNKOWN
        /// are each separate values, so a test against one of them matches none of the others.
        /// </summary>
        HT_NULL,

        #region {{ Network }}
        /// <summary>
        /// The network members take 1 through 10, from HT_NETWORK_HIT to HT_NETWORK_AREA_SELECTION.
        /// </summary>
        HT_NETWORK_HIT,

        HT_NETWORK_EITHER,

        HT_NETWORK_BTNBOX,

        HT_NETWORK_LABEL,

        HT_NETWORK_TITLE,

        HT_NETWORK_COMMENT,

        HT_NETWORK_LEFTBOX,

        HT_NETWORK_SEPARATOR,

        HT_NETWORK_BOOKMARK,

        HT_NETWORK_AREA_SELECTION,
        #endregion {Network}

        #region {{ Switch }}
        /// <summary>
        /// HT_SWITCH is 11: HT_NULL at 0 plus the ten network members before it.
        /// </summary>
        HT_SWITCH,

        HT_SWITCH_VARNAME,

        HT_SWITCH_ICON,

        HT_SWITCH_VALUE,

        /// <summary>
        /// Each element family below repeats four line rectangles in the order LEFT, RIGHT, UP,
        /// DOWN; the switch and trigger families add TOP_RIGHT and BOTTOM_RIGHT after them.
        /// </summary>
        HT_SWITCH_LEFT_LINE_RECT,

        HT_SWITCH_RIGHT_LINE_RECT,

        HT_SWITCH_UP_LINE_RECT,

        HT_SWITCH_DOWN_LINE_RECT,

        HT_SWITCH_TOP_RIGHT_LINE_RECT,

        HT_SWITCH_BOTTOM_RIGHT_LINE_RECT,

        /// <summary>
        /// The instruction members sit inside the Switch region and follow its ten members, so
        /// HT_INST is 21 and HT_INST_PARAM_MONBOX is 27.
        /// </summary>
        HT_INST,

        HT_INST_VARNAME,

        HT_INST_ICON,

        #region {{func name}}
        HT_INST_NAME,

        HT_INST_PARAM,

        HT_INST_PINBOX,

        HT_INST_PARAM_MONBOX,
        #endregion {func name}

        #endregion {Switch}

        #region {{ ST Block }}

        // Block
        HT_BLOCK,

        /// <summary>
        /// HT_BLOCK takes 28, right after HT_INST_PARAM_MONBOX, so HT_BLOCK_ICON is 29; the nested
        /// func region around HT_BLOCK_VALUE adds nothing to the count.
        /// </summary>
        HT_BLOCK_ICON,

        #region {{func}}
        HT_BLOCK_VALUE,
        #endregion {func}

        HT_BLOCK_LEFT_LINE_RECT,

        HT_BLOCK_RIGHT_LINE_RECT,

        HT_BLOCK_UP_LINE_RECT,

        HT_BLOCK_DOWN_LINE_RECT,

        HT_LOGIC_CMD,

        HT_LOGIC_CMD_ICON,

        HT_LOGIC_CMD_LEFT_LINE_RECT,

        HT_LOGIC_CMD_RIGHT_LINE_RECT,

        HT_LOGIC_CMD_UP_LINE_RECT,

        HT_LOGIC_CMD_DOWN_LINE_RECT,

        // FB
        HT_FB,

        HT_FB_LEFT_LINE_RECT,

        HT_FB_RIGHT_LINE_RECT,

        HT_FB_UP_LINE_RECT,

        HT_FB_DOWN_LINE_RECT,

        /// <summary>
        /// The FB family lists its icon after its line rectangles, while the FC family lists its
        /// icon before them, so their values run in different orders.
        /// </summary>
        HT_FB_ICON,

        #region {{func}}
        HT_FC,

        HT_FC_ICON,
        #endregion {func}

        HT_FC_LEFT_LINE_RECT,

        HT_FC_RIGHT_LINE_RECT,

        HT_FC_UP_LINE_RECT,

        HT_FC_DOWN_LINE_RECT,

        // Inline
        HT_INLINE_BLOCK,

        HT_INLINE_BLOCK_ICON,

        HT_INLINE_BLOCK_VALUE,

        HT_INLINE_BLOCK_LEFT_LINE_RECT,

        HT_INLINE_BLOCK_RIGHT_LINE_RECT,

        HT_INLINE_BLOCK_UP_LINE_RECT,

        HT_INLINE_BLOCK_DOWN_LINE_RECT,


        #endregion {ST Block}

        #region {{ LD Inst }}

        #region {{Coil}}

        /// <summary>
        /// HT_COIL_PALCER follows the coil's four line rectangles and has no counterpart in the
        /// other families.
        /// </summary>
        HT_COIL,

        #region {{func}}
        HT_COIL_VARNAME,

        HT_COIL_ICON,

        HT_COIL_VALUE,
        #endregion {func}

        HT_COIL_LEFT_LINE_RECT,

        HT_COIL_RIGHT_LINE_RECT,

        HT_COIL_UP_LINE_RECT,

        HT_COIL_DOWN_LINE_RECT,

        HT_COIL_PALCER,
        #endregion {Coil}

        #region {{Jump}}
        HT_JUMP,

        #region {{func}}
        HT_JUMP_ICON,

        HT_JUMP_VALUE,
        #endregion {func}

        HT_JUMP_LEFT_LINE_RECT,

        HT_JUMP_RIGHT_LINE_RECT,

        HT_JUMP_UP_LINE_RECT,

        HT_JUMP_DOWN_LINE_RECT,

        #endregion {Jump}

        #region {{Trigger}}

        HT_TRIGGER,

        #region {{func}}
        HT_TRIGGER_ICON,

        HT_TRIGGER_VALUE,
        #endregion {func}

        // FB Trigger
        HT_TRIGGER_FB,

        #region {{func}}
        HT_TRIGGER_FB_ICON,
        #endregion {func}

        /// <summary>
        /// These line rectangles come after the FB trigger members, so in value they follow
        /// HT_TRIGGER_FB_ICON, not HT_TRIGGER_VALUE.
        /// </summary>
        HT_TRIGGER_LEFT_LINE_RECT,

        HT_TRIGGER_RIGHT_LINE_RECT,

        HT_TRIGGER_UP_LINE_RECT,

        HT_TRIGGER_DOWN_LINE_RECT,

        HT_TRIGGER_TOP_RIGHT_LINE_RECT,

        HT_TRIGGER_BOTTOM_RIGHT_LINE_RECT,
        #endregion {Trigger}

        #region {{Branch}}
        /// <summary>
        /// The branch family has no icon or value member; its parts are two horizontal rectangles,
        /// left and right rectangles, and up and down directions.
        /// </summary>
        HT_BRANCH,

        HT_BRANCH_LEFT_HORIZENTAL_RECT,

        HT_BRANCH_LEFT_RECT,

        HT_BRANCH_RIGHT_RECT,

        HT_BRANCH_UP_DIRECTION,

        HT_BRANCH_DOWN_DIRECTION,

        HT_BRANCH_RIGHT_HORIZENTAL_RECT,
        #endregion {Branch}

        #region {{Branch}}
        /// <summary>
        /// HT_BRANCH_NULL_BLOCK sits in a second region labelled Branch and directly follows
        /// HT_BRANCH_RIGHT_HORIZENTAL_RECT in value.
        /// </summary>
        HT_BRANCH_NULL_BLOCK,
        #endregion {Branch}

        #endregion {LD Inst},
        /// <summary>
        /// From here to UP_LINE_RIGHT_SUB1 the names are in ordinal (ASCII) order, uppercase before
        /// underscore before lowercase, so D_IF_CONVERTOR_ADD_TEXT comes after
        /// DRAW_EXPAND_BRANCH_BEFORE and Object after O_TEXT.
        /// </summary>
        ABOVE_COMMUNICATION_OBJ,
        ABOVE_COMPARE_OBJ,
        ABOVE_CONVEY_OPERATION_FUNCTION_BLOCK,
        ABOVE_FUNCTION_OBJ,
        ABOVE_JUMP_LAB_OBJ,
        ABOVE_JUMP_OBJ,
        ABOVE_MOVE_FUNCTION_BLOCK,
        ABOVE_NORMAL_FUNCTION,
        ANY_HIT_BLOCK,
        BOTTOM,
        BRANCH_DOWN,
        BRANCH_END,
        BRANCH_LINE,
        BRANCH_LINE_EXT,
        BRANCH_TITLE,
        BRANCH_UP,
        CLICK,
        DEFAULT,
        DIA_FB_TEXT,
        DIA_FC_TEXT,
        DIA_MC_TEXT,
        DIA_SBR_TEXT,
        DIA_ST_TEXT,
        DRAW_EXPAND_BRANCH_AFTER,
        DRAW_EXPAND_BRANCH_BEFORE,
        D_IF_CONVERTOR_ADD_TEXT,
        FLAGS_NULL,
        FROM_NETWORK,
        HIT_ADDRESS,
        HIT_BOTTOM,
        HIT_BOTTOM_RIGHT,
        HIT_BOTTOM_RIGHT_2,
        HIT_BOTTOM_RIGHT_3,
        HIT_BRANCH,
        HIT_BRANCH_BOTTOM_INLINK,
        HIT_BRANCH_HORIZONTAL_ANOTH_UP,
        HIT_BRANCH_HORIZONTAL_DOWN,
        HIT_BRANCH_HORIZONTAL_UP,
        HIT_BRANCH_LINE_CLOSE,
        HIT_BRANCH_OUTLINK,
        HIT_BRANCH_OUTLINK_LINE,
        HIT_BRANCH_RIGHT,
        HIT_BRANCH_VERTICAL_LINE,
        HIT_BRANCH_VL,
        HIT_BRIDGE_LINE,
        HIT_CLOSE_BRANCH_INSERT,
        HIT_COIL,
        HIT_COIL_BOTTOM,
        HIT_COIL_RIGHT,
        HIT_COMMENT,
        HIT_COMMENT_BOTTOM2_LINE,
        HIT_COMMENT_INSERTLINE,
        HIT_DOWN,
        HIT_HEAD_BOTTOM,
        HIT_HEAD_TOP,
        HIT_INLINK_BRANCH,
        HIT_JUMP,
        HIT_JUMP_BOTTOM,
        HIT_JUMP_INSERT_LINE,
        HIT_JUMP_INSERT_LINE_UP,
        HIT_JUMP_RIGHT,
        HIT_LD_BARE_BLOCK_BOTTOM_INSERT_LINE,
        HIT_LD_BARE_BLOCK_INSERT_LINE,
        HIT_LD_FUNCTION_BLOCK_BOTTOM_INSERT_LINE,
        HIT_LD_FUNCTION_BLOCK_INSERT_LINE,
        HIT_LD_FUNCTION_BOTTOM_LINE,
        HIT_LD_FUNCTION_TOP_LINE,
        HIT_LD_LINE,
        HIT_LD_LINE_T,
        HIT_LINE,
        HIT_LINE_ACTION,
        HIT_LINE_CLOSE_HORIZONTAL,
        HIT_LINE_CLOSE_VERTICAL_LEFT,
        HIT_LINE_CLOSE_VERTICAL_RIGHT,
        HIT_LINE_OUTLINE,
        HIT_LINE_OUTLINE_SUFFIX,
        HIT_NETWORK,
        /// <summary>
        /// HIT_NETWORK_BOOKMARK is a different value from HT_NETWORK_BOOKMARK, as HIT_COIL,
        /// HIT_JUMP and HIT_BRANCH differ from HT_COIL, HT_JUMP and HT_BRANCH; the HIT_ and HT_
        /// spellings are not interchangeable.
        /// </summary>
        HIT_NETWORK_BOOKMARK,
        HIT_NONE,
        HIT_NULL,
        HIT_OBJECT,
        HIT_OPEN_BRANCH_INSERT,
        HIT_OUTLINK_BRANCH,
        HIT_RIGHT,
        HIT_RIGHT_2,
        HIT_SHOW_NOTE_LINE,
        HIT_SHOW_NOTE_LINE_T,
        HIT_SINGLE,
        HIT_SINGLE_ACTION,
        HIT_SINGLE_ACTION_DOWN,
        HIT_SINGLE_ACTION_UP,
        HIT_SINGLE_CLOSE_HORIZONTAL,
        HIT_SINGLE_CLOSE_HORIZONTAL_DOWN,
        HIT_SINGLE_CLOSE_HORIZONTAL_UP,
        HIT_SINGLE_CLOSE_ID_SUFFIX,
        HIT_SINGLE_CLOSE_VERTICAL_LEFT,
        HIT_SINGLE_CLOSE_VERTICAL_LEFT_DOWN,
        HIT_SINGLE_CLOSE_VERTICAL_LEFT_UP,
        HIT_SINGLE_CLOSE_VERTICAL_RIGHT,
        HIT_SINGLE_CLOSE_VERTICAL_RIGHT_DOWN,
        HIT_SINGLE_CLOSE_VERTICAL_RIGHT_UP,
        HIT_SINGLE_DOWN,
        HIT_SINGLE_OUTLINE,
        HIT_SINGLE_OUTLINE_DOWN,
        HIT_SINGLE_OUTLINE_LEFT,
        HIT_SINGLE_OUTLINE_PREFIX,
        HIT_SINGLE_OUTLINE_RIGHT,
        HIT_SINGLE_OUTLINE_RIGHT_DOWN,
        HIT_SINGLE_OUTLINE_RIGHT_TOP,
        HIT_SINGLE_OUTLINE_SUFFIX,
        HIT_SINGLE_OUTLINE_SUFFIX_DOWN,
        HIT_SINGLE_OUTLINE_SUFFIX_UP,
        HIT_SINGLE_OUTLINE_UP,
        HIT_SINGLE_OUTLINE_VERTICAL_LEFT,
        HIT_SINGLE_OUTLINE_VERTICAL_LEFT_DOWN,
        HIT_SINGLE_OUTLINE_VERTICAL_LEFT_UP,
        HIT_SINGLE_OUTLINE_VERTICAL_RIGHT,
        HIT_SINGLE_OUTLINE_VERTICAL_RIGHT_DOWN,
        HIT_SINGLE_OUTLINE_VERTICAL_RIGHT_UP,
        HIT_SINGLE_RIGHT_DOWN,
        HIT_SINGLE_RIGHT_TOP,
        HIT_SINGLE_UP,
        HIT_SYMBOL,
        HIT_SYMBOLCOMMENT,
        HIT_SYMBOLINSERT_BOTTOM_VERTICAL_LINE,
        HIT_SYMBOLINSERT_TOP_VERTICAL_LINE,
        HIT_TOPLEFTSQUARE,
        HIT_TOPRIGHTSQUARE,
        HIT_TRIGGER_BOTTOM_LEFT,
        HIT_TRIGGER_BOTTOM_LEFT_RIGHT,
        HIT_TRIGGER_BOTTOM_LEFT_TOP,
        HIT_TRIGGER_BOTTOM_RIGHT,
        HIT_TRIGGER_LEFT,
        HIT_TRIGGER_RIGHT,
        HIT_VERTICAL_LINE,
        HIT_VERTICAL_LINE_IN,
        HIT_VERTICAL_LINE_T_IN,
        HT_CMD_TEXT,
        HT_C_TEXT,
        HT_FB_TEXT,
        HT_FC_TEXT,
        HT_NOHIT,
        HT_NONE,
        HT_UNKNOWN,
        IF_CONVERTOR_ADD_TEXT,
        IN_LINK_LEFT,
        IN_LINK_RIGHT,
        LEFTMIDDLE,
        LEFTTOP,
        /// <summary>
        /// LEFT_LINE_LEFT and LEFT_LINE_RIGHT each come plain, with _EXTEND and with _SUB1 to
        /// _SUB4, while UP_LINE_LEFT and UP_LINE_RIGHT have only _SUB1.
        /// </summary>
        LEFT_LINE_LEFT,
        LEFT_LINE_LEFT_EXTEND,
        LEFT_LINE_LEFT_SUB1,
        LEFT_LINE_LEFT_SUB2,
        LEFT_LINE_LEFT_SUB3,
        LEFT_LINE_LEFT_SUB4,
        LEFT_LINE_RIGHT,
        LEFT_LINE_RIGHT_EXTEND,
        LEFT_LINE_RIGHT_SUB1,
        LEFT_LINE_RIGHT_SUB2,
        LEFT_LINE_RIGHT_SUB3,
        LEFT_LINE_RIGHT_SUB4,
        MAIN_CONTACT,
        MIDDLE,
        MIDDLE_BOTTOM,
        MIDDLE_LEFT,
        MIDDLE_TOP,
        MNEMONIC,
        NA,
        NODE,
        NONE,
        OBJ_BRANCH_ACTIVE,
        OBJ_BRANCH_DATA,
        OBJ_BRANCH_POWER_ACTIVE,
        OBJ_BRANCH_POWER_BOTTOM,
        OBJ_COOR_0,
        OPEN_BRANCH,
        O_TEXT,
        Object,
        Object2Bottom,
        Object2Top,
        REGION_NONE,
        RIGHTBOTTOM,
        RIGHTLINE,
        /// <summary>
        /// The prefixes ABOVE_, RIGHT_ and UNDER_ each take the same eight suffixes, from
        /// COMMUNICATION_OBJ to NORMAL_FUNCTION.
        /// </summary>
        RIGHT_COMMUNICATION_OBJ,
        RIGHT_COMPARE_OBJ,
        RIGHT_CONVEY_OPERATION_FUNCTION_BLOCK,
        RIGHT_FUNCTION_OBJ,
        RIGHT_JUMP_LAB_OBJ,
        RIGHT_JUMP_OBJ,
        RIGHT_MOVE_FUNCTION_BLOCK,
        RIGHT_NORMAL_FUNCTION,
        S_TEXT,
        TOP,
        TOP_LINE_I_EDGE_TL_OUT,
        TOP_LINE_O_EDGE_TR_OUT,
        TRIGGER,
        T_TEXT,
        UNDER_COMMUNICATION_OBJ,
        UNDER_COMPARE_OBJ,
        UNDER_CONVEY_OPERATION_FUNCTION_BLOCK,
        UNDER_FUNCTION_OBJ,
        UNDER_JUMP_LAB_OBJ,
        UNDER_JUMP_OBJ,
        UNDER_MOVE_FUNCTION_BLOCK,
        UNDER_NORMAL_FUNCTION,
        UP_LINE_LEFT,
        UP_LINE_LEFT_SUB1,
        UP_LINE_RIGHT,
        UP_LINE_RIGHT_SUB1,
        /// <summary>
        /// UNKOWN, UI_BUTTON and HITTYPE_NA stand outside the sorted run that ends at
        /// UP_LINE_RIGHT_SUB1.
        /// </summary>
        UNKOWN,

        UI_BUTTON,

        HITTYPE_NA,

        /// <summary>
        /// HIT_CENTER leads a second list; from AREA_SELECTION on, the names are again in ordinal
        /// order up to kAfter.
        /// </summary>
        HIT_CENTER,
        AREA_SELECTION,
        Auto,
        BESIDE,
        BLOCK_FB,
        BLOCK_FC,
        BLOCK_HEAD,
        Body,
        CONTACT,
        CONTACT_ID,
        END,
        FBNAME_INSTRUCTION,
        GRID,
        HITTYPE_SELECTEDNETWORK,
        HIT_ARROW,
        HIT_BLOCK,
        HIT_BLOCK_FAKE,
        HIT_BOTTOM_OUT,
        HIT_CELL,
        HIT_COLUMN_OUT_LINE,
        HIT_CONNECTION,
        HIT_CONTACT,
        HIT_FBD_ASSIGN,
        HIT_FBD_CONNPOINT,
        HIT_FBD_PARA_NO_COMMENT,
        HIT_FBD_RETURN,
        HIT_FB_TRANSITION,
        HIT_JUMP_OBJECT,
        HIT_LEFT_V_EXPAND,
        HIT_LOCAL_VAR_NO_COMMENT,
        HIT_MOUSE,
        HIT_NETWORK_AREA,
        HIT_NORMAL_TRIGGER,
        HIT_ON,
        HIT_RIGHT_V_SHRINK,
        HIT_SFC_JUMP_OUT,
        HIT_SPECIAL,
        HIT_TOP_IN,
        HT_LEFT_OUTPUT,
        HT_LEFT_UPPER,
        HT_RIGHT_OUTPUT,
        HT_TRANSITION_BOTTOM,
        IMMEDIATE,
        INNER_TEXT,
        INSTRUCTION,
        LEFT_CLICK,
        LEFT_LINE,
        Left,
        ON_LINE,
        RIGHT_CLICK,
        UI_BUTTON_NETWORK,
        VERTICAL,
        /// <summary>
        /// kAfter has the highest value, one less than the number of members, since HT_NULL starts
        /// at 0.
        /// </summary>
        kAfter,
    };
}
