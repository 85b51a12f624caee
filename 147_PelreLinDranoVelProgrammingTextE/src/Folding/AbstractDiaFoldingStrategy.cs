/*
 * Computes AvalonEdit foldings by pairing opening and closing keyword regexes from the
 * FoldingBrace list that each subclass fills. A keyword counts only where the syntax highlighter
 * gives it a given named colour. The public entry points first store a DocumentHighlighter and the
 * document in shared fields, then call the subclass's range overload, which leads into the
 * brace-matching scanner. Whole-document and range updates apply the result through
 * DispatchHelper, while the visual update applies it directly and only for the lines on screen.
 */
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    public abstract class AbstractDiaFoldingStrategy : AbstractFoldingStrategy
    {
        /// <summary>
        /// Set by both public CreateNewFoldings overloads; GetBrush and IsMatchedColor read these
        /// fields, so one of those overloads must run before any scan.
        /// </summary>
        protected TextDocument textDocument;
        protected IHighlighter highlighter;
        /// <summary>
        /// Visible lines from the last UpdateVisualFoldings pass that did work; they let later
        /// passes skip rescans.
        /// </summary>
        private ReadOnlyCollection<VisualLine> tempVisualLines;

        protected AbstractDiaFoldingStrategy()
        {
        }

        //overridable for each programming language
        protected abstract IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, int startOffset, int endOffset);

        /// <summary>
        /// Scans the whole document on the calling thread and applies the result later through
        /// DispatchHelper, passing true where the range update passes false.
        /// </summary>
        public void UpdateAllFoldings(FoldingManager manager, ICSharpCode.AvalonEdit.TextEditor textEditor)
        {
            if (textEditor == null)
                return;

            IEnumerable<NewFolding> foldings;

            foldings = CreateNewFoldings(textEditor.Document, new DocumentHighlighter(textEditor.Document, textEditor.SyntaxHighlighting), out int firstErrorOffset);

            DispatchHelper.BeginInvoke(() =>
            {
                manager.UpdateFoldings(foldings, firstErrorOffset, true);
            });
        }

        public void UpdateFoldings(FoldingManager manager, ICSharpCode.AvalonEdit.TextEditor textEditor, int startOffset, int endOffset)
        {
            // Offsets of zero or less skip the update, so a range that starts at offset 0 is not
            // rescanned here.
            if (textEditor == null || (startOffset <= 0 || endOffset <= 0))
                return;

            IEnumerable<NewFolding> foldings = CreateNewFoldings(textEditor.Document, new DocumentHighlighter(textEditor.Document, textEditor.SyntaxHighlighting), out int firstErrorOffset, startOffset, endOffset);

            DispatchHelper.BeginInvoke(() =>
            {
                manager.UpdateFoldings(foldings, firstErrorOffset, false);
            });
        }

        /// <summary>
        /// Rescans only the visible lines, widened to cover foldings that cross the view edges, and
        /// updates the manager on the calling thread.
        /// </summary>
        public void UpdateVisualFoldings(FoldingManager manager, ICSharpCode.AvalonEdit.TextEditor textEditor)
        {
            if (manager == null || textEditor == null)
                return;

            int startOffset = 0;
            IEnumerable<NewFolding> foldings;

            if (textEditor.TextArea.TextView.VisualLines != null && textEditor.TextArea.TextView.VisualLines.Count > 0 && textEditor.Document.TextLength > 0)
            {
                // Skips the rescan when the visible lines match the stored ones by start offset,
                // length and text. The first call, with nothing stored, always proceeds.
                if(!(tempVisualLines?.SequenceEqual(textEditor.TextArea.TextView.VisualLines, compare) ?? false))
                {
                    tempVisualLines = textEditor.TextArea.TextView.VisualLines;
                    startOffset = textEditor.TextArea.TextView.VisualLines[0].FirstDocumentLine.Offset;
                    int endOffset = textEditor.TextArea.TextView.VisualLines[textEditor.TextArea.TextView.VisualLines.Count - 1].LastDocumentLine.EndOffset;

                    ReadOnlyCollection<FoldingSection> sections;

                    // If the first visible offset lies inside foldings, the scan starts at the
                    // line holding the first returned folding's start, so its opening keyword is
                    // rescanned.
                    sections = manager.GetFoldingsContaining(startOffset);
                    if (sections.Count > 0)
                    {
                        startOffset = textEditor.Document.GetLineByOffset(sections[0].StartOffset).Offset;
                    }
                    // Likewise, the end is extended to the first containing folding's end so its
                    // closing keyword is included.
                    sections = manager.GetFoldingsContaining(endOffset);
                    if (sections.Count > 0)
                    {
                        endOffset = sections[0].EndOffset;
                    }

                    if (startOffset < 0)
                    {
                        startOffset = 0;
                    }

                    // Clamps to the last character; for example, length 100 with end 100 becomes
                    // 99.
                    if (endOffset >= textEditor.Document.TextLength)
                    {
                        endOffset = textEditor.Document.TextLength - 1;
                    }

                    foldings = CreateNewFoldings(textEditor.Document, new DocumentHighlighter(textEditor.Document, textEditor.SyntaxHighlighting), out int firstErrorOffset, startOffset, endOffset);

                    manager.UpdateFoldings(foldings, firstErrorOffset, false);
                }

            }
        }

        /// <summary>
        /// Sets firstErrorOffset to -1 and returns no foldings for a null document. Otherwise it
        /// stores the fields and scans offsets 0 to TextLength - 1, or 0 for an empty document.
        /// </summary>
        public IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, IHighlighter highlighter, out int firstErrorOffset)
        {
            IEnumerable<NewFolding> tempFoldings = Enumerable.Empty<NewFolding>(); ;

            firstErrorOffset = -1;

            if (textDocument == null)
                return tempFoldings;

            this.textDocument = textDocument;
            this.highlighter = highlighter;

            int start = 0;
            int end = textDocument.TextLength - 1;

            if (end < 0)
                end = 0;

            return CreateNewFoldings(textDocument, start, end);
        }

        /// <summary>
        /// Stores the document and highlighter that the colour checks read, sets firstErrorOffset
        /// to -1 and hands the range to the subclass.
        /// </summary>
        public IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, IHighlighter highlighter, out int firstErrorOffset, int startOffset, int endOffset)
        {
            this.textDocument = textDocument;
            this.highlighter = highlighter;

            firstErrorOffset = -1;

            return CreateNewFoldings(textDocument, startOffset, endOffset);
        }

        /// <summary>
        /// Scans whole lines from the line of startOffset to the line of endOffset. Each coloured
        /// opening match is pushed with its line's offset, and a closing match of the same kind
        /// pops it. While a block is still open, the scan runs past endLine up to the last line so
        /// the block's closing line can be found.
        /// </summary>
        protected IEnumerable<NewFolding> CreateNewFoldings(TextDocument textDocument, int startOffset, int endOffset, string matchedColorName)
        {
            List<NewFolding> newFoldings = new List<NewFolding>();

            Stack<int> startOffsetStack = new Stack<int>();
            Stack<FoldingBrace> startBraceStack = new Stack<FoldingBrace>();

            for (int i = textDocument?.GetLineByOffset(startOffset)?.LineNumber ?? 0, endLine = textDocument?.GetLineByOffset(endOffset)?.LineNumber ?? 0; (startBraceStack.Count > 0 && i <= (textDocument?.LineCount ?? 0)) || i <= endLine; i++)
            {
                string lineText = textDocument?.GetText(i);

                if (!(lineText?.Length > 1))
                    continue;

                // Lines is zero-based while line numbers start at 1, hence i - 1; every folding
                // therefore begins at the start of its opening line.
                int offsetOfLine = textDocument.Lines[i - 1].Offset;

                for (int j = 0; j < foldingBrace.Count; j++)
                {
                    foreach (Match match in Regex.Matches(lineText, foldingBrace[j].Opening))
                    {
                        if (IsMatchedColor(offsetOfLine + match.Index, match.Length, matchedColorName))
                        {
                            startOffsetStack.Push(offsetOfLine);
                            startBraceStack.Push(foldingBrace[j]);

                            // Contains tests the closing pattern as literal text, not as a regex;
                            // when it is not found, only the first counted opening of this kind on
                            // the line is pushed.
                            if (!lineText.Contains(foldingBrace[j].Closing))
                            {
                                break;
                            }
                        }
                    }
                }

                // Records the stack depth before closings are checked; after one pop the loop over
                // kinds stops, so at most one block closes per line.
                int diff = startBraceStack.Count;

                for (int i2 = 0; i2 < foldingBrace.Count; i2++)
                {
                    foreach (Match match in Regex.Matches(lineText, foldingBrace[i2].Closing))
                    {
                        // A closing counts only if its kind matches the top of the stack, compared
                        // by opening pattern, and it carries the named colour.
                        if (startOffsetStack.Count > 0 && startBraceStack.Peek().Opening == foldingBrace[i2].Opening && IsMatchedColor(offsetOfLine + match.Index, match.Length, matchedColorName))
                        {
                            startBraceStack.Pop();

                            int startOffsetToFold = startOffsetStack.Pop();
                            int lineNumber = textDocument.GetLineByOffset(startOffsetToFold).LineNumber;
                            int closingLineNumber = textDocument.GetLineByOffset(offsetOfLine).LineNumber;

                            if ((startBraceStack.Count == 0 || !startBraceStack.Peek().IsNoChild) && lineNumber != i)
                            {
                                newFoldings.Add(new NewFolding(startOffsetToFold, offsetOfLine + textDocument.GetText(closingLineNumber).Length)
                                {
                                    Name = textDocument.GetText(lineNumber) + " [" + (closingLineNumber - lineNumber + 1).ToString() + " Lines] "
                                });
                            }
                            break;
                        }
                    }

                    if (diff > startBraceStack.Count)
                    {
                        break;
                    }
                }
            }

            //sorting, because some foldings may added only when another folding already detected! unsorted adding will make final foldings dirty.
            newFoldings.Sort((a, b) => { return a.StartOffset.CompareTo(b.StartOffset); });

            return newFoldings;
        }

        /// <summary>
        /// Returns the foreground of the first section on the offset's line whose text occurs in
        /// compareText. Failing that, it returns the foreground of the last section ending exactly
        /// at offset, or black if neither is found.
        /// </summary>
        protected virtual HighlightingBrush GetBrush(int offset, string compareText)
        {
            HighlightingBrush highlightingBrush = new SimpleHighlightingBrush(System.Windows.Media.Colors.Black);

            int lineNumber = textDocument.GetLineByOffset(offset).LineNumber;

            var hightlight = highlighter.HighlightLine(lineNumber);

            foreach (var section in hightlight.Sections)
            {
                var text = textDocument.GetText(section.Offset, section.Length);
                if (Regex.Match(compareText, Regex.Escape(text)).Success || Equals(compareText, Regex.Escape(text)))
                {
                    highlightingBrush = section.Color.Foreground;
                    break;
                }

                if (section.Length + section.Offset == offset)
                {
                    highlightingBrush = section.Color.Foreground;
                }
            }

            return highlightingBrush;
        }

        /// <summary>
        /// True when a section on the offset's line fully contains offset..offset+length and has
        /// the highlighter's colour of that name; with no highlighter, nothing counts.
        /// </summary>
        protected virtual bool IsMatchedColor(int offset, int length, string colorName)
        {
            bool matchColor = false;
            if (highlighter != null)
            {
                int lineNumber = textDocument.GetLineByOffset(offset).LineNumber;

                var hightlight = highlighter.HighlightLine(lineNumber);

                foreach (var section in hightlight.Sections)
                {
                    if ((section.Offset <= offset) && ((offset + length) <= (section.Offset + section.Length)) && (section.Color == highlighter.GetNamedColor(colorName)))
                    {
                        matchColor = true;
                    }
                }
            }

            return matchColor;
        }


        /// <summary>
        /// Brace kinds added by subclass constructors; their order is the order in which they are
        /// tried on each line.
        /// </summary>
        protected List<FoldingBrace> foldingBrace = new List<FoldingBrace>();

        /// <summary>
        /// Two visual lines are equal when neither is disposed and both have the same start offset,
        /// visual length and text.
        /// </summary>
        class VisualLineCompare : IEqualityComparer<VisualLine>
        {
            public bool Equals(VisualLine x, VisualLine y)
            {
                if (x.IsDisposed || y.IsDisposed)
                    return false;

                if (x.StartOffset != y.StartOffset || x.VisualLength != y.VisualLength)
                    return false;

                if (x.Document.GetText(x.StartOffset, x.VisualLength) != y.Document.GetText(y.StartOffset, y.VisualLength))
                    return false;

                return true;
            }

            public int GetHashCode(VisualLine obj)
            {
                // SequenceEqual calls only Equals, so this hash is not used there.
                return obj.GetHashCode();
            }
        }

        private static VisualLineCompare compare = new VisualLineCompare();
    }
}
