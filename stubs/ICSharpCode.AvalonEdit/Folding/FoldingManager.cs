// Stand-in for AvalonEdit: code folding (the sections a document folds into, the manager that keeps them, the margin that shows them).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>A folding a strategy proposes: a range of the text.</summary>
    public class NewFolding
    {
        public NewFolding()
        {
        }

        public NewFolding(int start, int end)
        {
            StartOffset = start;
            EndOffset = end;
        }

        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
        public string Name { get; set; }
        public bool DefaultClosed { get; set; }
        public bool IsDefinition { get; set; }
    }

    /// <summary>A folding the manager holds, open or folded.</summary>
    public class FoldingSection
    {
        internal FoldingSection(int start, int end)
        {
            StartOffset = start;
            EndOffset = end;
        }

        public int StartOffset { get; internal set; }
        public int EndOffset { get; internal set; }
        public int Length => EndOffset - StartOffset;
        public bool IsFolded { get; set; }
        public string Title { get; set; }
        public object Tag { get; set; }

        internal TextDocument Document { get; set; }

        /// <summary>The text the section folds.</summary>
        public string TextContent => Document?.GetText(StartOffset, Length);
    }

    /// <summary>Holds a document's foldings, ordered by start.</summary>
    public class FoldingManager
    {
        private readonly List<FoldingSection> foldings = new List<FoldingSection>();

        public FoldingManager(TextDocument document)
        {
            Document = document;
        }

        public TextDocument Document { get; }

        public IEnumerable<FoldingSection> AllFoldings => foldings.ToList();

        /// <summary>Creates a manager for the text area's document and puts a folding margin in its left margins.</summary>
        public static FoldingManager Install(TextArea textArea)
        {
            var manager = new FoldingManager(textArea.Document);
            textArea.LeftMargins.Add(new FoldingMargin { FoldingManager = manager });
            return manager;
        }

        public FoldingSection CreateFolding(int startOffset, int endOffset)
        {
            var section = new FoldingSection(startOffset, endOffset) { Document = Document };
            foldings.Add(section);
            foldings.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            return section;
        }

        public void RemoveFolding(FoldingSection fs)
        {
            foldings.Remove(fs);
        }

        public void Clear()
        {
            foldings.Clear();
        }

        /// <summary>The foldings whose range holds the offset.</summary>
        public ReadOnlyCollection<FoldingSection> GetFoldingsContaining(int offset)
        {
            return foldings.Where(x => x.StartOffset <= offset && offset <= x.EndOffset).ToList().AsReadOnly();
        }

        public ReadOnlyCollection<FoldingSection> GetFoldingsAt(int startOffset)
        {
            return foldings.Where(x => x.StartOffset == startOffset).ToList().AsReadOnly();
        }

        /// <summary>
        /// Replaces the foldings with the new ones; a section with the same range keeps its folded
        /// state, a new one starts as DefaultClosed says. Past firstErrorOffset (when not -1) the old
        /// foldings stay, since the text there could not be read.
        /// </summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            UpdateFoldings(newFoldings, firstErrorOffset, true);
        }

        /// <summary>
        /// With isAll false only the foldings inside the range the new ones cover are replaced (the
        /// strategy read that part of the text only).
        /// </summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset, bool isAll)
        {
            var list = (newFoldings ?? Enumerable.Empty<NewFolding>()).ToList();
            int from = 0;
            int to = int.MaxValue;
            if (!isAll)
            {
                if (list.Count == 0)
                {
                    return;
                }
                from = list.Min(x => x.StartOffset);
                to = list.Max(x => x.EndOffset);
            }
            if (firstErrorOffset >= 0)
            {
                to = System.Math.Min(to, firstErrorOffset);
            }
            var old = foldings.Where(x => x.StartOffset >= from && x.StartOffset < to).ToList();
            foreach (var section in old)
            {
                foldings.Remove(section);
            }
            foreach (var folding in list.Where(x => x.StartOffset >= from && x.StartOffset < to))
            {
                var previous = old.FirstOrDefault(x => x.StartOffset == folding.StartOffset && x.EndOffset == folding.EndOffset);
                var section = CreateFolding(folding.StartOffset, folding.EndOffset);
                section.Title = folding.Name;
                section.IsFolded = previous?.IsFolded ?? folding.DefaultClosed;
            }
        }

        public void ExpandAllFolings()
        {
            foldings.ForEach(x => x.IsFolded = false);
        }

        public void CollapseAllFolings()
        {
            foldings.ForEach(x => x.IsFolded = true);
        }
    }

    /// <summary>The margin with the fold markers; the stand-in draws nothing.</summary>
    public class FoldingMargin : AbstractMargin
    {
        public FoldingManager FoldingManager { get; set; }

        public Brush FoldingMarkerBrush { get; set; }

        public Brush FoldingMarkerBackgroundBrush { get; set; }

        public Brush SelectedFoldingMarkerBrush { get; set; }

        public Brush SelectedFoldingMarkerBackgroundBrush { get; set; }
    }

    /// <summary>Computes a document's foldings.</summary>
    public abstract class AbstractFoldingStrategy
    {
        public abstract IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset);

        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            var foldings = CreateNewFoldings(document, out int firstErrorOffset);
            manager.UpdateFoldings(foldings, firstErrorOffset);
        }
    }

    /// <summary>Folds the text between matching braces that lie on different lines.</summary>
    public class BraceFoldingStrategy : AbstractFoldingStrategy
    {
        public char OpeningBrace { get; set; } = '{';

        public char ClosingBrace { get; set; } = '}';

        public override IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset)
        {
            firstErrorOffset = -1;
            return CreateNewFoldings(document);
        }

        public IEnumerable<NewFolding> CreateNewFoldings(TextDocument document)
        {
            var result = new List<NewFolding>();
            var starts = new Stack<int>();
            string text = document.Text ?? string.Empty;
            int lastNewLine = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == OpeningBrace)
                {
                    starts.Push(i);
                }
                else if (c == ClosingBrace && starts.Count > 0)
                {
                    int start = starts.Pop();
                    if (start < lastNewLine)
                    {
                        result.Add(new NewFolding(start, i + 1));
                    }
                }
                else if (c == '\n' || c == '\r')
                {
                    lastNewLine = i + 1;
                }
            }
            result.Sort((a, b) => a.StartOffset.CompareTo(b.StartOffset));
            return result;
        }
    }
}
