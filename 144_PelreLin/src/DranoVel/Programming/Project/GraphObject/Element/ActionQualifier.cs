/*
 * Lists the qualifiers an action can carry; every member up to Add has a Description attribute of
 * the form PRG_ACTION_QUALIFY_ plus the member name, except Add, whose description is the literal
 * plus sign.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    /// <summary>
    /// Values follow declaration order with N as 0, so inserting a member renumbers every later
    /// one, including any value stored as a number.
    /// </summary>
    public enum ActionQualifier
    {
        [DescriptionAttribute("PRG_ACTION_QUALIFY_N")]
        N,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_R")]
        R,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_S")]
        S,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_L")]
        L,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_D")]
        D,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_SD")]
        SD,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_DS")]
        DS,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_P1")]
        P1,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_P0")]
        P0,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_P")]
        P,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_DL")]
        DL,
        [DescriptionAttribute("PRG_ACTION_QUALIFY_SL")]
        SL,
        [DescriptionAttribute("+")]
        Add,
        // A qualifier other than those above, shown by its own description.
        Others,
        // used by the PLC POU options (123): no qualifier, LD, P1R
        None, LD, P1R
    }
}
