using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Mvvm;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorViewModel : DeviceDocumentPanelViewModel, ITextAddSymbol, ITextAutoComplete,
            ITextBookmarkable, ITextInvokeFbInstance, ITextOnLine, IDebugable, IDebugFunction, IOnlineEditFunction, ITextCommandRerouter, ITextErrorHandle, ITextFindReplace, ITextFoldable, ITextZoomable
    {
        #region 全局变量

        public event EventHandler IsOnlineChanged;
        public event EventHandler IsDebugModeChanged;
        public event Action<bool> IsContinueRunChanged;
        public event Action StartDebugEvent;
        public event Action StopDebugEvent;
        public event Action StartContinueRunEvent;
        public event Action StopContinueRunEvent;
        public event Action ClearAllBreakPointEvent;
        public event Action NextBreakPointEvent;
        public event Action<ProgramLocation> AddBreakPointEvent;
        public event Action<ProgramLocation> DeleteBreakPointEvent;
        public event Action StepIntoBreakPointEvent;
        public event Action StepOutBreakPointEvent;
        public event Action GoToCurrentStepEvent;
        public event Action StepOverBreakPointEvent;
        public event Action ReloadBreakPointEvent;
        /// <summary>
        /// The Can... events are Func&lt;bool&gt;; by C# multicast delegate rules, invoking one
        /// with several subscribers returns only the last subscriber's result.
        /// </summary>
        public event Action ActionTryEnterOnlineEditModeEvent;
        public event Func<bool> CanEnterOnlineEditModeEvent;
        public event Action ActionStartOnlineChangedEvent;
        public event Func<bool> CanStartOnlineChangedEvent;
        public event Action ActionLeaveOnlineEditModeEvent;
        public event Func<bool> CanLeaveOnlineEditModeEvent;

        /// <summary>
        /// The setter does nothing when the same reference is assigned. Handlers are detached from
        /// the old object only when it is non-null, and the attach call runs after the field holds
        /// the new value.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject
        {
            get { return deviceInfoObject; }
            set
            {
                if (deviceInfoObject != value)
                {
                    if (deviceInfoObject != null)
                    {
                        this.DeviceInfoObject_DetachEevnts();
                    }
                    deviceInfoObject = value;
                    this.DeviceInfoObject_AttachEevnts();
                }
            }
        }

        /// <summary>
        /// Asks the task manager whether the POU is compiled, keyed by ParentObject.Name when a
        /// parent exists and by EditorName otherwise. It yields false when the project or its task
        /// manager is null.
        /// </summary>
        public bool IsActivePou
        {
            get
            {
                bool result = false;
                if (ParentObject != null)
                {
                    result = programmingProject?.TaskManager?.IsPouBeCompiled(ParentObject.Name) ?? false;
                }
                else
                {
                    result = programmingProject?.TaskManager?.IsPouBeCompiled(this.EditorName) ?? false;
                }
                return result;
            }
        }

        public bool IsOnline
        {
            get { return GetProperty(() => IsOnline); }
            // OnLineChanged is passed to SetProperty as the change callback, which is how
            // IsOnlineChanged subscribers get involved.
            set { SetProperty(() => IsOnline, value, OnLineChanged); }
        }

        /// <summary>
        /// Read-only exposure of onLineStatus, the field that selects the branch in
        /// InvokeFbInstanceExecute and blocks OnShowBookmark in DEBUG.
        /// </summary>
        public ONLINE_MODE OnLineStatus
        {
            get { return onLineStatus; }
        }
        public bool IsDebugMode
        {
            get
            {
                return GetProperty(() => IsDebugMode);
            }
            set
            {
                SetProperty(() => IsDebugMode, value, DebugModeChanged);
            }
        }

        public bool IsContinueRun
        {
            get
            {
                return GetProperty(() => IsContinueRun);
            }
            set
            {
                SetProperty(() => IsContinueRun, value, ContinueRunChanged);
            }
        }

        public ImageSource ContinueRunIcon
        {
            get
            {
                return GetProperty(() => ContinueRunIcon);
            }
            set
            {
                // Shares the ContinueRunChanged callback with IsContinueRun, so assigning a new
                // icon runs the same handler as changing the run flag.
                SetProperty(() => ContinueRunIcon, value, ContinueRunChanged);
            }
        }

        public bool OnlineEditStartEnabled
        {
            get
            {
                return GetProperty(() => OnlineEditStartEnabled);
            }
            set
            {
                SetProperty(() => OnlineEditStartEnabled, value);
            }
        }
        public IEnumerable<string> VisibleList
        {
            get
            {
                return GetProperty(() => VisibleList);
            }
            set
            {
                SetProperty(() => VisibleList, value);
            }
        }

        /// <summary>
        /// Returns the collection owned by the text view itself, so adding or removing lines
        /// through this property changes the view's breakpoint set directly.
        /// </summary>
        public ObservableCollection<DocumentLine> BreakPointLines
        {
            get
            {
                return TextEditorView.TextArea.TextView.BreakPointLines;
            }
        }

        public bool IsOnlineEditMode
        {
            get
            {
                return GetProperty(() => IsOnlineEditMode);
            }
            set
            {
                SetProperty(() => IsOnlineEditMode, value, OnlineEditModeChanged);
            }
        }

        protected void OnlineEditModeChanged()
        {
            SetOnlineEditTooltip();
        }

        public bool IsOnlineEditTarget
        {
            get { return GetProperty(() => IsOnlineEditTarget); }
            set { SetProperty(() => IsOnlineEditTarget, value); }
        }

        /// <summary>
        /// True only when device info exists and the status is EDIT. An empty OnlineEditTarget
        /// accepts every editor. Otherwise the target must equal EditorName exactly and
        /// case-sensitively, so a target of "Main" does not match an editor named "main".
        /// </summary>
        protected bool CheckOnlineEditTarget()
        {
            if (this.deviceInfoObject != null && onLineStatus == ONLINE_MODE.EDIT)
            {
                if (string.IsNullOrEmpty(this.deviceInfoObject.OnlineEditTarget))
                {
                    return true;
                }
                else
                {
                    return this.deviceInfoObject.OnlineEditTarget.Equals(EditorName);
                }
            }
            return false;
        }
        #endregion

        #region 安插FB

        /// <summary>
        /// A plain auto-property; assigning it raises no property change, and the command's
        /// CanExecute reads it on each query.
        /// </summary>
        public bool InvokeFbInstanceEnabled { get; set; }

        /// <summary>
        /// The command is created on first access and cached in invokeFbInstanceCommand, so every
        /// later get returns the same instance.
        /// </summary>
        public ICommand InvokeFbInstanceCommand => invokeFbInstanceCommand ?? (invokeFbInstanceCommand = DelegateCommandFactory.Create(InvokeFbInstanceExecute, CanInvokeFbInstanceExecute));

        protected bool CanInvokeFbInstanceExecute()
        {
            return InvokeFbInstanceEnabled;
        }

        protected void InvokeFbInstanceExecute()
        {
            // The variable name is whatever the document helper returns for the current caret
            // offset.
            string varName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset);
            // OFFLINE and EDIT open the FB type's POU, MONITOR and DEBUG open a runtime instance,
            // and any other status does nothing.
            if (onLineStatus == ONLINE_MODE.OFFLINE || onLineStatus == ONLINE_MODE.EDIT)
            {
                OnInvokeFbPouView(varName);
            }
            else if (onLineStatus == ONLINE_MODE.MONITOR || onLineStatus == ONLINE_MODE.DEBUG)
            {
                OnInvokeFbInstanceView(varName);
            }
        }

        private void OnInvokeFbPouView(string varName)
        {
            if (TryGetFbPouByVariableName(varName, out POU fbPou))
            {
                ProgramLocation location = PackProgramLocationWithPou(0, fbPou);
                InvokeFbPouViewEvent?.Invoke(location);
            }
        }

        private void OnInvokeFbInstanceView(string varName)
        {
            if (TryGetFbInstanceByVariableName(varName, out FbInstance fbInstance))
            {
                ProgramLocation location = PackProgramLocationWithPou(0, fbInstance.FbPou);
                InvokeFbInstanceViewEvent?.Invoke(fbInstance, location);
            }
        }

        /// <summary>
        /// Finds the first local variable whose name matches case-insensitively and whose type is a
        /// DerivedType, then looks up an FB POU with that type name, also case-insensitively. For
        /// example, variable "timer1" of derived type "TON" matches a POU named "ton". It returns
        /// false if no variable matches, the type name is empty, pouManager or its list is null, or
        /// no POU has that name.
        /// </summary>
        private bool TryGetFbPouByVariableName(string varName, out POU pou)
        {
            pou = null;

            var varEntity = LocalVarWorkSheet.VariableWorkSheet.FirstOrDefault(x => x.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase) && x.DataType is DerivedType);

            if (varEntity != null)
            {
                string derivedTypeName = (varEntity.DataType as DerivedType)?.Name;

                if (!string.IsNullOrEmpty(derivedTypeName))
                {
                    pou = pouManager?.GetFbPouList()?.FirstOrDefault(x => x.Name.Equals(derivedTypeName, StringComparison.InvariantCultureIgnoreCase));

                    if (pou != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool TryGetFbInstanceByVariableName(string varName, out FbInstance instance)
        {
            // Builds the instance path as owner name, a dot, then the variable name. For example,
            // ParentObject "Main" and variable "fb1" give "Main.fb1".
            string fullVarName = EditorName + "." + varName;
            if (ParentObject != null)
            {
                fullVarName = ParentObject.Name + "." + varName;
            }
            else
            {
                fullVarName = EditorName + "." + varName;
            }

            // Unlike the POU lookup, this comparison is case-sensitive, and programmingProject and
            // its FbInstanceManager are dereferenced without null checks.
            instance = programmingProject.FbInstanceManager.FbInstanceList.FirstOrDefault(x => x.FullInstancePath.Equals(fullVarName));

            if (instance != null)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Offline
        /// <summary>
        /// The SFC element name is filled in only when this editor is an SFC element; otherwise it
        /// is an empty string.
        /// </summary>
        private ProgramLocation PackProgramLocation(int lineNum)
        {

            string sfcElementName = string.Empty;
            if (IsSfcElement)
            {
                sfcElementName = SfcElementName;
            }

            return new ProgramLocation(this.EditorName, sfcElementName, lineNum);
        }

        /// <summary>
        /// Uses the given POU's name instead of EditorName, but still takes the SFC element name
        /// from this editor.
        /// </summary>
        private ProgramLocation PackProgramLocationWithPou(int lineNum, POU pou)
        {

            string sfcElementName = string.Empty;
            if (IsSfcElement)
            {
                sfcElementName = SfcElementName;
            }

            return new ProgramLocation(pou.Name, sfcElementName, lineNum);
        }

        #endregion

        /// <summary>
        /// Returns the text before the first '[' as the array name, so "arr[3]" gives "arr" and
        /// "a[1][2]" gives "a". A bracket at position 0, no bracket, or a null input returns false
        /// with an empty name.
        /// </summary>
        protected bool TryGetArrayName(string varName, out string arrayName)
        {
            arrayName = string.Empty;
            if (varName != null)
            {
                int index = varName.IndexOf('[');
                if (index > 0)
                {
                    arrayName = varName.Remove(index);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On first read, the item is fetched from the IoC bookmark manager by ContentName and
        /// ContentId, and ClearAllBookmarks is subscribed to its ClearAllInDocEvent through a
        /// weak-event wrapper. A value assigned through the setter gets no such subscription.
        /// </summary>
        public IBookMarkItem BookMarkParent {
            get
            {
                if (this.bookmarkParent == null)
                {
                    IBookMarkManager manager = Caliburn.Micro.IoC.Get<IBookMarkManager>();
                    this.bookmarkParent = manager.GetItem(this.ContentName, this.ContentId);
                    this.bookmarkParent.ClearAllInDocEvent += new BookMarkEventHandler(new Handler.WeakEventHandler<BookMarkEventArgs>(this.ClearAllBookmarks).Handler);
                }

                return this.bookmarkParent;
            }
            set
            {
                this.bookmarkParent = value;
            }
        }
        public BookmarkMargin BookmarkMargin
        {
            get
            {
                // Yields the first left margin of type BookmarkMargin, or null when the text area
                // has none.
                return this.TextEditorView.TextArea.LeftMargins.FirstOrDefault(x => x is BookmarkMargin) as BookmarkMargin;
            }
        }

        public bool EnableBookmark
        {
            get
            {
                return this.TextEditorView.EnableBookmark;
            }
            set
            {
                // Writes to the view only when the value actually differs.
                if (this.TextEditorView.EnableBookmark != value)
                {
                    this.TextEditorView.EnableBookmark = value;
                }
            }
        }

        public ICommand AddBookmarkCmd
        {
            get
            {
                return this.addBookmarkCmd ?? (this.addBookmarkCmd = DelegateCommandFactory.Create(OnAddBookmark, CanAddBookmark));
            }
        }

        public ICommand PreviousBookmarkCmd
        {
            get
            {
                return this.previousBookmarkCmd ?? (this.previousBookmarkCmd = DelegateCommandFactory.Create(OnPreviousBookmark, CanPreviousBookmark));
            }
        }

        public ICommand NextBookmarkCmd
        {
            get
            {
                return this.nextBookmarkCmd ?? (this.nextBookmarkCmd = DelegateCommandFactory.Create(OnNextBookmark, CanNextBookmark));
            }
        }

        public ICommand PreviousInDocBookmarkCmd
        {
            get
            {
                // The in-document navigation commands reuse CanPreviousBookmark and
                // CanNextBookmark as their enable checks.
                return this.previousInDocBookmarkCmd ?? (this.previousInDocBookmarkCmd = DelegateCommandFactory.Create(this.OnPreviousInDoc, CanPreviousBookmark));
            }
        }

        public ICommand NextInDocBookmarkCmd
        {
            get
            {
                return this.nextInDocBookmarkCmd ?? (this.nextInDocBookmarkCmd = DelegateCommandFactory.Create(this.OnNextInDoc, CanNextBookmark));
            }
        }

        public ICommand ClearAllBookmarksCmd
        {
            get
            {
                return this.clearAllBookmarksCmd ?? (this.clearAllBookmarksCmd = DelegateCommandFactory.Create(OnClearAllBookmarks, CanClearAllBookmark));
            }
        }

        public ICommand ClearAllInDocBookmarksCmd
        {
            get
            {
                return this.clearAllInDocBookmarksCmd ?? (this.clearAllInDocBookmarksCmd = DelegateCommandFactory.Create(OnClearAllInDocBookmarks, CanClearAllInDocBookmark));
            }
        }

        public ICommand ShowBookmarkCmd
        {
            get
            {
                return this.showBookmarkCmd ?? (this.showBookmarkCmd = DelegateCommandFactory.Create(OnShowBookmark, CanShowBookmark));
            }
        }

        /// <summary>
        /// Runs only when the view's line count differs from the cached lineCount. It then clears
        /// the manager's in-document items and adds one "Line:N" item per bookmarked document line.
        /// The local bookmarks list is not touched here.
        /// </summary>
        protected void UpdateBookmarkLines()
        {
            if (this.TextEditorView.LineCount != this.lineCount)
            {
                this.lineCount = this.TextEditorView.LineCount;
                this.BookMarkParent?.ClearAllInDoc();
                foreach (DocumentLine line in this.TextEditorView.Document.Lines)
                {
                    if (line.IsBookmark)
                    {
                        BookMarkParent?.AddChildItem(new BookMarkItem(BookMarkParent.ContentId, "Line:" + line?.LineNumber, line?.LineNumber, OnBookMarkShow));
                    }
                }
            }
        }

        /// <summary>
        /// Puts the caret at column 0 of the line and scrolls it into view; unlike the int
        /// overload, it does not activate the panel.
        /// </summary>
        public void MoveCaretToLine(DocumentLine line)
        {
            if (line != null)
            {
                this.CurrentLineNumber = line.LineNumber;
                this.Caret.Column = 0;
                this.Caret.Show();
                this.Caret.BringCaretToView();
            }
        }
        /// <summary>
        /// Line numbers of 0 or below are ignored. Otherwise the document is made active before the
        /// caret moves, so navigation from a bookmark list can bring this editor forward.
        /// </summary>
        public virtual void MoveCaretToLine(int line)
        {
            if (line > 0)
            {
                if (!IsActive)
                {
                    IsActive = true;
                }
                this.CurrentLineNumber = line;
                this.Caret.Column = 0;
                this.Caret.Show();
                this.Caret.BringCaretToView();
            }
        }
        /// <summary>
        /// Records the caret line in lineNumber and toggles the mark at that line in the text view.
        /// </summary>
        protected virtual void OnAddBookmark()
        {
            this.lineNumber = this.CurrentLineNumber;
            this.ToggleBookmark(this.lineNumber);
        }

        protected virtual void OnSetBookmark(object sender, SetBookmarkEventArgs e)
        {
            if (e != null)
            {
                // A bookmark event without a line number applies to the caret line. Operations
                // other than Add and Remove are ignored.
                this.lineNumber = e.LineNumber ?? this.CurrentLineNumber;
                switch (e.Operation)
                {
                    case BookmarkOperation.Add:

                        AddBookmark(this.lineNumber, OnBookMarkShow);
                        return;
                    case BookmarkOperation.Remove:
                        RemoveBookmark(this.lineNumber);
                        return;
                }
            }
        }
        /// <summary>
        /// Skips the add when any manager child already sits on the line; a null Line counts as 0
        /// in that check. Otherwise the same item goes into both the local list and the manager so
        /// they stay in step.
        /// </summary>
        protected void AddBookmark(int lineNumber, Action<BookMarkEventArgs> action)
        {
            IEnumerable<IBookMarkItem> items = this.BookMarkParent?.ChildItems;

            if (items != null && items.Any(x => x.Line.GetValueOrDefault() == lineNumber))
            {
                return;
            }

            BookMarkItem item = new BookMarkItem(this.BookMarkParent.ContentId, "Line:" + lineNumber, lineNumber, action);
            this.bookmarks.Add(item);
            this.BookMarkParent?.AddChildItem(item);
        }

        /// <summary>
        /// Matches only against the local list, and removes from the manager through the
        /// bookmarkParent field rather than the lazy property, so nothing is removed there if the
        /// parent was never fetched.
        /// </summary>
        protected void RemoveBookmark(int lineNumber)
        {
            IBookMarkItem item = this.bookmarks.FirstOrDefault(x => x.Line.GetValueOrDefault() == lineNumber);
            if (item != null)
            {
                this.bookmarks.Remove(item);
                this.bookmarkParent?.RemoveChilditem(item);
            }
        }

        protected void ChangeBookmark(DocumentLine line)
        {
            if (!line.IsDeleted)
            {
                int oldLineNumber = line.BookmarkLineNumber;
                int newLineNumber = line.LineNumber;
                if (newLineNumber != oldLineNumber)
                {
                    line.BookmarkLineNumber = newLineNumber;
                    this.RemoveBookmark(oldLineNumber);
                    this.AddBookmark(newLineNumber, this.OnBookMarkShow);
                }
            }
        }

        public void OnBookMarkShow(BookMarkEventArgs item)
        {
            if (item != null)
            {
                // Reads Line.Value directly, so the item must carry a line number; the item is
                // then stored as selecteditem.
                int line = item.Item.Line.Value;
                this.MoveCaretToLine(line);
                this.selecteditem = item.Item;
            }
        }

        protected bool CanAddBookmark()
        {
            return this.TextEditorView.EnableBookmark;
        }

        protected void OnPreviousBookmark()
        {
            // Delegates navigation to the bookmark parent item; no caret or line logic runs here.
            this.BookMarkParent?.GetPrevious();
        }

        protected bool CanPreviousBookmark()
        {
            // With a null parent or null children, the lifted comparison is false, so the command
            // stays disabled. It is enabled only while bookmarks are shown and at least one item
            // exists.
            if (this.TextEditorView.EnableBookmark && this.BookMarkParent?.ChildItems?.Count() > 0)
            {
                return true;
            }
            return false;
        }

        protected void OnNextBookmark()
        {
            this.BookMarkParent?.GetNext();
        }

        protected bool CanNextBookmark()
        {
            if (this.TextEditorView.EnableBookmark && this.BookMarkParent?.ChildItems?.Count() > 0)
            {
                return true;
            }

            return false;
        }

        protected bool CanNextInDocBookmark()
        {
            if (this.TextEditorView.EnableBookmark && this.BookMarkParent?.ChildItems?.Count() > 0)
            {
                return true;
            }

            return false;
        }

        protected void OnClearAllBookmarks()
        {
            // Clears only through the manager item; OnClearAllInDocBookmarks additionally clears
            // the text view's line marks.
            this.BookMarkParent?.ClearAll();
        }

        /// <summary>
        /// A property rather than a method, and it always returns true.
        /// </summary>
        protected bool CanClearAllBookmark
        {
            get
            {
                return true;
            }
        }

        protected void OnClearAllInDocBookmarks()
        {
            // The manager's in-document items are cleared first, then the text view marks, so both
            // stores end up empty.
            this.BookMarkParent?.ClearAllInDoc();

            this.ClearAllBookmarks();
        }

        protected bool CanClearAllInDocBookmark()
        {
            if (this.TextEditorView.EnableBookmark && this.BookMarkParent?.ChildItems?.Count() > 0)
            {
                return true;
            }
            return false;
        }

        public void OnNextInDoc()
        {
            IEnumerable<IBookMarkItem> items = this.bookmarkParent.ChildItems.AsEnumerable();
            var bookmark = items.FirstOrDefault(x => x.Line > this.CurrentLineNumber);
            if (bookmark == null)
            {
                bookmark = items.FirstOrDefault();
            }
            if (bookmark != null)
            {
                this.OnBookMarkShow(new BookMarkEventArgs(bookmark));
            }
        }

        public void OnPreviousInDoc()
        {
            IEnumerable<IBookMarkItem> items = this.bookmarkParent.ChildItems.AsEnumerable();
            var bookmark = items.LastOrDefault(x => x.Line < this.CurrentLineNumber);
            if (bookmark == null)
            {
                bookmark = items.LastOrDefault();
            }
            if (bookmark != null)
            {
                this.OnBookMarkShow(new BookMarkEventArgs(bookmark));
            }
        }

        internal void OnShowBookmark()
        {
            // Showing and hiding bookmarks is refused in DEBUG status and when no bookmark parent
            // is available.
            if (this.BookMarkParent != null && this.onLineStatus != ONLINE_MODE.DEBUG)
            {
                this.EnableBookmark = !this.EnableBookmark;
            }
        }

        protected bool CanShowBookmark()
        {
            return true;
        }

        protected void ToggleBookmark(int lineNumber)
        {
            // Non-positive line numbers are ignored, so callers passing a defaulted 0 do nothing.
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
        /// This overload matches the BookMarkEventHandler signature used for the ClearAllInDocEvent
        /// subscription.
        /// </summary>
        protected void ClearAllBookmarks(object sender, BookMarkEventArgs e)
        {
            this.ClearAllBookmarks();
        }

        /// <summary>
        /// For each stored manager item, the item's line is toggled in the text view and its
        /// double-click action is rebound to this view model's OnBookMarkShow. An item with a null
        /// Line becomes 0 and is skipped by ToggleBookmark.
        /// </summary>
        protected void ReloadBookmarks()
        {
            var items = this.BookMarkParent?.ChildItems;
            if (items != null && items.Any())
            {
                foreach (var item in items)
                {
                    this.ToggleBookmark(item.Line.GetValueOrDefault());
                    item.OnDoubleClick = this.OnBookMarkShow;
                }
            }
        }
    }
}
