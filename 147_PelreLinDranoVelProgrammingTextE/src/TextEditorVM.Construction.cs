/*
 * Builds the AvalonEdit editor behind this text-editing view model and exposes it through
 * properties. Both constructors run InitContextMenu and then Init_TextEditor. Init_TextEditor
 * creates the view through an overridable factory, sets default font, indentation and highlighting
 * options, and subscribes handlers for text, mouse, keyboard, bookmark, theme, language and
 * setting changes. It also installs folding, creates the folding thread, and binds a find/replace
 * manager to the view. Most later properties read from TextEditorView or its caret, so they need
 * Init_TextEditor to have run. Setting ProgrammingProject caches that project's managers and
 * checkers, and setting ProjectNotifyCenter subscribes to its change events.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.FindReplace;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Diagram.Core;
using DevExpress.LookAndFeel;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DIAStudio.Programming.Address.Comment;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel,
        IFindReplace,
        IDebugFunction,
        IOnlineEditFunction
    {
        /// <summary>
        /// Both managers are read from UIFrameworkManager when each instance is created, not when
        /// they are first used.
        /// </summary>
        protected ILayoutManager layoutManager = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LayoutManager;
        protected IErrorListManager errorListManager = PelreLin.DranoVel.UIFramework.UIFrameworkManager.ErrorListManager;
        protected List<ErrorMessage> errorList = new List<ErrorMessage>();

        protected Stopwatch foldingStopwatch = new Stopwatch();
        protected ToolTip foldingHint = new ToolTip();
        /// <summary>
        /// A second editor with bookmarks off and both scroll bars hidden. It is set up here and is
        /// separate from TextEditorView, which Init_TextEditor creates.
        /// </summary>
        protected ICSharpCode.AvalonEdit.TextEditor peekView = new ICSharpCode.AvalonEdit.TextEditor
                                                            {
                                                                EnableBookmark = false,
                                                                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
                                                                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                                                            };

        protected readonly string ArrayVarNameExtension = "[...]";

        protected readonly string fakeEnumVariableName = "FakeEnumVariable";

        protected string summaryText = "";

        /// <summary>
        /// The offline and online sets swap the background and current-line colors: offline is a
        /// white background with a light gray current line, online is the reverse. The online caret
        /// is transparent, so the caret is not drawn.
        /// </summary>
        protected Brush offlineBackGroundBrush = new SolidColorBrush(Colors.White);
        protected Brush offlineCaretBrush = new SolidColorBrush(Colors.Black);
        protected Brush offlineCurrentLineBrush = new SolidColorBrush(Colors.LightGray);
        protected Brush onlineBackGroundBrush = new SolidColorBrush(Colors.LightGray);
        protected Brush onlineCaretBrush = new SolidColorBrush(Colors.Transparent);
        protected Brush onlineCurrentLineBrush = new SolidColorBrush(Colors.White);

        protected readonly bool isIecDecimalPlace = true;

        protected DiagramControl devExpressPreviewDialog = new DiagramControl();

        /// <summary>
        /// Zoom choices in percent, from MIN_ZOOM_VALUE to MAX_ZOOM_VALUE. The value 100 means no
        /// scaling.
        /// </summary>
        public ObservableCollection<double> ComboBoxSource { get; set; } = new ObservableCollection<double> { MIN_ZOOM_VALUE, 100, 150, 200, 250, 300, 350, MAX_ZOOM_VALUE };
        protected ToolTip functionHint = new ToolTip();

        public string SfcElementName { get; set; } = "";

        /// <summary>
        /// Starts at 100 percent. LoadProgrammingSettingOption scales the default font by ZoomValue
        /// / 100, so at 150 a 12 point default becomes 18.
        /// </summary>
        protected double zoomValue = 100.0;
        protected bool canMouseWheel = true;

        protected readonly ILanguageManager languageManager = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager;

        protected bool enableTextChanged = true;

        /// <summary>
        /// C# runs field initializers before the base constructor. Virtual calls made here, such as
        /// Init_TextEditor and CreateTextEditorView, therefore reach derived overrides before any
        /// derived constructor body has run.
        /// </summary>
        public TextEditorVM()
        {
            InitContextMenu();
            Init_TextEditor();
        }

        /// <summary>
        /// Same steps as the parameterless constructor, but showLeftDiff is passed through to the
        /// view factory. Derived editors can use it, for example to choose a side in a diff layout.
        /// </summary>
        public TextEditorVM(bool? showLeftDiff = null)
        {
            InitContextMenu();
            Init_TextEditor(showLeftDiff);
        }

        /// <summary>
        /// Default view with line numbers and bookmarks on. This base version ignores showLeftDiff.
        /// </summary>
        protected virtual ICSharpCode.AvalonEdit.TextEditor CreateTextEditorView(bool? showLeftDiff)
        {
            return new ICSharpCode.AvalonEdit.TextEditor
            {
                ShowLineNumbers = true,
                EnableBookmark = true
            };
        }

        protected virtual void Init_TextEditor(bool? showLeftDiff = null)
        {
            TextEditorView = CreateTextEditorView(showLeftDiff);

            //set text editor as drag in mouse mode
            if (TextEditorView.TextArea.DefaultInputHandler.MouseSelection is SelectionMouseHandler mouseHandler)
            {
                // The drag exception handler is attached only when the mouse selection handler is
                // a SelectionMouseHandler. With any other handler type, drag exceptions are not
                // routed to this view model.
                mouseHandler.DragExceptionEvent += SelectionMouseHandler_DragExceptionEvent;
            }

            // 自訂分隔詞
            TextEditorView.Document.SplitCharacters = standardSplitChars;

            TextEditorView.GotFocus += View_GotFocus;
            // The chained assignment sets the view, fontSize and defaultFontSize to 12 in one
            // step. The next line does the same for an indentation of 2.
            // LoadProgrammingSettingOption later replaces both defaults with the user's options.
            TextEditorView.FontSize = fontSize = defaultFontSize = 12.0;
            TextEditorView.Options.IndentationSize = indentSize = defaultIndentSize = 2;
            TextEditorView.TextArea.TextView.CurrentLineBackground = new SolidColorBrush(Colors.LightGray);
            TextEditorView.Options.HighlightCurrentLine = true;
            TextEditorView.Options.HighlightMatchedStrings = true;
            TextEditorView.Options.AllowToggleOverstrikeMode = true;
            TextEditorView.LineNumbersForeground = new SolidColorBrush(Color.FromArgb(255, 59, 128, 251));
            TextEditorView.TextArea.TextView.SetBookmarkEvent += OnSetBookmark;
            // These handlers attach to the Document object that exists at this moment.
            TextEditorView.Document.PropertyChanged += TextDocument_PropertyChanged;
            TextEditorView.FontFamily = new FontFamily("Courier New");

            TextEditorView.TextChanged += RaiseTextChanged;
            TextEditorView.TextArea.TextEntered += TextArea_TextEntered;
            TextEditorView.TextArea.TextEntering += TextArea_TextEntering;
            TextEditorView.Document.Changing += Document_Changing;
            TextEditorView.MouseHover += TextEditor_MouseHover;
            TextEditorView.MouseHoverStopped += TextEditor_MouseHoverStopped;
            TextEditorView.TextArea.MouseLeftButtonUp += TextEditor_MouseLeftButtonUp;

            this.PropertyChanged += TextEditorViewModel_PropertyChanged;

            // FoldingManager.Install adds a FoldingMargin to LeftMargins. The next statement
            // depends on that margin being there, because a null result from FirstOrDefault would
            // throw when its brush is set.
            foldingManager = FoldingManager.Install(TextEditorView.TextArea);
            (TextEditorView.TextArea.LeftMargins.FirstOrDefault(x => x is FoldingMargin) as FoldingMargin).SelectedFoldingMarkerBackgroundBrush = new SolidColorBrush(Colors.LightYellow);
            // The thread is created with UpdateFolding as its entry point but is not started here.
            foldingThread = new Thread(new ThreadStart(UpdateFolding));

            searchManager = new FindReplaceMgr();
            // The editor adapter wraps TextEditorView, so find and replace act on this view's
            // document.
            searchManager.CurrentEditor = PelreLin.DranoVel.Programming.TextEditor.FindReplace.EditorFactory.Create(TextEditorView);

            // The shell resolved through IoC and the language manager hold ordinary event
            // subscriptions. This view model stays reachable from them until it unsubscribes.
            Caliburn.Micro.IoC.Get<PelreLin.DranoVel.UIFramework.IShell>().ThemeChanged += SHell_ThemeChanged;

            InitializeTextMarkerService();
            TextEditorView.InputBindings.Add(new KeyBinding(this.InvokeHelpCmd, new KeyGesture(System.Windows.Input.Key.F1)));
            TextEditorView.InputBindings.Add(new KeyBinding(this.InvokeInstructionWizardCmd, new KeyGesture(System.Windows.Input.Key.I, ModifierKeys.Alt)));
            TextEditorView.Options.HighlightMatchedStrings = true;

            ContinueRunIcon = iconStartContinueRun;

            // Only the event arguments are forwarded; the sender is dropped.
            this.TextEditorView.TextArea.PreviewKeyDown += (s, e) => TextEditorView_PreviewKeyDown(e);

            languageManager.LanguageChanged += LanguageManager_LanguageChanged;

            // AllowToggleOverstrikeMode is set true earlier in this method, so this branch runs
            // unless an override changed the options. The null-conditional chain turns a missing
            // TextArea or Options into false instead of an exception.
            if (TextEditorView?.TextArea?.Options?.AllowToggleOverstrikeMode == true)
            {
                TextEditorView.TextArea.OverstrikeModeChanged += OnTextAreaOverstrikeModeChanged;
                InitialProgrammingEditMode();
            }

            // The setting listener is attached only when the singleton exists. If it is null at
            // this point, later setting changes are not observed by this instance.
            if (ProgrammingSettingOption.Instance() != null)
            {
                ProgrammingSettingOption.Instance().PropertyChanged += ProgrammingSetting_PropertyChanged;
            }
        }

        /// <summary>
        /// A null option does nothing. Colors are loaded first, then fonts with ColorPattern NONE.
        /// The font size combines the configured size with the current zoom: a 14 point option at a
        /// ZoomValue of 200 gives a FontSize of 28.
        /// </summary>
        protected void LoadProgrammingSettingOption(ProgrammingSettingOption option)
        {
            if (option != null)
            {
                LoadTextEditorColorOptions(option);
                LoadTextEditorFontOptions(option, ColorPattern.ENUM_TEXTEDITOR_COLOR.NONE);
                TextEditorView.Options.ConvertTabsToSpaces = option.IsConvertTabsToSpaces;
                TextEditorView.FontFamily = option.TextFontFamily;
                defaultFontSize = option.TextFontSize;
                FontSize = defaultFontSize * (ZoomValue / 100);
                IndentSize = option.IndentationSize;
                TextEditorView.Options.HighlightCurrentLine = option.IsShowActionLineBackgroundColor;
                TextEditorView.ShowLineNumbers = option.IsShowLineNumber;
                TextEditorView.EnableHighlightLineNumber = option.IsHighlightActionLineNumber;
                TextEditorView.Options.HighlightMatchedStrings = option.IsShowSmartReminder;
            }
        }

        public ICSharpCode.AvalonEdit.TextEditor TextEditorView { get; set; }

        /// <summary>
        /// PropertyChanged is raised only when the value actually changes.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return TextEditorView.IsReadOnly;
            }
            set
            {
                if (TextEditorView.IsReadOnly != value)
                {
                    TextEditorView.IsReadOnly = value;
                    RaisePropertyChanged(() => IsReadOnly);
                }
            }
        }

        /// <summary>
        /// Based on the undo stack: true whenever an edit can be undone. Undoing every edit, or
        /// clearing the undo stack, makes it false again.
        /// </summary>
        public bool IsTextChanged => TextEditorView.CanUndo;

        public int TextLength => TextEditorView.Text.Length;

        /// <summary>
        /// Setting FontSize changes only the current size, not defaultFontSize, so zoom
        /// calculations still start from the option value. PropertyChanged is raised even when the
        /// value is unchanged.
        /// </summary>
        public double FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
                TextEditorView.FontSize = fontSize;
                RaisePropertyChanged(() => FontSize);
            }
        }

        /// <summary>
        /// Keeps indentSize and the view's IndentationSize in step. Like FontSize, it raises
        /// PropertyChanged on every set.
        /// </summary>
        public int IndentSize
        {
            get
            {
                return indentSize;
            }
            set
            {
                indentSize = value;
                TextEditorView.Options.IndentationSize = indentSize;
                RaisePropertyChanged(() => IndentSize);
            }
        }

        public Caret Caret
        {
            get
            {
                return TextEditorView.TextArea.Caret;
            }
        }

        /// <summary>
        /// Reads and moves the caret line directly; setting a line does not select any text.
        /// </summary>
        public int CurrentLineNumber
        {
            get
            {
                return TextEditorView.TextArea.Caret.Line;
            }
            set
            {
                TextEditorView.TextArea.Caret.Line = value;
            }
        }

        public int CurrentOffset
        {
            get
            {
                return TextEditorView.TextArea.Caret.Offset;
            }
        }

        public DateTime LastWriteTime { get; protected set; }

        public object FocusView
        {
            get
            {
                return GetProperty(() => FocusView);
            }
            set
            {
                SetProperty(() => FocusView, value);
            }
        }

        /// <summary>
        /// Before a different view replaces a non-null current one, the old view's GotFocus handler
        /// is removed. This stops the old view from sending focus changes to this view model.
        /// </summary>
        public VariableTableView VariableTableView
        {
            get
            {
                return GetProperty(() => VariableTableView);
            }
            set
            {
                if (VariableTableView != value && VariableTableView != null)
                {
                    VariableTableView.GotFocus -= View_GotFocus;
                }

                SetProperty(() => VariableTableView, value, OnVariableTableViewChanged);
            }
        }

        public ProgrammingProjectFileReader ProjectReader { get; set; }

        /// <summary>
        /// Only a different instance triggers work. The new project must be non-null, because its
        /// GlobalVarManager is read at once. The global variable, POU and DUT managers are cached,
        /// and a new VarNameChecker and VarSearchFunction are built for the project.
        /// </summary>
        public ProgrammingProject ProgrammingProject
        {
            get
            {
                return programmingProject;
            }
            set
            {
                if (programmingProject != value)
                {
                    programmingProject = value;
                    globalVarManager = programmingProject.GlobalVarManager;
                    pouManager = programmingProject.PouManager;
                    dutManager = programmingProject.DutManager;
                    varNameChecker = new VarNameChecker(programmingProject);
                    varSearchFunction = new VarSearchFunction(programmingProject);
                }
            }
        }

        /// <summary>
        /// Assigning the same center again does nothing. Assigning null clears the field without
        /// registering anything.
        /// </summary>
        public ProjectNotifyCenter ProjectNotifyCenter
        {
            get
            {
                return projectNotifyCenter;
            }
            set
            {
                if (projectNotifyCenter != value)
                {
                    projectNotifyCenter = value;

                    if (projectNotifyCenter != null)
                    {
                        // Each registration gets add and remove lambdas plus a callback that
                        // receives the listener, so events reach this instance's
                        // OnProjectModified, OnVarModified and OnTypeObjectModified. The same
                        // pattern repeats for variable changes and for type-object changes.
                        GenericWeakEventHandler.Register<ProjectNotifyCenter, TextEditorVM, ProjectModifiedEventArgs>
                                            (projectNotifyCenter, (source, eventHandler) => { source.ProjectModified += eventHandler; },
                                                                  (source, eventHandler) => { source.ProjectModified -= eventHandler; },
                                                                     this, (Listener, sender1, eventArgs) => { Listener.OnProjectModified(sender1, eventArgs); });

                        GenericWeakEventHandler.Register<ProjectNotifyCenter, TextEditorVM, VarModifiedEventArgs>
                                            (projectNotifyCenter, (source, eventHandler) => { source.VarModified += eventHandler; },
                                                                  (source, eventHandler) => { source.VarModified -= eventHandler; },
                                                                      this, (Listener, sender1, eventArgs) => { Listener.OnVarModified(sender1, eventArgs); });

                        GenericWeakEventHandler.Register<ProjectNotifyCenter, TextEditorVM, TypeObjectModifiedEventArgs>
                                            (projectNotifyCenter, (source, eventHandler) => { source.TypeObjectModified += eventHandler; },
                                                                  (source, eventHandler) => { source.TypeObjectModified -= eventHandler; },
                                                                      this, (Listener, sender1, eventArgs) => { Listener.OnTypeObjectModified(sender1, eventArgs); });
                    }
                }
            }
        }

        public AddressManager AddressManager { get; set; }

        public AddressCommentManager AddressCommentManager { get; set; }

        public VarAddressManager VarAddressManager { get; set; }

        /// <summary>
        /// Read-only. The manager is created once in Init_TextEditor and is already bound to
        /// TextEditorView.
        /// </summary>
        public FindReplaceMgr SearchManager
        {
            get
            {
                return searchManager;
            }
        }

        public bool IsSfcElement { get; set; }

        /// <summary>
        /// Every change of name re-evaluates whether this editor is an online-edit target.
        /// </summary>
        public string EditorName
        {
            get
            {
                return GetProperty(() => EditorName);
            }
            set
            {
                SetProperty(() => EditorName, value, OnEditorNameChanged);
            }
        }

        /// <summary>
        /// Recomputes IsOnlineEditTarget through CheckOnlineEditTarget and stores the result.
        /// </summary>
        protected void OnEditorNameChanged()
        {
            IsOnlineEditTarget = CheckOnlineEditTarget();
        }

        public VarWorkSheet LocalVarWorkSheet { get; set; }
    }
}
