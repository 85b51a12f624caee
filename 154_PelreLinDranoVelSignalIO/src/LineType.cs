/*
 * Drawing style for a plotted line: solid, dotted or scatter.
 */
namespace PelreLin.DranoVel.SignalIO
{
    public enum LineType
    {
        SolidLine,
        DottedLine,
        Scatter
    }
}
