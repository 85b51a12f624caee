using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    /// <summary>
    /// The view of one side of a comparison, as the comparison scrolls both sides together: the
    /// editor's scroll viewer, the variable table's scrolling, and the splitter between them.
    /// </summary>
    public interface IDiffEventHandler
    {
        RowDefinition RowTop { get; set; }

        RowDefinition RowBottom { get; set; }

        /// <summary>Set while the variable table is being scrolled from the other side.</summary>
        bool IsVariableScrolling { get; set; }

        IScrollInfo VariableTableScrollElement { get; }

        ScrollViewer ScrollViewer { get; }

        event MouseWheelEventHandler VariableTablePreviewMouseWheel;

        event DragDeltaEventHandler SplitterDragDelta;

        event DragStartedEventHandler SplitterDragStarted;

        event DragCompletedEventHandler SplitterDragCompleted;
    }
}
