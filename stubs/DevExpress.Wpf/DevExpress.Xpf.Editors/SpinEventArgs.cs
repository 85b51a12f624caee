// Stand-in for DevExpress Xpf.Editors: the arguments of an editor's spin (step up or down).
using System;

namespace DevExpress.Xpf.Editors
{
    public delegate void SpinEventHandler(object sender, SpinEventArgs e);

    public class SpinEventArgs : EventArgs
    {
        public SpinEventArgs(bool isSpinUp)
        {
            IsSpinUp = isSpinUp;
        }

        public bool IsSpinUp { get; }

        public bool Handled { get; set; }
    }
}
