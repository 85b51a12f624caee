/*
 * Folds TYPE … END_TYPE and STRUCT … END_STRUCT blocks, matched case-insensitively as whole words
 * and counted only where the highlighter gives them its Keywords colour.
 */
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    public class StructDutFoldingStrategy : AbstractDiaFoldingStrategy
    {
        public StructDutFoldingStrategy()
        {
            // Both kinds share one stack, so a STRUCT nested in a TYPE folds separately, and each
            // END_ keyword closes only its own kind.
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Tt][Yy][Pp][Ee]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Tt][Yy][Pp][Ee]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Ss][Tt][Rr][Uu][Cc][Tt]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Ss][Tt][Rr][Uu][Cc][Tt]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
        }

        //optional: the strategy may be used to update foldings for the whole document
        public override IEnumerable<NewFolding> CreateNewFoldings(ICSharpCode.AvalonEdit.Document.TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            // Scans offsets 0 to TextLength of the document stored by the base class.
            return CreateNewFoldings(textDocument, 0, textDocument.TextLength, "Keywords");
        }

        /// <summary>
        /// Both base entry points end here, always with the Keywords colour name.
        /// </summary>
        protected override IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, int startOffset, int endOffset) => CreateNewFoldings(textDocument, startOffset, endOffset, "Keywords");
    }
}
