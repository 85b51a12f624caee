// Stand-in for AvalonEdit: the registered highlighting definitions, found by name (null when none has the name).
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingManager
    {
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>();

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public IHighlightingDefinition GetDefinition(string name)
        {
            return definitions.TryGetValue(name, out IHighlightingDefinition definition) ? definition : null;
        }
    }

    /// <summary>The colours of a language, each named (TypeKeywords, Comment, ...).</summary>
    public interface IHighlightingDefinition
    {
        IEnumerable<HighlightingColor> NamedHighlightingColors { get; }

        /// <summary>The rules and spans applied from the start of the document.</summary>
        HighlightingRuleSet MainRuleSet { get; }

        /// <summary>The colour of this name, or null.</summary>
        HighlightingColor GetNamedColor(string name);
    }
}
