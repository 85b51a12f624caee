// Stand-in for DevExpress Diagram.Core: the options' value kinds of a diagram (scrolling, canvas size,
// line jumps), its tools and the shape stencils it offers.
using System.Collections.Generic;

namespace DevExpress.Diagram.Core
{
    public enum DiagramScrollMode { Page, Content, ScrollBars }

    public enum CanvasSizeMode { AutoSize, Fill, None }

    public enum LineJumpPlacement { None, HorizontalLines, VerticalLines }

    public enum ContainerDragMode { ByHeader, ByAnyPoint }

    /// <summary>A tool the mouse works with on the diagram.</summary>
    public class DiagramTool
    {
    }

    /// <summary>The tool that selects and moves items.</summary>
    public class PointerTool : DiagramTool
    {
    }

    public class StencilCollection : List<string>
    {
        public StencilCollection(IEnumerable<string> stencilIds) : base(stencilIds) { }
    }
}
