// Stand-in for DevExpress Diagram.Core: a binding of a diagram item property to a criteria expression over the item's data.
using System.Collections.ObjectModel;

namespace DevExpress.Diagram.Core
{
    public enum DiagramBindingMode
    {
        OneWay,
        TwoWay
    }

    public class DiagramBinding
    {
        public string PropertyName { get; set; }
        public string Expression { get; set; }
        public string BackExpression { get; set; }
        public DiagramBindingMode Mode { get; set; }
    }

    public class DiagramBindingCollection : Collection<DiagramBinding>
    {
    }
}
