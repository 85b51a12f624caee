namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// Values are implicit and sequential, so adding a member anywhere other than the end renumbers
    /// everything after it. Regions only group the source and do not affect values.
    /// </summary>
    public enum HIT_TYPE
    {
        /// <summary>
        /// HT_NULL is 0, the default for an unassigned hit.
        /// </summary>
        HT_NULL,

        #region {{ Network }}
        /// <summary>
        /// Hits on parts of a network row: its number box, label, title, comment, left box,
        /// separator and bookmark.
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

        /// <summary>
        /// An area selection is recorded as a hit type of its own.
        /// </summary>
        HT_NETWORK_AREA_SELECTION,
        #endregion {Network}

        #region {{ Switch }}
        /// <summary>
        /// In each group below, the _LINE_RECT members are the connection hit areas on each side of
        /// the element.
        /// </summary>
        HT_SWITCH,

        HT_SWITCH_VARNAME,

        HT_SWITCH_ICON,

        HT_SWITCH_VALUE,

        HT_SWITCH_LEFT_LINE_RECT,

        HT_SWITCH_RIGHT_LINE_RECT,

        HT_SWITCH_UP_LINE_RECT,

        HT_SWITCH_DOWN_LINE_RECT,

        HT_SWITCH_TOP_RIGHT_LINE_RECT,

        HT_SWITCH_BOTTOM_RIGHT_LINE_RECT,

        /// <summary>
        /// HT_INST and its members are declared inside the Switch region, so their values follow
        /// directly after the switch hit types.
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

        /// <summary>
        /// HT_COIL_PALCER is used as the name stands; renaming it changes the source, not the
        /// value.
        /// </summary>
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

        HT_TRIGGER_LEFT_LINE_RECT,

        HT_TRIGGER_RIGHT_LINE_RECT,

        HT_TRIGGER_UP_LINE_RECT,

        HT_TRIGGER_DOWN_LINE_RECT,

        HT_TRIGGER_TOP_RIGHT_LINE_RECT,

        HT_TRIGGER_BOTTOM_RIGHT_LINE_RECT,
        #endregion {Trigger}

        #region {{Branch}}
        HT_BRANCH,

        /// <summary>
        /// The HORIZENTAL spelling is part of the identifier.
        /// </summary>
        HT_BRANCH_LEFT_HORIZENTAL_RECT,

        HT_BRANCH_LEFT_RECT,

        HT_BRANCH_RIGHT_RECT,

        HT_BRANCH_UP_DIRECTION,

        HT_BRANCH_DOWN_DIRECTION,

        HT_BRANCH_RIGHT_HORIZENTAL_RECT,
        #endregion {Branch}

        #region {{Branch}}
        /// <summary>
        /// This sits in a second region with the same Branch title. Its value is one past
        /// HT_BRANCH_RIGHT_HORIZENTAL_RECT.
        /// </summary>
        HT_BRANCH_NULL_BLOCK,
        #endregion {Branch}

        #endregion {LD Inst}

    };
}
