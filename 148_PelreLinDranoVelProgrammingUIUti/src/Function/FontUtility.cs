/*
 * Extension methods that split the editor's combined TextEditorFontStyle into the separate WPF
 * FontStyle and FontWeight values; both must be applied to reproduce one setting.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public static class FontUtility
    {
        public static FontStyle ToFontStyle(this TextEditorFontStyle textEditorFontStyle)
        {
            FontStyle fontStyle = FontStyles.Normal;
            switch (textEditorFontStyle)
            {
                // Bold has no slant, so it maps to Normal here; its boldness comes from
                // ToFontWeight.
                case TextEditorFontStyle.Normal:
                case TextEditorFontStyle.Bold:
                    fontStyle = FontStyles.Normal;
                    break;
                case TextEditorFontStyle.Italic:
                case TextEditorFontStyle.BoldAndItalic:
                    fontStyle = FontStyles.Italic;
                    break;
                // Unknown values fall back to Normal, as they do in ToFontWeight.
                default:
                    fontStyle = FontStyles.Normal;
                    break;
            }
            return fontStyle;
        }

        public static FontWeight ToFontWeight(this TextEditorFontStyle textEditorFontStyle)
        {
            FontWeight fontWeight = FontWeights.Normal;
            switch (textEditorFontStyle)
            {
                // Italic maps to Normal weight, so BoldAndItalic is the only value that gets both
                // Italic style and Bold weight across the two methods.
                case TextEditorFontStyle.Normal:
                case TextEditorFontStyle.Italic:
                    fontWeight = FontWeights.Normal;
                    break;
                case TextEditorFontStyle.Bold:
                case TextEditorFontStyle.BoldAndItalic:
                    fontWeight = FontWeights.Bold;
                    break;
                default:
                    fontWeight = FontWeights.Normal;
                    break;
            }
            return fontWeight;
        }
    }
}
