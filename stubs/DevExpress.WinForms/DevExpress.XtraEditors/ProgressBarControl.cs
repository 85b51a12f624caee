// Stand-in for DevExpress XtraEditors: a progress bar, a plain WinForms progress bar; Position and EditValue are its value.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ProgressBarControl : ProgressBar
    {
        readonly RepositoryItemProgressBar properties = new RepositoryItemProgressBar();

        public ProgressBarControl()
        {
            properties.PropertiesChanged += (s, e) =>
            {
                Minimum = properties.Minimum;
                Maximum = properties.Maximum;
                Step = properties.Step;
            };
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemProgressBar Properties => properties;

        public int Position
        {
            get { return Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }

        public object EditValue
        {
            get { return Position; }
            set { Position = value == null ? Minimum : Convert.ToInt32(value); }
        }
    }
}
