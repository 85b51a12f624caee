/*
 * Folds TYPE … END_TYPE blocks, matched case-insensitively as whole words, counting only keywords
 * that the highlighter gives its "Keywords" colour.
 */
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Collections.Generic;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    public class EnumDutFoldingStrategy : AbstractDiaFoldingStrategy
    {
        public EnumDutFoldingStrategy()
        {
            // The \b boundaries stop TYPE from matching inside END_TYPE or TYPES, since _ and
            // letters are both word characters.
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Tt][Yy][Pp][Ee]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Tt][Yy][Pp][Ee]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
        }

        //optional: the strategy may be used to update foldings for the whole document
        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            // Scans offsets 0 to TextLength of the document stored by the base class.
            return CreateNewFoldings(textDocument, 0, textDocument.TextLength, "Keywords");
        }

        /// <summary>
        /// Both base entry points reach this overload, always with the Keywords colour.
        /// </summary>
        protected override IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, int startOffset, int endOffset) => CreateNewFoldings(textDocument, startOffset, endOffset, "Keywords");

    }
}
