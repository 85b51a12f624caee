/*
 * Backs the text editor for one structured data type: the editor shows the type's CodeSection,
 * edits flow back into it while offline, and changes made to CodeSection elsewhere reload the
 * editor. The first assignment of PouOrDut, from the constructor, hooks the model-to-editor link,
 * Init_TextEditor hooks the parse timer, and View_Loaded hooks the edit handler. After a load,
 * edits start a one-second DispatcherTimer whose tick clears old errors and runs the DutBuilder
 * over the type, marking each reported error with a squiggle. The class also supplies struct
 * keywords and type names for code completion, expands TYPE and STRUCT lines into blocks, and
 * offers separate offline and online context menus. DetachAllEvents removes those hooks on
 * disposal.
 */
using PelreLin.DranoVel.Programming.TextEditor.TextParser;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.TextParser.PatternFactory;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using ICSharpCode.AvalonEdit.Folding;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public sealed class StructTextViewModel : TextEditorViewModel,
                                              TextParser.IParseCommand
    {
        private DataType dut;
        private DutBuilder dutParseWrapper;
        private KeyWordManager keyWordManager;
        private ICommand parseCmd;

        private DutManager dutManager;
        private IEnumerable<BaseType> baseTypeList;
        private IEnumerable<BaseType> elementaryList;
        /// <summary>
        /// Parse timer: OnTextChanged starts it and TimerTick stops it, so parsing happens on a
        /// tick rather than on every keystroke.
        /// </summary>
        private readonly DispatcherTimer preCompileTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };

        #region Constructor/Property/Fields
        public bool IsValid
        {
            get;
            private set;
        }

        public DataType DUT
        {
            get { return dut; }
            set { dut = value; }
        }

        /// <summary>
        /// Created on the first read and reused afterwards; the filter button flags are fixed for
        /// this editor.
        /// </summary>
        public override FilterButtonVisibility FilterButtonVisibility
        {
            get
            {
                if (filterButtonVisibility == null)
                    filterButtonVisibility = new FilterButtonVisibility(true, true, false, false, false, true, false);
                return filterButtonVisibility;
            }
        }

        /// <summary>
        /// Both menus are built in InitContextMenu. The choice is made on each read, so a change of
        /// online status switches the menu without rebuilding it.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get { return (onLineStatus == OnlineStatus.OfflineMode) ? offlineContextMenu : onlineMonitorContextMenu; }
        }

        /// <summary>
        /// dut is assigned before PouOrDut because the PouOrDut setter loads dut.CodeSection into
        /// the editor and subscribes to dut's PropertyChanged. elementaryList is a deferred query,
        /// filtered again each time it is enumerated, and stays null when no base type list is
        /// given.
        /// </summary>
        public StructTextViewModel(DataType dut, IEnumerable<BaseType> baseTypeList, DutBuilder dutParseWrapper, DutManager dutManager, KeyWordManager keyWordManager)
            : base()
        {
            this.PouOrDut = this.dut = dut;
            this.ContentId = dut?.GlobalId;
            this.dutParseWrapper = dutParseWrapper;
            this.dutManager = dutManager;
            this.baseTypeList = baseTypeList;
            if (baseTypeList != null)
                this.elementaryList = baseTypeList.Where(x => x is ElementaryType);
            this.keyWordManager = keyWordManager;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both the main editor and the peek view use the StructDUT highlighting definition. The
        /// timer tick is hooked here, while OnTextChanged, which starts the timer, is hooked only
        /// in View_Loaded.
        /// </summary>
        protected override void Init_TextEditor()
        {
            base.Init_TextEditor();

            TextEditorView.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("StructDUT");

            peekView.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("StructDUT");

            foldingStrategy = new StructDutFoldingStrategy();

            TextEditorView.EnableDebugBreakPoint = false;

            preCompileTimer.Tick += TimerTick;
        }

        /// <summary>
        /// Acts only once layoutManager exists; until then the timer is left running and ticks
        /// again each second. The timer is stopped before the clear-and-parse is queued through
        /// DispatchHelper.BeginInvoke, so each start of the timer leads to one parse.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            if (layoutManager != null)
            {
                preCompileTimer.Stop();
                DispatchHelper.BeginInvoke(() =>
                {
                    ClearErrorItems();
                    ParseAndShowError();
                });
            }
        }

        /// <summary>
        /// Rebuilds the fixed list from scratch. It first adds struct keywords, each described by
        /// the snippet it belongs to, then the elementary type names. Without a base type list, the
        /// names come from the DutPatternFactory.VarType enum; otherwise they come from the
        /// ElementaryType entries of that list.
        /// </summary>
        protected override void InitialFixedCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                data.Clear();
                CompletionDataType type = CompletionDataType.TaskKeyword;
                data.Add(new CompletionData("TYPE", "TYPE {Type_Name} : STRUCT {Element_Name} : {Element_Type}; END_STRUCT END_TYPE", type));
                data.Add(new CompletionData("END_TYPE", "TYPE {Type_Name} : STRUCT {Element_Name} : {Element_Type}; END_STRUCT END_TYPE", type));
                data.Add(new CompletionData("STRUCT", "TYPE {Type_Name} : STRUCT {Element_Name} : {Element_Type}; END_STRUCT END_TYPE", type));
                data.Add(new CompletionData("END_STRUCT", "TYPE {Type_Name} : STRUCT {Element_Name} : {Element_Type}; END_STRUCT END_TYPE", type));
                data.Add(new CompletionData("ARRAY", "ARRAY[{Lower_Index}..{Upper_Index}] OF {Data_Type};", type));
                data.Add(new CompletionData("OF", "ARRAY[{Lower_Index}..{Upper_Index}] OF {Data_Type};", type));
                data.Add(new CompletionData("TRUE", "Boolean value", type));
                data.Add(new CompletionData("FALSE", "Boolean value", type));

                type = CompletionDataType.DataType;
                if (baseTypeList == null)
                {
                    foreach (DutPatternFactory.VarType varType in Enum.GetValues(typeof(DutPatternFactory.VarType)))
                    {
                        data.Add(new CompletionData(varType.ToString(), string.Format("Elementary type : {0}", varType.ToString()), type));
                    }
                }
                else
                {
                    foreach (var item in elementaryList)
                    {
                        data.Add(new CompletionData((item as ElementaryType)?.DataType.ToString(), string.Format("Elementary type : {0}", (item as ElementaryType)?.DataType.ToString()), type));
                    }
                }
            }
        }

        /// <summary>
        /// Combines the fixed entries with the names of the project's other data types. It skips
        /// the type being edited, so that type is never offered, and skips names the keyword
        /// manager rejects. The combined list is written into data through
        /// ReOrderComplationDataByText.
        /// </summary>
        protected override void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                List<ICompletionData> completionlist = new List<ICompletionData>();

                if (FixedCompletionData?.Count > 0)
                {
                    foreach (var item in FixedCompletionData)
                    {
                        completionlist.Add(item);
                    }
                }
                CompletionDataType type = CompletionDataType.StructType;

                if (dutManager?.DataTypeList != null)
                {
                    foreach (var item in dutManager.DataTypeList)
                    {
                        if (item.Name != dut.Name && keyWordManager.IsValidObjectName(item.Name))
                        {
                            completionlist.Add(new CompletionData(item.Name, item.Comment, type));
                        }
                    }
                }

                ReOrderComplationDataByText(completionlist, ref data);
            }
        }

        /// <summary>
        /// Inspects the line above the caret. It acts only when that line's first and last words
        /// are both the same keyword, for example a line holding just "type", and when no folding
        /// starts at that line's offset. KeywordToUpper must also succeed on the line before the
        /// closing keyword is appended after an indented blank line.
        /// </summary>
        protected override bool AutoCodeSnippet(TextArea textArea)
        {
            bool isInsertSnippet = false;
            var splitters = new string[] { " ", "\t" };

            var documentline = textArea?.Document.GetLineByNumber(textArea.Caret.Line - 1);
            var startOffset = documentline?.Offset ?? 0;
            endOffset = documentline?.EndOffset ?? 0;
            var text = textArea?.Document.GetText(startOffset, documentline?.Length ?? 0);
            var subline = text?.TrimStart().Split(splitters, StringSplitOptions.RemoveEmptyEntries);
            if ((subline?.Length ?? 0) > 0)
            {
                if (!foldingManager.GetFoldingsContaining(startOffset).Where(x => x.StartOffset == startOffset).Any())
                {
                    isInsertSnippet = false;
                    if (subline != null)
                    {
                        string snippet;
                        switch (subline[0].ToUpper())
                        {
                            case "TYPE":
                                if (subline.Last().ToUpper() == "TYPE")
                                {
                                    snippet = "TYPE";
                                    if (KeywordToUpper(ref text, snippet))
                                    {
                                        text += "\n\t\nEND_TYPE";
                                        isInsertSnippet = true;
                                    }
                                }
                                break;

                            case "STRUCT":
                                if (subline.Last().ToUpper() == "STRUCT")
                                {
                                    snippet = "STRUCT";
                                    if (KeywordToUpper(ref text, snippet))
                                    {
                                        text += "\n\t\nEND_STRUCT";
                                        isInsertSnippet = true;
                                    }
                                }
                                break;
                        }
                    }

                    if (isInsertSnippet)
                    {
                        TextEditorView.Document.Replace(startOffset, documentline.Length, text);
                        TextEditorView.TextArea.Caret.Line -= 2;
                        TextEditorView.TextArea.Caret.Column += IndentSize;
                    }
                }
            }

            return isInsertSnippet;
        }

        /// <summary>
        /// The body runs only on the first load. A type with an empty CodeSection receives a
        /// commented example block and a minimal struct skeleton named after the type. The edit
        /// handler that drives the parse timer is hooked after that text is written, once per view
        /// model.
        /// </summary>
        public override void View_Loaded()
        {
            if (isFirstViewLoaded)
            {
                isFirstViewLoaded = !isFirstViewLoaded;

                if (dut.CodeSection == string.Empty)
                {
                    var temp = "(*******************************************************************************" + "\n" + "**  Example1:" + "\n" + "**" + "\n" + "**  TYPE DUT_StructA :" + "\n" + "**  STRUCT" + "\n" +
           "**    Element1 : BOOL;" + "\n" + "**    Element2 : REAL;" + "\n" + "**" + "\n" +
           "**    (Array notation: ARRAY [lowerbound_index..upperbound_index] OF DataType)" + "\n" + "**    (Hint: the max dimension of ARRAY is 3)" + "\n" +
           "**    Element3 : ARRAY [0..1,0..3,0..5] OF INT;" + "\n" + "**  END_STRUCT" + "\n" + "**  END_TYPE" + "\n" + "**" + "\n" +
           "**  Example2:" + "\n" + "**" + "\n" + "**  TYPE DUT_StructB :" + "\n" + "**  STRUCT" + "\n" +
           "**    Element1 : DUT_EnumA; (Hint: using Enum in Struct declaration)" + "\n" +
           "**    Element2 : ARRAY [0..7] OF DUT_StructA;" + "\n" + "**  END_STRUCT" + "\n" + "**  END_TYPE" + "\n" + "*******************************************************************************)" + "\n" + "\n" + String.Format("TYPE {0} :" + "\n" + "STRUCT" + "\n" + "\tElement1 : BOOL;" + "\n" + "END_STRUCT" + "\n" + "END_TYPE", this.dut.Name) + "\n";
                    ReplaceText(temp);
                }

                TextChanged += OnTextChanged;
                ReloadBookmarks();
            }
        }

        /// <summary>
        /// While the completion window is open, the timer is stopped so no parse runs
        /// mid-completion; the next edit after the window closes starts it again.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            if (IsCompletionWindowShow)
            {
                preCompileTimer.Stop();
                return;
            }

            preCompileTimer.Interval = TimeSpan.FromMilliseconds(1000);
            preCompileTimer.Start();
        }

        /// <summary>
        /// Acts only while the field is still null, so only the first assignment loads the text and
        /// hooks TextEditorView_TextChanged and Dut_PropertyChanged. Later assignments are ignored,
        /// and the editor stays bound to the first object.
        /// </summary>
        public override object PouOrDut
        {
            get { return pouOrDut; }
            set
            {
                if (pouOrDut == null)
                {
                    pouOrDut = value;
                    OnPouToDoc();
                    TextChanged += TextEditorView_TextChanged;

                    (dut as NotifyPropertyChangedModel).PropertyChanged += Dut_PropertyChanged;
                    EditorName = GetEditorName();
                }
            }
        }

        /// <summary>
        /// An edit reaches the model only in offline mode: the text goes to base Text and, through
        /// OnDocToPou, to dut.CodeSection. Online edits are not written back.
        /// </summary>
        public override void TextEditorView_TextChanged(object sender, EventArgs e)
        {
            if (onLineStatus == OnlineStatus.OfflineMode)
            {
                base.Text = TextEditorView.Text;
                OnDocToPou();
            }
        }

        /// <summary>
        /// Keeps the editor in step when CodeSection is changed from outside; this editor's own
        /// writes are excluded by OnDocToPou.
        /// </summary>
        private void Dut_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CodeSection")
            {
                OnPouToDoc();
            }
        }

        public override object ContentId
        {
            get { return contentId; }
            set { contentId = value; }
        }

        public override string ContentName
        {
            get { return dut?.Name; }
        }

        public override void OnPouToDoc()
        {
            // Cleared while the model text is copied into the editor and set again right after.
            enableTextChanged = false;

            TextEditorView.Text = dut.CodeSection;

            enableTextChanged = true;
        }

        protected override void OnDocToPou()
        {
            (dut as NotifyPropertyChangedModel).PropertyChanged -= Dut_PropertyChanged;

            dut.CodeSection = TextEditorView.Text;

            (dut as NotifyPropertyChangedModel).PropertyChanged += Dut_PropertyChanged;
        }

        protected override void PouOrDut_DetachEvents()
        {
            
        }

        /// <summary>
        /// Returns the type's name, or an empty string when PouOrDut is not a DataType or has no
        /// name.
        /// </summary>
        protected override string GetEditorName()
        {
            if (pouOrDut is DataType)
            {
                var pouType = PouOrDut as DataType;
                return pouType?.Name == null ? string.Empty : pouType.Name;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The offline menu lists cut, copy, paste and delete, a separator, area comment
        /// (Ctrl+Shift+Q) and line comment (Ctrl+Q), another separator, and the bookmark submenu.
        /// The online monitor menu holds only that same bookmark submenu instance.
        /// </summary>
        protected override void InitContextMenu()
        {
            var commandManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            var iconPath = programmingDir;
            offlineContextMenu = new System.Collections.ObjectModel.ObservableCollection<ICommandModel>();
            onlineMonitorContextMenu = new System.Collections.ObjectModel.ObservableCollection<ICommandModel>();

            CommandViewModel areaCommentCmd = GenerateCommand("Area Comment", new Uri(iconPath + "PRG_BlockComment.ico"), OnAreaComment, CanAreaComment, "PRG_BlockComment", new KeyGesture(Key.Q, ModifierKeys.Control | ModifierKeys.Shift));
            CommandViewModel lineCommentCmd = GenerateCommand("Line Comment", new Uri(iconPath + "PRG_LineComment.ico"), OnLineComment, CanLineComment, "PRG_LineComment", new KeyGesture(Key.Q, ModifierKeys.Control));

            CommandViewModel cutCmd = commandManager.GetCommand(typeof(CutCommand));
            CommandViewModel copyCmd = commandManager.GetCommand(typeof(CopyCommand));
            CommandViewModel pasteCmd = commandManager.GetCommand(typeof(PasteCommand));
            CommandViewModel deleteCmd = commandManager.GetCommand(typeof(DeleteCommand));
            commandManager.GetCommand(typeof(UndoCommand));
            commandManager.GetCommand(typeof(RedoCommand));
            
            CommandViewModel bookmarkToggleCmd = commandManager.GetCommand(typeof(BookmarkToggleCommand));
            CommandViewModel bookmarkPreviousCmd = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            CommandViewModel bookmarkNextCmd = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            CommandViewModel bookmarkClearAllCmd = commandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));

            GenerateCommand("Show/Hide Bookmarks", new Uri(iconPath + "PRG_ShowHindBookmarkBar.ico"), OnShowBookmark, CanShowBookmark, "BOP_BOOKMARK_ENABLE", null);


            List<ICommandModel> commandList = new List<ICommandModel>();
            commandList.Add(bookmarkToggleCmd);
            commandList.Add(bookmarkPreviousCmd);
            commandList.Add(bookmarkNextCmd);
            commandList.Add(bookmarkClearAllCmd);

            // Groups toggle, previous, next and clear-all under one submenu entry.
            CommandViewModel bookmarkCmd = new CommandViewModel("Bookmark", commandList);
            bookmarkCmd.Key = "BOP_Bookmark";

            offlineContextMenu.Add(cutCmd);
            offlineContextMenu.Add(copyCmd);
            offlineContextMenu.Add(pasteCmd);
            offlineContextMenu.Add(deleteCmd);

            offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            offlineContextMenu.Add(areaCommentCmd);
            offlineContextMenu.Add(lineCommentCmd);
            offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
            offlineContextMenu.Add(bookmarkCmd);

            onlineMonitorContextMenu.Add(bookmarkCmd);
        }

        /// <summary>
        /// Marks every error in the editor first, then reports each one with the device ID, then
        /// adds the whole list to the error list manager.
        /// </summary>
        protected void AddErrorItems(IEnumerable<ErrorMessage> errorList)
        {
            foreach (var item in errorList)
            {
                AddSquigglyTextMark(item.Offset, item.Length);
            }

            foreach (var item in errorList)
            {
                OnInvokeHandleErrorMessage(item, deviceInfoObject.ID);
            }

            errorListManager.AddRange(errorList);
        }

        /// <summary>
        /// Works only offline. All text markers are removed before building, so stale squiggles
        /// vanish even when the new build reports no errors. The builder reads the DataType object,
        /// whose CodeSection TextEditorView_TextChanged keeps equal to the editor text while
        /// offline.
        /// </summary>
        public void OnParse(string text, object PouOrDut)
        {
            if (onLineStatus == OnlineStatus.OfflineMode)
            {
                textMarkerService.RemoveAll((m) => true);
                var list = dutParseWrapper.BuildDut(PouOrDut as DataType);

                if (list.Count() > 0)
                {
                    AddErrorItems(list);
                }
            }
        }

        #endregion

        /// <summary>
        /// Created on first read. Running it clears earlier errors before parsing. It can run only
        /// when a builder exists and is not checking, because a null builder makes the comparison
        /// false.
        /// </summary>
        public ICommand ParseCmd
        {
            get
            {
                return parseCmd ?? (parseCmd = DelegateCommandFactory.Create(
                        () =>
                        {
                            ClearErrorItems();
                            OnParse(TextEditorView.Text, dut);
                        },
                        () => dutParseWrapper?.IsChecking == false
                    )
                );
            }
        }

        /// <summary>
        /// Does not clear earlier errors itself; TimerTick calls ClearErrorItems before this.
        /// </summary>
        public void ParseAndShowError()
        {
            OnParse(TextEditorView.Text, dut);
        }

        protected override void AddErrorItems()
        {
        }

        #region IDisposable Support

        /// <summary>
        /// Public route to OnDispose.
        /// </summary>
        public void UnBindEvents()
        {
            OnDispose();
        }

        /// <summary>
        /// Handlers are detached before the base disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            DetachAllEvents();
            base.OnDispose();
        }

        /// <summary>
        /// Removes the handlers hooked in Init_TextEditor, View_Loaded and the PouOrDut setter, so
        /// the timer, the editor and dut no longer call into this instance.
        /// </summary>
        private void DetachAllEvents()
        {
            preCompileTimer.Tick -= TimerTick;
            TextChanged -= OnTextChanged;
            this.TextChanged -= TextEditorView_TextChanged;
            (dut as NotifyPropertyChangedModel).PropertyChanged -= Dut_PropertyChanged;
        }

        ~StructTextViewModel()
        {
        }

        #endregion
    }
}
