// Stand-in for DynamicDataDisplay: the points of a line graph, computed from any sequence through its mappings
// when the graph is drawn; the stand-in draws nothing, so it only keeps the sequence and the mappings.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
    }

    public class EnumerableDataSource<T> : IPointDataSource
    {
        private readonly IEnumerable<T> data;
        private Func<T, double> xMapping;
        private Func<T, Point> xyMapping;

        public EnumerableDataSource(IEnumerable<T> data)
        {
            this.data = data;
        }

        public void SetXMapping(Func<T, double> mapping)
        {
            xMapping = mapping;
        }

        public void SetXYMapping(Func<T, Point> mapping)
        {
            xyMapping = mapping;
        }
    }
}
