// Stand-in for DynamicDataDisplay: a line through the points of a data source (not drawn), and AddLineGraph.
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Microsoft.Research.DynamicDataDisplay
{
    public class LineGraph : IPlotterElement
    {
        public IPointDataSource DataSource { get; set; }

        /// <summary>Marks the graph that other channels are aligned against.</summary>
        public bool IsVirtualReference { get; set; }
    }

    public static class PlotterExtensions
    {
        public static LineGraph AddLineGraph(this Plotter plotter, IPointDataSource dataSource, Color color, double thickness, string description)
        {
            var graph = new LineGraph { DataSource = dataSource };
            plotter.Children.Add(graph);
            return graph;
        }
    }
}
