// Stand-in for DevExpress XtraDiagram: the overview panel of a diagram, a plain control joined to its diagram.
using System.Windows.Forms;

namespace DevExpress.XtraDiagram
{
    public class DiagramPanAndZoomControl : Control, System.ComponentModel.ISupportInitialize
    {
        public DiagramControl Diagram { get; internal set; }
        public bool CanUpdateView { get; set; } = true;
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public partial class DiagramControl
    {
        DiagramPanAndZoomControl panAndZoom;

        /// <summary>The overview panel that shows this diagram; null detaches it.</summary>
        public DiagramPanAndZoomControl PanAndZoom
        {
            get { return panAndZoom; }
            set
            {
                if (panAndZoom != null) panAndZoom.Diagram = null;
                panAndZoom = value;
                if (value != null) value.Diagram = this;
            }
        }
    }
}
