using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>The grid control of the configurator's edit-area tables.</summary>
    public class MyGridControl : GridControl
    {
    }

    /// <summary>The grid view of the configurator's edit-area tables.</summary>
    public class MyGridView : GridView
    {
    }
}
