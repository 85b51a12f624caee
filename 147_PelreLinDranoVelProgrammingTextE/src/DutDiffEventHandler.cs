/*
 * Adapts a text diff view to the diff event handler interface. The scroll viewer is looked up from
 * the view on each access, and rows and flags are plain settable properties. Handlers added to the
 * mouse-wheel and splitter drag events are discarded, so those events never fire.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.UIFramework.Modules.Compare;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class DutDiffEventHandler : IDiffEventHandler
    {
        public RowDefinition RowTop { get; set; }
        public RowDefinition RowBottom { get; set; }

        public bool IsVariableScrolling { get; set; }

		/// <summary>
		/// The view's DataContext must be a DutTextViewModel when this is read; otherwise the as
		/// cast yields null and the access throws.
		/// </summary>
		public ScrollViewer ScrollViewer => (dutTextDiffView.DataContext as DutTextViewModel).TextEditorView.ScrollViewer;

		public event MouseWheelEventHandler VariableTablePreviewMouseWheel
		{
			add { }
			remove { }
		}

        public IScrollInfo VariableTableScrollElement { get; set; }

        public event DragDeltaEventHandler SplitterDragDelta
        {
            add { }
            remove { }
        }

        public event DragStartedEventHandler SplitterDragStarted
        {
            add { }
            remove { }
        }

        public event DragCompletedEventHandler SplitterDragCompleted
        {
            add { }
            remove { }
        }

        private DutTextDiffView dutTextDiffView;
        /// <summary>
        /// The view is only stored here, so its DataContext may be assigned after construction.
        /// </summary>
        public DutDiffEventHandler(DutTextDiffView dutTextDiffView)
        {
            this.dutTextDiffView = dutTextDiffView;
        }
    }
}
