using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// A form of the configurator that opens again with the size and position it was closed with.
    /// </summary>
    public class MyRestoreXtraForm : XtraForm
    {
        private static readonly System.Collections.Generic.Dictionary<string, Rectangle> _lastBounds = new System.Collections.Generic.Dictionary<string, Rectangle>();

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (_lastBounds.TryGetValue(GetType().FullName, out Rectangle bounds))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Bounds = bounds;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _lastBounds[GetType().FullName] = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
            base.OnFormClosed(e);
        }
    }
}
