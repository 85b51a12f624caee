/*
 * Enumerates the VST_ codes as int, each with a Description equal to its own name. Zero is
 * VST_NotSpecified, so a default value reads as that.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public enum VarSrc_Types : int
    {
        [Description("VST_NotSpecified")]
        VST_NotSpecified = 0,
        [Description("VST_Namespace")]
        VST_Namespace = 1,
        [Description("VST_GlobalVarTable")]
        VST_GlobalVarTable = 2,
        [Description("VST_Program")]
        VST_Program = 3,
    }
}
