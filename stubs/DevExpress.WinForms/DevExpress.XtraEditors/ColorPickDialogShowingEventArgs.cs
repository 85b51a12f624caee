// Stand-in for DevExpress XtraEditors: the color dialog that is about to open.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class ColorPickDialogShowingEventArgs : EventArgs
    {
        public ColorPickDialogShowingEventArgs(Form form)
        {
            Form = form;
        }

        public Form Form { get; }
    }
}
