// Stand-in for DevExpress XtraDiagram: a list of points in diagram units.
using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public class PointCollection : List<PointFloat>
    {
        public PointCollection(IEnumerable<PointFloat> points) : base(points) { }
    }
}
