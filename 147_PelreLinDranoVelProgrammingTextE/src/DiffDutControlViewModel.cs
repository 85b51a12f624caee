/*
 * Shows a line-aligned comparison of two DUT code texts in a pair of AvalonEdit editors, lets the
 * user step between differing rows and accept or revert them, and writes the merged left text back
 * to the data type. The constructor finds each side's editor view model by reflection, and
 * BindingEventHandler then shares the row list with both editors and hooks caret and scroll
 * events. A single shared position, set by navigation or by the caret, holds a 1-based editor
 * line, and DiffContent entry Line - 1 describes that same line in both editors. SyncCompareResult
 * turns the left editor's text into the final code.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using ICSharpCode.AvalonEdit;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// Two-sided DUT comparison: the left editor is the one that accepting a difference edits, and
    /// the right editor supplies the incoming lines.
    /// </summary>
    public class DiffDutControlViewModel : DiffControlViewModel
    {
        /// <summary>
        /// 差异内容
        /// </summary>
        public List<LineInfo> DiffContent { get; set; }

        readonly DiffViewPosition _position;

        /// <summary>
        /// Kept so the scroll handler can check that the manager's active view still has both
        /// sides.
        /// </summary>
        private DiffManager manager;

        /// <summary>
        /// Target whose CodeSection receives the merged text from SyncCompareResult.
        /// </summary>
        private DataType currentDut;

        private DutTextViewModel leftDutTextVM;

        private DutTextViewModel rightDutTextVM;

        public DiffDutControlViewModel(DiffManager manager, IDiff LeftContent, IDiff RightContent, DataType currentDut, List<LineInfo> DiffContent, object leftViewContent, object rightViewContent)
            : base(manager, LeftContent, RightContent)
        {
            this.DiffContent = DiffContent;

            this.currentDut = currentDut;

            this.manager = manager;

            // Either side may resolve to null; later members check for that before using a side.
            this.leftDutTextVM = GetDutTextViewModel(leftViewContent);

            this.rightDutTextVM = GetDutTextViewModel(rightViewContent);

            _position = new DiffViewPosition(0,0);
        }

        /// <summary>
        /// 获取隐藏的dut视图实例
        /// </summary>
        /// <param name="viewDataContent"></param>
        /// <returns></returns>
        public DutTextViewModel GetDutTextViewModel(object viewDataContent)
        {
            // Reads a public property named CurrentEditorViewModel by reflection, so the view
            // content needs no known type; a null input, a missing property or a value of another
            // type all give null.
            Type type = viewDataContent?.GetType();
            PropertyInfo pi = type?.GetProperty("CurrentEditorViewModel");
            object value = pi?.GetValue(viewDataContent);

            return value as DutTextViewModel;
        }

        /// <summary>
        /// 查看下一个差异
        /// </summary>
        public override void OnNext(int selectLine = -1)
        {
            DiffViewPosition nextDiff = GetNextDiffPosition();
            _position.SetPosition(nextDiff.Line + 1, nextDiff.Column);
            // Both editors are sent the same line number, because their lines are aligned row for
            // row with DiffContent.
            leftDutTextVM?.OnNext(_position.Line);
            rightDutTextVM?.OnNext(_position.Line);
        }

        /// <summary>
        /// 查看上一个差异
        /// </summary>
        public override void OnPrevious(int selectLine = -1)
        {
            DiffViewPosition preDiff = GetPrevDiffPosition();
            _position.SetPosition(preDiff.Line, preDiff.Column);
            leftDutTextVM?.OnNext(_position.Line);
            rightDutTextVM?.OnNext(_position.Line);
        }

        public override void OnAcceptDiff()
        {
            // Nothing happens when no line is selected, when there are no rows, or when the
            // selected line lies past the last row.
            if (_position.Line == 0 || DiffContent == null || DiffContent.Count <= _position.Line - 1)
                return;
            if (!(DiffContent[_position.Line - 1].IsAccept))
            {
                // The first character of the row's diff text picks the action: "+" copies the
                // right line into the left editor, and "-" blanks the left line.
                string opreationType = DiffContent[_position.Line - 1].DiffContent.Substring(0, 1);
                if (opreationType.Equals("+"))
                {
                    ICSharpCode.AvalonEdit.Document.DocumentLine documentLine = rightDutTextVM.TextEditorView.Document.GetLineByNumber(_position.Line);
                    string diff = rightDutTextVM.TextEditorView.Document.GetText(documentLine.Offset, documentLine.Length);
                    ICSharpCode.AvalonEdit.Document.DocumentLine documentLine1 = leftDutTextVM.TextEditorView.Document.GetLineByNumber(_position.Line);
                    int offset = documentLine1.Offset;
                    int length = documentLine1.Length;
                    //此处拿到isAccept为false的DiffContent存储RawContent，方便IsAccept设置为true时进行无差异比对
                    DiffContent[_position.Line - 1].RawContent = leftDutTextVM.TextEditorView.Document.GetText(offset, length);
                    // Remove followed by Insert at the same offset replaces only the line's text;
                    // the line break stays, so both editors keep the same line count.
                    leftDutTextVM.TextEditorView.Document.Remove(offset, length);
                    leftDutTextVM.TextEditorView.Document.Insert(offset, diff);
                    DiffContent[_position.Line - 1].ModifyContent = diff;
                    // Offset and Length record where the old left text sat and how long it was
                    // before it was replaced.
                    DiffContent[_position.Line - 1].Offset = offset;
                    DiffContent[_position.Line - 1].Length = length;
                    DiffContent[_position.Line - 1].IsAccept = true;
                    // Rewrites the right line with its own text, so the right document's content
                    // stays the same but it raises a change for that line.
                    RefreshDiffView(rightDutTextVM);
                }
                else if (opreationType.Equals("-"))
                {
                    //此处拿到isAccept为false的DiffContent存储RawContent，方便IsAccept设置为true时进行无差异比对
                    ICSharpCode.AvalonEdit.Document.DocumentLine documentLine = leftDutTextVM.TextEditorView.Document.GetLineByNumber(_position.Line);
                    string emptyDiff = leftDutTextVM.TextEditorView.Document.GetText(documentLine.Offset, documentLine.Length);
                    ICSharpCode.AvalonEdit.Document.DocumentLine documentLine1 = leftDutTextVM.TextEditorView.Document.GetLineByNumber(_position.Line);
                    int offset = documentLine1.Offset;
                    int length = documentLine1.Length;
                    // The left line's text is kept in RawContent before it is removed, so the row
                    // can be restored later.
                    DiffContent[_position.Line - 1].RawContent = leftDutTextVM.TextEditorView.Document.GetText(offset, length);
                    DiffContent[_position.Line - 1].ModifyContent = "";
                    // Only the text is removed and the empty line remains, which keeps the rows
                    // aligned; SyncCompareResult later drops that blank line.
                    leftDutTextVM.TextEditorView.Document.Remove(offset, length);
                    DiffContent[_position.Line - 1].IsAccept = true;
                    RefreshDiffView(rightDutTextVM);
                }
            }
            else
            {
                // The row was already accepted, so accepting it again undoes it: the left line
                // gets back the text saved in RawContent and the row is marked as not accepted.
                ICSharpCode.AvalonEdit.Document.DocumentLine documentLine = leftDutTextVM.TextEditorView.Document.GetLineByNumber(_position.Line);
                int offset = documentLine.Offset;
                int length = documentLine.Length;
                leftDutTextVM.TextEditorView.Document.Remove(offset, length);
                leftDutTextVM.TextEditorView.Document.Insert(offset, DiffContent[_position.Line - 1].RawContent);

                DiffContent[_position.Line - 1].ModifyContent = "";
                DiffContent[_position.Line - 1].IsAccept = false;

                RefreshDiffView(rightDutTextVM);
            }
        }

        public override void SyncCompareResult()
        {
            if (leftDutTextVM != null && DiffContent != null)
            {
                // Lines are split on '\n' only, and line i of the left editor is paired with row i
                // of DiffContent.
                string[] newContents = leftDutTextVM.TextEditorView.Text.Split(new char[] { '\n' });
                string code = string.Empty;
                for (int i = 0; i < newContents.Length; i++)
                {
                    // Editor lines past the last row are not written to the output.
                    if (i < DiffContent.Count)
                    {
                        // A row is kept if it is accepted or if its context is anything other than
                        // Added; Added rows that are not accepted are left out.
                        if (DiffContent[i].IsAccept || DiffContent[i].lineContext != DiffContext.Added)
                        {
                            // The empty piece after a trailing '\n' is skipped; because of the
                            // checks below, any other empty line adds nothing either.
                            if (i != (newContents.Length - 1) || !(newContents[i] == ""))
                            {
                                if (code == string.Empty)
                                {
                                    // While the result is still empty, an empty line leaves it
                                    // empty, so leading blank lines are dropped too. For example,
                                    // "a\n\nb\n" with all rows kept gives "a\nb".
                                    code += newContents[i];
                                }
                                else
                                {
                                    if (newContents[i] != string.Empty)
                                    {
                                        code = code + "\n" + newContents[i];
                                    }
                                }
                            }
                        }
                    }
                }

                currentDut.CodeSection = code;
            }
        }

        public void RefreshDiffView(IDiff DiffContent)
        {
            // The argument is cast to DutTextViewModel and the line at the current position is
            // replaced with its own text.
            ICSharpCode.AvalonEdit.Document.DocumentLine documentLine = (DiffContent as DutTextViewModel).TextEditorView.Document.GetLineByNumber(_position.Line);
            string diff = (DiffContent as DutTextViewModel).TextEditorView.Document.GetText(documentLine.Offset, documentLine.Length);
            int offset = documentLine.Offset;
            int length = documentLine.Length;
            (DiffContent as DutTextViewModel).TextEditorView.Document.Remove(offset, length);
            (DiffContent as DutTextViewModel).TextEditorView.Document.Insert(offset, diff);
        }

        public override bool CanNextExecute()
        {
            // Next is allowed only while some row that is not Context exists at or after index
            // Line, which is the row below the current line.
            return DiffContent != null && isBottomDiffContent();
        }

        private bool isBottomDiffContent()
        {
            // Index _position.Line is the row just after the current 1-based line, which matches
            // the start of the search in GetNextDiffPosition.
            for (int rowNumber = _position.Line; rowNumber < DiffContent.Count; rowNumber++)
            {
                if (DiffContent[rowNumber].lineContext != DiffContext.Context)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CanPreviousExecute()
        {
            return (0 < (_position.Line - 1)) && DiffContent != null && !isTopDiffContent();
        }

        private bool isTopDiffContent()
        {
            // Starts at index Line - 2, the row above the current line; returns true only if every
            // earlier row is Context.
            for (int rowNumber = _position.Line - 2; rowNumber >= 0; rowNumber--)
            {
                if (rowNumber < DiffContent.Count)
                {
                    if (DiffContent[rowNumber].lineContext != DiffContext.Context)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取下一个差异信息的位置
        /// </summary>
        /// <returns></returns>
        public DiffViewPosition GetNextDiffPosition()
        {
            // Finds the first row that is not Context at an index of at least Line, which is
            // strictly after the current line; the column is kept. Returns null when no such row
            // exists.
            for (int rowNumber = 0; rowNumber < DiffContent.Count; rowNumber++)
            {
                if (DiffContent[rowNumber].lineContext != DiffContext.Context && _position.Line <= rowNumber)
                {
                    return new DiffViewPosition(rowNumber, _position.Column);
                }
            }
            return null;
        }

        /// <summary>
        /// 获取上一个差异信息的位置
        /// </summary>
        /// <returns></returns>
        public DiffViewPosition GetPrevDiffPosition()
        {
            for (int rowNumber = DiffContent.Count - 1; rowNumber >= 0; rowNumber--)
            {
                // Scans backwards for a row that is not Context with an index below Line - 1,
                // which excludes the current row itself, and returns it as a 1-based line.
                if (DiffContent[rowNumber].lineContext != DiffContext.Context && _position.Line - 1 > rowNumber)
                {
                    return new DiffViewPosition(rowNumber + 1, _position.Column);
                }
            }
            return null;
        }

        /// <summary>
        /// 设置当前的差异信息
        /// </summary>
        /// <param name="gotoPos"></param>
        public void SetPosition(DiffViewPosition gotoPos)
        {
            // The values are copied into the shared position object instead of replacing it.
            _position.SetPosition(gotoPos.Line, gotoPos.Column);
        }

        private void TextArea_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ICSharpCode.AvalonEdit.Editing.Caret caret = (sender as ICSharpCode.AvalonEdit.Editing.TextArea).Caret;
            // The caret's line is 1-based, the same convention as _position, so clicking or moving
            // with the keys picks the row for accept and is the start point for navigation.
            _position.SetPosition(caret.Line, caret.Column);
        }

        private void TextEditorView_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ICSharpCode.AvalonEdit.Editing.Caret caret = (sender as TextEditorEx).TextArea.Caret;
            _position.SetPosition(caret.Line, caret.Column);
        }

        public override void BindingEventHandler()
        {
            // Mouse and key hooks are attached first, then scroll syncing; UnBindingEventHandler
            // detaches both.
            BindingMouseEvent();
            BindingScrollEvent();
        }

        public void BindingMouseEvent()
        {
            if (leftDutTextVM != null)
            {
                // Both editors are given the same row list that this model uses for navigation and
                // accept.
                leftDutTextVM.DiffContent = DiffContent;

                leftDutTextVM.TextEditorView.PreviewMouseLeftButtonUp += TextEditorView_PreviewMouseLeftButtonUp;

                leftDutTextVM.TextEditorView.TextArea.PreviewKeyUp += TextArea_PreviewKeyUp;

                // The editors are read-only for user input, so their text changes only through the
                // Document calls in OnAcceptDiff.
                leftDutTextVM.TextEditorView.IsReadOnly = true;
            }

            if(rightDutTextVM != null)
            {
                rightDutTextVM.DiffContent = DiffContent;

                rightDutTextVM.TextEditorView.PreviewMouseLeftButtonUp += TextEditorView_PreviewMouseLeftButtonUp;

                rightDutTextVM.TextEditorView.TextArea.PreviewKeyUp += TextArea_PreviewKeyUp;

                rightDutTextVM.TextEditorView.IsReadOnly = true;
            }
        }

        public void BindingScrollEvent()
        {
            // Scroll syncing is attached only where the editor exposes a ScrollViewer.
            if (leftDutTextVM != null && leftDutTextVM.EventHandlerController != null && leftDutTextVM.EventHandlerController.ScrollViewer != null)
            {
                leftDutTextVM.EventHandlerController.ScrollViewer.ScrollChanged += DutEditArea_ScrollChanged;
            }

            if (rightDutTextVM != null && rightDutTextVM.EventHandlerController != null && rightDutTextVM.EventHandlerController.ScrollViewer != null)
            {
                rightDutTextVM.EventHandlerController.ScrollViewer.ScrollChanged += DutEditArea_ScrollChanged;
            }
        }

        public override void UnBindingEventHandler()
        {
            if (leftDutTextVM != null)
            {
                // The same row list is assigned again before the handlers are removed.
                leftDutTextVM.DiffContent = DiffContent;

                leftDutTextVM.TextEditorView.PreviewMouseLeftButtonUp -= TextEditorView_PreviewMouseLeftButtonUp;

                leftDutTextVM.TextEditorView.TextArea.PreviewKeyUp -= TextArea_PreviewKeyUp;
            }

            if (leftDutTextVM != null && leftDutTextVM.EventHandlerController != null && leftDutTextVM.EventHandlerController.ScrollViewer != null)
            {
                leftDutTextVM.EventHandlerController.ScrollViewer.ScrollChanged -= DutEditArea_ScrollChanged;
            }

            if (rightDutTextVM != null)
            {
                rightDutTextVM.DiffContent = DiffContent;

                rightDutTextVM.TextEditorView.PreviewMouseLeftButtonUp -= TextEditorView_PreviewMouseLeftButtonUp;

                rightDutTextVM.TextEditorView.TextArea.PreviewKeyUp -= TextArea_PreviewKeyUp;
            }

            if (rightDutTextVM != null && rightDutTextVM.EventHandlerController != null && rightDutTextVM.EventHandlerController.ScrollViewer != null)
            {
                rightDutTextVM.EventHandlerController.ScrollViewer.ScrollChanged -= DutEditArea_ScrollChanged;
            }
        }

        private void DutEditArea_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Mirroring happens only while the manager's active view still has content on both
            // sides.
            if (manager.ActiveView.LeftContent != null && manager.ActiveView.RightContent != null)
            {
                // The scrolled viewer's DataContext tells which side moved, and the other side is
                // set to the same offset.
                if (((sender as ScrollViewer).DataContext as DutTextViewModel).DiffSide == DiffSide.Left)
                {
                    //滚动右侧视图
                    if (rightDutTextVM != null)
                    {
                        //垂直滚动
                        if (e.VerticalChange != 0)
                        {
                            rightDutTextVM.ScrollToVerticalOffset(e.VerticalOffset);
                        }
                        //横向滚动
                        else
                        {
                            rightDutTextVM.ScrollToHorizontalOffset(e.HorizontalOffset);
                        }
                    }
                }
                //滚动左边视图
                else
                {
                    if (leftDutTextVM != null)
                    {
                        //垂直滚动
                        if (e.VerticalChange != 0)
                        {
                            leftDutTextVM.ScrollToVerticalOffset(e.VerticalOffset);
                        }
                        //横向滚动
                        else
                        {
                            leftDutTextVM.ScrollToHorizontalOffset(e.HorizontalOffset);
                        }
                    }
                }
            }
        }

        protected override void OnDispose()
        {
            // After the base cleanup, all mouse, key and scroll handlers are detached from both
            // editors.
            base.OnDispose();

            this.UnBindingEventHandler();
        }
    }
}
