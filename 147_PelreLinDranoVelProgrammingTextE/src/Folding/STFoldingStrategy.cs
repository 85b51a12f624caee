/*
 * Folds CASE, IF, FOR, WHILE and REPEAT blocks, each closed by its own END_ keyword. Keywords are
 * matched case-insensitively as whole words and count only where the highlighter gives them its
 * ControlFlow colour.
 */
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Collections.Generic;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    public class STFoldingStrategy : AbstractDiaFoldingStrategy
    {
        public STFoldingStrategy()
        {
            // Kinds are tried in this order on each line; because a closing pops only when its
            // kind matches the top of the stack, an END_IF cannot close an open FOR.
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Cc][Aa][Ss][Ee]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Cc][Aa][Ss][Ee]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
            // ELSIF and END_IF do not match this opening, because IF touches other word characters
            // there; ELSE IF written as two words would match.
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Ii][Ff]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Ii][Ff]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Ff][Oo][Rr]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Ff][Oo][Rr]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Ww][Hh][Ii][Ll][Ee]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Ww][Hh][Ii][Ll][Ee]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
            foldingBrace.Add(new FoldingBrace { Opening = @"\b[Rr][Ee][Pp][Ee][Aa][Tt]\b",
                                                Closing = @"\b[Ee][Nn][Dd]_[Rr][Ee][Pp][Ee][Aa][Tt]\b",
                                                Brush = new SimpleHighlightingBrush(Colors.Blue)});
        }

        //optional: the strategy may be used to update foldings for the whole document
        public override IEnumerable<NewFolding> CreateNewFoldings(ICSharpCode.AvalonEdit.Document.TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            // Scans offsets 0 to TextLength of the document stored by the base class.
            return CreateNewFoldings(textDocument, 0, textDocument.TextLength, "ControlFlow");
        }

        /// <summary>
        /// The base update methods reach this overload, which fixes the colour name to ControlFlow.
        /// </summary>
        protected override IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, int startOffset, int endOffset) => CreateNewFoldings(textDocument, startOffset, endOffset, "ControlFlow");
    }
}
