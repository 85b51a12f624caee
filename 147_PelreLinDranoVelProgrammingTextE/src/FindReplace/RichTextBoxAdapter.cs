/*
 * Adapts a WPF RichTextBox to IEditor by translating plain-text character indexes into
 * flow-document TextPointers and back, because symbol offsets also count element boundaries.
 * Select highlights the range in yellow and hooks SelectionChanged so the highlight is cleared
 * once the selection moves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    public class RichTextBoxAdapter : IEditor
    {
        RichTextBox rtb;
        public RichTextBoxAdapter(RichTextBox editor)
        {
            rtb = editor;
        }

        public string Text
        {
            get
            {
                // Reads the whole flow document as plain text; the indexes that Select and Replace
                // receive count characters in this string.
                TextRange textRange = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                return textRange.Text;
            }
        }
        public int SelectionStart { get { return GetPos(rtb.Document.ContentStart, rtb.Selection.Start); } }
        public int SelectionLength { get { return rtb.Selection.Text.Length; } }
        public void BeginChange()
        {
            rtb.BeginChange();
        }
        public void EndChange()
        {
            rtb.EndChange();
        }

        TextRange oldsel;
        public void Select(int start, int length)
        {
            var doc = rtb.Document.ContentStart;
            rtb.Selection.Select(GetPoint(doc, start), GetPoint(doc, start + length));
            // Adds the selection's top edge, as measured in the viewport, to the current offset so
            // that the match scrolls into view near the top.
            rtb.ScrollToVerticalOffset(rtb.VerticalOffset + rtb.Selection.Start.GetCharacterRect(LogicalDirection.Forward).Top); ;

            rtb.Selection.ApplyPropertyValue(TextElement.BackgroundProperty, Brushes.Yellow);
            // Keeps the highlighted range so the handler can clear its background later.
            oldsel = new TextRange(rtb.Selection.Start, rtb.Selection.End);

            rtb.SelectionChanged += new RoutedEventHandler(rtb_SelectionChanged);
        }
        /// <summary>
        /// Runs on the next selection change: it removes the yellow background and unsubscribes.
        /// Removing a new delegate instance still detaches the handler, because delegates compare
        /// equal by target and method.
        /// </summary>
        private void rtb_SelectionChanged(object sender, RoutedEventArgs e)
        {
            oldsel.ApplyPropertyValue(TextElement.BackgroundProperty, null);
            rtb.SelectionChanged -= new RoutedEventHandler(rtb_SelectionChanged);
        }
        public void Replace(int start, int length, string ReplaceWith)
        {
            var doc = rtb.Document.ContentStart;
            TextRange textRange = new TextRange(GetPoint(doc, start), GetPoint(doc, start + length));
            textRange.Text = ReplaceWith;
        }

        /// <summary>
        /// Starts at symbol offset x and steps forward one symbol at a time until the text from
        /// start has at least x characters. If the document ends first, the last position reached
        /// is returned.
        /// </summary>
        static TextPointer GetPoint(TextPointer start, int x)
        {
            TextPointer point = start.GetPositionAtOffset(x);
            while (new TextRange(start, point).Text.Length < x)
            {
                if (point.GetPositionAtOffset(1, LogicalDirection.Forward) == null)
                    return point;
                point = point.GetPositionAtOffset(1, LogicalDirection.Forward);
            }
            return point;
        }
        static int GetPos(TextPointer start, TextPointer p)
        {
            return new TextRange(start, p).Text.Length;
        }

        public object GetOrignalControl()
        {
            return rtb;
        }

        public string SelectedText
        {
            get { return ""; }
        }
    }
}
