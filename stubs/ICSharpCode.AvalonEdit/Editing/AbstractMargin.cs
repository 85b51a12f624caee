// Stand-in for AvalonEdit: a margin beside the text (line numbers, fold markers, bookmarks).
using System.Windows;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public abstract class AbstractMargin : FrameworkElement
    {
        private TextView textView;

        public TextView TextView
        {
            get { return textView; }
            set
            {
                if (textView != value)
                {
                    TextView old = textView;
                    textView = value;
                    OnTextViewChanged(old, value);
                }
            }
        }

        /// <summary>Called when the margin is given another text view.</summary>
        protected virtual void OnTextViewChanged(TextView oldTextView, TextView newTextView)
        {
        }

        public ICSharpCode.AvalonEdit.Document.TextDocument Document { get; set; }
    }
}
