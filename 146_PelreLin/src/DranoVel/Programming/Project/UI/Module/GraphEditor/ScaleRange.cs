/*
 * A mutable pair of maximum and minimum values; the constructor takes max before min and does not
 * check their order.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class ScaleRange
    {
        public double Max { get; set; }
        public double Min { get; set; }

        public ScaleRange(double max,double min)
        {
            Max = max;
            Min = min;
        }
    }
}
