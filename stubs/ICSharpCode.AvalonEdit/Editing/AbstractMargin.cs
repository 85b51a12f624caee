// Stand-in for AvalonEdit: a margin beside the text (line numbers, fold markers, bookmarks).
using System.Windows;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public abstract class AbstractMargin : FrameworkElement
    {
        public TextView TextView { get; set; }

        public ICSharpCode.AvalonEdit.Document.TextDocument Document { get; set; }
    }
}
