/*
 * Colors matches of a global-variable worksheet highlight rule: the constructor hands the rule's
 * HighlightingRule and a brush to the keyword colorizer base, which does the per-line matching.
 * The two sheet-name properties and ToString only read through to the wrapped rule.
 */
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.TextEditor.Interface;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    public class GlobalVarColorizer : KeywordColorizerBase
    {
        private GlobalVarWorkSheetHighlightRule globalVarWorkSheetHighlightRule;

        /// <summary>
        /// Read from the wrapped rule on every access; nothing is cached in the colorizer, so a
        /// change in the rule shows up here at once.
        /// </summary>
        public string GlobalVarWorkSheetName
        {
            get
            {
                return globalVarWorkSheetHighlightRule.GlobalVarWorkSheetName;
            }
        }

        public string LocalVarWorkSheetName
        {
            get
            {
                return globalVarWorkSheetHighlightRule.LocalVarWorkSheetName;
            }
        }

        public GlobalVarColorizer(TextEditorVM vm, GlobalVarWorkSheetHighlightRule globalVarWorkSheetHighlightRule, Brush foreGround)
            : base(vm)
        {
            this.globalVarWorkSheetHighlightRule = globalVarWorkSheetHighlightRule;
            HighlightingRule = globalVarWorkSheetHighlightRule.HighlightingRule;
            ForeGround = foreGround;
        }

        public override string ToString()
        {
            return globalVarWorkSheetHighlightRule.ToString();
        }

    }
}
