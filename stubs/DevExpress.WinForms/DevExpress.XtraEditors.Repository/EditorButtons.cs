// Stand-in for DevExpress XtraEditors.Repository: the ready-made search and clear buttons of a search box.
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class SearchButton : EditorButton
    {
        public SearchButton() : base(ButtonPredefines.Glyph) { Caption = "Search"; }
    }

    public class ClearButton : EditorButton
    {
        public ClearButton() : base(ButtonPredefines.Glyph) { Caption = "Clear"; }
    }
}
