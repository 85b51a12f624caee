// Stand-in for DevExpress XtraEditors.Repository: the settings of a check editor.
namespace DevExpress.XtraEditors.Repository
{
    public class CheckBoxOptions
    {
        public DevExpress.XtraEditors.Controls.CheckBoxStyle Style { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = string.Empty;

        public DevExpress.Utils.HorzAlignment GlyphAlignment { get; set; }
        public object DisplayValueChecked { get; set; }
        public object DisplayValueUnchecked { get; set; }
        public bool AutoWidth { get; set; }

        public CheckBoxOptions CheckBoxOptions { get; } = new CheckBoxOptions();

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        /// <summary>Check editors of one parent with the same index (0 or more) act as one radio group; -1 for none.</summary>
        public int RadioGroupIndex { get; set; } = -1;

        public event System.EventHandler CheckedChanged;

        internal void RaiseCheckedChanged(object editor) => CheckedChanged?.Invoke(editor, System.EventArgs.Empty);

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; OnPropertiesChanged(); }
        }
        public bool AllowGrayed { get; set; }
        public object DisplayValueGrayed { get; set; }
        public DevExpress.Utils.VertAlignment GlyphVerticalAlignment { get; set; }
    }
}
