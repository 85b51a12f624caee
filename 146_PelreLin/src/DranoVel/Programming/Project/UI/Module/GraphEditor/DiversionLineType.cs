/*
 * Branch line kinds: selection or simultaneous, each either converging or diverging.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public enum DiversionLineType
    {
        SelectionConvergence,
        SelectionDivergence,
        SimultaneousConvergence,
        SimultaneousDivergence
    }
}
