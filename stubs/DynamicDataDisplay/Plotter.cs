// Stand-in for DynamicDataDisplay (a renderer; it draws nothing): the chart plotter, its child elements (line graphs,
// injected plotters) and legend.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>An element shown by a plotter.</summary>
    public interface IPlotterElement
    {
    }

    public class PlotterChildrenCollection : ObservableCollection<IPlotterElement>
    {
        /// <summary>Removes every child of the type.</summary>
        public void RemoveAll(Type type)
        {
            foreach (IPlotterElement element in this.Where(type.IsInstanceOfType).ToList())
            {
                Remove(element);
            }
        }
    }

    public class Plotter : Control
    {
        public PlotterChildrenCollection Children { get; } = new PlotterChildrenCollection();
    }

    public class ChartPlotter : Plotter
    {
        public Legend Legend { get; } = new Legend();

        public GeneralAxis MainHorizontalAxis { get; set; }

        public Viewport2D Viewport { get; } = new Viewport2D();

        /// <summary>Shows all data; the stand-in draws nothing, so there is no view to fit.</summary>
        public void FitToView()
        {
        }
    }

    public class Legend : Control
    {
    }
}
