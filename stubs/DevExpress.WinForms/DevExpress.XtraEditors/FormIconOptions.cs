// Stand-in for DevExpress XtraEditors: the icon settings of a form, passed on to the WinForms form.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public partial class FormIconOptions
    {
        readonly Form owner;

        public FormIconOptions(Form owner)
        {
            this.owner = owner;
        }

        public Icon Icon
        {
            get { return owner.Icon; }
            set { owner.Icon = value; }
        }
    }
}
