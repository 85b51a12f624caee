// Stand-in for DevExpress XtraDiagram: the event data of the container-collapse and connection-change events that
// the EtherNet/IP network view handles.
using System;
using DevExpress.XtraDiagram;

namespace DevExpress.Diagram.Core
{
    public class DiagramContainerIsCollapsedChangedEventArgs : EventArgs
    {
        public DiagramContainerIsCollapsedChangedEventArgs(DiagramContainer container) { Container = container; }

        public DiagramContainer Container { get; }
    }

    public class DiagramContainerIsCollapsedChangingEventArgs : EventArgs
    {
        public DiagramContainerIsCollapsedChangingEventArgs(DiagramContainer container) { Container = container; }

        public DiagramContainer Container { get; }
        public bool Cancel { get; set; }
    }
}

namespace DevExpress.XtraDiagram
{
    public class DiagramConnectionChangingEventArgs : EventArgs
    {
        public DiagramConnectionChangingEventArgs(DiagramConnector connector) { Connector = connector; }

        public DiagramConnector Connector { get; }
        public bool Cancel { get; set; }
    }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramItem
    {
        private bool _isDisposed;

        /// <summary>Whether the item was disposed (it is then no longer drawn or used).</summary>
        public bool IsDisposed => _isDisposed;

        protected override void Dispose(bool disposing)
        {
            _isDisposed = true;
            base.Dispose(disposing);
        }
    }

    public partial class DiagramContainer
    {
        /// <summary>
        /// The header and collapse settings of a container. The stand-in draws no header or
        /// collapse button, so a container's items stay shown whatever IsCollapsed says.
        /// </summary>
        public bool CanCollapse { get; set; }
        public bool IsCollapsed { get; set; }
        public bool ShowHeader { get; set; }
        public string Header { get; set; }
        public System.Windows.Forms.Padding CollapseContainerButtonPadding { get; set; }
        public System.Drawing.SizeF CollapseContainerButtonSize { get; set; }
    }
}
