namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// Values are implicit and sequential, so inserting a member renumbers every later one.
    /// NETWORK_NULL_OBJ, not OBJECT_NULL, is 0 and is the default.
    /// </summary>
    public enum OBJECT_TYPE
    {
        NETWORK_NULL_OBJ,
        NETWORK_BASE_Y,
        NETWORK_PADDING_TOP_LEFT,
        NETWORK_PADDING_LEFT_BOTTOM,

        NETWORK_BG_HEAD,
        NETWORK_BG_SEPARATE,
        NETWORK_BG_BODY,
        NETWORK_BG_BODY_FOLDING,
        NETWORK_BG_COMMENT_FOLDING,
        NETWORK_BG_LABEL,
        NETWORK_BG_TITLE,
        NETWORK_BG_TITLE_VALUE,
        NETWORK_BG_COMMENT,
        NETWORK_BG_COMMENT_VALUE,

        NETWORK_FG_NUMBER,
        NETWORK_FG_BOOKMARK,
        NETWORK_FG_BREAKPOINT,
        NETWORK_FG_ELEMENT,
        NETWORK_FG_CONNECTION,

        /// <summary>
        /// OBJECT_NULL is separate from NETWORK_NULL_OBJ and has a non-zero value.
        /// </summary>
        OBJECT_OUTLINK_LINE,
        OBJECT_NULL,
        OBJECT_HIT_SELECTION,
        OBJECT_HIT_RECT,
        OBJECT_HIT_ARROW,

        OBJECT_INSTRUCTION_EDT_BTN,

        OBJECT_COMMON_EDITOR_VALUE,
        OBJECT_BOX_EDITOR_VALUE,
        OBJECT_VALUE_EDITOR_VALUE,

        OBJECT_COMMENT_TOOLTIP,
        OBJECT_SYMBOL_ADDRESS_COMMENT,

        OBJECT_ADDRESS_INFO,
        OBJECT_ONLINE_INFO,

        OBJECT_ONLINE_BOOLEAN_INFO,
        OBJECT_ONLINE_VALUE_INFO,

        OBJECT_CONTACT,
        OBJECT_CONTACT_VALUE,
        OBJECT_CONTACT_TYPE,

        OBJECT_COIL,
        OBJECT_COIL_VALUE,
        OBJECT_COIL_TYPE,

        OBJECT_JUMP,
        OBJECT_JUMP_VALUE,

        OBJECT_TRIGGER,
        OBJECT_TRIGGER_TYPE,
        OBJECT_FB_TRIGGER,
        OBJECT_FB_TRIGGER_VALUE,
        OBJECT_FB_TRIGGER_TYPE,

        OBJECT_OPEN_BRANCH,

        OBJECT_API_BLOCK,
        OBJECT_FUNCTION_BLOCK,
        OBJECT_FUNCTION,
        OBJECT_COMMAND_BLOCK,
        OBJECT_INLINE_BLOCK,
        OBJECT_BLOCK_INSTANCE_VALUE,
        OBJECT_BLOCK_NAME_VALUE,
        OBJECT_INLINE_BLOCK_NAME_VALUE,
        OBJECT_BLOCK_INPUT_VALUE,
        OBJECT_BLOCK_INPUT_DESC,
        OBJECT_BLOCK_OUTPUT_DESC,
        OBJECT_BLOCK_OUTPUT_VALUE,
        OBJECT_INLINE_BLOCK_EDT_VALUE,

        OBJECT_BRANCH,
        OBJECT_CONTINUOUS,
        OBJECT_BRANCH_COMPENSATE_OFFSET,

        /// <summary>
        /// This is declared among the object types, so its value lies after
        /// OBJECT_BRANCH_COMPENSATE_OFFSET, not with the other NETWORK_BG members.
        /// </summary>
        NETWORK_BG_GIRD_LINE,

        OBJECT_TRANSITION,
        OBJECT_ACTION,
        OBJECT_ACTION_TYPE,
        OBJECT_STEP,
        OBJECT_STEP_VALUE,
        OBJECT_STEP_FOLDING,
        OBJECT_CONNECT_POINT,

        OBJECT_ONLINE_SETTING,
        OBJECT_BOOL_SETTING,
        OBJECT_VALUE_SETTING,

        OBJECT_VERTICALLINE,

        /// <summary>
        /// The canvas types come last, so a new object type added above them shifts their values.
        /// </summary>
        GRAPHIC_LD_CANVAS,
        GRAPHIC_SFC_CANVAS,
        GRAPHIC_ST_CANVAS,
        GRAPHIC_FBD_CANVAS,
        GRAPHIC_CFC_CANVAS,
        GRAPHIC_TABLE_ONE_LAYER_CANVAS,
        GRAPHIC_TABLE_TWO_LAYER_CANVAS
    };
}
