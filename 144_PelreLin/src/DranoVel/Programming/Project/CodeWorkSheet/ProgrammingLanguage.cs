/*
 * Lists the programming languages a code worksheet can report through its CodeLanguage property; a
 * CFC sheet reports CFC.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet 
{
    /// <summary>
    /// Each member has an explicit value, so adding or reordering members doesn't shift existing
    /// numbers. Each Description text matches its member name.
    /// </summary>
    public enum ProgrammingLanguage
    {
        // Summary:
        //     LD
        [Description("LD")]
        LD = 0,
        //
        // Summary:
        //     FBD
        [Description("FBD")]
        FBD = 1,
        //
        // Summary:
        //     SFC
        [Description("SFC")]
        SFC = 2,
        //
        // Summary:
        //     ST
        [Description("ST")]
        ST = 3,
        //
        // Summary:
        //     IL
        [Description("IL")]
        IL = 4,
        //
        // Summary:
        //     CFC
        [Description("CFC")]
        CFC = 5,
        // Description:
        // LUA
        [Description("LUA")]
        LUA = 6,
        [Description("MSM")]
        MSM = 7
    }
}
