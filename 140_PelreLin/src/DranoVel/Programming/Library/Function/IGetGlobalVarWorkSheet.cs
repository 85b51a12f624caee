/*
 * Lets an implementer hand out its GlobalVarWorkSheet through one read-only property.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.Library.Function
{
    public interface IGetGlobalVarWorkSheet
    {
        GlobalVarWorkSheet GetGlobalVarWorkSheet { get; }
    }
}
