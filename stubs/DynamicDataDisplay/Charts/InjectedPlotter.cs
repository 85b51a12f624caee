// Stand-in for DynamicDataDisplay (product fork): a plotter drawn inside its parent with its own scale mapped onto
// the parent's. The stand-in draws nothing, so the scale mapping is not kept.
namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class InjectedPlotter : ChartPlotter, IPlotterElement
    {
        public void SetVerticalTransform(double parentMin, double childMin, double parentMax, double childMax)
        {
        }

        public void SetHorizontalTransform(double parentMin, double childMin, double parentMax, double childMax)
        {
        }

        /// <summary>Removes the elements added to this plotter.</summary>
        public void RemoveUserElements()
        {
            Children.Clear();
        }
    }
}
