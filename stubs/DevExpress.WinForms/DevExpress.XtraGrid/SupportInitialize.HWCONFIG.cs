// Stand-in for DevExpress WinForms: the designer code of the configurator's views (011) brackets
// the grid, its view and the table panel with BeginInit/EndInit.
using System.ComponentModel;

namespace DevExpress.XtraGrid
{
    public partial class GridControl : ISupportInitialize
    {
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Utils.Layout
{
    public partial class TablePanel : ISupportInitialize
    {
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout();
    }
}
