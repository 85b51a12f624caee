/*
 * Binds one data-type definition (enum, struct or union) to an AvalonEdit text editor and keeps
 * the editor and the model's code section in sync. The constructor stores the type and sets
 * PouOrDut, which loads CodeSection into the editor and hooks text and property changes. It then
 * picks a per-kind IDutVmFunc strategy that supplies highlighting, folding, completion, snippets
 * and hints. While offline, edits are written back into the type, and a one-second timer restarted
 * by each edit runs a project-wide build whose errors become squiggles and error-list entries.
 * View_Loaded attaches the edit handlers that start the timer, and DetachAllEvents removes them
 * again.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.TextEditor.Interface;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public sealed class DutTextViewModel : TextEditorVM, IDiff, TextParser.IParseCommand
    {
		/// <summary>
		/// Regex of keywords that are uppercased when Enter is pressed; it starts with both keyword
		/// lists and is then narrowed per base type by UpdateKeywordRegexPattern.
		/// </summary>
		private string keywordRegexPattern = string.Empty;
		/// <summary>
		/// Delay before an automatic rebuild: each edit restarts the timer, and the tick stops it,
		/// so one build runs per pause in typing.
		/// </summary>
		private readonly DispatcherTimer preCompileTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
		/// <summary>
		/// Per-kind strategy chosen by UpdateVmFunc; it stays null when the base type is not an
		/// enum, struct or union, and the ?. calls then yield no completion, hints or snippets.
		/// </summary>
		private IDutVmFunc vmFunc = null;
		#region properties

		private DataType dut;
		private DutBuilder dutParseWrapper;
        private KeyWordManager keyWordManager;
        private ProgrammingProject project;
        private ICommand parseCmd;
		private IEnumerable<BaseType> baseTypeList;
		private IEnumerable<BaseType> elementaryList;
		/// <summary>
		/// Backing value for CanShowNamespaceIntelliSense, which is also pushed into the strategy
		/// when that is a DutVmFuncBase.
		/// </summary>
		private bool canShwoNamespaceIntelliSense;

		public IDiffEventHandler EventHandlerController { get; set; }
		public List<LineInfo> DiffContent { get; set; }
		
		public DiffSide DiffSide { get; set; }
		/// <summary>
		/// A selectLine of -1 means there is no target line, and the view is left untouched;
		/// otherwise the editor is focused, scrolled and its current line is set.
		/// </summary>
		public void OnNext(int selectLine = -1)
        {
            if (selectLine != -1)
            {
                TextEditorView.Focus();
                TextEditorView.ScrollToLine(selectLine);
				CurrentLineNumber = selectLine;
            }
        }
        /// <summary>
        /// Behaves like OnNext: it moves only when a line is given.
        /// </summary>
        public void OnPrevious(int selectLine = -1)
        {
            if (selectLine != -1)
            {
                TextEditorView.Focus();
                TextEditorView.ScrollToLine(selectLine);
				CurrentLineNumber = selectLine;
			}
        }
        public void OnAcceptDiff()
        {

        }
        public void ScrollToVerticalOffset(double offset)
        {
            TextEditorView.ScrollToVerticalOffset(offset);
        }

        public void ScrollToHorizontalOffset(double offset)
        {
            TextEditorView.ScrollToHorizontalOffset(offset);
        }
        public bool IsValid { get; private set; }
        /// <summary>
        /// Built lazily from the strategy on the first read; while vmFunc is null the value stays
        /// null and creation is tried again on the next read.
        /// </summary>
        public override FilterButtonVisibility FilterButtonVisibility
        {
			get
			{
				if (filterButtonVisibility == null)
				{
					filterButtonVisibility = vmFunc?.CreateDefaultFilterButtonVisibility();
				}

				return filterButtonVisibility;
			}
        }

		/// <summary>
		/// Offline editors get the offline menu, or no menu at all when the device reports that it
		/// cannot be edited; every other mode gets the online monitor menu.
		/// </summary>
		public override ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (onLineStatus == ONLINE_MODE.OFFLINE)
                {
                    if (deviceInfoObject != null && deviceInfoObject.CanNotEdit)
                    {
                        return null;
                    }

                    return offlineContextMenu;
                }
                return onlineMonitorContextMenu;
            }
        }

        /// <summary>
        /// Called by GoToDefinitionExecute when the word under the caret names a data type; when no
        /// handler is set, nothing happens.
        /// </summary>
        public Action<DataType> GoToDutDefinitionHandler { get; set; }

        /// <summary>
        /// Called by GoToDefinitionExecute when the word names a function-block POU and no data
        /// type matched first.
        /// </summary>
        public Action<POU> GoToFbPouDefinitionHandler { get; set; }

		public bool CanShowNamespaceIntelliSense
		{
			get
			{
				return canShwoNamespaceIntelliSense;
			}
			set
			{
				// The value reaches the strategy only when it changes, and only if the strategy
				// derives from DutVmFuncBase.
				if (canShwoNamespaceIntelliSense != value)
				{
					if (vmFunc is DutVmFuncBase)
					{
						(vmFunc as DutVmFuncBase).CanShowNamespaceIntelliSense = value;
					}

					canShwoNamespaceIntelliSense = value;
				}
			}
		}

		public ICommand ParseCmd
		{
			get
			{
				// Created once and cached. CanExecute is true only when a builder exists and is
				// not checking: with a null builder, null == false is false, so the command is
				// disabled.
				return parseCmd ?? (parseCmd = DelegateCommandFactory.Create(
					new Action(() =>
					{
						ClearErrorItems();
						OnParse(TextEditorView.Text, dut);
					}),
					new Func<bool>(() => dutParseWrapper?.IsChecking == false)));
			}
		}

		#endregion

		/// <summary>
		/// Unlike ParseCmd, this does not clear the error list first; TimerTick clears it before
		/// calling here.
		/// </summary>
		public void ParseAndShowError()
		{
			OnParse(TextEditorView.Text, dut);
		}

		/// <summary>
		/// The build covers the whole project through the builder rather than the passed text, and
		/// runs only offline. Markers are cleared first, so a clean build leaves no squiggles
		/// behind. Errors are not shown in a TextEditorEx, the diff view, so comparison panes stay
		/// free of error marks.
		/// </summary>
		public void OnParse(string text, object PouOrDut)
		{
			if (onLineStatus == ONLINE_MODE.OFFLINE)
			{
				textMarkerService.RemoveAll(m => true);
				var errorList = dutParseWrapper.BuildAll(project);
				if (errorList.Count() != 0 && !(TextEditorView is TextEditorEx))
				{
					AddErrorItems(errorList);
				}
			}
		}

		public DutTextViewModel(
			DataType dut,
			IEnumerable<BaseType> baseTypeList,
			DutBuilder dutParseWrapper,
            ProgrammingProject project,
            KeyWordManager keyWordManager,
			bool? isShowLeftDiff = null)
            : base(isShowLeftDiff)
        {
            // The chained assignment sets this.dut before the PouOrDut setter runs; the setter
            // reads the dut field to load its text and subscribe to its changes.
            PouOrDut = this.dut = dut;
            this.ContentId = dut?.GlobalId;

			this.dutParseWrapper = dutParseWrapper;
            // The project must not be null because its managers are read directly; they back the
            // Go To Definition lookups.
            this.dutManager = project.DutManager;
            this.pouManager = project.PouManager;
            this.project = project;
			this.baseTypeList = baseTypeList;
			if (baseTypeList != null)
			{
				// Deferred LINQ query, so it is evaluated again against baseTypeList each time it
				// is enumerated.
				elementaryList = baseTypeList.Where(x => x is ElementaryType);
			}

			this.keyWordManager = keyWordManager;
			
			// This initial pattern covers both keyword lists and is replaced by UpdateVmFunc once
			// a strategy is found for the base type.
			keywordRegexPattern = GetKeywordRegexPattern(new IList<string>[] { KeyWordManager.dutkeyWordsList, KeyWordManager.varkeyWordsList });
			UpdateVmFunc();

			// Settings are applied only when the options singleton exists.
			if (ProgrammingSettingOption.Instance() != null)
			{
                LoadProgrammingSettingOption(ProgrammingSettingOption.Instance());
            }
            // The menu item is added only when this type is a defined struct or union; see
            // AddGoToDefinitionContextMenuItem.
            AddGoToDefinitionContextMenuItem();
        }

		/// <summary>
		/// Enum types use the DUT keywords only, and structs use the DUT and variable keywords. Any
		/// other kind, including a union or a null type, gets an empty pattern for the Enter-key
		/// uppercasing.
		/// </summary>
		private void UpdateKeywordRegexPattern()
		{
			var baseType = dut?.BaseType;
			switch (baseType)
			{
				case EnumType enumType:
					keywordRegexPattern = GetKeywordRegexPattern(new IList<string>[] { KeyWordManager.dutkeyWordsList });
					break;
				case StructType structType:
					keywordRegexPattern = GetKeywordRegexPattern(new IList<string>[] { KeyWordManager.dutkeyWordsList, KeyWordManager.varkeyWordsList });
					break;
				default:
					keywordRegexPattern = string.Empty;
					break;
			}
		}

		/// <summary>
		/// When a strategy exists, the keyword pattern is refreshed and the strategy is stored. The
		/// editor, peek and print views then get its highlighting, the folding strategy is swapped
		/// and all marks are cleared. Dispatcher.Invoke runs these steps on the UI thread and
		/// blocks until they finish. When no strategy matches, only an error is logged, and the
		/// previous strategy and highlighting stay in place.
		/// </summary>
		private void UpdateVmFunc()
		{
			IDutVmFunc vmFunc;
			if (TryGetVmFunc(out vmFunc))
			{
				UpdateKeywordRegexPattern();

				this.vmFunc = vmFunc;
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
					new Action
					(
						delegate
						{
							TextEditorView.SyntaxHighlighting = this.vmFunc?.SyntaxHighlighting;
							peekView.SyntaxHighlighting = this.vmFunc?.SyntaxHighlighting;
							this.foldingStrategy = this.vmFunc?.FoldingStrategy;
							this.RemoveAllTextMarks();
							printView.SyntaxHighlighting = this.vmFunc.SyntaxHighlighting;
						}
					)
				);
			}
			else
			{
				LogService.Error("[DUT text editor] Dut ViewModel Function is miss.");
			}
		}

		/// <summary>
		/// Each call builds a fresh strategy from the current type, project and keyword manager. A
		/// null type or base type falls to the default branch and returns false.
		/// </summary>
		private bool TryGetVmFunc(out IDutVmFunc vmFunc)
		{
			vmFunc = null;
			var baseType = dut?.BaseType;
			switch (baseType)
			{
				case EnumType enumType:
					vmFunc = new EnumVmFunc(dut, project, keyWordManager);
					return true;
				case StructType structType:
					vmFunc = new StructVmFunc(dut, project, keyWordManager);
					return true;
				case UnionType unionType:
					vmFunc = new UnionVmFunc(dut, project, keyWordManager);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Any non-null flag, true or false, gives the diff-capable TextEditorEx with diff marks;
		/// only null gives a plain editor with bookmarks.
		/// </summary>
		protected override ICSharpCode.AvalonEdit.TextEditor CreateTextEditorView(bool? showLeftDiff)
		{
			if (showLeftDiff.HasValue)
			{
				return new TextEditorEx()
				{
					ShowLineNumbers = true,
					EnableDiffmark = true
				};
			}
			else
			{
				return new ICSharpCode.AvalonEdit.TextEditor()
				{
					ShowLineNumbers = true,
					EnableBookmark = true,
				};
			}
		}

		protected override void Init_TextEditor(bool? showLeftDiff)
        {
            // The base runs first so that TextEditorView exists before it is configured and
            // hooked.
            base.Init_TextEditor(showLeftDiff);
            // Breakpoints are turned off in this editor.
            TextEditorView.EnableDebugBreakPoint = false;
			preCompileTimer.Tick += TimerTick;
            (TextEditorView.TextArea.DefaultInputHandler.MouseSelection as SelectionMouseHandler).TextAreaRightButtonDownEvent += OnTextAreaRightButtonDown;
        }

        /// <summary>
        /// Nothing happens until layoutManager is set, and the timer keeps ticking every second
        /// until then. Once it is set, the timer is stopped before the build is queued, so a single
        /// build runs per pause.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            if (layoutManager != null)
            {
                preCompileTimer.Stop();
                DispatchHelper.BeginInvoke(new Action(() =>
                {
                    ClearErrorItems();
                    ParseAndShowError();
                }));
            }
        }

        /// <summary>
        /// The three menu flags are reset on each right-click. Only Go To Definition is
        /// re-evaluated, from the word around the caret, and text inside a comment is treated as an
        /// empty word.
        /// </summary>
        protected override void OnTextAreaRightButtonDown()
        {
            AddSymbolEnabled = false;
            InvokeFbInstanceEnabled = false;
            GoToDefinitionEnabled = false;
            string variableName = string.Empty;
            if (!IsComment(TextEditorView, CurrentOffset, 0))
            {
                variableName = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, singleVariableSplitChars);
            }
            UpdateGoToDefinitionEnabled(variableName);
        }

        /// <summary>
        /// Enabled only for a known data type that is not the one being edited (compared ignoring
        /// case), not a system default and not hidden. Example: while editing MyStruct, a
        /// right-click on mystruct leaves it disabled. A type whose Name is null makes the
        /// comparison null, which is not true, so it stays disabled. A match on a function-block
        /// POU also leaves it disabled.
        /// </summary>
        private void UpdateGoToDefinitionEnabled(string dutOrFbPouName)
        {
            POU fbPou;
            DataType dut;
            if (TryGetDutOrFbPou(dutOrFbPouName, out dut, out fbPou))
            {
                if (dut != null &&
                    !dut.Name?.Equals(this.dut.Name, StringComparison.InvariantCultureIgnoreCase) == true &&
                    !dut.IsSystemDefault && !dut.IsHidden)
                {
                    GoToDefinitionEnabled = true;
                }
                else
                {
                    GoToDefinitionEnabled = false;
                }
            }
            else
            {
                GoToDefinitionEnabled = false;
            }
        }

		protected override void InitialFixedCompletionData(IList<ICompletionData> data)
		{
			base.InitialFixedCompletionData(data);
		}

		/// <summary>
		/// Completion entries come from the strategy alone; with no strategy, the list is left as
		/// the base built it.
		/// </summary>
		protected override void AddCompletionData(IList<ICompletionData> data)
        {
			vmFunc?.AddCompletionData(data);
		}

        protected override void AddMemberCompletionData(IList<ICompletionData> data, string variableName)
        {
			vmFunc?.AddMemberCompletionData(data, variableName);
        }

		/// <summary>
		/// Works on the line above the caret, the line just completed. Its first word is offered to
		/// the strategy; when the strategy returns an end embrace, the line is rewritten with the
		/// keyword uppercased and the end text appended. The caret then moves up two lines and is
		/// indented by IndentSize. A line that already starts a folding gets no snippet, so an
		/// existing block is not wrapped a second time.
		/// </summary>
		protected override bool AutoCodeSnippet(TextArea textArea)
		{
			bool isCurrentLineSnippet = false;

			var lastLine = textArea?.Document.GetLineByNumber(textArea.Caret.Line - 1);
			int lastLineBeginOffset = lastLine?.Offset ?? 0;
			endOffset = lastLine?.EndOffset ?? 0;
			var str = textArea?.Document.GetText(lastLineBeginOffset, lastLine?.Length ?? 0);
			string[] words = str?.TrimStart()
								.Split(new string[] { " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

			if (words?.Length > 0)
			{
				var foldings = foldingManager.GetFoldingsContaining(lastLineBeginOffset);
				var filters = foldings.Where(x => x.StartOffset == lastLineBeginOffset);

				if (filters.Any() == false)
				{
					isCurrentLineSnippet = false;
					if (words != null)
					{
						string word = words[0];
                        string endEmbrace;
						if (vmFunc?.TryGetAutoCodeSnippetEndEmbrace(word, out endEmbrace) == true)
						{
							string keyword = word.ToUpper();

							// The keyword is uppercased only when it is a word and not an opening
							// parenthesis.
							if (keyword != "(")
							{
								KeywordToUpper(ref str, keyword);
							}

							str += endEmbrace;
							TextEditorView.Document.Replace(lastLineBeginOffset, lastLine.Length, str);
							TextEditorView.TextArea.Caret.Line -= 2;
							TextEditorView.TextArea.Caret.Column += IndentSize;
							isCurrentLineSnippet = true;
						}
					}
				}
			}

			return isCurrentLineSnippet;
		} 

        /// <summary>
        /// Runs only once per view model. It starts the folding thread when none is alive and
        /// attaches the text and completion-window handlers, so automatic rebuilds begin only after
        /// the first load.
        /// </summary>
        public override void View_Loaded()
        {

            if (!isViewLoaded)
            {
                isViewLoaded = !isViewLoaded;
                if (foldingThread == null || !foldingThread.IsAlive)
                {
                    foldingThread = new System.Threading.Thread(UpdateFolding);
                    foldingThread.Start();
                }
				TextChanged += OnTextChanged;
				IsCompletionWindowSHowEvent += OnChangeCompletionWindowShow;
                ReloadBookmarks(false);
                TextEditorView.Focus();
            }
        }

		private void OnTextChanged(object sender, EventArgs e)
		{
			ExecutePreCompiler(isCompletionWindowShow);
		}

		private void OnChangeCompletionWindowShow(bool isCompletionWindowShow)
		{
			ExecutePreCompiler(isCompletionWindowShow);
		}

		/// <summary>
		/// While the completion window is open, the timer is stopped so that no build interrupts
		/// the choice; otherwise it is restarted with a 1000 ms interval. Existing marks are
		/// removed at once so that old squiggles do not sit on edited text.
		/// </summary>
		private void ExecutePreCompiler(bool isCompletionWindowShow)
		{
			if (isCompletionWindowShow) {
				preCompileTimer.Stop();
				preCompileTimer.Interval = TimeSpan.FromMilliseconds(1000);
			}
			else {
				preCompileTimer.Interval = TimeSpan.FromMilliseconds(1000);
				preCompileTimer.Start();
			}
			RemoveAllTextMarks();
		}

		/// <summary>
		/// Only the first assignment takes effect; later ones are ignored, so the handlers are
		/// never subscribed twice.
		/// </summary>
		public override object PouOrDut
        {
            get
            {
                return pouOrDut;
            }
            set
            {
                if (pouOrDut == null)
                {
                    pouOrDut = value;
                    OnPouToDoc();
                    TextChanged += TextEditorView_TextChanged;
                    dut.PropertyChanged += Dut_PropertyChanged;
                    this.EditorNameChanged();
                }
            }
        }

        /// <summary>
        /// Edits are copied to the base Text and into the type only while offline; in online mode
        /// the model is not changed.
        /// </summary>
        public override void TextEditorView_TextChanged(object sender, EventArgs e)
        {
            if (onLineStatus == ONLINE_MODE.OFFLINE)
            {
                base.Text = TextEditorView.Text;
                OnDocToPou();
            }
        }
		
        private void Dut_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The code section changed from outside, so the editor is reloaded from the model.
                case "CodeSection":
                    OnPouToDoc();
                    break;
                case "BaseType":
					// The strategy is rebuilt only when its DutType text differs from the new base
					// type's ToString. A null strategy also compares as not true, so it is rebuilt
					// as well.
					if(vmFunc?.DutType?.Equals((dut.BaseType).ToString()) != true)
					{
						UpdateVmFunc();
					}
					break;
				// AddErrorItems matches errors against EditorName, so a rename updates the name
				// and rebuilds.
				case "Name":
					EditorNameChanged();
					ExecutePreCompiler(isCompletionWindowShow);
					break;
				default:
                    break;
            }
        }

        private void EditorNameChanged()
        {
            EditorName = GetEditorName();
        }

        protected override void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            base.LanguageManager_LanguageChanged(sender, e);
			ExecutePreCompiler(isCompletionWindowShow);
		}

        public override object ContentId
        {
            get
            {
                return contentId;
            }
            set
            {
                contentId = value;
            }
        }

        public override string ContentName
        {
            get { return dut?.Name; }
        }

        /// <summary>
        /// The flag is lowered only while the editor text is replaced from the model and is then
        /// raised again.
        /// </summary>
        public override void OnPouToDoc()
        {
            enableTextChanged = false;
            TextEditorView.Text = dut.CodeSection;
            enableTextChanged = true;
        }

        /// <summary>
        /// The handler is detached while CodeSection is written, so the resulting CodeSection
        /// notification does not call OnPouToDoc and overwrite the editor text that is being typed.
        /// </summary>
        protected override void OnDocToPou()
        {
            dut.PropertyChanged -= Dut_PropertyChanged;
            dut.CodeSection = TextEditorView.Text;
            dut.PropertyChanged += Dut_PropertyChanged;
        }

        protected override void PouOrDut_DetachEvents()
        {
        }

        /// <summary>
        /// Returns an empty string when the content is not a DataType or has no name.
        /// </summary>
        protected override string GetEditorName()
        {
            if (pouOrDut is DataType)
            {
                DataType dut = (PouOrDut as DataType);
                if (dut?.Name == null)
                {
                    return string.Empty;
                }
                else
                {
					return dut.Name;
                }
            }
            else
            {
                return string.Empty;
            }
        }
		
        /// <summary>
        /// Builds three menus. The offline menu holds the clipboard commands, the comment commands
        /// and the bookmark submenu, split by separators. The online monitor menu holds only the
        /// bookmark submenu, and the read-only menu stays empty here. Area comment uses
        /// Ctrl+Shift+Q and line comment uses Ctrl+Q. A single bookmarkMenu instance is shared by
        /// both menus.
        /// </summary>
        protected override void InitContextMenu()
		{
			var commandManager = Caliburn.Micro.IoC.Get<ICommandManager>();
			string imageRootPath = programmingDir;

            //初始化右鍵選單
            offlineContextMenu = new ObservableCollection<ICommandModel>();
            onlineMonitorContextMenu = new ObservableCollection<ICommandModel>();
            readOnlyContextMenu = new ObservableCollection<ICommandModel>();

			var areaCommentCommand = TextEditorUtility.GetCommandVM("Area Comment",
				new Uri(imageRootPath + "PRG_BlockComment.ico"),
				OnAreaComment, CanAreaComment,
				"PRG_BlockComment", new KeyGesture(System.Windows.Input.Key.Q, ModifierKeys.Control | ModifierKeys.Shift));

			var lineCommentCommand = TextEditorUtility.GetCommandVM("Line Comment",
				new Uri(imageRootPath + "PRG_LineComment.ico"),
				OnLineComment, CanLineComment,
				"PRG_LineComment", new KeyGesture(System.Windows.Input.Key.Q, ModifierKeys.Control));


			var cutMenu = commandManager.GetCommand(typeof(CutCommand));
			var copyMenu = commandManager.GetCommand(typeof(CopyCommand));
			var pasteMenu = commandManager.GetCommand(typeof(PasteCommand));
			var deleteMenu = commandManager.GetCommand(typeof(DeleteCommand));
			var undoMenu = commandManager.GetCommand(typeof(UndoCommand));
			var redoMenu = commandManager.GetCommand(typeof(RedoCommand));

			var bookmarkToggleCommand = commandManager.GetCommand(typeof(BookmarkToggleCommand));
			var bookmarkPreviousCommand = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
			var bookmarkNextCommand = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
			var bookmarkClearCommand = commandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));
			var showBookmarkCommand = TextEditorUtility.GetCommandVM("Show/Hide Bookmarks",
				new Uri(imageRootPath + "PRG_ShowHindBookmarkBar.ico"),
				OnShowBookmark, CanShowBookmark, "BOP_BOOKMARK_ENABLE");

			var menuList = new List<ICommandModel>()
			{
				bookmarkToggleCommand,
				bookmarkPreviousCommand,
				bookmarkNextCommand,
				bookmarkClearCommand
			};
			var bookmarkMenu = new CommandViewModel("Bookmark", menuList)
			{
				Key = "BOP_Bookmark",
				Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(
					"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tab.ico"))
			};

			offlineContextMenu.Add(cutMenu);
			offlineContextMenu.Add(copyMenu);
			offlineContextMenu.Add(pasteMenu);
			offlineContextMenu.Add(deleteMenu);
			offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
			offlineContextMenu.Add(areaCommentCommand);
			offlineContextMenu.Add(lineCommentCommand);
			offlineContextMenu.Add(new CommandViewModel() { IsSeparator = true });
			offlineContextMenu.Add(bookmarkMenu);

			//BOP Bookmark
			onlineMonitorContextMenu.Add(bookmarkMenu);
        }

        /// <summary>
        /// The project-wide build also returns errors for other items, so squiggles are drawn only
        /// for errors whose Program equals EditorName. Every error is still forwarded with the
        /// device ID when device info exists, and all of them are added to the list. The list
        /// switches to the pre-compiler tab when another tab is selected.
        /// </summary>
        protected override void AddErrorItems(IEnumerable<ErrorMessage> errorList)
        {
            if (errorList == null)
            {
                return;
            }

            foreach (var error in errorList)
            {
                if (error.Program.Equals(EditorName))
                {
                    this.AddSquigglyTextMark(error.Offset, error.Length);
                }
            }

            foreach (var error in errorList)
            {
                if (deviceInfoObject != null)
                {
                    this.OnInvokeHandleErrorMessage(error, deviceInfoObject.ID);
                }
            }
            errorListManager.AddRange(errorList);
            if (errorListManager.SelectTypeData.Value != ErrorListType.PreCompiler)
            {
                errorListManager.ShowLayout(ErrorListType.PreCompiler);
            }
        }

        /// <summary>
        /// LoadPreviousSetting restores the last saved mode, and any saved value other than
        /// Insertion means overwrite. A mode that is not listed keeps the default of insertion.
        /// </summary>
        protected override void InitialProgrammingEditMode()
        {
            bool tmpOverstrikeMode = false;
            var settingOption = ProgrammingSettingOption.Instance();
            switch (settingOption.DUTEditMode)
            {
                case ProgrammingMode_DUT.Insertion:
                    tmpOverstrikeMode = false;
                    break;
                case ProgrammingMode_DUT.Overwrite:
                    tmpOverstrikeMode = true;
                    break;
                case ProgrammingMode_DUT.LoadPreviousSetting:
                    if (settingOption.DUTPreviousEditMode == ProgrammingMode_DUT.Insertion)
                    {
                        tmpOverstrikeMode = false;
                    }
                    else
                    {
                        tmpOverstrikeMode = true;
                    }
                    break;
            }
            OverstrikeMode = tmpOverstrikeMode;
            RefreshProgrammingEditMode();
        }

        /// <summary>
        /// Records the current mode so that LoadPreviousSetting can restore it next time.
        /// </summary>
        protected override void SaveProgrammingEditMode()
        {
            var settingOption = ProgrammingSettingOption.Instance();
            if (OverstrikeMode)
            {
                settingOption.DUTPreviousEditMode = ProgrammingMode_DUT.Overwrite;
            }
            else
            {
                settingOption.DUTPreviousEditMode = ProgrammingMode_DUT.Insertion;
            }
        }

        /// <summary>
        /// The item is added only when this type's own name is a defined struct or union, so enum
        /// editors do not get it. A separator and the item are appended to both the offline and
        /// online menus.
        /// </summary>
        private void AddGoToDefinitionContextMenuItem()
        {
            var gotoVm = TextEditorUtility.GetCommandVM("Go To Definition",
                new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico"),
                GoToDefinitionExecute, CanGoToDefinitionExecute, "PRG_GoToDefinition");
			string varName = dut?.Name;
			if (dutManager?.IsStructDefined(varName) == true ||
                dutManager?.IsUnionDefined(varName) == true)
            {
                offlineContextMenu.Add(new CommandViewModel { IsSeparator = true });
                offlineContextMenu.Add(gotoVm);

                onlineMonitorContextMenu.Add(new CommandViewModel { IsSeparator = true });
                onlineMonitorContextMenu.Add(gotoVm);
            }
        }

        /// <summary>
        /// Data types take priority over function-block POUs because the lookup checks them first.
        /// When nothing matches, nothing happens.
        /// </summary>
        protected override void GoToDefinitionExecute()
        {
            POU fbPou;
            DataType dut;
            var text = TextEditorView.TextArea.Document.GetTextbyTwowardUntilStopChar(CurrentOffset, singleVariableSplitChars);
            if (TryGetDutOrFbPou(text, out dut, out fbPou))
            {
                if (dut != null)
                {
                    GoToDutDefinitionHandler?.Invoke(dut);
                }
                else if (fbPou != null)
                {
                    GoToFbPouDefinitionHandler?.Invoke(fbPou);
                }
            }
        }

		/// <summary>
		/// A name that matches both a data type and a POU returns the data type, with fbPou left
		/// null. A null manager counts as no match.
		/// </summary>
		private bool TryGetDutOrFbPou(string dutOrFbPouName, out DataType dut, out POU fbPou)
        {
            dut = null;
            fbPou = null;
            if (dutManager?.TryGetDut(dutOrFbPouName, out dut) == true)
            {
                return true;
            }

            if (pouManager?.TryGetFbPouByName(dutOrFbPouName, out fbPou) == true)
            {
                return true;
            }

            return false;
        }

        protected override void TextEditorView_PreviewKeyDown(KeyEventArgs e)
		{
			base.TextEditorView_PreviewKeyDown(e);
			
			if (e == null)
			{
				return;
			}

			// Keywords are uppercased on Enter only offline and only when no completion window is
			// open. Wrapping the change in BeginUpdate and EndUpdate makes all replacements one
			// document update.
			if (e.Key == System.Windows.Input.Key.Return &&
				!IsOnline &&
                !IsCompletionWindowShow)
			{
				var textDocument = TextEditorView.Document;
                textDocument.BeginUpdate();
				TryConvertKeywordUpperCase(keywordRegexPattern);
                textDocument.EndUpdate();
			}
		}

		public override string ToString()
		{
			// Example: a struct named Motor gives DutTextViewModel[Motor] followed by its content
			// id in parentheses.
			return string.Format("{0}[{1}] ({2})", "DutTextViewModel", this.EditorName, this.ContentId);
		}

		/// <summary>
		/// Any hint that is already open is closed when the mouse is over no text or over text the
		/// strategy has no description for.
		/// </summary>
		public override bool TryShowFunctionHint(Point mosuePos)
		{
			string text;
			string description;
			if (TryGetText(mosuePos, out text) && TryGetFunctionHintDescription(text, out description))
			{
				ShowFunctionHint(description);
				return true;
			}
			else
			{
				CloseFunctionHint();
				return false;
			}
		}

		private bool TryGetFunctionHintDescription(string input, out string text)
		{
			text = string.Empty;
			// With no strategy, the result is false and the text stays empty.
			return vmFunc?.TryGetFunctionHintDescription(input, out text) == true;
		}

		/// <summary>
		/// Produces text of the form [class] name : type, with ArrayVarNameExtension appended to
		/// the names of array variables.
		/// </summary>
		private string GetVariableDescription(Variable variable)
		{
			string desription = string.Empty;
			if (variable != null)
			{
				string name;
				if (variable.DataType is ArrayType)
				{
					name = variable.Name + ArrayVarNameExtension;
				}
				else
				{
					name = variable.Name;
				}
				desription = string.Format("[{0}] {1} : {2}", variable.VariableClass, name, variable.DataType.ToString());
			}

			return desription;
		}

		/// <summary>
		/// Searches the type model rather than the editor text, and only in programming-editor
		/// mode; otherwise the list is empty.
		/// </summary>
		public override IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
		{
			var results = new List<IFindResultInfo>();

			if (dut != null && info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
			{
				results.AddRange(dut.FindAll(info));
			}

			return results;
		}

		/// <summary>
		/// The replace and find-next operations run only in programming-editor mode and otherwise
		/// report nothing done.
		/// </summary>
		public override IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
		{
			var results = new List<IFindResultInfo>();

			if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
			{
				results.AddRange(base.ReplaceAll(info));
			}

			return results;
		}

		public override bool FindNext(IFindReplaceInfo info)
		{
			bool isFound = false;
			if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
			{
				isFound = base.FindNext(info);
			}

			return isFound;
		}

		public override bool Replace(IFindReplaceInfo info)
		{
			bool isReplaced = false;
			if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ProgrammingEditor)
			{
				isReplaced = base.Replace(info);
			}

			return isReplaced;
		}

		/// <summary>
		/// Public entry to the same teardown that disposal performs.
		/// </summary>
		public void UnBindEvents()
		{
			OnDispose();
		}

		protected override void OnDispose()
		{
			// Handlers are detached before the base disposal runs.
			DetachAllEvents();
			base.OnDispose();
		}

		private void DetachAllEvents()
		{
			// The dispose event is raised first, while the handlers are still attached, and then
			// the timer, text, completion-window and type handlers are removed.
			RaiseOnDisposeEvent();
			if (VariableTableView != null)
			{
				VariableTableView = null;
			}

			preCompileTimer.Tick -= TimerTick;
			TextChanged -= OnTextChanged;
			IsCompletionWindowSHowEvent -= OnChangeCompletionWindowShow;
			TextChanged -= TextEditorView_TextChanged;
			dut.PropertyChanged -= Dut_PropertyChanged;
		}

		~DutTextViewModel()
		{
		}
	}
}
