// Stand-in for DevExpress XtraDiagram: the diagram control's option groups (behaviour, view, connectors,
// protection); the stand-in keeps the values.
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramOptionsBehavior
    {
        public DiagramOptionsBehavior() { ActiveTool = PointerTool; }

        public DiagramTool PointerTool { get; } = new PointerTool();
        public DiagramTool ActiveTool { get; set; }
        public DiagramScrollMode ScrollMode { get; set; }
        public StencilCollection SelectedStencils { get; set; }
        public bool SnapToGrid { get; set; } = true;
        public bool SnapToItems { get; set; } = true;
        public DefaultBoolean UseTabNavigation { get; set; }
        public bool AllowEmptySelection { get; set; } = true;
        public DiagramTool ConnectorTool { get; set; } = new DiagramTool();
        public DiagramTool PanTool { get; } = new DiagramTool();
    }

    public class DiagramOptionsView
    {
        public bool ShowRulers { get; set; } = true;
        public bool ShowGrid { get; set; } = true;
        public bool ShowPageBreaks { get; set; } = true;
        public bool Landscape { get; set; }
        public CanvasSizeMode CanvasSizeMode { get; set; }
        public Padding FitToDrawingMargin { get; set; }
        public Padding ScrollMargin { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;
        public float MinZoomFactor { get; set; } = 0.01f;
        public float MaxZoomFactor { get; set; } = 100f;
        public System.Windows.Forms.Padding PageMargin { get; set; }
    }

    public class DiagramOptionsConnector
    {
        public LineJumpPlacement LineJumpPlacement { get; set; }
    }

    public partial class DiagramOptionsProtection
    {
        public bool AllowUndoRedo { get; set; } = true;
    }
}
