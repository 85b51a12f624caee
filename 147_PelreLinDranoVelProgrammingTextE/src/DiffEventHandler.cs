/*
 * Exposes parts of an STDiffView, and of the STViewModel set as its DataContext, through the
 * IDiffEventHandler interface. The three splitter drag events forward straight to the diff view.
 * The mouse-wheel event, the variable-table scroll element and the editor ScrollViewer are looked
 * up through the current DataContext each time they are used. RowTop, RowBottom and
 * IsVariableScrolling are plain stored values kept for the caller.
 */
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class DiffEventHandler : IDiffEventHandler
    {
        public DiffEventHandler(STDiffView STDiffView)
        {
            this.STDiffView = STDiffView;
        }

        public RowDefinition RowTop { get; set; }

        public RowDefinition RowBottom { get; set; }

        private STDiffView STDiffView;
        /// <summary>
        /// Adding and removing each reach the VariableTableView of whatever view model is the
        /// DataContext at that moment. A handler must therefore be removed while the same view
        /// model is in place, or it stays attached to the old table.
        /// </summary>
        public event MouseWheelEventHandler VariableTablePreviewMouseWheel
        {
            add
            {
                (STDiffView.DataContext as STViewModel).VariableTableView.PreviewMouseWheel += value;
            }
            remove
            {
                (STDiffView.DataContext as STViewModel).VariableTableView.PreviewMouseWheel -= value;

            }
        }

        public bool IsVariableScrolling { get; set; }

        /// <summary>
        /// Needs the DataContext to be an STViewModel whose variable table view in turn has a
        /// VariableTableViewModel as its own DataContext.
        /// </summary>
        public IScrollInfo VariableTableScrollElement 
            => ((STDiffView.DataContext as STViewModel).VariableTableView.DataContext 
                   as PelreLin.DranoVel.VariableTable.VariableTableViewModel).ScrollElement;


        /// <summary>
        /// Read anew on every access, so it follows a change of DataContext or editor view.
        /// </summary>
        public ScrollViewer ScrollViewer
            => (STDiffView.DataContext as STViewModel).TextEditorView.ScrollViewer;


        public event DragDeltaEventHandler SplitterDragDelta
        {
            add
            {
                STDiffView.SplitterDragDelta += value;
            }
            remove
            {
                STDiffView.SplitterDragDelta -= value;
            }
        }

        public event DragStartedEventHandler SplitterDragStarted
        {
            add
            {
                STDiffView.SplitterDragStarted += value;
            }
            remove
            {
                STDiffView.SplitterDragStarted -= value;
            }
        }

        public event DragCompletedEventHandler SplitterDragCompleted
        {
            add
            {
                STDiffView.SplitterDragCompleted += value;
            }
            remove
            {
                STDiffView.SplitterDragCompleted -= value;
            }
        }
    }
}
