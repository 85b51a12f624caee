/*
 * Holds the text editor's line-number settings as bindable state: show and highlight flags, a font
 * family chosen from the installed fonts, a font size and a font style. The constructor builds one
 * TextBlock per installed font family, each drawn in its own font, for a picker. It also sets up a
 * fixed size list and four style choices, then sets the default values without raising
 * notifications. SetDefault and UpdateView later assign values through the property setters so
 * that bindings update. In both methods the font is selected by matching a family's Source name
 * against the TextBlock list.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// 文本编辑器设置视图模型
    /// </summary>
    internal class TextEditorLineNumberSettingViewModel : ViewModelBase
    {
        private bool isShowLineNumber;
        private bool isHighlightActionLineNumber;
        private TextBlock selectedTextBlock;
        private double lineNumberFontSize;
        private TextEditorFontStyle lineNumberFontStyle;
        /// <summary>
        /// Filled once in Initialize and then also assigned through FontFamilyList, whose getter
        /// reads the base class's property store rather than this field.
        /// </summary>
        private ObservableCollection<TextBlock> fontFamilyList = new ObservableCollection<TextBlock>();
        /// <summary>
        /// These are fixed choices, and the default size of 12 is one of them.
        /// </summary>
        private ObservableCollection<double> fontSizeList = new ObservableCollection<double>() { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
        private ObservableCollection<EnumToMultiLanguage<TextEditorFontStyle>> fontStyleSupportList = new ObservableCollection<EnumToMultiLanguage<TextEditorFontStyle>>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public TextEditorLineNumberSettingViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// 判断是否显示行号
        /// </summary>
        public bool IsShowLineNumber
        {
            get
            {
                return isShowLineNumber;
            }
            set
            {
                SetProperty(ref isShowLineNumber, value, () => IsShowLineNumber);
            }
        }

        /// <summary>
        /// 判断是否高亮行号
        /// </summary>
        public bool IsHighlightActionLineNumber
        {
            get
            {
                return isHighlightActionLineNumber;
            }
            set
            {
                SetProperty(ref isHighlightActionLineNumber, value, () => IsHighlightActionLineNumber);
            }
        }

        /// <summary>
        /// 行号字体列表
        /// </summary>
        public ObservableCollection<TextBlock> FontFamilyList
        {
            get
            {
                return GetProperty(() => FontFamilyList);
            }
            set
            {
                SetProperty(() => FontFamilyList, value);
            }
        }

        /// <summary>
        /// 选择的Textblock
        /// </summary>
        public TextBlock SelectedTextBlock
        {
            get
            {
                return selectedTextBlock;
            }
            set
            {
                SetProperty(ref selectedTextBlock, value, () => SelectedTextBlock);
            }
        }

        /// <summary>
        /// 行号字号列表
        /// </summary>
        public ObservableCollection<double> FontSizeList
        {
            get
            {
                return GetProperty(() => FontSizeList);
            }
            set
            {
                SetProperty(() => FontSizeList, value);
            }
        }

        /// <summary>
        /// 行号字号
        /// </summary>
        public double LineNumberFontSize
        {
            get
            {
                return lineNumberFontSize;
            }
            set
            {
                SetProperty(ref lineNumberFontSize, value, () => LineNumberFontSize);
            }
        }

        /// <summary>
        /// 行号字体样式支持列表
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<TextEditorFontStyle>> FontStyleSupportList
        {
            get
            {
                return fontStyleSupportList;
            }
        }

        /// <summary>
        /// 行号字体样式
        /// </summary>
        public TextEditorFontStyle LineNumberFontStyle
        {
            get
            {
                return lineNumberFontStyle;
            }
            set
            {
                SetProperty(ref lineNumberFontStyle, value, () => LineNumberFontStyle);
            }
        }

        /// <summary>
        /// 行号字体
        /// </summary>
        public FontFamily LineNumberFontFamily
        {
            get
            {
                // This throws a NullReferenceException when SelectedTextBlock is null. That
                // happens when no installed font has the Source "Arial", or when UpdateView finds
                // no matching family.
                return this.SelectedTextBlock.FontFamily;
            }
            set
            {
                // The assigned value is ignored, and the setter passes the selected TextBlock's
                // family instead.
                SetProperty(() => LineNumberFontFamily, this.SelectedTextBlock.FontFamily);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            isShowLineNumber = true;
            isHighlightActionLineNumber = true;
            // The installed families come from System.Drawing (GDI+), and each name is turned into
            // a WPF FontFamily so that the TextBlock renders in that font.
            InstalledFontCollection installedFonts = new InstalledFontCollection();
            foreach (var family in installedFonts.Families)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.FontFamily = new FontFamily(family.Name);
                textBlock.FontSize = TextPattern.TextHeight;
                textBlock.Text = family.Name;
                fontFamilyList.Add(textBlock);
            }
            // Assigning through the properties places both lists in the base class's store, which
            // the FontFamilyList and FontSizeList getters read.
            FontFamilyList = fontFamilyList;
            FontSizeList = fontSizeList;
            // The selection is set on the backing field, so no notification is raised. The match
            // is an exact, case-sensitive string comparison, and the result is null if Arial is
            // not installed.
            selectedTextBlock = FontFamilyList.FirstOrDefault(x => x.FontFamily.Source.Equals("Arial"));
            lineNumberFontSize = 12;
            // The order of these additions is the order the style choices appear in the list.
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.Normal));
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.Bold));
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.Italic));
            fontStyleSupportList.Add(new EnumToMultiLanguage<TextEditorFontStyle>(TextEditorFontStyle.BoldAndItalic));
            lineNumberFontStyle = TextEditorFontStyle.Normal;
        }

        /// <summary>
        /// 设置默认
        /// </summary>
        public void SetDefault()
        {
            this.IsShowLineNumber = true;
            this.IsHighlightActionLineNumber = true;
            // Unlike Initialize, these assignments go through the setters, so the view is notified
            // of each reset value.
            this.SelectedTextBlock = FontFamilyList.FirstOrDefault(x => x.FontFamily.Source.Equals("Arial"));
            this.LineNumberFontSize = 12;
            this.LineNumberFontStyle = TextEditorFontStyle.Normal;
        }

        /// <summary>
        /// 根据值 更新控件状态
        /// </summary>
        public void UpdateView(ProgrammingSettingOption Instance)
        {
            this.IsShowLineNumber = Instance.IsShowLineNumber;
            this.IsHighlightActionLineNumber = Instance.IsHighlightActionLineNumber;
            // The match compares Source strings exactly, and Instance.LineNumberFontFamily must
            // not be null. If the stored family is no longer installed, the selection becomes
            // null.
            this.SelectedTextBlock = FontFamilyList.FirstOrDefault(x => x.FontFamily.Source == Instance.LineNumberFontFamily.Source);
            this.LineNumberFontSize = Instance.LineNumberFontSize;
            this.LineNumberFontStyle = Instance.LineNumberFontStyle;
        }
    }
}
