/*
 * Sets up keyword-pair folding for TYPE…END_TYPE and UNION…END_UNION blocks. The constructor adds
 * both pairs to the inherited foldingBrace list, and both overrides hand the work to the base
 * class's four-argument CreateNewFoldings with "Keywords".
 */
namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using ICSharpCode.AvalonEdit.Document;
    using ICSharpCode.AvalonEdit.Folding;

    public class UnionDutFoldingStrategy : AbstractDiaFoldingStrategy
    {
        public UnionDutFoldingStrategy()
            : base()
        {
            // Character classes make the match case-insensitive. The \b anchors stop matches
            // inside longer words: "TYPE" inside "END_TYPE" never opens a region, because '_' and
            // 'T' are both word characters and leave no boundary between them.
            this.foldingBrace.Add(new FoldingBrace()
            {
                Opening = @"\b[Tt][Yy][Pp][Ee]\b",
                Closing = @"\b[Ee][Nn][Dd]_[Tt][Yy][Pp][Ee]\b",
                Brush = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(Colors.Blue)
            });

            this.foldingBrace.Add(new FoldingBrace()
            {
                Opening = @"\b[Uu][Nn][Ii][Oo][Nn]\b",
                Closing = @"\b[Ee][Nn][Dd]_[Uu][Nn][Ii][Oo][Nn]\b",
                Brush = new ICSharpCode.AvalonEdit.Highlighting.SimpleHighlightingBrush(Colors.Blue)
            });
        }

        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            return this.CreateNewFoldings(this.textDocument, 0, this.textDocument.TextLength, "Keywords");
        }

        protected override IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, int startOffset, int endOffset)
        {
            return this.CreateNewFoldings(textDocument, startOffset, endOffset, "Keywords");
        }
    }
}
