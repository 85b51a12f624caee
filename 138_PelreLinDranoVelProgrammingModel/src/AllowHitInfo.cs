/*
 * Defines two enumerations for the symbol diagram. HIT_TYPE names each object kind, and each area
 * of that object, that a hit test can report. INSERT_DIRECTION names where an insertion goes
 * relative to a target. Neither type carries behavior. HIT_TYPE values come from member position,
 * while each INSERT_DIRECTION value is a single distinct bit.
 */
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Enumeration type include all object in symbol diagram
    /// </summary>
    public enum HIT_TYPE
    {
        /// <summary>
        /// HT_NULL is the first member, so its value is 0, which is also the default of any
        /// HIT_TYPE field or array element that is never assigned.
        /// </summary>
        HT_NULL,
        /// <summary>
        /// No member has an explicit value, so each one is numbered by its position; inserting or
        /// reordering a member changes the number of every member after it.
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
        /// <summary>
        /// From here the members come in groups: a whole-object entry such as HT_SWITCH, followed
        /// by entries for its areas, such as HT_SWITCH_ICON and the line rectangles on each side.
        /// </summary>
        HT_SWITCH,
        HT_SWITCH_VARNAME,
        HT_SWITCH_ICON,
        HT_SWITCH_LEFT_LINE_RECT,
        HT_SWITCH_RIGHT_LINE_RECT,
        HT_SWITCH_UP_LINE_RECT,
        HT_SWITCH_DOWN_LINE_RECT,
        HT_SWITCH_TOP_RIGHT_LINE_RECT,
        HT_SWITCH_BOTTOM_RIGHT_LINE_RECT,
        HT_INST,
        HT_INST_VARNAME,
        HT_INST_ICON,
        HT_INST_NAME,
        HT_INST_PARAM,
        HT_INST_PINBOX,
        HT_INST_PARAM_MONBOX,
        HT_BLOCK,
        HT_BLOCK_ICON,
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
        /// <summary>
        /// The HT_FB group lists its line rectangles before its icon, unlike the other groups, so
        /// an icon's value is not always its whole-object value plus one.
        /// </summary>
        HT_FB,
        HT_FB_LEFT_LINE_RECT,
        HT_FB_RIGHT_LINE_RECT,
        HT_FB_UP_LINE_RECT,
        HT_FB_DOWN_LINE_RECT,
        HT_FB_ICON,
        HT_COIL,
        HT_COIL_VARNAME,
        HT_COIL_ICON,
        HT_COIL_LEFT_LINE_RECT,
        HT_COIL_RIGHT_LINE_RECT,
        HT_COIL_UP_LINE_RECT,
        HT_COIL_DOWN_LINE_RECT,
        HT_COIL_PALCER,
        HT_JUMP,
        HT_JUMP_ICON,
        HT_JUMP_LEFT_LINE_RECT,
        HT_JUMP_RIGHT_LINE_RECT,
        HT_JUMP_UP_LINE_RECT,
        HT_JUMP_DOWN_LINE_RECT,
        HT_TRIGGER,
        HT_TRIGGER_ICON,
        HT_TRIGGER_FB,
        HT_TRIGGER_FB_ICON,
        HT_TRIGGER_LEFT_LINE_RECT,
        HT_TRIGGER_RIGHT_LINE_RECT,
        HT_TRIGGER_UP_LINE_RECT,
        HT_TRIGGER_DOWN_LINE_RECT,
        HT_TRIGGER_TOP_RIGHT_LINE_RECT,
        HT_TRIGGER_BOTTOM_RIGHT_LINE_RECT,
        HT_BRANCH,
        HT_BRANCH_LEFT_HORIZENTAL_RECT,
        HT_BRANCH_LEFT_RECT,
        HT_BRANCH_RIGHT_RECT,
        HT_BRANCH_RIGHT_HORIZENTAL_RECT,
        HT_BRANCH_NULL_BLOCK,
    }

    /// <summary>
    /// Enumeration type 插入時的方向 若value = 000000001 = 表示左方 . 000000010 = 表示右方 000000100 = 表示上方 000001000 表示下方
    /// </summary>
    public enum INSERT_DIRECTION
    {
        /// <summary>
        /// 空白
        /// </summary>
        IDIR_EMPTY = 0,

        /// <summary>
        /// 左方
        /// </summary>
        IDIR_LEFT = 1,

        /// <summary>
        /// 右方
        /// </summary>
        IDIR_RIGHT = 2,

        /// <summary>
        /// 上方
        /// </summary>
        IDIR_UP = 4,

        /// <summary>
        /// 下方
        /// </summary>
        IDIR_DOWN = 8,

        /// <summary>
        /// 左上方
        /// </summary>
        IDIR_TOP_LEFT = 16,

        /// <summary>
        /// 右上方
        /// </summary>
        IDIR_TOP_RIGHT = 32,

        /// <summary>
        /// 左下方
        /// </summary>
        IDIR_BOTTOM_LEFT = 64,

        /// <summary>
        /// 右下方
        /// </summary>
        IDIR_BOTTOM_RIGHT = 128,
    }
}
