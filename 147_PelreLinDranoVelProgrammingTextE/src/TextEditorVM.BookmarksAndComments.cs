/*
 * Keeps a text editor's bookmarks in step across two stores and hosts its edit commands: comment
 * toggling, undo and redo, zoom, folding and help lookup. One store is the marks drawn on document
 * lines in the view; the other is a child list under a parent item that BookMarkParent fetches
 * lazily from the bookmark manager service. UpdateBookmarkLines rebuilds the list from the view's
 * line flags, while ReloadBookmarks replays the list back into view marks and reattaches each
 * item's double-click action. Every command is built on first get, then cached in its field, and
 * pairs an execute method with a can-execute check. Most checks depend on whether bookmarks are
 * enabled or the editor is read-only.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Rendering;
// using ICSharpCode.AvalonEdit.Search;
using Caliburn.Micro;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Output;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.IntelliSense.ViewModel;
using PelreLin.DranoVel.IntelliSense.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using static PelreLin.DranoVel.Programming.TextEditor.TextEditorVM;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM :
        DeviceDocumentPanelViewModel,
        IFindReplace,
        IDebugFunction,
        IOnlineEditFunction
    {

        #region BookMark


        // bookmarkParent: declared (protected) in TextEditorVM.cs.

        public IBookMarkItem BookMarkParent
        {
            // The first read fetches the parent from IBookMarkManager by ContentName and
            // ContentId. It also hooks ClearAllBookmarks to the parent's ClearAllInDocEvent,
            // wrapped in WeakEventHandler, so clearing this document's entries from the manager
            // also clears the view marks. Later reads return the cached field.
            get
            {
                // The event hook is made only on this lazy path. A parent assigned through the
                // setter, or re-fetched in ReloadBookmarks, is stored without it.
                if (this.bookmarkParent == null)
                {
                    IBookMarkManager bookmarkManager = IoC.Get<IBookMarkManager>();
                    bookmarkParent = bookmarkManager.GetItem(ContentName, ContentId);

                    BookMarkEventHandler clearBookMarkEH = new BookMarkEventHandler(new WeakEventHandler<BookMarkEventArgs>(ClearAllBookmarks).Handler);
                    bookmarkParent.ClearAllInDocEvent += clearBookMarkEH;
                }

                return bookmarkParent;
            }
            set { bookmarkParent = value; }

        }
        /// <summary>
        /// Looks through the text area's left margins for the first BookmarkMargin and returns null
        /// if there is none.
        /// </summary>
        public BookmarkMargin BookmarkMargin
        {
            get
            {
                UIElement bookmarkMargin = this.TextEditorView.TextArea.LeftMargins
                    .FirstOrDefault(x => x is BookmarkMargin);
                return bookmarkMargin as BookmarkMargin;
            }
        }


        /// <summary>
        /// Proxies the view's flag. The setter writes only when the value actually changes and
        /// otherwise returns without touching the view.
        /// </summary>
        public bool EnableBookmark
        {
            get { return this.TextEditorView.EnableBookmark; }
            set
            {
                if (this.TextEditorView.EnableBookmark != value)
                {
                    this.TextEditorView.EnableBookmark = value;
                }
                else
                {
                    return;
                }
            }
        }





        #region AddBookmarkCmd

        /// <summary>
        /// Adding is allowed only while bookmarks are enabled in the view. OnAddBookmark toggles
        /// the mark on the caret's line.
        /// </summary>
        public ICommand AddBookmarkCmd
        {
            get
            {
                if (this.addBookmarkCmd == null)
                {
                    this.addBookmarkCmd = DelegateCommandFactory.Create(
                        this.OnAddBookmark,
                        this.CanAddBookmark);
                }

                return this.addBookmarkCmd;
            }
        }
        #endregion AddBookmarkCmd


        #region PreviousBookmarkCmd

        /// <summary>
        /// Previous and next across all documents are delegated to the parent's GetPrevious and
        /// GetNext. Both are enabled only when bookmarks are on and the list has at least one item.
        /// </summary>
        public ICommand PreviousBookmarkCmd
        {
            get
            {
                if (this.previousBookmarkCmd == null)
                {
                    this.previousBookmarkCmd = DelegateCommandFactory.Create(
                        this.OnPreviousBookmark,
                        this.CanPreviousBookmark);
                }

                return this.previousBookmarkCmd;
            }
        }
        #endregion PreviousBookmarkCmd

        #region NextBookmarkCmd
        public ICommand NextBookmarkCmd
        {
            get
            {
                if (this.nextBookmarkCmd == null)
                {
                    this.nextBookmarkCmd = DelegateCommandFactory.Create(
                        this.OnNextBookmark,
                        this.CanNextBookmark);
                }

                return this.nextBookmarkCmd;
            }
        }
        #endregion NextBookmarkCmd


        #region PreviousInDocBookmarkCmd

        /// <summary>
        /// The in-document commands reuse the same can-execute checks as the cross-document ones.
        /// They therefore need bookmarks enabled and at least one list item, but move only within
        /// this editor.
        /// </summary>
        public ICommand PreviousInDocBookmarkCmd
        {
            get
            {
                if (this.previousInDocBookmarkCmd == null)
                {
                    this.previousInDocBookmarkCmd = DelegateCommandFactory.Create(
                        this.OnPreviousInDoc,
                        this.CanPreviousBookmark);
                }

                return this.previousInDocBookmarkCmd;
            }
        }
        #endregion PreviousInDocBookmarkCmd

        #region NextInDocBookmarkCmd
        public ICommand NextInDocBookmarkCmd
        {
            get
            {
                if (this.nextInDocBookmarkCmd == null)
                {
                    this.nextInDocBookmarkCmd = DelegateCommandFactory.Create(
                        this.OnNextInDoc,
                        this.CanNextBookmark);
                }

                return this.nextInDocBookmarkCmd;
            }
        }
        #endregion NextInDocBookmarkCmd

        #region ClearAllBookmarksCmd
        /// <summary>
        /// CanClearAllBookmark is a property, so its value is read when the command is first built.
        /// That value is always true.
        /// </summary>
        public ICommand ClearAllBookmarksCmd
        {
            get
            {
                if (this.clearAllBookmarksCmd == null)
                {
                    this.clearAllBookmarksCmd = DelegateCommandFactory.Create(
                        this.OnClearAllBookmarks,
                        this.CanClearAllBookmark);
                }

                return this.clearAllBookmarksCmd;
            }
        }
        #endregion ClearAllBookmarksCmd


        #region ClearAllInDocBookmarksCmd
        /// <summary>
        /// Clearing within the document needs bookmarks enabled and at least one list item.
        /// </summary>
        public ICommand ClearAllInDocBookmarksCmd
        {
            get
            {
                if (this.clearAllInDocBookmarksCmd == null)
                {
                    this.clearAllInDocBookmarksCmd = DelegateCommandFactory.Create(
                        this.OnClearAllInDocBookmarks,
                        this.CanClearAllInDocBookmark);
                }

                return this.clearAllInDocBookmarksCmd;
            }
        }
        #endregion ClearAllInDocBookmarksCmd

        #region ShowBookmarkCmd
        /// <summary>
        /// CanShowBookmark always returns true. OnShowBookmark itself ignores the request in debug
        /// mode or when no parent exists.
        /// </summary>
        public ICommand ShowBookmarkCmd
        {
            get
            {
                if (this.showBookmarkCmd == null)
                {
                    this.showBookmarkCmd = DelegateCommandFactory.Create(
                        this.OnShowBookmark,
                        this.CanShowBookmark);
                }

                return this.showBookmarkCmd;
            }
        }
        #endregion ShowBookmarkCmd

        protected void UpdateBookmarkLines()
        {
            if (this.TextEditorView.LineCount != lineCount)
            {
                // The count is cached before rebuilding, so a second call with no line change
                // returns at once.
                lineCount = this.TextEditorView.LineCount;

                this.BookMarkParent?.ClearAllInDoc();

                var bookmarkLines = this.TextEditorView.TextArea.TextView.BookmarkLines;
                foreach (var line in this.TextEditorView.Document.Lines)
                {
                    if (line.IsBookmark)
                    {
                        this.BookMarkParent?.AddChildItem(
                            new BookMarkItem(
                                this.BookMarkParent.ContentId,
                                "Line:" + line?.LineNumber.ToString(),
                                line?.LineNumber,
                                this.OnBookMarkShow));
                    }
                }
            }
        }

        /// <summary>
        /// Puts the caret at column 0 of the given line and scrolls it into view. A null line is
        /// ignored.
        /// </summary>
        public void MoveCaretToLine(DocumentLine line)
        {
            if (line != null)
            {
                this.CurrentLineNumber = line.LineNumber;
                Caret.Column = 0;
                Caret.Show();
                Caret.BringCaretToView();
            }
        }

        /// <summary>
        /// Unlike the DocumentLine overload, this one activates the document first, so a jump from
        /// the bookmark list brings the editor forward. Line numbers are 1-based, and 0 or negative
        /// values are ignored.
        /// </summary>
        public virtual void MoveCaretToLine(int line)
        {
            if (line > 0)
            {
                if (!this.IsActive)
                {
                    this.IsActive = true;
                }

                this.CurrentLineNumber = line;
                Caret.Column = 0;
                Caret.Show();
                Caret.BringCaretToView();
            }
        }
        // lineNumber: declared (protected) in TextEditorVM.cs.

        protected virtual void OnAddBookmark()
        {
            // Stores the caret's line in the shared lineNumber field, then toggles the view mark
            // on it. The list itself is not changed here.
            this.lineNumber = this.CurrentLineNumber;
            this.ToggleBookmark(lineNumber);
        }

        protected virtual void OnSetBookmark(object sender, SetBookmarkEventArgs e)
        {
            if (e != null)
            {
                this.lineNumber = e?.LineNumber.HasValue == true ? e.LineNumber.GetValueOrDefault() : this.CurrentLineNumber;
                switch (e.Operation)
                {
                    case BookmarkOperation.Add:
                        {
                            this.AddBookmark(lineNumber, this.OnBookMarkShow);
                        }
                        break;
                    case BookmarkOperation.Remove:
                        {
                            this.RemoveBookmark(lineNumber);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds at most one list entry per line. If any child already has this line, with a null
        /// line counting as 0, nothing is added. The entry is labelled "Line:" plus the number, for
        /// example "Line:5", and carries the action to run when it is shown.
        /// </summary>
        protected void AddBookmark(int lineNumber, Action<BookMarkEventArgs> action)
        {
            var childItems = this.BookMarkParent?.ChildItems;
            if (childItems != null && childItems.Any(x => x.Line.GetValueOrDefault() == lineNumber))
            {
                return;
            }

            BookMarkItem bookmarkItem = new BookMarkItem(
                    BookMarkParent.ContentId, "Line:" + lineNumber.ToString(),
                    lineNumber,
                    action);

            this.BookMarkParent?.AddChildItem(bookmarkItem);
        }

        /// <summary>
        /// Removes only the first child whose line matches, so one call removes one entry.
        /// </summary>
        protected void RemoveBookmark(int lineNumber)
        {
            var childItems = this.BookMarkParent?.ChildItems;
            if (childItems.Any())
            {
                var targetItem = childItems.FirstOrDefault(
                    x => x.Line.GetValueOrDefault() == lineNumber);
                this.bookmarkParent?.RemoveChilditem(targetItem);

            }
        }

        /// <summary>
        /// BookmarkLineNumber records the line under which the mark was last listed. When edits
        /// move the line, for example from 5 to 7 after two lines are inserted above it, the record
        /// becomes 7, entry 5 is removed and entry 7 is added. Lines already deleted are skipped.
        /// </summary>
        protected void ChangeBookmark(DocumentLine line)
        {
            if (!line.IsDeleted)
            {
                int oldLineNumber = line.BookmarkLineNumber;
                int currentLineNumber = line.LineNumber;

                if (currentLineNumber != oldLineNumber)
                {
                    line.BookmarkLineNumber = currentLineNumber;
                    this.RemoveBookmark(oldLineNumber);
                    this.AddBookmark(currentLineNumber, this.OnBookMarkShow);
                }
            }
        }

        /// <summary>
        /// Runs when a list item is activated. It moves the caret to the item's line through the
        /// virtual int overload and remembers the item in selecteditem. The item is expected to
        /// carry a line value.
        /// </summary>
        public void OnBookMarkShow(BookMarkEventArgs item)
        {
            if (item != null)
            {
                var location = item.Item.Line;
                this.MoveCaretToLine(location.Value);
                selecteditem = item.Item;
            }
        }

        protected bool CanAddBookmark()
        {
            return this.TextEditorView.EnableBookmark;
        }

        protected void OnPreviousBookmark()
        {
            this.BookMarkParent?.GetPrevious();
        }

        /// <summary>
        /// The previous and next checks both require bookmarks to be enabled and the list to hold
        /// at least one item. A missing parent or list counts as zero items.
        /// </summary>
        protected bool CanPreviousBookmark()
        {
            if (this.TextEditorView.EnableBookmark)
            {
                int? bookCounter = this.BookMarkParent?.ChildItems?.Count();
                return bookCounter.GetValueOrDefault() > 0;
            }
            else
            {
                return false;
            }
        }

        protected void OnNextBookmark()
        {
            this.BookMarkParent?.GetNext();
        }

        protected bool CanNextBookmark()
        {
            if (this.TextEditorView.EnableBookmark)
            {
                int? bookCounter = this.BookMarkParent?.ChildItems?.Count();
                return bookCounter.GetValueOrDefault() > 0;
            }
            else
            {
                return false;
            }

        }

        protected bool CanNextInDocBookmark()
        {
            if (this.TextEditorView.EnableBookmark)
            {
                int? bookCounter = this.BookMarkParent?.ChildItems?.Count();
                return bookCounter.GetValueOrDefault() > 0;
            }
            else
            {
                return false;
            }
        }


        protected void OnClearAllBookmarks()
        {
            this.BookMarkParent?.ClearAll();
        }

        protected bool CanClearAllBookmark
        {
            get { return true; }
        }

        /// <summary>
        /// The document's list entries are cleared first, then the view marks, so the two stores
        /// end up empty together.
        /// </summary>
        protected void OnClearAllInDocBookmarks()
        {
            this.BookMarkParent?.ClearAllInDoc();
            this.ClearAllBookmarks();
        }

        protected bool CanClearAllInDocBookmark()
        {
            if (this.TextEditorView.EnableBookmark)
            {
                int? bookCounter = this.BookMarkParent?.ChildItems?.Count();
                return bookCounter.GetValueOrDefault() > 0;

            }
            else
            {
                return false;
            }
        }


        public void OnNextInDoc()
        {
            var items = this.bookmarkParent.ChildItems.AsEnumerable();
            var nextItem = items.FirstOrDefault(x => x.Line > this.CurrentLineNumber);
            if (nextItem == null)
            {
                nextItem = items.FirstOrDefault();
            }
            if (nextItem != null)
            {
                this.OnBookMarkShow(new BookMarkEventArgs(nextItem));
            }
        }

        public void OnPreviousInDoc()
        {
            var items = this.bookmarkParent.ChildItems.AsEnumerable();
            var nextItem = items.LastOrDefault(x => x.Line < this.CurrentLineNumber);
            if (nextItem == null)
            {
                nextItem = items.LastOrDefault();
            }
            if (nextItem != null)
            {
                this.OnBookMarkShow(new BookMarkEventArgs(nextItem));
            }
        }

        /// <summary>
        /// Flips bookmark visibility only when a parent exists and the editor is not in debug
        /// online mode. Otherwise the request is ignored.
        /// </summary>
        internal void OnShowBookmark()
        {
            if (BookMarkParent != null && this.onLineStatus != ONLINE_MODE.DEBUG)
            {
                this.EnableBookmark = !this.EnableBookmark;
            }
        }

        protected bool CanShowBookmark()
        {
            return true;
        }

        /// <summary>
        /// Values of 0 or below are ignored. This also covers list items whose null line was read
        /// as 0.
        /// </summary>
        protected void ToggleBookmark(int lineNumber)
        {
            if (lineNumber > 0)
            {
                this.TextEditorView.TextArea.TextView?.ToggleBookmark(lineNumber);
            }
        }

        protected void ClearAllBookmarks()
        {
            this.TextEditorView?.TextArea?.TextView?.ClearAllBookmarks();
        }

        /// <summary>
        /// Event-handler signature used for the parent's ClearAllInDocEvent hook in BookMarkParent.
        /// It clears the view marks only.
        /// </summary>
        protected void ClearAllBookmarks(object sender, BookMarkEventArgs e)
        {
            this.ClearAllBookmarks();
        }

        /// <summary>
        /// With refreshBookmarkList set, it re-fetches the parent from the manager before
        /// replaying. For each child, it toggles the view mark on the child's line and sets
        /// OnBookMarkShow as its double-click action. When the list is empty, all view marks are
        /// cleared instead.
        /// </summary>
        protected void ReloadBookmarks(bool refreshBookmarkList = false)
        {
            IEnumerable<IBookMarkItem> childItems;
            if (refreshBookmarkList)
            {
                IBookMarkManager bookmarkManager = IoC.Get<IBookMarkManager>();
                bookmarkParent = bookmarkManager.GetItem(ContentName, ContentId);
            }

            childItems = this.BookMarkParent?.ChildItems;
            if (childItems != null && childItems.Any())
            {
                foreach (var item in childItems)
                {
                    //add bookmark only for this documentvm and not add bookmark of  others documentvms
                    if(!item.Location.Contains("Network"))
                    {
                        this.ToggleBookmark(item.Line.GetValueOrDefault());
                        item.OnDoubleClick = this.OnBookMarkShow;
                    }
                }
            }
            if (!childItems.Any())
            {
                this.TextEditorView.TextArea.TextView?.ClearAllBookmarks();
            }
        }

        /// <summary>
        /// Detaches the double-click action from every child item, undoing the attachment made in
        /// ReloadBookmarks. Nothing happens when there is no parent or the list is empty.
        /// </summary>
        protected void ClearBookMarkAction()
        {
            var childItems = this.BookMarkParent?.ChildItems;
            if (childItems != null && childItems.Any())
            {
                foreach (var item in childItems)
                {
                        item.OnDoubleClick = null;
                }
            }
        }

        #endregion BookMark


        #region Edit Menu

        #region Context Menus
        /// <summary>
        /// Picks the menu by online mode: monitor, debug, edit and offline each have their own
        /// menu. Any other mode falls through to the read-only menu.
        /// </summary>
        public virtual ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (onLineStatus == ONLINE_MODE.MONITOR)
                {
                    return onlineMonitorContextMenu;
                }
                else if (onLineStatus == ONLINE_MODE.DEBUG)
                {
                    return onlineDebugContextMenu;
                }
                else if (onLineStatus == ONLINE_MODE.EDIT)
                {
                    return onlineEditContextMenu;
                }
                else if (onLineStatus == ONLINE_MODE.OFFLINE)
                {
                    return offlineContextMenu;
                }
                else
                {
                    return readOnlyContextMenu;
                }
            }
        }
        #endregion Context Menus

        #region RedoCommand

        public ICommand RedoCommand
        {
            get
            {
                if (this.redoCommand == null)
                {
                    this.redoCommand = DelegateCommandFactory.Create(
                        this.OnRedo,
                        this.CanRedo);
                }

                return this.redoCommand;
            }
        }
        #endregion RedoCommand

        #region UndoCommand

        public ICommand UndoCommand
        {
            get
            {
                if (this.undoCommand == null)
                {
                    this.undoCommand = DelegateCommandFactory.Create(
                        this.OnUndo,
                        this.CanUndo);
                }

                return this.undoCommand;
            }
        }
        #endregion UndoCommand

        public ICommand LineCommentCmd
        {
            get
            {
                if (this.lineCommentCmd == null)
                {
                    this.lineCommentCmd = DelegateCommandFactory.Create(
                        this.OnLineComment,
                        this.CanLineComment);
                }

                return this.lineCommentCmd;
            }
        }

        public ICommand AreaCommentCmd
        {
            get
            {
                if (this.areaCommentCmd == null)
                {
                    this.areaCommentCmd = DelegateCommandFactory.Create(
                        this.OnAreaComment,
                        this.CanAreaComment);
                }

                return this.areaCommentCmd;
            }
        }


        /// <summary>
        /// Both the execute and can-execute delegates receive the MouseWheelEventArgs of the wheel
        /// event.
        /// </summary>
        public ICommand MouseWheelCmd
        {
            get
            {
                if (this.mouseWheelCmd == null)
                {
                    this.mouseWheelCmd = DelegateCommandFactory.Create<MouseWheelEventArgs>(
                        e =>
                        {
                            this.OnMouseWheel(e);
                        },
                        e => this.CanMouseWheel(e));
                }

                return this.mouseWheelCmd;
            }
        }

        /// <summary>
        /// Zoom in and zoom out are always enabled.
        /// </summary>
        public ICommand ZoomInCmd
        {
            get
            {
                if (this.zoomInCmd == null)
                {
                    this.zoomInCmd = DelegateCommandFactory.Create(
                        () =>
                        {
                            this.OnZoomIn();
                        },
                        () => { return true; });
                }

                return this.zoomInCmd;
            }
        }

        public ICommand ZoomOutCmd
        {
            get
            {
                if (this.zoomOutCmd == null)
                {
                    this.zoomOutCmd = DelegateCommandFactory.Create(
                        () =>
                        {
                            this.OnZoomOut();
                        },
                        () => { return true; });
                }

                return this.zoomOutCmd;
            }
        }

        #region HighlightMatchedStringsCmd

        /// <summary>
        /// Toggles the view's highlight-matched-strings option. CanHighlightMatchedStrings is a
        /// property, so its value is read when the command is first built.
        /// </summary>
        public ICommand HighlightMatchedStringsCmd
        {
            get
            {
                if (this.highlightMatchedStringsCmd == null)
                {
                    this.highlightMatchedStringsCmd = DelegateCommandFactory.Create(
                        () =>
                        {
                            this.OnHighlightMatchedStrings();
                        },
                        this.CanHighlightMatchedStrings);
                }

                return this.highlightMatchedStringsCmd;
            }
        }
        #endregion HighlightMatchedStringsCmd

        #region InvokeHelpCmd

        /// <summary>
        /// Help and the instruction wizard are always enabled.
        /// </summary>
        public ICommand InvokeHelpCmd
        {
            get
            {
                if (this.invokeHelpCmd == null)
                {
                    this.invokeHelpCmd = DelegateCommandFactory.Create(
                        () =>
                        {
                            this.OnInvokeHelp();
                        },
                        () => { return true; });
                }

                return this.invokeHelpCmd;
            }
        }
        #endregion InvokeHelpCmd


        #region InvokeInstructionWizardCmd

        public ICommand InvokeInstructionWizardCmd
        {
            get
            {
                if (this.invokeInstructionWizardCmd == null)
                {
                    this.invokeInstructionWizardCmd = DelegateCommandFactory.Create(
                        () =>
                        {
                            this.OnInvokeInstructionWizard();
                        },
                        () => { return true; });
                }

                return this.invokeInstructionWizardCmd;
            }
        }
        #endregion InvokeInstructionWizardCmd
        #endregion Edit Menu

        #region CodeFolding


        #region ExpandAllCodeFoldingCmd

        /// <summary>
        /// Folding expand and collapse are delegated to foldingManager and are always enabled.
        /// </summary>
        protected virtual void OnExpandAllCodeFolding()
        {
            this.foldingManager.ExpandAllFolings();
        }

        protected bool CanExpandAllCodeFolding()
        {
            return true;
        }
        #endregion ExpandAllCodeFoldingCmd

        #region CollapseAllCodeFoldingCmd

        protected virtual void OnCollapseAllCodeFolding()
        {
            this.foldingManager.CollapseAllFolings();
        }

        protected bool CanCollapseAllCodeFolding()
        {
            return true;
        }
        #endregion CollapseAllCodeFoldingCmd

        #endregion CodeFolding

        #region Comment and Uncomment


        /// <summary>
        /// Each line from the selection's first to last line is toggled on its own. If its first
        /// non-whitespace characters are "//" they are removed; otherwise "//" is inserted after
        /// the leading whitespace. For example, "    x := 1;" becomes "    //x := 1;". A selection
        /// mixing commented and plain lines flips each line separately. BeginUpdate and EndUpdate
        /// group all edits into one document update.
        /// </summary>
        protected virtual void OnLineComment()
        {
            if (!this.IsReadOnly)
            {
                this.TextEditorView.Document.BeginUpdate();
                try
                {
                    int SelectionStart = this.TextEditorView.SelectionStart;
                    int SelectionEnd = this.TextEditorView.SelectionStart + this.TextEditorView.SelectionLength;

                    // If the selection ends exactly at the start of a line, such as a whole-line
                    // selection that includes the final newline, that line is included too.
                    int Line1 = this.TextEditorView.Document.GetLineByOffset(SelectionStart).LineNumber;
                    int Line2 = this.TextEditorView.Document.GetLineByOffset(SelectionEnd).LineNumber;

                    for (int i = Line1; i <= Line2; i++)
                    {
                        string rawline = this.TextEditorView.Document.GetText(i);
                        // Blank or whitespace-only lines are left unchanged.
                        if (rawline.Trim() == string.Empty)// empty lin
                        { continue; }
                        // identify how many whitespaces are in the beginning of the line
                        var whitespaces = this.TextEditorView.Document.GetText(i).TakeWhile(c => char.IsWhiteSpace(c)).Count();

                        // The check uses the trimmed text, while the edit offset adds the counted
                        // leading whitespace to the line start. That places the removal or
                        // insertion exactly after the indentation.
                        if (rawline.TrimStart().IndexOf("//") == 0)
                        {
                            // we already removed the whitespaces so first two character have to be the // sign. If so, remove it
                            this.TextEditorView.Document.Remove(this.TextEditorView.Document.GetOffset(i, 0) + whitespaces, 2);
                        }
                        else
                        {
                            // add // sign after whitespaces
                            this.TextEditorView.Document.Insert(this.TextEditorView.Document.GetOffset(i, 0) + whitespaces, "//");
                        }
                    }
                }
                finally
                {
                    // Runs even if an edit throws, so the update group is always closed, and any
                    // open IntelliSense window is closed.
                    this.TextEditorView.Document.EndUpdate();
                    this.CloseIntelliSenseWindowIfOpen();
                }
            }
        }

        protected bool CanLineComment()
        {
            return !IsReadOnly;
        }

        /// <summary>
        /// Wraps the selected text in a block-comment pair, or unwraps it when the text already
        /// starts with the head and ends with the tail. An empty selection returns early, and the
        /// finally block still ends the update.
        /// </summary>
        protected virtual void OnAreaComment()
        {
            if (!this.IsReadOnly)
            {
                this.TextEditorView.Document.BeginUpdate();
                try
                {
                    // These starting values are replaced by the out parameters of
                    // GetBraceStringByAreaCommentType.
                    string lineBrace = "(*";
                    string commentBrace = "*)";
                    GetBraceStringByAreaCommentType(areaCommentType, out lineBrace, out commentBrace);
                    int selectionStart = this.TextEditorView.SelectionStart;
                    int selectionLength = this.TextEditorView.SelectionLength;
                    int selectionEnd = selectionStart + selectionLength;
                    string selectedText = this.TextEditorView.SelectedText;

                    if (string.IsNullOrEmpty(selectedText))
                    {
                        return;
                    }

                    if (selectedText.StartsWith(lineBrace) && selectedText.EndsWith(commentBrace))
                    {
                        // The tail is removed before the head so that selectionStart still points
                        // at the head. Both removals take 2 characters, which matches both brace
                        // pairs.
                        this.TextEditorView.Document.Remove(selectionEnd - 2, 2);
                        this.TextEditorView.Document.Remove(selectionStart, 2);
                    }
                    else
                    {
                        // The tail is inserted before the head so that selectionEnd is not
                        // shifted. The new selection then spans the added 4 characters. For
                        // example, "a+b" at offset 10 with length 3 becomes "(*a+b*)" selected at
                        // offset 10 with length 7.
                        this.TextEditorView.Document.Insert(selectionEnd, commentBrace);
                        this.TextEditorView.Document.Insert(selectionStart, lineBrace);

                        this.TextEditorView.Select(selectionStart, (selectionLength + 4));
                    }
                }
                finally
                {
                    this.TextEditorView.Document.EndUpdate();
                }
            }
        }



        protected static void GetBraceStringByAreaCommentType(AreaCommentType type, out string head, out string tail)
        {
            head = "(*";
            tail = "*)";
            if (type == AreaCommentType.C_STYLE)
            {
                head = "/*";
                tail = "*/";
            }
        }

        protected bool CanAreaComment()
        {
            return !IsReadOnly;
        }

        #endregion

        #region Undo and Redo


        protected void OnUndo()
        {
            this.TextEditorView.Undo();
        }

        protected bool CanUndo
        {
            get { return !IsReadOnly; }
        }

        protected void OnRedo()
        {
            this.TextEditorView.Redo();
        }

        protected bool CanRedo
        {
            get { return !IsReadOnly; }
        }

        #endregion Undo and Redo

        #region HighlightMatchedStringsCmd

        protected void OnHighlightMatchedStrings()
        {
            this.TextEditorView.Options.HighlightMatchedStrings =
                            !this.TextEditorView.Options.HighlightMatchedStrings;
        }

        protected bool CanHighlightMatchedStrings
        {
            get { return !IsReadOnly; }
        }
        #endregion HighlightMatchedStringsCmd

        #region InvokeHelpCmd

        /// <summary>
        /// When the caret offset is above 0, it reads the text around the caret and its start and
        /// length. It selects that text and looks it up. At offset 0 the lookup gets an empty
        /// string.
        /// </summary>
        protected virtual void OnInvokeHelp()
        {
            string currentText = string.Empty;
            if (this.CurrentOffset > 0)
            {
                int startOffset, length;
                currentText = this.TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(this.CurrentOffset, out startOffset, out length);

                this.TextEditorView.Select(startOffset, length);
            }

            this.InvokeHelp(currentText);
        }

        protected bool CanInvokeHelpExecute()
        {
            return this.InvokeHelpEnabled;
        }
        #endregion InvokeHelpCmd

        #region HelpMode

        /// <summary>
        /// First tries a keyword for the SyvoNia manual and opens it through OpenDeltaLibManual.
        /// Failing that, it tries an API library keyword and opens the API manual. If both fail, it
        /// opens the API manual with an empty keyword.
        /// </summary>
        protected void InvokeHelp(string apiName)
        {
            var dbManualPath = ResourcePath.Manual;
            var instructionManualPath = ResourcePath.InstructionManual;
            var systemManualPath = ResourcePath.DfbUserManual;

            var keyWord = string.Empty;


            var culture = UIFrameworkManager.LanguageManager.CurrentCulture;

            if (this.TryGetSyvoNiaManualKey(apiName, out keyWord))
            {
                this.OpenDeltaLibManual(keyWord);
            }
            else
            {
                if (this.TryGetApiLibraryManualKey(apiName, out keyWord))
                {
                    this.OpenApiManual(keyWord);
                }
                else
                {
                    keyWord = string.Empty;
                    this.OpenApiManual(keyWord);
                }
            }
        }

        /// <summary>
        /// Passes the product suffix derived from the device's product type and the current UI
        /// culture to ManualUtility, along with the Manual and InstructionManual paths.
        /// </summary>
        protected virtual void OpenApiManual(string keyword)
        {
            var productSuffix = ManualUtility.GetProductSuffix(DeviceInfoObject?.ProductType);
            ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, productSuffix, keyword, UIFrameworkManager.LanguageManager.CurrentCulture, true);
        }
        /// <summary>
        /// Same as OpenApiManual, except that DfbUserManual replaces InstructionManual as the
        /// second path.
        /// </summary>
        protected virtual void OpenDeltaLibManual(string keyword)
        {
            var productSuffix = ManualUtility.GetProductSuffix(DeviceInfoObject?.ProductType);
            ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.DfbUserManual, productSuffix, keyword, UIFrameworkManager.LanguageManager.CurrentCulture, true);
        }

        #endregion
    }

}
