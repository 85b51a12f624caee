using System.ComponentModel;

using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Utility.Option
{
    /// <summary>
    /// Four font styles, each with a Description holding its English text and a LanguageKey naming
    /// its localized string; values run implicitly from Normal 0 to BoldAndItalic 3.
    /// </summary>
    public enum TextEditorFontStyle
    {
        [Description("Normal")]
        [LanguageKey("BOP_NORMAL_STYLE")]
        Normal,
        [Description("Italic")]
        [LanguageKey("BOP_ITALIC_STYLE")]
        Italic,
        [Description("Bold")]
        [LanguageKey("BOP_BOLD_STYLE")]
        Bold,
        [Description("Bold and Italic")]
        [LanguageKey("BOP_BOLD_ITALIC_STYLE")]
        BoldAndItalic
    }
}
