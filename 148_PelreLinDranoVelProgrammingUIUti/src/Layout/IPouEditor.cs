/*
 * Editor contract that adds POU identity to IVarEditor: a Guid global id, the POU name, and a
 * prefix for FB instances.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    public interface IPouEditor: IVarEditor
    {
        Guid GlobalId { get; set; }
        string POUName { get; set; }
        string FBInstancePrefix { get; set; }
    }
}
