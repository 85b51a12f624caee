/*
 * Describes an in-place editor bound to one diagram object, found by ObjectType and NetworkID: its
 * current, full and original text, an edit value, a selection by start and length, and edits by
 * character index.
 */
namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    public interface IActiveEditor
    {
        OBJECT_TYPE ObjectType { get; set; }
        long NetworkID { get; set; }
        string Text { get; set; }
        string FullText { get; }
        string OriginalText { get; set; }
        object EditValue { get; set; }
        string ReferenceName { get; set; }
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        /// <summary>
        /// DecimalPlace can only be set; callers cannot read it back through this interface.
        /// </summary>
        int DecimalPlace { set; }

        void InvalidateVisual();
        void SelectAll();
        void Select(int start, int length);
        void ScrollToLine(int line);
        string RemoveText(int startIndex, int count);
        string InsertText(int startIndex, string value);
    }
}
