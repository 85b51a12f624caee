// Stand-in for DevExpress XtraEditors: a toggle button, a WinForms check box drawn as a button.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class CheckButton : CheckBox
    {
        public CheckButton()
        {
            Appearance = System.Windows.Forms.Appearance.Button;
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Buttons of one parent with the same index (0 or more) act as a group: checking one
        /// unchecks the others. -1: no group.
        /// </summary>
        public int GroupIndex { get; set; } = -1;

        protected override void OnCheckedChanged(System.EventArgs e)
        {
            if (Checked && GroupIndex >= 0 && Parent != null)
            {
                foreach (Control control in Parent.Controls)
                {
                    if (control != this && control is CheckButton other && other.GroupIndex == GroupIndex && other.Checked)
                    {
                        other.Checked = false;
                    }
                }
            }
            base.OnCheckedChanged(e);
        }
    }
}
