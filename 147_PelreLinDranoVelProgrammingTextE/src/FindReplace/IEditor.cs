/*
 * Exposes an editor's text and current selection, selects or replaces a range given by start
 * offset and length, and brackets edits with BeginChange and EndChange.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    public interface IEditor
    {
        string Text { get; }
        string SelectedText { get; }
        int SelectionStart { get; }
        int SelectionLength { get; }

        void Select(int start, int length);
        void Replace(int start, int length, string ReplaceWith);

        void BeginChange();
        void EndChange();

        /// <summary>
        /// Returns the underlying control as object, so callers must cast it.
        /// </summary>
        object GetOrignalControl();
    }
}
