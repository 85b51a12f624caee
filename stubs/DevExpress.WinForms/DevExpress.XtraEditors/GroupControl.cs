// Stand-in for DevExpress XtraEditors: a captioned group box, a plain WinForms group box.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class GroupControl : GroupBox, System.ComponentModel.ISupportInitialize
    {
        string caption = string.Empty;
        bool showCaption = true;

        public GroupControl()
        {
            Appearance.Changed += (s, e) => AppearanceObjectApplier.Apply(Appearance, this);
            AppearanceCaption.Changed += (s, e) => { if (AppearanceCaption.Font != null) Font = AppearanceCaption.Font; };
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public GroupStyle GroupStyle { get; set; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public override string Text
        {
            get { return caption; }
            set { caption = value ?? string.Empty; base.Text = showCaption ? caption : string.Empty; }
        }

        public bool ShowCaption
        {
            get { return showCaption; }
            set { showCaption = value; base.Text = showCaption ? caption : string.Empty; }
        }

        public void BeginInit() => SuspendLayout();

        public void EndInit() => ResumeLayout();
    }
}
