/*
 * Hosts a Form inside a Panel as an ordinary child control, optionally clearing the panel's
 * current controls first and showing the form afterwards.
 */
using System.Windows.Forms;

namespace PelreLin.DIAStudio.Product.Window
{
    public static class WinFormHelper
    {
        public static void FormEmbeddedToPanel(Form frm,
                                               Panel pnl,
                                               DockStyle dockStyle = DockStyle.Fill,
                                               FormBorderStyle formBorderStyle = FormBorderStyle.None,
                                               bool needClear = true,
                                               bool needShow = true)
        {
            frm.FormBorderStyle = formBorderStyle;
            frm.Dock = dockStyle;

            if (needClear)
            {
                pnl.Controls.Clear();
            }

            // A top-level form cannot be added to another control's Controls collection, so this
            // must come before the Add.
            frm.TopLevel = false;
            pnl.Controls.Add(frm);

            if (needShow)
            {
                frm.Show();
            }
        }
    }
}
