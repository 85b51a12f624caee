// Stand-in for DevExpress XtraEditors.Controls: a value to show (or read back); a handler may set another and mark it handled.
using System;

namespace DevExpress.XtraEditors.Controls
{
    public class ConvertEditValueEventArgs : EventArgs
    {
        public ConvertEditValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);
}
