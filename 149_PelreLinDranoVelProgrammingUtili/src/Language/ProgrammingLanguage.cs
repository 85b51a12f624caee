using System.ComponentModel;

using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Utility.Language
{
    /// <summary>
    /// Members take implicit values 0 to 8 in declaration order, so inserting or reordering shifts
    /// every later value.
    /// </summary>
    public enum ProgrammingLanguage
    {
        [Description("LD")]
        [LanguageKey("PRG_LD")]
        LD,
        [Description("FBD")]
        [LanguageKey("PRG_FBD")]
        FBD,
        [Description("SFC")]
        [LanguageKey("PRG_SFC")]
        SFC,
        [Description("ST")]
        [LanguageKey("PRG_ST")]
        ST,
        [Description("IL")]
        [LanguageKey("PRG_IL")]
        IL,
        [Description("CFC")]
        [LanguageKey("PRG_CFC")]
        CFC,
        [Description("LUA")]
        [LanguageKey("PRG_LUA")]
        LUA,
        [Description("MSM")]
        [LanguageKey("PRG_MSM")]
        MSM,
        [Description("C")]
        [LanguageKey("PRG_C")]
        C,
        [Description("STL")]
        STL,
        SFC_C,
        // A location of no one language (the debugger's answer when no editor says otherwise).
        All,
        LADDER,
        STRU,
        // The PLCopen XML form of a POU, searched for first when pasting.
        PLCopen,
        // a C function block of the AS device (123)
        GNU_C_FB,
        // used by the PLC devices (123) POU options and import
        InLineST, FLOWCHART, CSharp
    }
}
