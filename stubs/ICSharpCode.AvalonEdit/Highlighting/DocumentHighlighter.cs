// Stand-in for AvalonEdit (product fork): highlighting rules and spans, and the highlighter that applies a definition's
// rule set to the lines of a document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>A regex whose matches get Color; the product fork keeps the keyword list the regex is built from.</summary>
    public class HighlightingRule
    {
        public Regex Regex { get; set; }

        public HighlightingColor Color { get; set; }

        /// <summary>Product fork: the words of this rule (the regex is rebuilt from them by its owner).</summary>
        public List<string> Keywords { get; set; } = new List<string>();
    }

    /// <summary>Text from StartExpression to EndExpression (or the document end) gets SpanColor.</summary>
    public class HighlightingSpan
    {
        public Regex StartExpression { get; set; }

        public Regex EndExpression { get; set; }

        public HighlightingColor SpanColor { get; set; }
    }

    public class HighlightingRuleSet
    {
        public string Name { get; set; }

        public IList<HighlightingSpan> Spans { get; } = new List<HighlightingSpan>();

        public IList<HighlightingRule> Rules { get; } = new List<HighlightingRule>();
    }

    /// <summary>A coloured range of a highlighted line.</summary>
    public class HighlightedSection
    {
        public int Offset { get; set; }

        public int Length { get; set; }

        public HighlightingColor Color { get; set; }
    }

    public class HighlightedLine
    {
        public HighlightedLine(TextDocument document, DocumentLine documentLine)
        {
            Document = document;
            DocumentLine = documentLine;
        }

        public TextDocument Document { get; }

        public DocumentLine DocumentLine { get; }

        public IList<HighlightedSection> Sections { get; } = new List<HighlightedSection>();
    }

    public interface IHighlighter
    {
        TextDocument Document { get; }

        /// <summary>The coloured sections of a 1-based line.</summary>
        HighlightedLine HighlightLine(int lineNumber);

        HighlightingColor GetNamedColor(string name);
    }

    /// <summary>
    /// Applies a definition's main rule set: spans (which may run over several lines, such as block comments) first, then
    /// the rules on the text outside spans.
    /// </summary>
    public class DocumentHighlighter : IHighlighter
    {
        private readonly IHighlightingDefinition definition;

        public DocumentHighlighter(TextDocument document, IHighlightingDefinition definition)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            this.definition = definition;
        }

        public TextDocument Document { get; }

        public HighlightingColor GetNamedColor(string name)
        {
            return definition?.GetNamedColor(name);
        }

        public HighlightedLine HighlightLine(int lineNumber)
        {
            DocumentLine line = Document.GetLineByNumber(lineNumber);
            var result = new HighlightedLine(Document, line);
            HighlightingRuleSet ruleSet = definition?.MainRuleSet;
            if (ruleSet == null)
            {
                return result;
            }
            string text = Document.Text;
            int lineEnd = line.EndOffset;
            int position = 0;
            // Walk the spans from the document start, so a span opened on an earlier line is seen.
            while (position < lineEnd)
            {
                HighlightingSpan span = null;
                Match start = null;
                foreach (HighlightingSpan candidate in ruleSet.Spans)
                {
                    Match m = candidate.StartExpression?.Match(text, position);
                    if (m != null && m.Success && m.Index < lineEnd && (start == null || m.Index < start.Index))
                    {
                        span = candidate;
                        start = m;
                    }
                }
                int plainEnd = start != null ? start.Index : lineEnd;
                if (plainEnd > line.Offset)
                {
                    AddRuleSections(result, ruleSet, text, Math.Max(position, line.Offset), plainEnd);
                }
                if (start == null)
                {
                    break;
                }
                int bodyStart = start.Index + start.Length;
                Match end = span.EndExpression?.Match(text, bodyStart);
                int spanEnd = end != null && end.Success ? end.Index + end.Length : text.Length;
                if (spanEnd > line.Offset)
                {
                    int from = Math.Max(start.Index, line.Offset);
                    int to = Math.Min(spanEnd, lineEnd);
                    if (to > from)
                    {
                        result.Sections.Add(new HighlightedSection { Offset = from, Length = to - from, Color = span.SpanColor });
                    }
                }
                position = Math.Max(spanEnd, start.Index + 1);
            }
            return result;
        }

        private static void AddRuleSections(HighlightedLine result, HighlightingRuleSet ruleSet, string text, int from, int to)
        {
            string part = text.Substring(from, to - from);
            foreach (HighlightingRule rule in ruleSet.Rules)
            {
                if (rule.Regex == null)
                {
                    continue;
                }
                foreach (Match m in rule.Regex.Matches(part))
                {
                    if (m.Length > 0 && !result.Sections.Any(s => m.Index + from < s.Offset + s.Length && s.Offset < m.Index + from + m.Length))
                    {
                        result.Sections.Add(new HighlightedSection { Offset = from + m.Index, Length = m.Length, Color = rule.Color });
                    }
                }
            }
        }
    }
}
