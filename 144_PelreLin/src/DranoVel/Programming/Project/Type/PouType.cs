using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// Labels come from LanguageKey on the first four-member group and C_RESOURCE; the rest carry
    /// only Description, partly holding resource-style keys.
    /// </summary>
    public enum PouType
    {
        [LanguageKey("PRG_Program")]
        PROGRAM,

        [LanguageKey("PRG_FunctionBlock")]
        FUNCTION_BLOCK,

        [LanguageKey("PRG_Function")]
        FUNCTION,

        [Description("CLASS")]
        CLASS,

        [LanguageKey("PRG_C_Resource")]
        C_RESOURCE,
        [Description("C_ADDRESS_MAP")]
        C_ADDRESS_MAP,
        [Description("PRG_Block")]
        INLINE_BLOCK,
        [Description("PRG_FOLDER")]
        FOLDER,
        [Description("PRG_Method")]
        METHOD,
        [Description("PRG_Interface")]
        INTERFACE,
        // A program unit made of other units (a macro); the editors monitor and debug it when a
        // task runs it.
        Module,
        // Kinds the variable table tells apart: a unit whose kind is not known yet (resolved
        // from the project by name), a global variable unit, and a basic function (handled as
        // a function).
        Unknown = 11,
        GlobalVar = 12,
        BasicFunction = 13,
        // A unit that only holds variables (a data block); the text editor shows its variables
        // through the POU named after the local worksheet.
        DataBlock = 14,
        // A legacy project's data type unit (type code 5 of the ISP file), which the import (106) reads as a POU kind.
        DATATYPE = 15,
    }
}
