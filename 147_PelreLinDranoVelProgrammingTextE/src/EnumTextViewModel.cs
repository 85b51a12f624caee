/*
 * Edits the text code section of an enumeration data type and keeps it in two-way sync with that
 * object. While the editor is offline, edits in the view are written back to the data type's
 * CodeSection. A CodeSection property change raised by the object reloads the view text. Each text
 * change restarts a one-second timer; when it fires, a dispatched action clears old errors and
 * rebuilds the data type through the builder, turning each returned error into a squiggly mark, a
 * handler call and an error-list entry. The PouOrDut setter and View_Loaded attach the event
 * handlers, View_Loaded seeds an empty code section with a template, and OnDispose detaches them
 * again; highlighting, folding, fixed completion items, snippet expansion and the context menus
 * are set up alongside.
 */
namespace PelreLin.DranoVel.Programming.TextEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using PelreLin.DranoVel.Localization;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Checker.Dut;
    using PelreLin.DranoVel.Programming.Checker.KeyWord;
    using PelreLin.DranoVel.Programming.Library;
    using PelreLin.DranoVel.Programming.TextEditor.Folding;
    using PelreLin.DranoVel.Programming.TextEditor.TextParser;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using ICSharpCode.AvalonEdit.CodeCompletion;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Editing;
    using ICSharpCode.AvalonEdit.Folding;
    // using ICSharpCode.AvalonEdit.Highlighting.Xshd;
    using ICSharpCode.AvalonEdit.Rendering;
    using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
    using DataTemplate = System.Windows.DataTemplate;
    using Point = System.Windows.Point;


    /// <summary>
    /// Text editor for the code section of an enum DUT
    /// </summary>
    public sealed class EnumTextViewModel : TextEditorViewModel, TextParser.IParseCommand
    {
        /// <summary>
        /// The enum data type being edited; the constructor stores it before PouOrDut is assigned,
        /// because the PouOrDut setter reads this field.
        /// </summary>
        private DataType dut;

        /// <summary>
        /// Debounces parsing: OnTextChanged starts it on each edit, and TimerTick stops it, so one
        /// rebuild runs after a one-second pause in typing.
        /// </summary>
        private readonly DispatcherTimer preCompileTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };

        /// <summary>
        /// Rebuilds the data type and returns its error messages; its IsChecking flag also decides
        /// whether ParseCmd can run.
        /// </summary>
        private DutBuilder dutParseWrapper;

        private KeyWordManager keyWordManager;

        private System.Windows.Input.ICommand parseCmd;

        /// <summary>
        /// elementaryList stays null when no base type list is given; otherwise it is the
        /// ElementaryType subset of baseTypeList.
        /// </summary>
        private IEnumerable<BaseType> baseTypeList = null;
        private IEnumerable<BaseType> elementaryList = null;

        #region Constructor

        public bool IsValid { get; private set; }

        public DataType DUT
        {
            get { return dut; }
            set { dut = value; }
        }

        /// <summary>
        /// Created on first read and then reused; the first of the seven constructor flags is true
        /// and the other six are false.
        /// </summary>
        public override FilterButtonVisibility FilterButtonVisibility
        {
            get 
            {
                if (null == filterButtonVisibility)
                {
                    filterButtonVisibility = new FilterButtonVisibility(true,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false);

                }
                return filterButtonVisibility; 
            }
        }

        public override ObservableCollection<ICommandModel> ContextMenuCommands
        {
            // Offline editing gets the full menu built in InitContextMenu; any other status gets
            // the online list, which holds only the bookmark submenu.
            get { return this.onLineStatus == OnLineStatus.Offline ? this.offlineContextMenu : this.onlineMonitorContextMenu; }
        }

        public ICommand ParseCmd
        {
            get
            {
                // Built once and cached. It can execute only when a builder exists and is not
                // checking: with a null builder the null-conditional yields null, and null ==
                // false is false.
                if(this.parseCmd == null)
                {
                    this.parseCmd = DelegateCommandFactory.Create(() =>
                    {
                        // Clearing first keeps this run's errors from being added on top of the
                        // previous run's.
                        this.ClearErrorItems();
                        this.OnParse(this.TextEditorView.Text, this.dut);
                    }, () => { return this.dutParseWrapper?.IsChecking == false; });
                }

                return this.parseCmd;
            }
        }

        /// <summary>
        /// Unlike ParseCmd this does not clear the error list; TimerTick clears it before calling
        /// here.
        /// </summary>
        public void ParseAndShowError()
        {
            OnParse(this.TextEditorView.Text, this.dut);
        }

        public void OnParse(string text, object PouOrDut)
        {
            // In any status other than Offline the call does nothing, and existing marks stay as
            // they are.
            if (this.onLineStatus == OnLineStatus.Offline)
            {
                // The predicate matches every marker, so all marks are removed before the new
                // errors are drawn.
                textMarkerService.RemoveAll(m => true);

                // The object is cast with as, so anything that is not a DataType reaches the
                // builder as null.
                IEnumerable<Utility.Error.ErrorMessage> errorMessageList = this.dutParseWrapper.BuildDut(PouOrDut as DataType);
                // An empty error list adds nothing, so a clean build leaves the editor with no
                // marks.
                if (errorMessageList.Count() != 0)
                {
                    AddErrorItems(errorMessageList);
                }
            }
        }

        /// <summary>
        /// In the chained assignment the dut field is set before the PouOrDut setter runs.
        /// ContentId becomes null when dut is null.
        /// </summary>
        public EnumTextViewModel(DataType dut, IEnumerable<BaseType> baseTypeList, DutBuilder dutParseWrapper, KeyWordManager keyWordManager)
        {
            this.PouOrDut = this.dut = dut;
            this.ContentId = dut?.GlobalId;
            this.dutParseWrapper = dutParseWrapper;
            this.baseTypeList = baseTypeList;
            if (baseTypeList != null)
            {
                // Where is deferred, so the filter reflects the list's contents each time it is
                // enumerated.
                this.elementaryList = baseTypeList.Where(x => x as ElementaryType != null);
            }
            this.keyWordManager = keyWordManager;
        }

        #endregion

        protected override void Init_TextEditor()
        {
            base.Init_TextEditor();
            // The main view and the peek view both use the highlighting definition registered
            // under the name EnumDUT.
            this.TextEditorView.SyntaxHighlighting = ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance.GetDefinition("EnumDUT");
            this.peekView.SyntaxHighlighting = ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance.GetDefinition("EnumDUT");
            this.foldingStrategy = new EnumDutFoldingStrategy();
            this.TextEditorView.EnableDebugBreakPoint = false;

            // Only the tick handler is attached here; the timer itself is started from
            // OnTextChanged.
            preCompileTimer.Tick += TimerTick;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Without a layout manager the timer is not stopped, so it keeps ticking each second
            // until one is available.
            if (layoutManager != null)
            {
                this.preCompileTimer.Stop();

                // The clear-and-parse work is queued on the dispatcher instead of running inside
                // the tick handler.
                DispatchHelper.BeginInvoke(new Action(() =>
                {
                    this.ClearErrorItems();
                    this.ParseAndShowError();
                }));
            }
        }

        /// <summary>
        /// Replaces any existing items with two entries, one for TYPE and one for END_TYPE. Both
        /// carry the same TYPE ... END_TYPE template text.
        /// </summary>
        protected override void InitialFixedCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                data.Clear();
                var completionDataType = CompletionDataType.elementaryType;
                data.Add(new CompletionData("TYPE", "TYPE {Type_Name} : ({Element_Name} : {Element_Type}); END_TYPE", completionDataType));
              
                data.Add(new CompletionData("END_TYPE", "TYPE {Type_Name} : ({Element_Name} : {Element_Type}); END_TYPE", completionDataType));
            }
        }

        /// <summary>
        /// Copies the fixed items into a new list and lets the base class reorder them into data by
        /// the typed text. When there are no fixed items, data is left unchanged.
        /// </summary>
        protected override void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                if ((base.FixedCompletionData?.Count ?? 0) > 0)
                {
                    List<ICompletionData> completionDataTmp = new List<ICompletionData>();
                    foreach (var item in FixedCompletionData)
                    {
                        completionDataTmp.Add(item);
                    }

                    base.ReOrderComplationDataByText(completionDataTmp, ref data);
                }
            }
        }

        /// <summary>
        /// Looks at the line above the caret and expands it into a block when it opens one; returns
        /// true only when the document was changed.
        /// </summary>
        protected override bool AutoCodeSnippet(TextArea textArea)
        {
            bool ret = false;
            string[] seperators = new string[] { " ", "\t" };

            var lineLast = textArea?.Document.GetLineByNumber(textArea.Caret.Line - 1);
            var startOffset = lineLast?.Offset ?? 0;
            // Stores the end of that line in the inherited endOffset field.
            endOffset = lineLast?.EndOffset ?? 0;
            string lastLineText= textArea?.Document.GetText(startOffset, lineLast?.Length ?? 0 );

            var keywords = lastLineText?.TrimStart().Split(seperators, StringSplitOptions.RemoveEmptyEntries);

            // A line where a fold already starts at the same offset is skipped, so a block that
            // already exists is not expanded again.
            if (keywords?.Length > 0 && !foldingManager.GetFoldingsContaining(startOffset).Where(x => x.StartOffset == startOffset).Any())
            {
                ret = false;
                switch (keywords[0].ToUpper())
                {
                    case "TYPE":
                        // Only a line that starts and ends with TYPE expands. For example, "type"
                        // alone expands, while "TYPE MyEnum :" does not because its last token is
                        // ":".
                        if (keywords.Last().ToUpper() == "TYPE")
                        {
                            var keyword = "TYPE";
                            // Expansion goes ahead only when KeywordToUpper succeeds for the line.
                            if (KeywordToUpper(ref lastLineText, keyword))
                            {
                                // With an empty third argument, "TYPE" becomes
                                // "TYPE\n\t\nEND_TYPE": an indented blank line and then the
                                // closing keyword.
                                lastLineText += string.Format("{0}{1}{2}END_{3}", "\n\t", "\n", "", keyword);
                                ret = true;
                            }
                        }
                        break;
                    case "(":
                        // A line whose first and last token is "(", such as "(" alone, becomes
                        // "(\n\t\n);".
                        if (keywords.Last().ToUpper() == "(")
                        {                            
                            lastLineText += string.Format("{0}{1}{2});", "\n\t", "\n", "");
                            ret = true;
                        }
                        break;
                }

                if (ret)
                {
                    // Only the text of the previous line is replaced. lineLast is non-null here
                    // because keywords could only be non-empty if the line was read.
                    TextEditorView.Document.Replace(startOffset, lineLast.Length, lastLineText);
                    // The caret then moves up two lines and right by IndentSize columns.
                    TextEditorView.TextArea.Caret.Line -= 2;
                    TextEditorView.TextArea.Caret.Column += this.IndentSize;
                }
            }

            return ret;
        }

        public override void View_Loaded()
        {
            // The flag is flipped so that later loads skip the template and do not attach
            // OnTextChanged a second time.
            if (this.isFirstViewLoaded)
            {
                this.isFirstViewLoaded = !this.isFirstViewLoaded;
                // Only an exactly empty code section gets the template: a comment with two
                // examples, followed by a skeleton named after the data type.
                if (this.dut.CodeSection == "")
                {
                    string template = 
@"(*******************************************************************************
**  Example1:
**
**  TYPE DUT_EnumA :
**  (
**    Red := 0,
**    Blue := 2,
**    Green := 3
**  );
**  END_TYPE
**
**  Example2:
**
**  TYPE DUT_EnumB :
**  (
**    Red := 0, (Hint: allowable to set or not to set the Enum value)
**    Blue,
**    Green
**  );
**  END_TYPE
*******************************************************************************)
" + string.Format(@"
TYPE {0} :
(
	EnumElement1 := 0,
	EnumElement2
);
END_TYPE
", this.dut.Name);
                    this.ReplaceText(template);
                }

                // The debounce handler is attached only after the template is written.
                this.TextChanged += OnTextChanged;
                this.ReloadBookmarks();
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // While the completion window is open, an edit stops the timer instead of starting it,
            // so no rebuild runs until a later edit.
            if (this.IsCompletionWindowShow)
            {
                this.preCompileTimer.Stop();
                return;
            }

            this.preCompileTimer.Interval = TimeSpan.FromMilliseconds(1000);
            this.preCompileTimer.Start();
            return;
        }

        #region Convert Method

        public override object PouOrDut
        {
            get
            {
                return this.pouOrDut;
            }
            set
            {
                // Only the first assignment is accepted and later ones are ignored, so the
                // handlers below are attached once. The text is loaded from the dut field, not
                // from value.
                if (this.pouOrDut == null)
                {
                    this.pouOrDut = value;
                    this.OnPouToDoc();
                    this.TextChanged += this.TextEditorView_TextChanged;
                    this.dut.PropertyChanged += Dut_PropertyChanged;
                    this.EditorName = GetEditorName();
                }
            }
        }

        public override void TextEditorView_TextChanged(object sender, EventArgs e)
        {
            // Text changes made while not offline are not copied back to the data type.
            if (this.onLineStatus == OnLineStatus.Offline)
            {
                base.Text = this.TextEditorView.Text;
                this.OnDocToPou();
            }
        }

        private void Dut_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to CodeSection reloads the view; other property changes are ignored.
            if (e.PropertyName == "CodeSection")
            {
                this.OnPouToDoc();
            }
        }

        public override object ContentId
        {
            get { return this.contentId; }
            set { this.contentId = value; }
        }

        public override string ContentName
        {
            get { return this.dut?.Name; }
        }


        public override void OnPouToDoc()
        {
            // enableTextChanged is false while the text is loaded from CodeSection and set back to
            // true afterwards.
            this.enableTextChanged = false;
            this.TextEditorView.Text = this.dut.CodeSection;
            this.enableTextChanged = true;
        }

        protected override void OnDocToPou()
        {
            // The handler is detached during the write so the CodeSection change it causes does
            // not call OnPouToDoc and reset the view text being edited.
            this.dut.PropertyChanged -= Dut_PropertyChanged;
            this.dut.CodeSection = this.TextEditorView.Text;
            this.dut.PropertyChanged += Dut_PropertyChanged;
        }

        protected override void PouOrDut_DetachEvents()
        {
        }
        #endregion

        /// <summary>
        /// Returns the data type's name, or an empty string when PouOrDut is not a DataType or its
        /// name is null.
        /// </summary>
        protected override string GetEditorName()
        {
            if (this.pouOrDut is DataType)
            {
                if ((this.PouOrDut as DataType)?.Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (this.PouOrDut as DataType).Name;
                }

            }
            return string.Empty;

        }

        #region ContextMenuCommands
        /// <summary>
        /// Builds both menus. Offline: cut, copy, paste and delete, then the two comment commands,
        /// then the bookmark submenu, with separators between the groups. Online: the same bookmark
        /// submenu instance.
        /// </summary>
        protected override void InitContextMenu()
        {
            ICommandManager commandManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            string iconUri = this.programmingDir;

            this.offlineContextMenu = new ObservableCollection<ICommandModel>();
            this.onlineMonitorContextMenu = new ObservableCollection<ICommandModel>();

            // Ctrl+Shift+Q maps to the block comment and Ctrl+Q to the line comment; the icons are
            // loaded from under programmingDir.
            CommandViewModel areaComment = this.GenerateCommand("Area Comment", new Uri(iconUri + "PRG_BlockComment.ico"),
                this.OnAreaComment, this.CanAreaComment, "PRG_BlockComment",
                new KeyGesture(Key.Q, ModifierKeys.Control | ModifierKeys.Shift));
            CommandViewModel lineComment = this.GenerateCommand("Line Comment", new Uri(iconUri + "PRG_LineComment.ico"),
                this.OnLineComment, this.CanLineComment, "PRG_LineComment", new KeyGesture(Key.Q, ModifierKeys.Control));

            CommandViewModel cutCmd = commandManager.GetCommand(typeof(CutCommand));
            CommandViewModel copyCmd = commandManager.GetCommand(typeof(CopyCommand));
            CommandViewModel pasteCmd = commandManager.GetCommand(typeof(PasteCommand));
            CommandViewModel deleteCmd = commandManager.GetCommand(typeof(DeleteCommand));
            var undoCmd = commandManager.GetCommand(typeof(UndoCommand));
            var redoCmd = commandManager.GetCommand(typeof(RedoCommand));

            #region Bookmark Menu Root Command

            CommandViewModel bookmarkCommand_DataTable = commandManager.GetCommand(typeof(BookmarkToggleCommand));
            CommandViewModel bookmarkPrevCommand_DataTable = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            CommandViewModel bookmarkNextCommand_DataTable = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            CommandViewModel bookmarkClearAllCommand = commandManager.GetCommand(typeof(PelreLin.DranoVel.UIFramework.Commands.BookmarksClearAllInDocCommand));
            CommandViewModel bookmarkShowCommand = this.GenerateCommand("Show/Hide Bookmarks", new Uri(iconUri + "PRG_ShowHindBookmarkBar.ico"),
                this.OnShowBookmark, this.CanShowBookmark, "BOP_BOOKMARK_ENABLE", null);
            // The submenu groups toggle, previous, next and clear-all bookmark commands under the
            // key BOP_Bookmark.
            var bookmarkCommand = new CommandViewModel("Bookmark",
                new List<ICommandModel>
             {
                 bookmarkCommand_DataTable,
                 bookmarkPrevCommand_DataTable,
                 bookmarkNextCommand_DataTable,
                 bookmarkClearAllCommand
               })
            { Key = "BOP_Bookmark" };
            #endregion

            this.offlineContextMenu.Add(cutCmd);
            this.offlineContextMenu.Add(copyCmd);
            this.offlineContextMenu.Add(pasteCmd);
            this.offlineContextMenu.Add(deleteCmd);
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            
            this.offlineContextMenu.Add(areaComment);
            this.offlineContextMenu.Add(lineComment);
            this.offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            this.offlineContextMenu.Add(bookmarkCommand);

            this.onlineMonitorContextMenu.Add(bookmarkCommand);
        }

        /// <summary>
        /// Squiggles every error's offset and length first, then passes each error with the device
        /// ID to the handler, and finally adds the whole list to the error list manager. errorList
        /// is enumerated once per step.
        /// </summary>
        protected void AddErrorItems(IEnumerable<Utility.Error.ErrorMessage> errorList)
        {
            foreach (var item in errorList)
            {
                this.AddSquigglyTextMark(item.Offset, item.Length);
            }

            foreach (var item in errorList)
            {
                OnInvokeHandleErrorMessage(item, deviceInfoObject.ID);
            }
            this.errorListManager.AddRange(errorList);
        }

        /// <summary>
        /// The parameterless override does nothing; errors arrive only through the overload that
        /// takes a list.
        /// </summary>
        protected override void AddErrorItems()
        {
        }

        #endregion

        /// <summary>
        /// Public route to the same cleanup that OnDispose performs.
        /// </summary>
        public void UnBindEvents()
        {
            this.OnDispose();
        }

        protected override void OnDispose()
        {
            this.DetachAllEvents();
            base.OnDispose();
        }

        /// <summary>
        /// Removes each handler attached in Init_TextEditor, View_Loaded and the PouOrDut setter.
        /// Removing one that was never attached, for example when the view never loaded, has no
        /// effect.
        /// </summary>
        private void DetachAllEvents()
        {
            this.preCompileTimer.Tick -= TimerTick;
            this.TextChanged -= OnTextChanged;
            this.TextChanged -= this.TextEditorView_TextChanged;
            this.dut.PropertyChanged -= Dut_PropertyChanged;
        }

        ~EnumTextViewModel()
        {
        }
    }
}
