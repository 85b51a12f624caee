/*
 * Provides shared text settings for drawing program blocks and measures strings with WPF
 * FormattedText. Measurements use the font family of a lazily created singleton together with the
 * static culture, formatting mode and stroke brush. Changing Instance().FontFamily therefore
 * changes every later measurement. The other statics hold text heights, fallback strings and
 * option defaults, alongside helpers for block tip labels and a numeric check that follows the
 * decimal separator.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Model;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition;

public class TextPattern
{
    private static volatile TextPattern instance;

    private static object lockHelper = new object();

    /// <summary>
    /// Initialized from the static ProportionalFont, which is set before any instance exists, so
    /// the singleton starts with Arial.
    /// </summary>
    public FontFamily FontFamily = ProportionalFont;

    /// <summary>
    /// Captured once when the type initializes. A later change of UI culture is not seen unless
    /// this field is reassigned.
    /// </summary>
    public static CultureInfo Culture = CultureInfo.CurrentUICulture;

    public static double TextHeight = 12.0;

    public static double BlockTextHeight = 9.0;

    public static double CommentTextHeight = 9.0;

    public static double CommentTooltipTextHeight = 11.0;

    public static double StdTextHeight = 10.0;

    public static FontFamily ProportionalFont = new FontFamily("Arial");

    public static FontFamily MonospaceFont = new FontFamily("Courier New");

    public static string UNKNOWN_STR = "???";

    public static string SimpleText = "Sample Text";

    public static string SingleChar = "C";

    public static TextFormattingMode TextFormatMode = TextFormattingMode.Ideal;


    #region Option default initial value

    public static int IndentationSize_Default = 2;
    public static bool IsConvertTabsToSpaces_Default = false;
    public static bool IsShowActionLineBackgroundColor_Default = true;
    public static bool IsShowSmartReminder_Default = true;
    public static bool IsShowLineNumber_Default = true;
    public static double LineNumberFontSize_Default = 12.0;
    public static bool IsHighlightActionLineNumber_Default = true;
    #endregion

    /// <summary>
    /// The volatile field and the lock give double-checked creation. The outer check skips locking
    /// once the instance exists, and the inner check stops two threads that both saw null from
    /// creating two instances.
    /// </summary>
    public static TextPattern Instance()
    {
        if (instance == null)
        {
            lock (lockHelper)
            {
                if (instance == null)
                {
                    instance = new TextPattern();
                }
            }
        }

        return instance;
    }

    /// <summary>
    /// Measures the width of SingleChar at the given weight and size in the singleton's font
    /// family.
    /// </summary>
    public static double GetMonospaceCharWidth(FontWeight fontWeights, double fontSize)
    {
        FormattedText fText = new FormattedText(SingleChar, Culture, FlowDirection.LeftToRight,
            new Typeface(Instance().FontFamily, FontStyles.Normal, fontWeights, new FontStretch()), fontSize,
            ColorPattern.DefaultStroke, null, TextFormatMode);
        return fText.Width;
    }

    public static double GetFormattedTextHeight(string text, double fontSize, TextTrimming textTrim)
    {
        // A null text is measured as UNKNOWN_STR, so the height still reflects one line of the
        // font. GetFormattedTextWidth has no such substitution.
        text = ((text == null) ? UNKNOWN_STR : text);
        FormattedText fText = new FormattedText(text, Culture, FlowDirection.LeftToRight,
            new Typeface(Instance().FontFamily, FontStyles.Normal, FontWeights.Medium, new FontStretch()), fontSize,
            ColorPattern.DefaultStroke, null, TextFormatMode);
        fText.Trimming = textTrim;
        return fText.Height;
    }

    public static double GetFormattedTextWidth(string text, double fontSize, TextTrimming textTrim)
    {
        FormattedText fText = new FormattedText(text, Culture, FlowDirection.LeftToRight,
            new Typeface(Instance().FontFamily, FontStyles.Normal, FontWeights.Medium, new FontStretch()), fontSize,
            ColorPattern.DefaultStroke, null, TextFormatMode);
        fText.Trimming = textTrim;
        return fText.Width;
    }

    /// <summary>
    /// Only contacts, coils and FB triggers get a localized tip. Any other type yields an empty
    /// string.
    /// </summary>
    public static string GetBlockTipValueString(OBJECT_TYPE objType)
    {
        string strText = string.Empty;
        switch (objType)
        {
            case OBJECT_TYPE.OBJECT_CONTACT:
                strText = UIFrameworkManager.LanguageManager.GetString("PRG_Contact");
                break;
            case OBJECT_TYPE.OBJECT_COIL:
                strText = UIFrameworkManager.LanguageManager.GetString("PRG_Coil");
                break;
            case OBJECT_TYPE.OBJECT_FB_TRIGGER:
                strText = UIFrameworkManager.LanguageManager.GetString("PRG_FBTrigger");
                break;
        }

        return strText;
    }

    public static bool IsNumeric(string strNumber)
    {
        bool rlValue;
        if (strNumber == null) rlValue = false;
        else
        {
            Regex regex;
            // The pattern lists the characters that are not allowed, and the value counts as
            // numeric when none of them occurs. The allowed characters are digits, '-' and the
            // current decimal separator. Only the character set is checked, not position or count,
            // so "" and "1-2" pass, while "1.5" fails when the separator is ','.
            if (UIFrameworkManager.LanguageManager.CurrentDecimalSeparator == ".")
            {
                regex = new Regex("[^0-9.-]");
            }
            else
            {
                regex = new Regex("[^0-9,-]");
            }

            rlValue = !regex.IsMatch(strNumber);
        }

        return rlValue;
    }
}
