// Stand-in for DevExpress XtraGrid.Views.Layout: the card template of a card layout view.
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Layout
{
    public class LayoutViewCard : Component, ISupportInitialize
    {
        public string Name { get; set; } = string.Empty;
        public GroupElementLocation HeaderButtonsLocation { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
