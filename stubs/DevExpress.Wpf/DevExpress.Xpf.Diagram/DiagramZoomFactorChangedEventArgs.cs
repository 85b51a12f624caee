// Stand-in for DevExpress Xpf.Diagram: the data of a change of the diagram's zoom factor.
using System;

namespace DevExpress.Xpf.Diagram
{
    public class DiagramZoomFactorChangedEventArgs : EventArgs
    {
        public DiagramZoomFactorChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }

        public double NewValue { get; }
    }
}
