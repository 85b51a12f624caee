// Stand-in for DevExpress Diagram.Core: a list of numbers (such as the dash pattern of a line).
using System.Collections.Generic;

namespace DevExpress.Diagram.Core
{
    public class DiagramDoubleCollection : List<double>
    {
        public DiagramDoubleCollection() { }
        public DiagramDoubleCollection(IEnumerable<double> values) : base(values) { }
    }
}
