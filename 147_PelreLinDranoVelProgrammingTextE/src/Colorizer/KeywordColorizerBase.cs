/*
 * Base for colorizers that paint every regex match of a HighlightingRule on each rendered line
 * with one brush and typeface. AvalonEdit calls ColorizeLine line by line. Matches are found in
 * the line text and shifted to document offsets. Matches that the view model reports as comment
 * text are skipped, and the rest are restyled through ChangeLinePart.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.TextEditor.Interface;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    public abstract class KeywordColorizerBase : DocumentColorizingTransformer
    {
        public HighlightingRule HighlightingRule { get; protected set; }

        public Brush ForeGround { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontStyle FontStyle { get; set; }

        public FontWeight FontWeight { get; set; }

        protected TextEditorVM TextEditorVM { get; set; }

        public KeywordColorizerBase(TextEditorVM vm)
        {
            this.TextEditorVM = vm;
        }

        protected override void ColorizeLine(DocumentLine line)
        {
            int lineStartOffset = line.Offset;
            string text = CurrentContext.Document.GetText(line);
            int start = 0;
            int index = 0;
            int length = 0;
            try
            {
                // An empty pattern or an empty line skips all work; a null HighlightingRule throws
                // inside the try and ends in the catch below.
                if (!string.IsNullOrWhiteSpace(HighlightingRule.Regex.ToString()) && !string.IsNullOrEmpty(text))
                {
                    var matchs = HighlightingRule.Regex.Matches(text, 0);
                    if (matchs != null && matchs.Count >0)
                    {
                        for (int i = 0; i < matchs.Count; i++)
                        {
                            // Match indexes are relative to the line text, so the line offset is
                            // added: a three-character match at 4 on a line starting at offset 120
                            // spans 124 up to 127.
                            start = lineStartOffset + matchs[i].Index;
                            length = matchs[i].Value.Length;
                            index = start + matchs[i].Value.Length;
                            // With no view model the check yields null, which is not true, so the
                            // match is painted.
                            if (this.TextEditorVM?.IsComment(start, length) != true)
                            {
                                ChangeLinePart(start, index, (VisualLineElement element) =>
                                {
                                    element.TextRunProperties.SetForegroundBrush(ForeGround);
                                    element.TextRunProperties.SetTypeface(new Typeface(FontFamily, FontStyle, FontWeight, FontStretches.Normal));
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions are only logged, so a failing rule leaves the rest of that line
                // without this coloring while rendering goes on.
                LogService.Error("[KeywordColorizerBase] ColorizeLine: Exception occurred.");
            }
        }
    }
}
