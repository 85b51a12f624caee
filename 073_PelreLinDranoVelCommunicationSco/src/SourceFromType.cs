/*
 * Values for the source_from launch argument. None (-1) is returned for missing or unrecognized
 * input.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public enum SourceFromType : short
    {
        [Description("")]
        None = -1,
        [Description("ISPSoft")]
        ISPSoft = 0,
        [Description("CANopen")]
        CANopen = 1,
    }
}
