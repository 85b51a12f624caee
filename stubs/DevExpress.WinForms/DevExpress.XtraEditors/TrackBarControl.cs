// Stand-in for DevExpress XtraEditors: a slider, a plain WinForms TrackBar whose EditValue is its Value.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TrackBarControl : TrackBar
    {
        readonly RepositoryItemTrackBar properties = new RepositoryItemTrackBar();

        public TrackBarControl()
        {
            properties.Changed += (s, e) => { Minimum = properties.Minimum; Maximum = properties.Maximum; TickStyle = properties.TickStyle; };
        }

        public event EventHandler EditValueChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemTrackBar Properties => properties;

        /// <summary>A read-only slider takes no input.</summary>
        public bool ReadOnly { get; set; }

        public object EditValue
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToInt32(value ?? 0))); }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EditValueChanged?.Invoke(this, e);
        }

        protected override void OnMouseDown(MouseEventArgs e) { if (!ReadOnly) base.OnMouseDown(e); }

        protected override void OnKeyDown(KeyEventArgs e) { if (ReadOnly) e.Handled = true; else base.OnKeyDown(e); }
    }
}
