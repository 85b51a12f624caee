// Stand-in for DevExpress XtraEditors.Controls: whether an editor's text box may be typed in, or is hidden.
namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }
}
