/*
 * Binds an API-function highlight rule to the shared keyword colorizer: the constructor copies the
 * rule's HighlightingRule and the given brush into the base class, which does the per-line
 * matching and painting, and ToString reports the wrapped rule's own text.
 */
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.TextEditor.Interface;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    public class ApiFunctionColorizer : KeywordColorizerBase
    {
        private ApiFunctionHighlightRule apiFunctionHighlightRule;

        public ApiFunctionColorizer(TextEditorVM vm, ApiFunctionHighlightRule apiFunctionHighlightRule, Brush foreGround)
            : base(vm)
        {
            this.apiFunctionHighlightRule = apiFunctionHighlightRule;
            HighlightingRule = apiFunctionHighlightRule.HighlightingRule;
            ForeGround = foreGround;
        }

        public override string ToString()
        {
            return this.apiFunctionHighlightRule.ToString();
        }

    }
}
