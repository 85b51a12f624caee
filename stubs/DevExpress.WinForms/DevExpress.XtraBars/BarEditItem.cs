// Stand-in for DevExpress XtraBars: a bar item that shows an editor (its Edit settings) and holds its value.
using System;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public partial class BarEditItem : BarItem
    {
        object editValue;

        public event EventHandler EditValueChanged;

        public RepositoryItem Edit { get; set; }
        public int EditWidth { get; set; } = 100;
        public int CaptionToEditorIndent { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                OnChanged();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public BarItemContentAlignment ContentHorizontalAlignment { get; set; }
        public DevExpress.Utils.HorzAlignment CaptionAlignment { get; set; }
        public bool CanOpenEdit { get; set; } = true;
    }
}
