/*
 * Editor contract exposing a read-only variable worksheet and device info users can set;
 * IPouEditor builds on it.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    public interface IVarEditor
    {
        VarWorkSheet VarWorkSheet { get; }
        DeviceInfoObject DeviceInfoObject { get; set; }
    }
}
