/*
 * Holds the programming editor settings for each language (edit modes, symbol and block sizing,
 * inline ST options, text editor fonts and flags, C compiler optimization) in one process-wide
 * object returned by Instance(), which is created once under a double-checked lock. Most settings
 * are stored through the base class's GetProperty and SetProperty, each keyed by a lambda naming
 * the property. A few settings use plain fields or auto-properties instead. Changing a width,
 * character count or alias does not fire the matching event; callers invoke the *ChangedHandler
 * methods to forward a new value to subscribers. DetachProject drops those subscribers.
 * IsCacheLoadingMode reports whether a marker file sits beside the executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// Shared settings object. It implements IDetachProject so that listeners attached for one
    /// project can be removed before the next project attaches its own.
    /// </summary>
    public class ProgrammingSettingOption : ViewModelBase, IDetachProject
    {
        /// <summary>
        /// Guards only the creation step in Instance(). Reads of an already built instance never
        /// take this lock.
        /// </summary>
        private static object lockHelper = new object();
        /// <summary>
        /// Marked volatile so that a thread passing the unlocked null check in Instance() sees the
        /// reference written by the thread that built the object.
        /// </summary>
        private static volatile ProgrammingSettingOption instance;
        /// <summary>
        /// 符号名称宽度发生变化时的处理方法 
        /// </summary>
        public event Func<double, bool> SymbolWidthChangedEvent;

        /// <summary>
        /// 操作数最大字符数量发生变化时的处理方法 
        /// </summary>
        public event Func<int, bool> OperandCharsChangedEvent;

        /// <summary>
        /// FBD功能块宽度发生变化时的处理方法 
        /// </summary>
        public event Func<double, bool> BlockWidthChangedEvent;

        /// <summary>
        /// FBD功能块最大字符数量发生变化时的处理方法 
        /// </summary>
        public event Func<int, bool> BlockCharsChangedEvent;

        /// <summary>
        /// ST内联功能块设备组名称发生变化时的处理方法 
        /// </summary>
        public event Func<string, bool> InlineBlockAliasChangedEvent;

        /// <summary>
        /// File name, not a path. IsCacheLoadingMode joins it with the startup folder and checks
        /// only whether that file exists.
        /// </summary>
        private string CacheLoadingFlag = "CacheLoadingMode";

        /// <summary>
        /// Public field holding the same starting text as the backing field below. Assigning
        /// InlineBlockAlias does not change it.
        /// </summary>
        public string DefaultInlineBlockAlias = "EXECUTE";

        /// <summary>
        /// Backing value for InlineBlockAlias. Its setter never stores null here, so it cannot
        /// become null through that setter.
        /// </summary>
        private string inlineBlockAlias = "EXECUTE";

        /// <summary>
        /// Public field with the same starting value as isKeepOnlineEditorOption. Assigning
        /// IsKeepOnlineEditorOption does not change it.
        /// </summary>
        public bool DefaultKeepOnlineEditorOption = true;

        private bool isKeepOnlineEditorOption = true;

        /// <summary>
        /// Starts equal to the alias default. Nothing in this class updates it when
        /// InlineBlockAlias changes; callers keep it in step themselves.
        /// </summary>
        public string PreviousInlineBlockAlias { get; set; } = "EXECUTE";

        /// <summary>
        /// LD语言相关颜色的值
        /// </summary>
        public Dictionary<int, System.Drawing.Color> LDColors = new Dictionary<int, System.Drawing.Color>();

        /// <summary>
        /// Operand and block widths both start in LayoutCompactness and can be changed
        /// independently.
        /// </summary>
        public GraphicalLanguageComponentWidthType OperandWidthType { get; set; } = GraphicalLanguageComponentWidthType.LayoutCompactness;

        public GraphicalLanguageComponentWidthType BlockWidthType { get; set; } = GraphicalLanguageComponentWidthType.LayoutCompactness;

        /// <summary>
        /// Size.Empty (both sides negative infinity) marks "not yet set". The InlineStSize getter
        /// replaces it with a default on first read.
        /// </summary>
        private Size inlineStSize = Size.Empty;

        /// <summary>
        /// Keyed by an int colour slot. It starts empty and this class never fills it.
        /// </summary>
        public Dictionary<int, System.Drawing.Color> TextEditorColors = new Dictionary<int, System.Drawing.Color>();

        /// <summary>
        /// Seeds the defaults through the same property setters used at runtime. SymbolChars,
        /// LDEditMode and the other edit modes, and the five font style properties are not set
        /// here, so they keep whatever the property store yields for a value never assigned.
        /// </summary>
        public ProgrammingSettingOption()
        {
            // Operands and FBD blocks both start at 10 characters and 90 units wide. Change the
            // pair together if the default layout must stay consistent.
            OperandChars = 10;
            SymbolWidth = 90d;
            BlockChars = 10;
            BlockWidth = 90d;
            SymbolMode = SYMBOL_MODE.SM_SYMBOL;
            // C code compiles at optimization Level_2 unless the user picks another level.
            CCompilerOption_Optimization = CompilerOption_Optimization_C.Level_2;

            // False records that the text editor colours are still at their defaults.
            TextEditorColorChanged = false;

            // Every text editor setting from here on takes its default from
            // GraphicDefition.TextPattern, so changing a default there changes it for new
            // instances of this class.
            IndentationSize = GraphicDefition.TextPattern.IndentationSize_Default;
            IsConvertTabsToSpaces = GraphicDefition.TextPattern.IsConvertTabsToSpaces_Default;
            TextFontFamily = GraphicDefition.TextPattern.ProportionalFont;
            TextFontSize = GraphicDefition.TextPattern.TextHeight;
            IsShowActionLineBackgroundColor = GraphicDefition.TextPattern.IsShowActionLineBackgroundColor_Default;
            IsShowSmartReminder = GraphicDefition.TextPattern.IsShowSmartReminder_Default;
            IsShowLineNumber = GraphicDefition.TextPattern.IsShowLineNumber_Default;
            IsHighlightActionLineNumber = GraphicDefition.TextPattern.IsHighlightActionLineNumber_Default;
            LineNumberFontSize = GraphicDefition.TextPattern.LineNumberFontSize_Default;
            // The line-number gutter uses the same proportional font as the editor text, but its
            // own size default.
            LineNumberFontFamily = GraphicDefition.TextPattern.ProportionalFont;
        }

        /// <summary>
        /// Because the object outlives projects, subscribers from a closed project would otherwise
        /// stay referenced and keep being called. Once this runs, each *ChangedHandler returns
        /// false until new handlers are attached.
        /// </summary>
        public void DetachProject()
        {
            // Removes property-changed listeners registered through the base class before the
            // custom events are cleared.
            DetachPropertyChanged();

            SymbolWidthChangedEvent = null;
            OperandCharsChangedEvent = null;
            BlockWidthChangedEvent = null;
            BlockCharsChangedEvent = null;
            InlineBlockAliasChangedEvent = null;
        }

        #region Property


        /// <summary>
        /// 当前LD编辑模式
        /// </summary>
        public ProgrammingMode_LD LDEditMode
        {
            get { return GetProperty(() => LDEditMode); }
            set { SetProperty(() => LDEditMode, value); }
        }

        /// <summary>
        /// 当前ST编辑模式
        /// </summary>
        public ProgrammingMode_ST STEditMode
        {
            get { return GetProperty(() => STEditMode); }
            set { SetProperty(() => STEditMode, value); }
        }

        /// <summary>
        /// 当前SFC编辑模式
        /// </summary>
        public ProgrammingMode_SFC SFCEditMode
        {
            get { return GetProperty(() => SFCEditMode); }
            set { SetProperty(() => SFCEditMode, value); }
        }

        /// <summary>
        /// 当前CFC编辑模式
        /// </summary>
        public ProgrammingMode_CFC CFCEditMode
        {
            get { return GetProperty(() => CFCEditMode); }
            set { SetProperty(() => CFCEditMode, value); }
        }

        /// <summary>
        /// 当前FBD编辑模式
        /// </summary>
        public ProgrammingMode_FBD FBDEditMode
        {
            get { return GetProperty(() => FBDEditMode); }
            set { SetProperty(() => FBDEditMode, value); }
        }

        /// <summary>
        /// 当前IL编辑模式
        /// </summary>
        public ProgrammingMode_IL ILEditMode
        {
            get { return GetProperty(() => ILEditMode); }
            set { SetProperty(() => ILEditMode, value); }
        }

        /// <summary>
        /// 当前C编辑模式 
        /// </summary>
        public ProgrammingMode_C CEditMode
        {
            get { return GetProperty(() => CEditMode); }
            set { SetProperty(() => CEditMode, value); }
        }

        /// <summary>
        /// 当前DUT编辑模式
        /// </summary>
        public ProgrammingMode_DUT DUTEditMode
        {
            get { return GetProperty(() => DUTEditMode); }
            set { SetProperty(() => DUTEditMode, value); }
        }

        /// <summary>
        /// 当前MT编辑模式
        /// </summary>
        public ProgrammingMode_MT MTEditMode
        {
            get { return GetProperty(() => MTEditMode); }
            set { SetProperty(() => MTEditMode, value); }
        }

        /// <summary>
        /// ST内联功能块设备组名称
        /// </summary>
        public string InlineBlockAlias
        {
            // Read straight from the field, not from the GetProperty store used by most other
            // properties.
            get
            {
                return inlineBlockAlias;
            }
            set
            {
                // A null assignment is ignored and the previous alias is kept. An empty string is
                // accepted. No event is raised here; call InlineBlockAliasChangedHandler to tell
                // listeners.
                if (value != null)
                {
                    inlineBlockAlias = value;
                }
            }
        }

        /// <summary>
        /// 是否执行在线编辑，即不需要检出 Programming 相关文件
        /// </summary>
        public bool IsKeepOnlineEditorOption
        {
            get
            {
                return isKeepOnlineEditorOption;
            }
            // Writes the field directly, with no SetProperty call, so this flag does not go
            // through the property store.
            set
            {
                isKeepOnlineEditorOption = value;
            }
        }

        /// <summary>
        /// 前一次LD编辑模式
        /// </summary>
        public ProgrammingMode_LD LDPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次ST编辑模式
        /// </summary>
        public ProgrammingMode_ST STPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次SFC编辑模式
        /// </summary>
        public ProgrammingMode_SFC SFCPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次CFC编辑模式
        /// </summary>
        public ProgrammingMode_CFC CFCPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次FBD编辑模式
        /// </summary>
        public ProgrammingMode_FBD FBDPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次IL编辑模式
        /// </summary>
        public ProgrammingMode_IL ILPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次C编辑模式
        /// </summary>
        public ProgrammingMode_C CPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次DUT编辑模式
        /// </summary>
        public ProgrammingMode_DUT DUTPreviousEditMode { get; set; }

        /// <summary>
        /// 前一次MT编辑模式
        /// </summary>
        public ProgrammingMode_MT MTPreviousEditMode { get; set; }

        /// <summary>
        /// 是否显示寄存器注释功能
        /// </summary>
        public bool IsShowRegisterComment
        {
            // Stored through SetProperty, unlike IsShowVarComment below, which is a plain
            // auto-property.
            get { return GetProperty(() => IsShowRegisterComment); }
            set { SetProperty(() => IsShowRegisterComment, value); }
        }

        /// <summary>
        /// 是否显示变量注释功能
        /// </summary>
        public bool IsShowVarComment { get; set; }

        /// <summary>
        /// 符号信息展示模式
        /// </summary>
        public SYMBOL_MODE SymbolMode
        {
            // Starts as SM_SYMBOL, as set in the constructor.
            get { return GetProperty(() => SymbolMode); }
            set { SetProperty(() => SymbolMode, value); }
        }

        /// <summary>
        /// 符号名称容，宽度对应的文本字符数量
        /// </summary>
        public int SymbolChars
        {
            // Never seeded in the constructor, so it reads as the store's unset value until
            // assigned.
            get { return GetProperty(() => SymbolChars); }
            set { SetProperty(() => SymbolChars, value); }
        }

        /// <summary>
        /// 符号名称容器宽度
        /// </summary>
        public double SymbolWidth
        {
            // Setting this does not raise SymbolWidthChangedEvent; listeners are told only through
            // SymbolWidthChangedHandler.
            get { return GetProperty(() => SymbolWidth); }
            set { SetProperty(() => SymbolWidth, value); }
        }

        /// <summary>
        /// 操作数允许输入的最大字符数量
        /// </summary>
        public int OperandChars
        {
            get { return GetProperty(() => OperandChars); }
            // Setting this does not raise OperandCharsChangedEvent; use OperandCharsChangedHandler
            // to tell listeners.
            set { SetProperty(() => OperandChars, value); }
        }

        /// <summary>
        /// FBD功能块最大字符数量
        /// </summary>
        public int BlockChars
        {
            get { return GetProperty(() => BlockChars); }
            // Setting this does not raise BlockCharsChangedEvent; use BlockCharsChangedHandler to
            // tell listeners.
            set { SetProperty(() => BlockChars, value); }
        }

        /// <summary>
        /// FBD功能块容器宽度
        /// </summary>
        public double BlockWidth
        {
            get { return GetProperty(() => BlockWidth); }
            // Setting this does not raise BlockWidthChangedEvent; use BlockWidthChangedHandler to
            // tell listeners.
            set { SetProperty(() => BlockWidth, value); }
        }

        /// <summary>
        /// 行内ST及类ST编辑器大小
        /// </summary>
        public Size InlineStSize
        {
            get
            {
                // Lazily substitutes the default. For example, after InlineStSize = Size.Empty,
                // the next read returns 480 by 200 and stores it.
                if (inlineStSize == Size.Empty)
                {
                    inlineStSize = new Size(480, 200);
                }

                return inlineStSize;
            }
            set
            {
                // Writes only when the value differs, and raises no notification either way.
                if (inlineStSize != value)
                {
                    inlineStSize = value;
                }
            }
        }

        /// <summary>
        /// 文本编辑器颜色值是否变更过
        /// </summary>
        public bool TextEditorColorChanged
        {
            // The constructor sets this to false. Code that edits TextEditorColors is expected to
            // set it to true.
            get { return GetProperty(() => TextEditorColorChanged); }
            set { SetProperty(() => TextEditorColorChanged, value); }
        }

        /// <summary>
        /// Tab缩进长度
        /// </summary>
        public int IndentationSize
        {
            get { return GetProperty(() => IndentationSize); }
            // Starts at IndentationSize_Default; no range is enforced here, so zero or negative
            // values are stored as given.
            set { SetProperty(() => IndentationSize, value); }
        }

        /// <summary>
        /// 是否将字符串内的Tab转换为空格
        /// </summary>
        public bool IsConvertTabsToSpaces
        {
            get { return GetProperty(() => IsConvertTabsToSpaces); }
            set { SetProperty(() => IsConvertTabsToSpaces, value); }
        }

        /// <summary>
        /// 文本字体族
        /// </summary>
        public FontFamily TextFontFamily
        {
            get { return GetProperty(() => TextFontFamily); }
            // Starts as the proportional font, the same one LineNumberFontFamily uses.
            set { SetProperty(() => TextFontFamily, value); }
        }

        /// <summary>
        /// 文本编辑器字号大小
        /// </summary>
        public double TextFontSize
        {
            get { return GetProperty(() => TextFontSize); }
            set { SetProperty(() => TextFontSize, value); }
        }

        /// <summary>
        /// 基础字体样式
        /// </summary>
        public TextEditorFontStyle BasicFontStyle
        {
            get { return GetProperty(() => BasicFontStyle); }
            set { SetProperty(() => BasicFontStyle, value); }
        }

        /// <summary>
        /// API 字体样式
        /// </summary>
        public TextEditorFontStyle ApiFontStyle
        {
            get { return GetProperty(() => ApiFontStyle); }
            set { SetProperty(() => ApiFontStyle, value); }
        }

        /// <summary>
        /// 注释字体样式
        /// </summary>
        public TextEditorFontStyle CommentFontStyle
        {
            get { return GetProperty(() => CommentFontStyle); }
            set { SetProperty(() => CommentFontStyle, value); }
        }

        /// <summary>
        /// 操作符号字体样式
        /// </summary>
        public TextEditorFontStyle OperatorFontStyle
        {
            get { return GetProperty(() => OperatorFontStyle); }
            set { SetProperty(() => OperatorFontStyle, value); }
        }

        /// <summary>
        /// 全局变量字体样式
        /// </summary>
        public TextEditorFontStyle GlobalVarFontStyle
        {
            get { return GetProperty(() => GlobalVarFontStyle); }
            set { SetProperty(() => GlobalVarFontStyle, value); }
        }

        /// <summary>
        /// 是否显示当前操作行背景色
        /// </summary>
        public bool IsShowActionLineBackgroundColor
        {
            get { return GetProperty(() => IsShowActionLineBackgroundColor); }
            set { SetProperty(() => IsShowActionLineBackgroundColor, value); }
        }

        /// <summary>
        /// 是否显示智能提示功能
        /// </summary>
        public bool IsShowSmartReminder
        {
            get { return GetProperty(() => IsShowSmartReminder); }
            set { SetProperty(() => IsShowSmartReminder, value); }
        }

        /// <summary>
        /// 是否显示行号功能
        /// </summary>
        public bool IsShowLineNumber
        {
            get { return GetProperty(() => IsShowLineNumber); }
            set { SetProperty(() => IsShowLineNumber, value); }
        }

        /// <summary>
        /// 是否高亮行号
        /// </summary>
        public bool IsHighlightActionLineNumber
        {
            get { return GetProperty(() => IsHighlightActionLineNumber); }
            set { SetProperty(() => IsHighlightActionLineNumber, value); }
        }

        /// <summary>
        /// 行号字体族
        /// </summary>
        public FontFamily LineNumberFontFamily
        {
            get { return GetProperty(() => LineNumberFontFamily); }
            set { SetProperty(() => LineNumberFontFamily, value); }
        }

        /// <summary>
        /// 行号字体大小
        /// </summary>
        public double LineNumberFontSize
        {
            get { return GetProperty(() => LineNumberFontSize); }
            set { SetProperty(() => LineNumberFontSize, value); }
        }

        /// <summary>
        /// Plain auto-property outside the property store, and not seeded in the constructor.
        /// </summary>
        public TextEditorFontStyle LineNumberFontStyle { get; set; }

        /// <summary>
        /// C编程编译优化选项 
        /// </summary>
        public CompilerOption_Optimization_C CCompilerOption_Optimization
        {
            // Defaults to Level_2 in the constructor.
            get { return GetProperty(() => CCompilerOption_Optimization); }
            set { SetProperty(() => CCompilerOption_Optimization, value); }
        }

        #endregion

        #region method

        //单例模式
        public static ProgrammingSettingOption Instance()
        {
            // The first check skips the lock once the object exists. The second check, inside the
            // lock, stops two threads that both saw null from each building an object.
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        // The constructor is public, so an instance made with new is separate from
                        // the one returned here.
                        instance = new ProgrammingSettingOption();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Forwards the width to subscribers. With several subscribers, all run in order and the
        /// last one's return value is returned. For example, handlers returning true then false
        /// give false. With none attached, the result is false.
        /// </summary>
        public bool SymbolWidthChangedHandler(double width)
        {
            if (SymbolWidthChangedEvent != null)
            {
                return SymbolWidthChangedEvent(width);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern as SymbolWidthChangedHandler for the operand character limit: false when no
        /// subscriber is attached.
        /// </summary>
        public bool OperandCharsChangedHandler(int charsAmount)
        {
            if (OperandCharsChangedEvent != null)
            {
                return OperandCharsChangedEvent(charsAmount);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards an FBD block width. The result is false when no subscriber is attached.
        /// </summary>
        public bool BlockWidthChangedHandler(double width)
        {
            if (BlockWidthChangedEvent != null)
            {
                return BlockWidthChangedEvent(width);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards an FBD block character count. The result is false when no subscriber is
        /// attached.
        /// </summary>
        public bool BlockCharsChangedHandler(int charsAmount)
        {
            if (BlockCharsChangedEvent != null)
            {
                return BlockCharsChangedEvent(charsAmount);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards the new alias, which can be null here even though the InlineBlockAlias setter
        /// ignores null. The result is false when no subscriber is attached.
        /// </summary>
        public bool InlineBlockAliasChangedHandler(string alias)
        {
            if (InlineBlockAliasChangedEvent != null)
            {
                return InlineBlockAliasChangedEvent(alias);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checked on every call, with nothing cached, so creating or deleting the marker file
        /// takes effect on the next call.
        /// </summary>
        public bool IsCacheLoadingMode()
        {
            bool isCache = false;
            // StartupPath is the folder of the running executable. Only the file's existence
            // matters, not its contents, and a directory with that name does not count.
            if (File.Exists(Path.Combine(System.Windows.Forms.Application.StartupPath, CacheLoadingFlag)))
            {
                isCache = true;
            }

            return isCache;
        }

        #endregion

    }

}
