/*
 * Runs a two-pane, line-by-line diff of structured text. It tracks the caret line in either pane,
 * steps between changed lines, and applies or reverts single-line changes on the left pane.
 * DiffContent holds one LineInfo per line, where index i describes document line i + 1, and the
 * list is handed to both panes when handlers are bound. OnAcceptDiff edits the left document in
 * place and saves the replaced text on the LineInfo, so a second call on the same line restores
 * it. SyncCompareResult then writes the left text back to the POU's worksheet, while the remaining
 * handlers mirror splitter rows and scroll offsets between the panes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// Both panes are expected to be STViewModel instances; nearly every member casts LeftContent
    /// and RightContent to that type.
    /// </summary>
    public class DiffTextControlViewModel : DiffControlViewModel
    {
        #region fields
        /// <summary>
        /// Line is the 1-based line number of the caret or of the last diff jumped to; 0 means no
        /// line has been chosen yet, which OnAcceptDiff treats as nothing to accept.
        /// </summary>
        private readonly DiffViewPosition _position;
        /// <summary>
        /// The splitter and scroll handlers reach both panes through manager.ActiveView rather than
        /// through this instance's LeftContent and RightContent.
        /// </summary>
        private DiffManager manager;
        /// <summary>
        /// Its CodeWorkSheet receives the merged text built by SyncCompareResult.
        /// </summary>
        private POU currentPou;
        #endregion fields

        #region proerties
        /// <summary>
        /// Entry i belongs to line i + 1 of both panes. Its DiffContent string starts with '+' or
        /// '-' for lines OnAcceptDiff can apply, and any lineContext other than Context marks a
        /// line that navigation stops on.
        /// </summary>
        public List<LineInfo> DiffContent { get; set; }
        #endregion properties

        #region methods
        public DiffTextControlViewModel(DiffManager manager, IDiff LeftContent, IDiff RightContent, POU currentPou, List<LineInfo> DiffContent) : base(manager, LeftContent, RightContent)
        {
            this.DiffContent = DiffContent;
            this.currentPou = currentPou;
            this.manager = manager;
            _position = new DiffViewPosition(0, 0);
        }

        /// <summary>
        /// Handle caret position changed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextArea_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Both caret handlers copy the caret's 1-based line into _position, so the next
            // navigation or accept starts from where the user last clicked or typed.
            Caret caret = (sender as TextArea).Caret;
            _position.SetPosition(caret.Line, caret.Column);
        }

        /// <summary>
        /// This handler is attached to the editor control itself, so sender is the TextEditorEx and
        /// its caret is reached through TextArea.
        /// </summary>
        private void TextEditorView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Caret caret = (sender as TextEditorEx).TextArea.Caret;
            _position.SetPosition(caret.Line, caret.Column);
        }

        public override void OnNext(int selectLine = -1)
        {
            DiffViewPosition gotoPos = GetNextDiffPosition();
            _position.SetPosition(gotoPos.Line+1, gotoPos.Column);

            LeftContent?.OnNext(_position.Line);
            RightContent?.OnNext(_position.Line);
        }

        public override void OnPrevious(int selectLine = -1)
        {
            DiffViewPosition gotoPos = GetPrevDiffPosition();
            _position.SetPosition(gotoPos.Line, gotoPos.Column);

            LeftContent?.OnPrevious(_position.Line);
            RightContent?.OnPrevious(_position.Line);
        }

        /// <summary>
        /// Toggles the change on the current line. An unaccepted '+' line takes the right pane's
        /// text, an unaccepted '-' line is emptied, and an accepted line gets its saved RawContent
        /// back. Only the left document is edited.
        /// </summary>
        public override void OnAcceptDiff()
        {
            if (_position.Line == 0 || DiffContent == null || DiffContent.Count <= _position.Line - 1)
            {
                return;
            }

            // Lines whose diff text starts with neither '+' nor '-' pass through this branch
            // unchanged.
            if (!DiffContent[_position.Line - 1].IsAccept)
            {
                string first_char = DiffContent[_position.Line - 1].DiffContent.Substring(0, 1);

                if (first_char.Equals("+"))//add
                {
                    // The right pane's text at the same line number becomes the accepted content,
                    // which relies on the two panes being line-aligned.
                    DocumentLine line = ((RightContent as STViewModel).TextEditorView.Document.GetLineByNumber(_position.Line));
                    string TargetContent = (RightContent as STViewModel).TextEditorView.Document.GetText(line.Offset, line.Length);

                    DocumentLine Targetline = ((LeftContent as STViewModel).TextEditorView.Document.GetLineByNumber(_position.Line));
                    int offset = Targetline.Offset;
                    int length = Targetline.Length;
                    // The left line's current text is saved before it is overwritten; the revert
                    // branch below puts it back.
                    DiffContent[_position.Line - 1].RawContent = (LeftContent as STViewModel).TextEditorView.Document.GetText(offset, length);

                    (LeftContent as STViewModel).TextEditorView.Document.Remove(offset, length);
                    (LeftContent as STViewModel).TextEditorView.Document.Insert(offset, TargetContent);

                    // Offset and Length describe the original left line, so Length is the old
                    // length, not the length of TargetContent.
                    DiffContent[_position.Line - 1].ModifyContent = TargetContent;
                    DiffContent[_position.Line - 1].Offset = offset;
                    DiffContent[_position.Line - 1].Length = length;
                    DiffContent[_position.Line - 1].IsAccept = true;

                    // Rewrites the right pane's current line with its own text, which records an
                    // edit on that line without changing its content.
                    RefreshDiffView(RightContent);
                }
                else if (first_char.Equals("-"))//remove
                {
                    DocumentLine line = ((LeftContent as STViewModel).TextEditorView.Document.GetLineByNumber(_position.Line));
                    string ModifyContent = (LeftContent as STViewModel).TextEditorView.Document.GetText(line.Offset, line.Length);

                    // Removing Length characters deletes the line's text but not its line break,
                    // because DocumentLine.Length excludes the delimiter. The line stays as an
                    // empty line, so later line numbers still match DiffContent indices.
                    DocumentLine targetLine = ((LeftContent as STViewModel).TextEditorView.Document.GetLineByNumber(_position.Line));
                    int offset = targetLine.Offset;
                    int length = targetLine.Length;
                    // RawContent keeps the removed text so that a second OnAcceptDiff on this line
                    // can restore it.
                    DiffContent[_position.Line - 1].RawContent = (LeftContent as STViewModel).TextEditorView.Document.GetText(offset, length);
                    DiffContent[_position.Line - 1].ModifyContent = string.Empty;
                    (LeftContent as STViewModel).TextEditorView.Document.Remove(offset, length);

                    DiffContent[_position.Line - 1].IsAccept = true;

                    RefreshDiffView(RightContent);
                }
            }
            else
            {
                //change
                DocumentLine currentLine = ((LeftContent as STViewModel).TextEditorView.Document.GetLineByNumber(_position.Line));
                // This line was already accepted, so RawContent replaces it, undoing either the
                // '+' replacement or the '-' emptying. The offset is re-read from the current
                // document, not taken from the stored LineInfo.Offset.
                int offset = currentLine.Offset;
                int length = currentLine.Length;

                (LeftContent as STViewModel).TextEditorView.Document.Remove(offset, length);
                (LeftContent as STViewModel).TextEditorView.Document.Insert(offset, DiffContent[_position.Line - 1].RawContent);

                // The entry returns to unaccepted, so the next call on this line applies the
                // change again.
                DiffContent[_position.Line - 1].ModifyContent = string.Empty;
                DiffContent[_position.Line - 1].IsAccept = false;

                RefreshDiffView(RightContent);
            }
        }

        /// <summary>
        /// Rebuilds the worksheet text from the left pane, line by line. Example: "a\n\nb\n" splits
        /// into "a", "", "b", ""; with all entries Context, the result is "a\nb", because the empty
        /// middle line and the trailing empty piece are both dropped. Lines at indices at or beyond
        /// DiffContent.Count are left out. Nothing is written when the left pane is not an
        /// STViewModel or the list is null.
        /// </summary>
        public override void SyncCompareResult()
        {
            var leftContent = (LeftContent as STViewModel);
            // The is test also rejects null, so a failed cast skips the whole merge.
            if (leftContent is STViewModel && DiffContent != null)
            {
                string[] lines = leftContent.TextEditorView.Text.Split('\n');
                string ST = string.Empty;
                for (var i = 0; i < lines.Length; ++i)
                {
                    if (i < DiffContent.Count)
                    {
                        // A line is kept when it has been accepted or is not marked Deleted;
                        // unaccepted Deleted lines are left out of the result.
                        if (DiffContent[i].IsAccept || DiffContent[i].lineContext != DiffContext.Deleted)
                        {
                            // A final empty piece, which a trailing newline produces, is skipped.
                            if (i != lines.Length - 1 || lines[i] != "")
                            {
                                // An empty line can never start ST (appending "" leaves it empty),
                                // and after that only non-empty lines are appended. Every empty
                                // line is therefore dropped, including lines emptied by an
                                // accepted '-'.
                                if (ST == string.Empty)
                                {
                                    ST += lines[i];
                                }
                                else if (lines[i] != string.Empty)
                                {
                                    ST += "\n" + lines[i];
                                }
                            }
                        }
                    }
                }

                (currentPou.CodeWorkSheet as STWorkSheet).Text = ST;
            }
        }

        /// <summary>
        /// Inside this method the parameter named DiffContent hides the list property, and it must
        /// be an STViewModel. It reads the text of line _position.Line, removes it and inserts the
        /// same text at the same offset, so the text ends unchanged while the document records an
        /// edit on that line.
        /// </summary>
        public void RefreshDiffView(IDiff DiffContent)
        {
            DocumentLine line = ((DiffContent as STViewModel).TextEditorView.Document.GetLineByNumber(_position.Line));
            string ModifyContent = (DiffContent as STViewModel).TextEditorView.Document.GetText(line.Offset, line.Length);

            int offset = line.Offset;
            int length = line.Length;

            (DiffContent as STViewModel).TextEditorView.Document.Remove(offset, length);
            (DiffContent as STViewModel).TextEditorView.Document.Insert(offset, ModifyContent);
        }

        /// <summary>
        /// True only when a non-Context entry exists at index _position.Line or later, that is,
        /// strictly below the current line.
        /// </summary>
        public override bool CanNextExecute()
        {
            return DiffContent != null && isBottomDiffContent();
        }

        public override bool CanPreviousExecute()
        {
            // Requires a line number of at least 2 and a non-Context entry above the current line.
            return 0 < _position.Line - 1 && DiffContent != null && !isTopDiffContent();
        }

        /// <summary>
        /// Returns true when every entry from index _position.Line - 2 down to 0 is Context.
        /// Indices past the end of the list are ignored, so a position beyond the list still checks
        /// the entries that exist.
        /// </summary>
        private bool isTopDiffContent()
        {
            for (int i = (_position.Line - 1) - 1; i >= 0; i--)
            {
                if (i < DiffContent.Count)
                {
                    if (DiffContent[i].lineContext != DiffContext.Context)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any entry after the current line's index is not Context, meaning
        /// more diffs remain below.
        /// </summary>
        private bool isBottomDiffContent()
        {
            for (int i = _position.Line; i < DiffContent.Count; i++)
            {
                if(DiffContent[i].lineContext != DiffContext.Context)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching 0-based index paired with the current column, or null when
        /// nothing matches; OnNext turns the index into a line number.
        /// </summary>
        public DiffViewPosition GetNextDiffPosition()
        {
            for (int i = 0; i < DiffContent.Count; i++)
            {
                if (DiffContent[i].lineContext != DiffContext.Context && (_position.Line <= i))
                {
                    return new DiffViewPosition(i, _position.Column);
                }
            }

            return null;
        }

        /// <summary>
        /// Searching from the end makes the nearest diff above the current line win. The result is
        /// index + 1, already a line number, or null when nothing matches.
        /// </summary>
        public DiffViewPosition GetPrevDiffPosition()
        {
            for (int i = DiffContent.Count - 1; i >= 0; i--)
            {
                if (DiffContent[i].lineContext != DiffContext.Context && (_position.Line - 1 > i))
                {
                    return new DiffViewPosition(i + 1, _position.Column);
                }
            }

            return null;
        }
        /// <summary>
        /// Moves the tracked position without touching either pane; the next OnNext, OnPrevious or
        /// OnAcceptDiff starts from it.
        /// </summary>
        public void SetPosition(DiffViewPosition gotoPos)
        {
            _position.SetPosition(gotoPos.Line, gotoPos.Column);
        }

        /// <summary>
        /// Attaches caret tracking, splitter mirroring and scroll mirroring. UnBindingEventHandler
        /// removes these subscriptions, and OnDispose calls it.
        /// </summary>
        public override void BindingEventHandler()
        {
            BindingMouseEvent();
            BindingSplitterDrag();
            BindingScrollEvent();
        }

        /// <summary>
        /// Hands the shared DiffContent list to each pane and makes both editors read-only for the
        /// user. IsReadOnly does not block the Document edits that OnAcceptDiff makes in code.
        /// </summary>
        public void BindingMouseEvent()
        {
            if (LeftContent != null)
            {
                (LeftContent as STViewModel).DiffContent = DiffContent;
                (LeftContent as STViewModel).TextEditorView.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(TextEditorView_PreviewMouseLeftButtonUp);
                (LeftContent as STViewModel).TextEditorView.TextArea.PreviewKeyUp += new KeyEventHandler(TextArea_PreviewKeyUp);

                (LeftContent as STViewModel).TextEditorView.IsReadOnly = true;
            }
            if (RightContent != null)
            {
                (RightContent as STViewModel).DiffContent = DiffContent;
                (RightContent as STViewModel).TextEditorView.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(TextEditorView_PreviewMouseLeftButtonUp);
                (RightContent as STViewModel).TextEditorView.TextArea.PreviewKeyUp += new KeyEventHandler(TextArea_PreviewKeyUp);

                (RightContent as STViewModel).TextEditorView.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Each pane's splitter events go to the same three handlers, so dragging either pane
        /// drives the other.
        /// </summary>
        public void BindingSplitterDrag()
        {
            if (LeftContent != null && (LeftContent as STViewModel).EventHandlerController != null)
            {
                (LeftContent as STViewModel).EventHandlerController.SplitterDragDelta += new DragDeltaEventHandler(DiffTreeNodeManager_SplitterDragDelta);
                (LeftContent as STViewModel).EventHandlerController.SplitterDragStarted += new DragStartedEventHandler(DiffViewFactory_SplitterDragStarted);
                (LeftContent as STViewModel).EventHandlerController.SplitterDragCompleted += new DragCompletedEventHandler(DiffViewFactory_SplitterDragCompleted);
            }
            if (RightContent != null && (RightContent as STViewModel).EventHandlerController != null)
            {
                (RightContent as STViewModel).EventHandlerController.SplitterDragDelta += new DragDeltaEventHandler(DiffTreeNodeManager_SplitterDragDelta);
                (RightContent as STViewModel).EventHandlerController.SplitterDragStarted += new DragStartedEventHandler(DiffViewFactory_SplitterDragStarted);
                (RightContent as STViewModel).EventHandlerController.SplitterDragCompleted += new DragCompletedEventHandler(DiffViewFactory_SplitterDragCompleted);
            }
        }

        /// <summary>
        /// Names each variable table's scroll owner LeftView or RightView, because
        /// VariableTable_ScrollChanged reads that Name to tell which table scrolled. Code editor
        /// scrolling goes to Programming_ScrollChanged, which uses DiffSide instead.
        /// </summary>
        public void BindingScrollEvent()
        {
            if (LeftContent != null && (LeftContent as STViewModel).EventHandlerController != null)
            {
                IScrollInfo iScrollInfo = (LeftContent as STViewModel).EventHandlerController?.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.Name = "LeftView";
                    iScrollInfo.ScrollOwner.ScrollChanged += new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                }
                (LeftContent as STViewModel).EventHandlerController.VariableTablePreviewMouseWheel += new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                if ((LeftContent as STViewModel).EventHandlerController.ScrollViewer != null)
                {
                    (LeftContent as STViewModel).EventHandlerController.ScrollViewer.ScrollChanged += new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
            if (RightContent != null && (RightContent as STViewModel).EventHandlerController != null)
            {
                IScrollInfo iScrollInfo = (RightContent as STViewModel).EventHandlerController?.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.Name = "RightView";
                    iScrollInfo.ScrollOwner.ScrollChanged += new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                }
                (RightContent as STViewModel).EventHandlerController.VariableTablePreviewMouseWheel += new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                if ((RightContent as STViewModel).EventHandlerController.ScrollViewer != null)
                {
                    (RightContent as STViewModel).EventHandlerController.ScrollViewer.ScrollChanged += new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
        }


        /// <summary>
        /// UnBinding EventHandler
        /// </summary>
        public override void UnBindingEventHandler()
        {
            // Each -= builds a new delegate, which still removes the earlier subscription because
            // delegates compare equal by target and method.
            if (LeftContent != null)
            {
                (LeftContent as STViewModel).DiffContent = DiffContent;
                (LeftContent as STViewModel).TextEditorView.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(TextEditorView_PreviewMouseLeftButtonUp);
                (LeftContent as STViewModel).TextEditorView.TextArea.PreviewKeyUp -= new KeyEventHandler(TextArea_PreviewKeyUp);
            }
            if (LeftContent != null && (LeftContent as STViewModel).EventHandlerController != null)
            {
                (LeftContent as STViewModel).EventHandlerController.SplitterDragDelta -= new DragDeltaEventHandler(DiffTreeNodeManager_SplitterDragDelta);
                (LeftContent as STViewModel).EventHandlerController.SplitterDragStarted -= new DragStartedEventHandler(DiffViewFactory_SplitterDragStarted);
                (LeftContent as STViewModel).EventHandlerController.SplitterDragCompleted -= new DragCompletedEventHandler(DiffViewFactory_SplitterDragCompleted);

                IScrollInfo iScrollInfo = (LeftContent as STViewModel).EventHandlerController.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.ScrollChanged -= new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                    (LeftContent as STViewModel).EventHandlerController.VariableTablePreviewMouseWheel -= new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                }
                if ((LeftContent as STViewModel).EventHandlerController.ScrollViewer != null)
                {
                    (LeftContent as STViewModel).EventHandlerController.ScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
            if (RightContent != null)
            {
                (RightContent as STViewModel).DiffContent = DiffContent;
                (RightContent as STViewModel).TextEditorView.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(TextEditorView_PreviewMouseLeftButtonUp);
                (RightContent as STViewModel).TextEditorView.TextArea.PreviewKeyUp -= new KeyEventHandler(TextArea_PreviewKeyUp);
            }
            if (RightContent != null && (RightContent as STViewModel).EventHandlerController != null)
            {
                (RightContent as STViewModel).EventHandlerController.SplitterDragDelta -= new DragDeltaEventHandler(DiffTreeNodeManager_SplitterDragDelta);
                (RightContent as STViewModel).EventHandlerController.SplitterDragStarted -= new DragStartedEventHandler(DiffViewFactory_SplitterDragStarted);
                (RightContent as STViewModel).EventHandlerController.SplitterDragCompleted -= new DragCompletedEventHandler(DiffViewFactory_SplitterDragCompleted);

                IScrollInfo iScrollInfo = (RightContent as STViewModel).EventHandlerController.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.ScrollChanged -= new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                    (RightContent as STViewModel).EventHandlerController.VariableTablePreviewMouseWheel -= new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                }
                if ((RightContent as STViewModel).EventHandlerController.ScrollViewer != null)
                {
                    (RightContent as STViewModel).EventHandlerController.ScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
        }

        /// <summary>
        /// The splitter's grandparent identifies the dragged pane. If it is the left pane's
        /// Content, the right pane copies the left's RowTop and RowBottom heights; otherwise the
        /// left copies the right's.
        /// </summary>
        private void DiffTreeNodeManager_SplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (manager.ActiveView.LeftContent != null && manager.ActiveView.RightContent != null)
            {
                //left
                if (((sender as GridSplitter).Parent as Grid).Parent == manager.ActiveView.LeftContent.Content && manager.ActiveView.LeftContent.EventHandlerController != null && manager.ActiveView.RightContent.EventHandlerController != null)
                {
                    manager.ActiveView.RightContent.EventHandlerController.RowTop.Height = manager.ActiveView.LeftContent.EventHandlerController.RowTop.Height;
                    manager.ActiveView.RightContent.EventHandlerController.RowBottom.Height = manager.ActiveView.LeftContent.EventHandlerController.RowBottom.Height;
                    return;
                }

                manager.ActiveView.LeftContent.EventHandlerController.RowTop.Height = manager.ActiveView.RightContent.EventHandlerController.RowTop.Height;
                manager.ActiveView.LeftContent.EventHandlerController.RowBottom.Height = manager.ActiveView.RightContent.EventHandlerController.RowBottom.Height;
            }
        }

        /// <summary>
        /// Detaches the variable table and code scroll handlers from both panes while the drag
        /// runs, so scroll changes that occur as rows resize are not mirrored. The pane models are
        /// found through the DataContext of each pane's Content.
        /// </summary>
        private void DiffViewFactory_SplitterDragStarted(object sender, DragStartedEventArgs e)
        {
            var leftPouModel = (manager.ActiveView.LeftContent.Content as UserControl).DataContext as DeviceDocumentPanelViewModel;
            var rightPouModel = (manager.ActiveView.RightContent.Content as UserControl).DataContext as DeviceDocumentPanelViewModel;

            if (leftPouModel != null && (leftPouModel as IDiff).EventHandlerController != null)
            {
                IScrollInfo iScrollInfo = (leftPouModel as IDiff).EventHandlerController?.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.Name = "LeftView";
                    iScrollInfo.ScrollOwner.ScrollChanged -= new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                }
                (leftPouModel as IDiff).EventHandlerController.VariableTablePreviewMouseWheel -= new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                if ((leftPouModel as IDiff).EventHandlerController.ScrollViewer != null)
                {
                    (leftPouModel as IDiff).EventHandlerController.ScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
            if (rightPouModel != null && (rightPouModel as IDiff).EventHandlerController != null)
            {
                IScrollInfo iScrollInfo = (rightPouModel as IDiff).EventHandlerController?.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.Name = "RightView";
                    iScrollInfo.ScrollOwner.ScrollChanged -= new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                }
                (rightPouModel as IDiff).EventHandlerController.VariableTablePreviewMouseWheel -= new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                if ((rightPouModel as IDiff).EventHandlerController.ScrollViewer != null)
                {
                    (rightPouModel as IDiff).EventHandlerController.ScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
        }

        /// <summary>
        /// Re-attaches the subscriptions that BindingScrollEvent made and the drag start removed,
        /// restoring scroll mirroring once the resize ends.
        /// </summary>
        private void DiffViewFactory_SplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var leftPouModel = (manager.ActiveView.LeftContent.Content as UserControl).DataContext as DeviceDocumentPanelViewModel;
            var rightPouModel = (manager.ActiveView.RightContent.Content as UserControl).DataContext as DeviceDocumentPanelViewModel;

            if (leftPouModel != null && (leftPouModel as IDiff).EventHandlerController != null)
            {
                IScrollInfo iScrollInfo = (leftPouModel as IDiff).EventHandlerController?.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.Name = "LeftView";
                    iScrollInfo.ScrollOwner.ScrollChanged += new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                }
                (leftPouModel as IDiff).EventHandlerController.VariableTablePreviewMouseWheel += new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                if ((leftPouModel as IDiff).EventHandlerController.ScrollViewer != null)
                {
                    (leftPouModel as IDiff).EventHandlerController.ScrollViewer.ScrollChanged += new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
            if (rightPouModel != null && (rightPouModel as IDiff).EventHandlerController != null)
            {
                IScrollInfo iScrollInfo = (rightPouModel as IDiff).EventHandlerController?.VariableTableScrollElement;
                if (iScrollInfo != null)
                {
                    iScrollInfo.ScrollOwner.Name = "RightView";
                    iScrollInfo.ScrollOwner.ScrollChanged += new ScrollChangedEventHandler(VariableTable_ScrollChanged);
                }
                (rightPouModel as IDiff).EventHandlerController.VariableTablePreviewMouseWheel += new MouseWheelEventHandler(VariableTableView_PreviewMouseWheel);
                if ((rightPouModel as IDiff).EventHandlerController.ScrollViewer != null)
                {
                    (rightPouModel as IDiff).EventHandlerController.ScrollViewer.ScrollChanged += new ScrollChangedEventHandler(Programming_ScrollChanged);
                }
            }
        }

        /// <summary>
        /// The DiffSide of the sender's STViewModel DataContext tells which pane scrolled. A Left
        /// sender drives the right pane to the same vertical offset, and any other side drives the
        /// left pane.
        /// </summary>
        private void Programming_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (manager.ActiveView.LeftContent != null && manager.ActiveView.RightContent != null)
            {
                DiffSide ds = ((sender as ScrollViewer).DataContext as STViewModel).DiffSide;

                if (ds == DiffSide.Left)
                {
                    if (manager.ActiveView.RightContent is STViewModel)
                    {
                        (manager.ActiveView.RightContent as STViewModel).ScrollToVerticalOffset(e.VerticalOffset);
                        return;
                    }
                }
                else
                {
                    if (manager.ActiveView.LeftContent is STViewModel)
                    {
                        (manager.ActiveView.LeftContent as STViewModel).ScrollToVerticalOffset(e.VerticalOffset);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Its offset is copied to the other table only while the source pane's IsVariableScrolling
        /// flag is set. When the copied offset then scrolls the other table, that table's flag is
        /// false, so nothing is copied back.
        /// </summary>
        private void VariableTable_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if ((sender as ScrollViewer).Name == "LeftView")
            {
                if (manager.ActiveView.LeftContent.EventHandlerController != null && manager.ActiveView.LeftContent.Content is STDiffView && (manager.ActiveView.LeftContent.Content as STDiffView).ViewModel.EventHandlerController.IsVariableScrolling)
                {
                    manager.ActiveView.RightContent.EventHandlerController.VariableTableScrollElement.SetVerticalOffset(manager.ActiveView.LeftContent.EventHandlerController.VariableTableScrollElement.VerticalOffset);
                }
            }
            else
            {
                if (manager.ActiveView.RightContent != null && manager.ActiveView.RightContent.Content is STDiffView && (manager.ActiveView.RightContent.Content as STDiffView).ViewModel.EventHandlerController.IsVariableScrolling)
                {
                    manager.ActiveView.LeftContent.EventHandlerController.VariableTableScrollElement.SetVerticalOffset(manager.ActiveView.RightContent.EventHandlerController.VariableTableScrollElement.VerticalOffset);
                }
            }
        }

        /// <summary>
        /// Records which table the wheel is turning by comparing the sender with the left pane's
        /// VariableTableView; exactly one IsVariableScrolling flag ends up true. PreviewMouseWheel
        /// runs before the wheel scrolls, so the flag is set by the time
        /// VariableTable_ScrollChanged fires.
        /// </summary>
        private void VariableTableView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (manager.ActiveView.LeftContent != null && manager.ActiveView.RightContent != null)
            {
                PelreLin.DranoVel.VariableTable.VariableTableView variableTableView = (manager.ActiveView.LeftContent.Content as STDiffView).ViewModel.VariableTableView;
                if ((sender as PelreLin.DranoVel.VariableTable.VariableTableView) == variableTableView)
                {
                    (manager.ActiveView.LeftContent.Content as STDiffView).ViewModel.EventHandlerController.IsVariableScrolling = true;
                    (manager.ActiveView.RightContent.Content as STDiffView).ViewModel.EventHandlerController.IsVariableScrolling = false;
                }
                else
                {
                    (manager.ActiveView.LeftContent.Content as STDiffView).ViewModel.EventHandlerController.IsVariableScrolling = false;
                    (manager.ActiveView.RightContent.Content as STDiffView).ViewModel.EventHandlerController.IsVariableScrolling = true;
                }
            }
        }

        /// <summary>
        /// UnBindingEventHandler checks LeftContent and RightContent for null, so if base.OnDispose
        /// has cleared them, no handlers are removed.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            UnBindingEventHandler();
        }

        #endregion methods
    }
}
